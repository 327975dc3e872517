/*
 * Dispatches on a mode string to read or write one cookie through the GeneXus context, and copies
 * the value back to the caller by reference.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Reads ("get") or writes ("set") a named HTTP cookie; "set" expires it on the given date.
	/// </summary>
	public class gamcookieapi : GXProcedure
	{
		public gamcookieapi( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Mode ,
							 string aP1_Name ,
							 ref string aP2_Value ,
							 DateTime aP3_Expires ,
							 ref GXBaseCollection<SdtErrorSDT> aP4_Errors )
		{
			this.AV8Mode = aP0_Mode;
			this.AV9Name = aP1_Name;
			this.AV10Value = aP2_Value;
			this.AV11Expires = aP3_Expires;
			initialize();
			executePrivate();
			aP2_Value=this.AV10Value;
		}

		void executePrivate( )
		{
			// The mode is lowered before it is compared, so "GET" or "Set" also match. Any other
			// mode touches no cookie, and Value returns as it was passed in.
			if ( StringUtil.StrCmp(StringUtil.Lower( AV8Mode), "get") == 0 )
			{
				AV10Value = context.GetCookie( AV9Name);
			}
			else if ( StringUtil.StrCmp(StringUtil.Lower( AV8Mode), "set") == 0 )
			{
				// The secure flag is whatever context.GetHttpSecure() reports for the current
				// request.
				context.SetCookie( AV9Name, AV10Value, "", AV11Expires, "", context.GetHttpSecure( ));
			}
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

		private string AV8Mode ;
		private string AV9Name ;
		private string AV10Value ;
		private DateTime AV11Expires ;
	}

}
