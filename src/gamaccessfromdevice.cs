/*
 * Inspects the current HTTP request for an OAuth or Bearer authorization token: initialize creates
 * the request wrapper and clears the outputs, executePrivate parses the Authorization header and
 * reads client_id, and execute copies the three results out.
 */
using System;
using GeneXus.Application;
using GeneXus.Http.Server;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Tells whether the current request comes from a device or OAuth client: it carries an
	/// "Authorization: OAuth …" or "Bearer …" token. Returns the token and the request's client_id.
	/// </summary>
	public class gamaccessfromdevice : GXProcedure
	{
		public gamaccessfromdevice( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_OauthToken ,
							 out string aP1_AppClientID ,
							 out bool aP2_isFromDevice )
		{
			initialize();
			executePrivate();
			aP0_OauthToken=this.AV8OauthToken;
			aP1_AppClientID=this.AV9AppClientID;
			aP2_isFromDevice=this.AV10isFromDevice;
		}

		void executePrivate( )
		{
			AV11Authorization = StringUtil.Trim( AV12HttpRequest.GetHeader("Authorization"));
			// Substring is one-based, so characters 1–6 or 1–7 are lower-cased and compared, which
			// makes the prefix check case-insensitive. Because the header was trimmed first, a
			// bare "Bearer " becomes "Bearer" and fails.
			if ( ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Substring( AV11Authorization, 1, 6)), "oauth ") == 0 ) || ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Substring( AV11Authorization, 1, 7)), "bearer ") == 0 ) )
			{
				// The token is everything after the first space: in "Bearer abc" the space is at
				// 7, so the text from 8 on, trimmed, gives "abc".
				AV8OauthToken = StringUtil.Trim( StringUtil.Substring( AV11Authorization, StringUtil.StringSearch( AV11Authorization, " ", 1)+1, StringUtil.Len( AV11Authorization)));
				AV10isFromDevice = ( StringUtil.Len( AV8OauthToken) != 0 );
			}
			// client_id is read whether or not a token was found.
			AV9AppClientID = StringUtil.Trim( AV12HttpRequest.GetValue("client_id"));
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8OauthToken = "";
			AV9AppClientID = "";
			AV10isFromDevice = false;
			AV11Authorization = "";
			AV12HttpRequest = new GxHttpRequest( context);
			context.Gx_err = 0;
		}

		private bool AV10isFromDevice ;
		private string AV8OauthToken ;
		private string AV9AppClientID ;
		private string AV11Authorization ;
		private GxHttpRequest AV12HttpRequest ;
	}

}
