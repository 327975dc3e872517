using System;
using GeneXus.Application;
using GeneXus.Http.Server;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the browser type of the current request from its User-Agent: 1 Edge, 2 Chrome,
	/// 3 Firefox, 4 Safari, 5 Opera, 6 Internet Explorer, 0 other or no request.
	/// </summary>
	public class gamreturncurrentbrowserid : GXProcedure
	{
		public gamreturncurrentbrowserid( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out short aP0_BrowserId )
		{
			initialize();
			executePrivate();
			aP0_BrowserId=this.AV8BrowserId;
		}

		void executePrivate( )
		{
			AV9UserAgent = StringUtil.Lower( new GxHttpRequest( context).GetHeader("User-Agent"));
			// Order matters: Edge and Opera agents also name Chrome, and Chrome agents name Safari.
			if ( StringUtil.StringSearch( AV9UserAgent, "edg", 1) > 0 )
			{
				AV8BrowserId = 1;
			}
			else if ( ( StringUtil.StringSearch( AV9UserAgent, "opr/", 1) > 0 ) || ( StringUtil.StringSearch( AV9UserAgent, "opera", 1) > 0 ) )
			{
				AV8BrowserId = 5;
			}
			else if ( StringUtil.StringSearch( AV9UserAgent, "chrome", 1) > 0 )
			{
				AV8BrowserId = 2;
			}
			else if ( StringUtil.StringSearch( AV9UserAgent, "firefox", 1) > 0 )
			{
				AV8BrowserId = 3;
			}
			else if ( StringUtil.StringSearch( AV9UserAgent, "safari", 1) > 0 )
			{
				AV8BrowserId = 4;
			}
			else if ( ( StringUtil.StringSearch( AV9UserAgent, "msie", 1) > 0 ) || ( StringUtil.StringSearch( AV9UserAgent, "trident", 1) > 0 ) )
			{
				AV8BrowserId = 6;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8BrowserId = 0;
			AV9UserAgent = "";
			context.Gx_err = 0;
		}

		private short AV8BrowserId ;
		private string AV9UserAgent ;
	}

}
