/*
 * Rewrites an SSO REST token so that it targets another repository. executePrivate splits the full
 * token into parts and asks the identify step whether they form an SSO REST token. On success it
 * builds a new token from the first part, the given repository GUID and the client id found by
 * identification. execute runs on the caller's context, executeUdp returns the success flag as its
 * result, and executeSubmit queues the work on a new instance through Submit.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamchangerepositoryinexternaltokenssorest : GXProcedure
	{
		public gamchangerepositoryinexternaltokenssorest( )
		{
			// Builds a fresh context and loads its data stores, so this instance owns its
			// connections.
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamchangerepositoryinexternaltokenssorest( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_TokenSSORestFull ,
							 string aP2_RepositoryGUID ,
							 out string aP3_TokenSSORest ,
							 out bool aP4_isOK )
		{
			this.AV10CacheRepository = aP0_CacheRepository;
			this.AV16TokenSSORestFull = aP1_TokenSSORestFull;
			this.AV13RepositoryGUID = aP2_RepositoryGUID;
			this.AV15TokenSSORest = "" ;
			this.AV12isOK = false ;
			initialize();
			executePrivate();
			aP3_TokenSSORest=this.AV15TokenSSORest;
			aP4_isOK=this.AV12isOK;
		}

		public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
								string aP1_TokenSSORestFull ,
								string aP2_RepositoryGUID ,
								out string aP3_TokenSSORest )
		{
			// The flag goes out through the aP4_isOK field, and the same value is returned from
			// AV12isOK.
			execute(aP0_CacheRepository, aP1_TokenSSORestFull, aP2_RepositoryGUID, out aP3_TokenSSORest, out aP4_isOK);
			return AV12isOK ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   string aP1_TokenSSORestFull ,
								   string aP2_RepositoryGUID ,
								   out string aP3_TokenSSORest ,
								   out bool aP4_isOK )
		{
			gamchangerepositoryinexternaltokenssorest objgamchangerepositoryinexternaltokenssorest;
			// The submitted object has its own context, which takes the caller's submit settings
			// before initialize runs.
			objgamchangerepositoryinexternaltokenssorest = new gamchangerepositoryinexternaltokenssorest();
			objgamchangerepositoryinexternaltokenssorest.AV10CacheRepository = aP0_CacheRepository;
			objgamchangerepositoryinexternaltokenssorest.AV16TokenSSORestFull = aP1_TokenSSORestFull;
			objgamchangerepositoryinexternaltokenssorest.AV13RepositoryGUID = aP2_RepositoryGUID;
			objgamchangerepositoryinexternaltokenssorest.AV15TokenSSORest = "" ;
			objgamchangerepositoryinexternaltokenssorest.AV12isOK = false ;
			objgamchangerepositoryinexternaltokenssorest.context.SetSubmitInitialConfig(context);
			objgamchangerepositoryinexternaltokenssorest.initialize();
			Submit( executePrivateCatch,objgamchangerepositoryinexternaltokenssorest);
			aP3_TokenSSORest=this.AV15TokenSSORest;
			aP4_isOK=this.AV12isOK;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamchangerepositoryinexternaltokenssorest)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				// The exception is logged and then rethrown with its stack intact.
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			GXt_objcol_char1 = AV9aTokenSplit;
			// The parts come back in a temporary collection, which then replaces AV9aTokenSplit.
			new gamspecialtokengetparts(context ).execute( AV16TokenSSORestFull, out  GXt_objcol_char1) ;
			AV9aTokenSplit = GXt_objcol_char1;
			// The && short-circuits, so the identify call runs only when the split produced at
			// least two parts. When either test fails, isOK stays false and the output token stays
			// empty, so callers must check isOK before using the token.
			if ( ( AV9aTokenSplit.Count > 1 ) && new gamspecialtokenidentifyssorest(context).executeUdp(  AV9aTokenSplit, out  AV18GAMArraySpecialToken) )
			{
				AV12isOK = true;
				// Index 1 is the first element of this one-based collection. The new token reuses
				// that part, retargeted at the requested repository.
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Token = AV9aTokenSplit.GetString(1);
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Repositoryssorest = AV13RepositoryGUID;
				// Reads position 3 of the parts returned by the identify step. It assumes that
				// position exists whenever identification succeeded.
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Clientidssorest = AV18GAMArraySpecialToken.Item(3);
				GXt_char2 = AV15TokenSSORest;
				new gamgenerateexternaltokenssorest(context ).execute(  AV10CacheRepository,  AV11GAMGenerateSSORestToken_SDT, out  GXt_char2) ;
				AV15TokenSSORest = GXt_char2;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Only an instance that built its own context through the parameterless constructor
			// closes the connections.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		/// <summary>
		/// Empty because this procedure opens no cursors of its own.
		/// </summary>
		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV15TokenSSORest = "" ;
			AV9aTokenSplit = new GxSimpleCollection<string>();
			GXt_objcol_char1 = new GxSimpleCollection<string>();
			AV18GAMArraySpecialToken = new GxSimpleCollection<string>();
			AV11GAMGenerateSSORestToken_SDT = new SdtGAMGenerateSSORestToken_SDT(context);
			GXt_char2 = "" ;
			context.Gx_err = 0;
		}

		private string AV13RepositoryGUID ;
		private string GXt_char2 ;
		private bool AV12isOK ;
		private string AV16TokenSSORestFull ;
		private string AV15TokenSSORest ;
		private string aP3_TokenSSORest ;
		private bool aP4_isOK ;
		private GxSimpleCollection<string> AV9aTokenSplit ;
		private GxSimpleCollection<string> GXt_objcol_char1 ;
		private GxSimpleCollection<string> AV18GAMArraySpecialToken ;
		private SdtCacheRepository AV10CacheRepository ;
		private SdtGAMGenerateSSORestToken_SDT AV11GAMGenerateSSORestToken_SDT ;
	}

}
