/*
 * Gets the display URL of the current HTTP request through ASP.NET Core's GetDisplayUrl. When the
 * context has no HttpContext, it returns the empty string set in initialize.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using Microsoft.AspNetCore.Http.Extensions;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the URL of the current request ("" with no request).
	/// </summary>
	public class gamreturncurrenturl : GXProcedure
	{
		public gamreturncurrenturl( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_URL )
		{
			initialize();
			executePrivate();
			aP0_URL=this.AV8URL;
		}

		void executePrivate( )
		{
			if ( context.HttpContext != null )
			{
				// GetDisplayUrl combines the scheme, host, path base, path and query string of the
				// request.
				AV8URL = context.HttpContext.Request.GetDisplayUrl();
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8URL = "";
			context.Gx_err = 0;
		}

		private string AV8URL ;
	}

}
