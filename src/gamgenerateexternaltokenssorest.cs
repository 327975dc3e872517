using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Composes the SSO-REST token of a session token for a repository and a client id.
	/// An SSO-REST token is written "<session token>!SSOREST!<repository GUID>!<client id>";
	/// the server-side part alone is "SSOREST!<repository GUID>!<client id>".
	/// </summary>
	public class gamgenerateexternaltokenssorest : GXProcedure
	{
		public gamgenerateexternaltokenssorest( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtGAMGenerateSSORestToken_SDT aP1_GAMGenerateSSORestToken_SDT ,
							 out string aP2_TokenSSORest )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9GAMGenerateSSORestToken_SDT = aP1_GAMGenerateSSORestToken_SDT;
			initialize();
			executePrivate();
			aP2_TokenSSORest=this.AV10TokenSSORest;
		}

		void executePrivate( )
		{
			new gamgenerateservertokenssorest(context ).execute(  AV8CacheRepository,  AV9GAMGenerateSSORestToken_SDT, out  AV10TokenSSORest) ;
			AV10TokenSSORest = StringUtil.Trim( AV9GAMGenerateSSORestToken_SDT.gxTpr_Token)+"!"+AV10TokenSSORest;
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV10TokenSSORest = "";
			context.Gx_err = 0;
		}

		private string AV10TokenSSORest ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtGAMGenerateSSORestToken_SDT AV9GAMGenerateSSORestToken_SDT ;
	}

}
