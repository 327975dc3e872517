/*
 * Serves an OAuth-style token request over HTTP. It reads the repository id from the request and
 * loads and connects that repository. It then validates the token request, finds the application
 * by client id, opens a session and writes the session's token back as a JSON body. Every failing
 * stage instead writes an STS error JSON through S111, with the HTTP status picked by that stage.
 * webExecute is the web entry point: it sets up the session cookie and key before running. execute
 * runs inline on a caller's context, and executeSubmit runs a separate instance through Submit;
 * all working state is instance fields that initialize resets before executePrivate runs.
 */
using System;
using GeneXus.Application;
using GeneXus.Encryption;
using GeneXus.Http;
using GeneXus.Http.Server;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class agamstsauthappgetaccesstoken : GXWebProcedure
	{
		public override void webExecute()
		{
			context.SetDefaultTheme("Modern", false);
			initialize();
			// With no session-id cookie (missing, or blank after trailing spaces are trimmed), one
			// is created holding the encryption key encrypted under the server key, so the
			// Decrypt64 below has a value to recover GXKey from.
			if ( String.IsNullOrEmpty(StringUtil.RTrim( context.GetCookie( "GX_SESSION_ID"))) )
			{
				gxcookieaux = context.SetCookie( "GX_SESSION_ID", Encrypt64( Crypto.GetEncryptionKey( ), Crypto.GetServerKey( )), "", DateTime.MinValue, "", (int)(context.GetHttpSecure( )));
			}
			GXKey = Decrypt64( context.GetCookie( "GX_SESSION_ID"), Crypto.GetServerKey( ));
			// Request parameters are read only while nGotPars is zero.
			if ( nGotPars == 0 )
			{
				entryPointCalled = false;
				gxfirstwebparm = GetNextPar( );
				toggleJsOutput = isJsOutputEnabled( );
			}
			// executePrivate runs only when no web error has been recorded, but cleanup runs in
			// both cases.
			if ( GxWebError == 0 )
			{
				executePrivate();
			}
			cleanup();
		}

		/// <summary>
		/// Builds its own context and marks the instance as main, so cleanup closes the connections
		/// this instance opened.
		/// </summary>
		public agamstsauthappgetaccesstoken( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Shares the calling program's context and leaves IsMain false, so cleanup leaves the
		/// caller's connections open.
		/// </summary>
		public agamstsauthappgetaccesstoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( )
		{
			initialize();
			executePrivate();
		}

		/// <summary>
		/// The submitted work runs on a new instance whose context is configured from this one, so
		/// it does not share this instance's fields.
		/// </summary>
		public void executeSubmit( )
		{
			agamstsauthappgetaccesstoken objagamstsauthappgetaccesstoken;
			objagamstsauthappgetaccesstoken = new agamstsauthappgetaccesstoken();
			objagamstsauthappgetaccesstoken.context.SetSubmitInitialConfig(context);
			objagamstsauthappgetaccesstoken.initialize();
			Submit( executePrivateCatch,objagamstsauthappgetaccesstoken);
		}

		/// <summary>
		/// Exceptions from the submitted run are written to the event log and then rethrown, not
		/// swallowed.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((agamstsauthappgetaccesstoken)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// The "repository" request value is passed by ref to the next call, so it may come
			// back replaced by the id that call resolved.
			AV21GUIDRepServer = AV22HttpRequest.GetValue("repository");
			new gamgetrepositoryandsetconnection(context ).execute(  false, ref  AV21GUIDRepServer, out  AV12CacheRepository, out  AV15Errors) ;
			// Trace messages are written only when the loaded repository has tracing enabled.
			if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMSTSAuthAppGetAccessToken ====== START ---");
				context.StatusMessage( "GAMTrace-&CacheRepository:"+AV12CacheRepository.ToJSonString(false, true));
			}
			// Repository errors are answered with status 500 and only the first error's message as
			// the error text.
			if ( AV15Errors.Count > 0 )
			{
				AV14CodeService = 500;
				AV16ErrorService.gxTpr_Error = AV15Errors.Item(1).gxTpr_Message;
				/* Execute user subroutine: 'RETURNERROR' */
				S111 ();
				if ( returnInSub )
				{
					cleanup();
					return;
				}
			}
			else
			{
				// Besides scope, client id and credentials, this call fills AV16ErrorService
				// itself, which is why the rejected branch below sets only the 400 status.
				new gamstsvalidaccesstokenrequest(context ).execute(  AV12CacheRepository, out  AV27Scope, out  AV31ApplicationCliId, out  AV30UserPassword, out  AV16ErrorService, out  AV32isOk) ;
				if ( AV32isOk )
				{
					new gamgetapplicationbyclientid(context ).execute(  AV12CacheRepository,  AV31ApplicationCliId, out  AV10Application, out  AV15Errors) ;
					if ( AV15Errors.Count == 0 )
					{
						new gamstsgetaccesstoken(context ).execute(  AV12CacheRepository,  AV10Application,  AV30UserPassword,  AV27Scope, out  AV34StatusCode, out  AV35StatusDsc, out  AV28Session, out  AV15Errors) ;
						if ( AV15Errors.Count == 0 )
						{
							AV20GAMtokenEndpointSDT.gxTpr_Access_token = AV28Session.gxTpr_Token;
							AV20GAMtokenEndpointSDT.gxTpr_Token_type = "Bearer";
							// The policy gives the token lifetime in minutes and OAuth wants
							// seconds, e.g. 60 minutes becomes 3600.
							AV20GAMtokenEndpointSDT.gxTpr_Expires_in = AV28Session.gxTpr_Securitypolicy.gxTpr_Oauthtokenexpire*60;
							AV20GAMtokenEndpointSDT.gxTpr_Scope = AV28Session.gxTpr_Scope;
							AV23HttpResponse.AddString(AV20GAMtokenEndpointSDT.ToJSonString(false, true));
						}
						else
						{
							// The token step's own status code and description become the HTTP
							// status and error text, instead of a fixed value.
							AV14CodeService = AV34StatusCode;
							AV16ErrorService.gxTpr_Error = AV35StatusDsc;
							/* Execute user subroutine: 'RETURNERROR' */
							S111 ();
							if ( returnInSub )
							{
								cleanup();
								return;
							}
						}
					}
					else
					{
						// Any error from the client-id lookup is reported as 400 "invalid_client",
						// whatever its message says.
						AV14CodeService = 400;
						AV16ErrorService.gxTpr_Error = "invalid_client";
						/* Execute user subroutine: 'RETURNERROR' */
						S111 ();
						if ( returnInSub )
						{
							cleanup();
							return;
						}
					}
				}
				else
				{
					AV14CodeService = 400;
					/* Execute user subroutine: 'RETURNERROR' */
					S111 ();
					if ( returnInSub )
					{
						cleanup();
						return;
					}
				}
			}
			// Both the success path and the error paths reach this point, so non-Ajax responses
			// get the JSON content type in every case.
			if ( ! ( context.isAjaxRequest( ) ) )
			{
				AV23HttpResponse.AppendHeader("Content-Type", "application/json;charset=utf-8");
			}
			if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==++-GAMSTSAuthAppGetAccessToken ====== END !!!");
			}
			if (context.WillRedirect( ))
			{
				context.Redirect( context.wjLoc );
				context.wjLoc = "";
			}
			cleanup();
		}

		/// <summary>
		/// Writes AV14CodeService as the status and AV16ErrorService as the JSON body, so callers
		/// must set both before calling it.
		/// </summary>
		protected void S111( )
		{
			/* 'RETURNERROR' Routine */
			returnInSub = false;
			AV23HttpResponse.Response.StatusCode = AV14CodeService;
			AV23HttpResponse.AddString(AV16ErrorService.ToJSonString(false, true));
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			base.cleanup();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Resets every field to an empty string or a new object, so a reused instance carries
		/// nothing over from an earlier request.
		/// </summary>
		public override void initialize( )
		{
			GXKey = "";
			gxfirstwebparm = "";
			AV21GUIDRepServer = "";
			AV22HttpRequest = new GxHttpRequest( context);
			AV12CacheRepository = new SdtCacheRepository(context);
			AV15Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV16ErrorService = new SdtSTSErrorSDT(context);
			AV27Scope = "";
			AV31ApplicationCliId = "";
			AV30UserPassword = "";
			AV10Application = new SdtApplicationSDT(context);
			AV35StatusDsc = "";
			AV28Session = new SdtSessionSDT(context);
			AV20GAMtokenEndpointSDT = new SdtSTSAuthorizationTokenSDT(context);
			AV23HttpResponse = new GxHttpResponse( context);
			context.Gx_err = 0;
		}

		private short gxcookieaux ;
		private short nGotPars ;
		private short GxWebError ;
		private short AV14CodeService ;
		private short AV34StatusCode ;
		private string GXKey ;
		private string gxfirstwebparm ;
		private string AV21GUIDRepServer ;
		private string AV30UserPassword ;
		private string AV35StatusDsc ;
		private bool entryPointCalled ;
		private bool toggleJsOutput ;
		private bool returnInSub ;
		private bool AV32isOk ;
		private string AV27Scope ;
		private string AV31ApplicationCliId ;
		private GxHttpRequest AV22HttpRequest ;
		private GxHttpResponse AV23HttpResponse ;
		private GXBaseCollection<SdtErrorSDT> AV15Errors ;
		private SdtApplicationSDT AV10Application ;
		private SdtCacheRepository AV12CacheRepository ;
		private SdtSTSErrorSDT AV16ErrorService ;
		private SdtSTSAuthorizationTokenSDT AV20GAMtokenEndpointSDT ;
		private SdtSessionSDT AV28Session ;
	}

}
