using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Tells whether the parts of a special token form an SSO-REST token and returns its SSO-REST
	/// part: 1 the "SSOREST" mark, 2 the repository GUID, 3 the client id.
	/// An SSO-REST token is written "<session token>!SSOREST!<repository GUID>!<client id>";
	/// the server-side part alone is "SSOREST!<repository GUID>!<client id>".
	/// </summary>
	public class gamspecialtokenidentifyssorest : GXProcedure
	{
		public gamspecialtokenidentifyssorest( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( GxSimpleCollection<string> aP0_Parts ,
							 out GxSimpleCollection<string> aP1_GAMArraySpecialToken ,
							 out bool aP2_isSSORest )
		{
			this.AV8Parts = aP0_Parts;
			initialize();
			executePrivate();
			aP1_GAMArraySpecialToken=this.AV9GAMArraySpecialToken;
			aP2_isSSORest=this.AV10isSSORest;
		}

		public bool executeUdp( GxSimpleCollection<string> aP0_Parts ,
								out GxSimpleCollection<string> aP1_GAMArraySpecialToken )
		{
			execute(aP0_Parts, out aP1_GAMArraySpecialToken, out aP2_isSSORest);
			return AV10isSSORest ;
		}

		void executePrivate( )
		{
			if ( ( AV8Parts.Count == 4 ) && ( StringUtil.StrCmp(AV8Parts.GetString(2), "SSOREST") == 0 ) && ( StringUtil.Len( AV8Parts.GetString(1)) != 0 ) )
			{
				AV10isSSORest = true;
				AV9GAMArraySpecialToken.Add(AV8Parts.GetString(2), 0);
				AV9GAMArraySpecialToken.Add(AV8Parts.GetString(3), 0);
				AV9GAMArraySpecialToken.Add(AV8Parts.GetString(4), 0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9GAMArraySpecialToken = new GxSimpleCollection<string>();
			AV10isSSORest = false;
			context.Gx_err = 0;
		}

		private bool AV10isSSORest ;
		private bool aP2_isSSORest ;
		private GxSimpleCollection<string> AV8Parts ;
		private GxSimpleCollection<string> AV9GAMArraySpecialToken ;
	}

}
