using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Tells whether a token is an SSO-REST token; returns its session token, its SSO-REST part and
	/// that part's items.
	/// An SSO-REST token is written "<session token>!SSOREST!<repository GUID>!<client id>";
	/// the server-side part alone is "SSOREST!<repository GUID>!<client id>".
	/// </summary>
	public class gamspecialtokenisssorest : GXProcedure
	{
		public gamspecialtokenisssorest( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Token ,
							 out string aP1_ServerToken ,
							 out string aP2_TokenSSORest ,
							 out GxSimpleCollection<string> aP3_GAMArraySpecialToken ,
							 out bool aP4_isSSORest )
		{
			this.AV8Token = aP0_Token;
			initialize();
			executePrivate();
			aP1_ServerToken=this.AV9ServerToken;
			aP2_TokenSSORest=this.AV10TokenSSORest;
			aP3_GAMArraySpecialToken=this.AV11GAMArraySpecialToken;
			aP4_isSSORest=this.AV12isSSORest;
		}

		void executePrivate( )
		{
			new gamspecialtokengetparts(context ).execute( AV8Token, out  AV13Parts) ;
			new gamspecialtokenidentifyssorest(context ).execute( AV13Parts, out  AV11GAMArraySpecialToken, out  AV12isSSORest) ;
			if ( AV12isSSORest )
			{
				AV9ServerToken = AV13Parts.GetString(1);
				AV10TokenSSORest = AV13Parts.GetString(2)+"!"+AV13Parts.GetString(3)+"!"+AV13Parts.GetString(4);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9ServerToken = "";
			AV10TokenSSORest = "";
			context.Gx_err = 0;
		}

		private bool AV12isSSORest ;
		private string AV8Token ;
		private string AV9ServerToken ;
		private string AV10TokenSSORest ;
		private GxSimpleCollection<string> AV11GAMArraySpecialToken ;
		private GxSimpleCollection<string> AV13Parts ;
	}

}
