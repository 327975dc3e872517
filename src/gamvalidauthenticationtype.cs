using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Normalises an authentication type to its domain value: a type the module knows ("GAMLocal",
	/// "OTP", "Saml20", "Twitter", "AppleID") given in any case and with blanks around gets its
	/// canonical spelling; any other type comes back trimmed.
	/// </summary>
	public class gamvalidauthenticationtype : GXProcedure
	{
		public gamvalidauthenticationtype( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_AutType ,
							 out string aP1_AutTypeDom )
		{
			this.AV8AutType = aP0_AutType;
			initialize();
			executePrivate();
			aP1_AutTypeDom=this.AV9AutTypeDom;
		}

		void executePrivate( )
		{
			AV9AutTypeDom = StringUtil.Trim( AV8AutType);
			foreach ( string AV10Domain in new string[] {"GAMLocal", "OTP", "Saml20", "Twitter", "AppleID"} )
			{
				if ( StringUtil.StrCmp(StringUtil.Lower( AV10Domain), StringUtil.Lower( AV9AutTypeDom)) == 0 )
				{
					AV9AutTypeDom = AV10Domain;
				}
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9AutTypeDom = "";
			context.Gx_err = 0;
		}

		private string AV8AutType ;
		private string AV9AutTypeDom ;
	}

}
