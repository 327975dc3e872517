/*
 * Checks whether a repository allows OAuth access for a session type and returns the resulting
 * errors. Only session type 3 is checked. If the repository's allow-OAuth flag is false, one error
 * with code 100 and its domain message is added; any other type, or a repository that allows
 * access, yields an empty collection. execute copies the inputs into fields, runs executePrivate
 * and hands back the collection. executeUdp returns that same collection directly.
 */
using System;
using GeneXus.Application;
using GeneXus.Http;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamvalidrepositoryoauthprotocolenable : GXProcedure
	{
		public gamvalidrepositoryoauthprotocolenable( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamvalidrepositoryoauthprotocolenable( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 short aP1_SessionType ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV14SessionType = aP1_SessionType;
			// This collection is replaced by the new one that initialize creates on the next line,
			// so the collection handed back is initialize's.
			this.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP2_Errors=this.AV10Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 short aP1_SessionType )
		{
			// The out value is written to a spare field; the result comes from AV10Errors, the
			// same collection execute hands out.
			execute(aP0_CacheRepository, aP1_SessionType, out aP2_Errors);
			return AV10Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   short aP1_SessionType ,
								   out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			gamvalidrepositoryoauthprotocolenable objgamvalidrepositoryoauthprotocolenable;
			objgamvalidrepositoryoauthprotocolenable = new gamvalidrepositoryoauthprotocolenable();
			objgamvalidrepositoryoauthprotocolenable.AV8CacheRepository = aP0_CacheRepository;
			objgamvalidrepositoryoauthprotocolenable.AV14SessionType = aP1_SessionType;
			objgamvalidrepositoryoauthprotocolenable.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamvalidrepositoryoauthprotocolenable.context.SetSubmitInitialConfig(context);
			objgamvalidrepositoryoauthprotocolenable.initialize();
			Submit( executePrivateCatch,objgamvalidrepositoryoauthprotocolenable);
			aP2_Errors=this.AV10Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamvalidrepositoryoauthprotocolenable)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Session types other than 3 pass without any check, so the returned collection stays
			// empty for them.
			if ( AV14SessionType == 3 )
			{
				if ( ! AV8CacheRepository.gxTpr_Allowoauthaccess )
				{
					AV9Error = new SdtErrorSDT(context);
					AV9Error.gxTpr_Code = 100;
					// The text is looked up from the error-message domain by the code, so it
					// always matches the code set on the line above.
					AV9Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV9Error.gxTpr_Code));
					AV10Errors.Add(AV9Error, 0);
				}
			}
			cleanup();
		}

		public override void cleanup( )
		{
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
			// A fresh collection per run means errors from an earlier call on the same instance
			// are never carried into this result.
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV9Error = new SdtErrorSDT(context);
			context.Gx_err = 0;
		}

		private short AV14SessionType ;
		private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtErrorSDT AV9Error ;
	}

}
