using System;
using System.Text;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Reads an HTTP Basic authorization header: drops the "Basic " prefix, decodes the base64
	/// text and splits it at the first colon into client id and password. A header that does not
	/// decode gives both empty.
	/// </summary>
	public class gamstsparsebasicheader : GXProcedure
	{
		public gamstsparsebasicheader( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Authorization ,
							 out string aP1_ClientId ,
							 out string aP2_Password )
		{
			this.AV8Authorization = aP0_Authorization;
			initialize();
			executePrivate();
			aP1_ClientId=this.AV9ClientId;
			aP2_Password=this.AV10Password;
		}

		void executePrivate( )
		{
			AV11Credentials = StringUtil.Trim( StringUtil.Substring( AV8Authorization, 7, StringUtil.Len( AV8Authorization)));
			try
			{
				AV11Credentials = Encoding.UTF8.GetString( Convert.FromBase64String( AV11Credentials));
			}
			catch ( FormatException )
			{
				AV11Credentials = "";
			}
			AV12Colon = StringUtil.StringSearch( AV11Credentials, ":", 1);
			if ( AV12Colon > 0 )
			{
				AV9ClientId = StringUtil.Substring( AV11Credentials, 1, AV12Colon-1);
				AV10Password = StringUtil.Substring( AV11Credentials, AV12Colon+1, StringUtil.Len( AV11Credentials));
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9ClientId = "";
			AV10Password = "";
			AV11Credentials = "";
			context.Gx_err = 0;
		}

		private int AV12Colon ;
		private string AV8Authorization ;
		private string AV9ClientId ;
		private string AV10Password ;
		private string AV11Credentials ;
	}

}
