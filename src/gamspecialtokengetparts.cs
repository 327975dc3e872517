using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Splits a special token into its parts at each "!" (read 1-based).
	/// An SSO-REST token is written "<session token>!SSOREST!<repository GUID>!<client id>";
	/// the server-side part alone is "SSOREST!<repository GUID>!<client id>".
	/// </summary>
	public class gamspecialtokengetparts : GXProcedure
	{
		public gamspecialtokengetparts( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_TokenSSORestFull ,
							 out GxSimpleCollection<string> aP1_Parts )
		{
			this.AV8TokenSSORestFull = aP0_TokenSSORestFull;
			initialize();
			executePrivate();
			aP1_Parts=this.AV9Parts;
		}

		void executePrivate( )
		{
			AV9Parts = GxRegex.Split(StringUtil.Trim( AV8TokenSSORestFull), "!");
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			context.Gx_err = 0;
		}

		private string AV8TokenSSORestFull ;
		private GxSimpleCollection<string> AV9Parts ;
	}

}
