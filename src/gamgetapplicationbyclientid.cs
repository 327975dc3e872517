/*
 * Looks up an application by its client id through gamgetcacheapplicationdata and turns the
 * outcome into GAM errors: 236 when nothing matches and 111 when the client is revoked. It can run
 * in-process with the caller's context (execute, executeUdp), or on a new instance handed to
 * Submit (executeSubmit). Tracing messages bracket the lookup when the cache repository's tracing
 * level is above zero.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamgetapplicationbyclientid : GXProcedure
	{
		/// <summary>
		/// The parameterless form builds its own context and loads the data stores. Setting IsMain
		/// to true makes cleanup close that context's connections.
		/// </summary>
		public gamgetapplicationbyclientid( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Shares the caller's context, and IsMain false leaves its connections open for the
		/// caller.
		/// </summary>
		public gamgetapplicationbyclientid( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_AppCliId ,
							 out SdtApplicationSDT aP2_Application ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV11AppCliId = aP1_AppCliId;
			this.AV12Application = new SdtApplicationSDT(context) ;
			this.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			// initialize replaces the application and error objects made just above, so the
			// objects returned are the ones it creates.
			initialize();
			executePrivate();
			aP2_Application=this.AV12Application;
			aP3_Errors=this.AV10Errors;
		}

		/// <summary>
		/// Returns the error collection and hands back the application through the out parameter.
		/// An empty collection means the application was found and is not revoked.
		/// </summary>
		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 string aP1_AppCliId ,
														 out SdtApplicationSDT aP2_Application )
		{
			execute(aP0_CacheRepository, aP1_AppCliId, out aP2_Application, out aP3_Errors);
			return AV10Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   string aP1_AppCliId ,
								   out SdtApplicationSDT aP2_Application ,
								   out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			gamgetapplicationbyclientid objgamgetapplicationbyclientid;
			objgamgetapplicationbyclientid = new gamgetapplicationbyclientid();
			objgamgetapplicationbyclientid.AV8CacheRepository = aP0_CacheRepository;
			objgamgetapplicationbyclientid.AV11AppCliId = aP1_AppCliId;
			objgamgetapplicationbyclientid.AV12Application = new SdtApplicationSDT(context) ;
			objgamgetapplicationbyclientid.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			// The new instance copies the submit settings of this context before it runs on its
			// own.
			objgamgetapplicationbyclientid.context.SetSubmitInitialConfig(context);
			objgamgetapplicationbyclientid.initialize();
			Submit( executePrivateCatch,objgamgetapplicationbyclientid);
			aP2_Application=this.AV12Application;
			aP3_Errors=this.AV10Errors;
		}

		/// <summary>
		/// Runs on the submitted worker. Any exception is written to the event log and then
		/// rethrown, so it still reaches the caller.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamgetapplicationbyclientid)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMGetApplicationByClientID ====== START ---");
				// The repository id is traced as a number 9 wide with no decimals.
				context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0));
				context.StatusMessage( "GAMTrace-Parm2:"+AV11AppCliId);
			}
			// The lookup returns its own new application object through the ref argument, so the
			// object passed in is replaced, not filled.
			GXt_SdtApplicationSDT1 = AV12Application;
			new gamgetcacheapplicationdata(context ).execute( AV8CacheRepository,  0, "",  AV11AppCliId, ref  GXt_SdtApplicationSDT1) ;
			AV12Application = GXt_SdtApplicationSDT1;
			// An empty application GUID after the cache lookup means no application has this
			// client id, so error 236 is raised with the client id formatted into its message. The
			// application id 0 and the empty application GUID passed to the lookup select the search
			// by client id alone.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV12Application.gxTpr_Guid)) )
			{
				// Any date other than MinValue marks the client as revoked and raises error 111.
				// The application object is still returned, so callers must check the errors
				// before they use it.
				if ( !( AV12Application.gxTpr_Clientrevoked == DateTime.MinValue ) )
				{
					AV9Error = new SdtErrorSDT(context);
					AV9Error.gxTpr_Code = 111;
					AV9Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV9Error.gxTpr_Code));
					AV10Errors.Add(AV9Error, 0);
				}
			}
			else
			{
				AV9Error = new SdtErrorSDT(context);
				AV9Error.gxTpr_Code = 236;
				// The error text is a template whose first placeholder receives the client id; the
				// other eight are filled with "".
				AV9Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV9Error.gxTpr_Code)), AV11AppCliId, "", "", "", "", "", "", "", "");
				AV10Errors.Add(AV9Error, 0);
			}
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-&Application:"+AV12Application.ToJSonString(false, true));
				context.StatusMessage( "GAMTrace-&Errors:"+AV10Errors.ToJSonString(false));
				context.StatusMessage( "GAMTrace-==++-GAMGetApplicationByClientID ====== END !!!");
			}
			cleanup();
		}

		public override void cleanup( )
		{
			// CloseOpenCursors has an empty body here, so cleanup only closes connections for a
			// main instance before exiting.
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV12Application = new SdtApplicationSDT(context);
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			GXt_SdtApplicationSDT1 = new SdtApplicationSDT(context);
			AV9Error = new SdtErrorSDT(context);
			context.Gx_err = 0;
		}

		private string AV11AppCliId ;
		private SdtApplicationSDT aP2_Application ;
		private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtErrorSDT AV9Error ;
		private SdtApplicationSDT AV12Application ;
		private SdtApplicationSDT GXt_SdtApplicationSDT1 ;
	}

}
