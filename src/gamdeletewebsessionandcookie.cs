/*
 * Clears the caller's GAM login state in two steps: first the server-side session entry, then the
 * browser cookie. A trace line is written first when the repository enables tracing.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Removes the session kept under "GAMSession" from the web session and expires the web
	/// session's cookie.
	/// </summary>
	public class gamdeletewebsessionandcookie : GXProcedure
	{
		public gamdeletewebsessionandcookie( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 bool aP1_isRedirect )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-GAMDeleteWebSessionAndCookie");
			}
			context.GetSession().Remove("GAMSession");
			// An empty value with an expiry date in the past makes the browser discard the cookie.
			context.SetCookie( "GX_SESSION_ID", "", "", new DateTime(2000, 1, 1), "", 0);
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

		private SdtCacheRepository AV8CacheRepository ;
	}

}
