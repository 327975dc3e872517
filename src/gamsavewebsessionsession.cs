/*
 * Stores a session object as JSON in the web session when asked to, and writes its inputs and the
 * stored value to the status output when the repository has tracing on. It can run inline on the
 * caller's context through execute or executeUdp. It can also run through executeSubmit, which
 * prepares a separate instance with its own context and then passes executePrivate to Submit.
 * initialize takes the web session from the context, so it must run after the context is set and
 * before executePrivate.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Http;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamsavewebsessionsession : GXProcedure
	{
		/// <summary>
		/// This constructor builds its own context and loads the data stores, and with IsMain true,
		/// cleanup later closes that context's connections.
		/// </summary>
		public gamsavewebsessionsession( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Runs inside the caller's context. IsMain is false, so cleanup leaves the caller's
		/// connections open.
		/// </summary>
		public gamsavewebsessionsession( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 bool aP1_isSaveWebSession ,
							 SdtSessionSDT aP2_Session ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV10isSaveWebSession = aP1_isSaveWebSession;
			this.AV13Session = aP2_Session;
			this.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP3_Errors=this.AV9Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 bool aP1_isSaveWebSession ,
														 SdtSessionSDT aP2_Session )
		{
			// aP3_Errors here is the private field of the same name and serves only as the out
			// target. The returned AV9Errors is the same collection that execute handed out.
			execute(aP0_CacheRepository, aP1_isSaveWebSession, aP2_Session, out aP3_Errors);
			return AV9Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   bool aP1_isSaveWebSession ,
								   SdtSessionSDT aP2_Session ,
								   out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			gamsavewebsessionsession objgamsavewebsessionsession;
			// The new instance copies this context's submit configuration before initialize runs,
			// so the web session it obtains comes from the prepared context.
			objgamsavewebsessionsession = new gamsavewebsessionsession();
			objgamsavewebsessionsession.AV8CacheRepository = aP0_CacheRepository;
			objgamsavewebsessionsession.AV10isSaveWebSession = aP1_isSaveWebSession;
			objgamsavewebsessionsession.AV13Session = aP2_Session;
			objgamsavewebsessionsession.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamsavewebsessionsession.context.SetSubmitInitialConfig(context);
			objgamsavewebsessionsession.initialize();
			Submit( executePrivateCatch,objgamsavewebsessionsession);
			aP3_Errors=this.AV9Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			// An exception from the background run is written to the event log and then rethrown
			// unchanged.
			try
			{
				((gamsavewebsessionsession)stateInfo).executePrivate();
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
				context.StatusMessage( "GAMTrace-==+++GAMSaveWebSessionSession ====== START ---");
				// Str pads the id to width 9 with no decimals, and Trim removes the padding, so
				// repository id 42 is logged as "GAMTrace-Parm1:42".
				context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0)));
				context.StatusMessage( "GAMTrace-Parm2:"+StringUtil.BoolToStr( AV10isSaveWebSession));
				// When tracing is on, the full session JSON goes to the status output, including
				// the token.
				context.StatusMessage( "GAMTrace-Parm3:"+AV13Session.ToJSonString(false, true));
			}
			if ( AV10isSaveWebSession )
			{
				// The whole session is stored as JSON under the key "GAMSession", replacing any
				// earlier value. When isSaveWebSession is false nothing is written, and the error
				// collection is always empty here.
				AV11WebSession.Set("GAMSession", AV13Session.ToJSonString(false, true));
				if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
				{
					// Reads the value back after setting it, so the trace shows what the session
					// holds.
					AV12String = AV11WebSession.Get("GAMSession");
					context.StatusMessage( "GAMTrace-&WebSession:"+AV12String);
				}
			}
			else
			{
				if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
				{
					context.StatusMessage( "GAMTrace-&WebSession: Do not use websession");
				}
			}
			cleanup();
		}

		public override void cleanup( )
		{
			// CloseOpenCursors has nothing to close, because this class declares no cursors.
			// Connections are closed only when this instance owns its context.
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
			AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			// The web session comes from whichever context is current when initialize runs.
			AV11WebSession = context.GetSession();
			AV12String = "" ;
			context.Gx_err = 0;
		}

		private string AV12String ;
		private bool AV10isSaveWebSession ;
		private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
		private IGxSession AV11WebSession ;
		private GXBaseCollection<SdtErrorSDT> AV9Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtSessionSDT AV13Session ;
	}

}
