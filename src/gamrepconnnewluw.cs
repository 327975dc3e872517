/*
 * Runs gamrepconn inside its own context and returns the client connection and an error collection
 * to the caller. The repository, server connection and client connection arguments are copied into
 * fields, gamrepconn runs on them, and the possibly replaced client connection and the errors are
 * copied back out. execute runs this in the calling thread and executeUdp returns the errors as
 * its result. executeSubmit sets up a fresh instance and hands it to Submit, which runs
 * executePrivateCatch on it. executePrivate always ends with cleanup, which closes connections
 * only for a main instance and then calls ExitApp.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Procedure;
using GeneXus.XML;
using GeneXus.Search;
using System.Data.SqlTypes;
using GeneXus.Data.NTier;

namespace GeneXus.Security.API
{
	public class gamrepconnnewluw : GXProcedure
	{
		public gamrepconnnewluw( )
		{
			DisconnectAtCleanup = true;
			context = new GeneXus.Application.GxContext( ) ;
			// A brand-new context has no data stores yet, so they are loaded before any procedure
			// uses it.
			DataStoreUtil.LoadDataStores( context);

			IsMain = true;
			context.SetDefaultTheme("Modern"	, false);
		}

		public gamrepconnnewluw( IGxContext context )
		{
			DisconnectAtCleanup = true;
			// The instance works on the value returned by UtlClone rather than on the caller's
			// context object itself.
			context = context.UtlClone();
			this.context = context;
			// Not main, but DisconnectAtCleanup is set, so cleanup closes the cloned context's connections.
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
			SdtCacheConnectionSrv aP1_CacheConnectionSrv ,
			ref SdtCacheConnectionCli aP2_CacheConnectionCli ,
			out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV10CacheRepository = aP0_CacheRepository;
			this.AV9CacheConnectionSrv = aP1_CacheConnectionSrv;
			this.AV8CacheConnectionCli = aP2_CacheConnectionCli;
			this.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			// initialize sets Gx_err to 0 and puts a new empty collection in AV11Errors before
			// gamrepconn runs.
			initialize();
			executePrivate();
			// The client connection is a ref argument, so it is copied back in case gamrepconn
			// replaced it.
			aP2_CacheConnectionCli=this.AV8CacheConnectionCli;
			aP3_Errors=this.AV11Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
			SdtCacheConnectionSrv aP1_CacheConnectionSrv ,
			ref SdtCacheConnectionCli aP2_CacheConnectionCli )
		{
			// The out value goes into the aP3_Errors field, and the result is AV11Errors, which
			// execute has just set.
			execute(aP0_CacheRepository, aP1_CacheConnectionSrv, ref aP2_CacheConnectionCli, out aP3_Errors);
			return AV11Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
			SdtCacheConnectionSrv aP1_CacheConnectionSrv ,
			ref SdtCacheConnectionCli aP2_CacheConnectionCli ,
			out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			gamrepconnnewluw objgamrepconnnewluw;
			objgamrepconnnewluw = new gamrepconnnewluw();
			objgamrepconnnewluw.AV10CacheRepository = aP0_CacheRepository;
			objgamrepconnnewluw.AV9CacheConnectionSrv = aP1_CacheConnectionSrv;
			objgamrepconnnewluw.AV8CacheConnectionCli = aP2_CacheConnectionCli;
			objgamrepconnnewluw.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			// The new instance's context takes its initial configuration from this instance's
			// context before it is queued.
			objgamrepconnnewluw.context.SetSubmitInitialConfig(context);
			objgamrepconnnewluw.initialize();
			Submit( executePrivateCatch,objgamrepconnnewluw);
			aP2_CacheConnectionCli=this.AV8CacheConnectionCli;
			aP3_Errors=this.AV11Errors;
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamrepconnnewluw)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				// The exception is logged and then rethrown, so the failure still reaches Submit's
				// caller.
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// gamrepconn gets this instance's context and writes its errors straight into
			// AV11Errors.
			new gamrepconn(context ).execute( AV10CacheRepository, AV9CacheConnectionSrv, ref  AV8CacheConnectionCli, out  AV11Errors) ;
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Instances built from a caller's context are not main, so they skip this step.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize( )
		{
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			context.Gx_err = 0;
		}

		private SdtCacheConnectionCli aP2_CacheConnectionCli ;
		private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
		private SdtCacheConnectionCli AV8CacheConnectionCli ;
		private SdtCacheConnectionSrv AV9CacheConnectionSrv ;
		private SdtCacheRepository AV10CacheRepository ;
	}

}
