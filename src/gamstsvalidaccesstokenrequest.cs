/*
 * Checks that the current HTTP request is a client-credentials token request and extracts its
 * client id, password and scope. The request must be a POST with form-urlencoded content, a
 * grant_type of client_credentials, a Basic Authorization header and a non-empty scope that
 * gamstsvalidscopes accepts; only then is Ok set true. The first check that fails sets the error
 * code: unsupported_grant_type for a wrong grant type and invalid_request for every other failure.
 * Client id, password and scope are filled as soon as they are read, so they can be non-empty even
 * when Ok is false.
 */
using System;
using Microsoft.AspNetCore.Http;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Http.Server;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamstsvalidaccesstokenrequest : GXProcedure
	{
		public override void initialize( )
		{
			AV21Scope = "";
			AV10ClientId = "";
			AV22UserPassword = "";
			AV12Error = new SdtSTSErrorSDT(context);
			// The request object is built from this context, and the checks below read the method,
			// headers and form values through it.
			AV14HttpRequest = new GxHttpRequest( context);
			AV11ContentType = "";
			AV13GrantType = "";
			AV8Authorization = "";
			context.Gx_err = 0;
		}
		private void executePrivate()
		{
			if ( AV9CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMSTSValidAccessTokenRequest ====== START ---");
			}
			AV15Ok = false;
			// Method and content type are compared exactly. A header such as
			// "application/x-www-form-urlencoded; charset=UTF-8" fails and yields invalid_request.
			if ( StringUtil.StrCmp(AV14HttpRequest.Method, "POST") == 0 )
			{
				AV11ContentType = AV14HttpRequest.GetHeader("Content-Type");
				if ( StringUtil.StrCmp(AV11ContentType, "application/x-www-form-urlencoded") == 0 )
				{
					AV13GrantType = AV14HttpRequest.GetValue("grant_type");
					// The grant type is trimmed before comparing, so surrounding spaces are
					// tolerated.
					if ( StringUtil.StrCmp(StringUtil.Trim( AV13GrantType), "client_credentials") == 0 )
					{
						AV8Authorization = AV14HttpRequest.GetHeader("Authorization");
						// The header must begin with the exact prefix "Basic " including its
						// space; otherwise the result is invalid_request.
						if ( StringUtil.StartsWith( AV8Authorization, "Basic ") )
						{
							// The whole header, prefix included, is handed to the parser, which
							// yields the client id and password.
							new gamstsparsebasicheader(context ).execute(  AV8Authorization, out  AV10ClientId, out  AV22UserPassword) ;
							AV21Scope = AV14HttpRequest.GetValue("scope");
							// A scope that is empty or made only of spaces counts as missing.
							if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV21Scope)) )
							{
								// Only a scope accepted here sets Ok. A rejected scope leaves Ok
								// false and reports invalid_request, though AV21Scope still holds
								// the value read.
								if ( new gamstsvalidscopes(context).executeUdp( AV21Scope) )
								{
									AV15Ok = true;
								}
								else
								{
									AV12Error.gxTpr_Error = "invalid_request";
								}
							}
							else
							{
								AV12Error.gxTpr_Error = "invalid_request";
							}
						}
						else
						{
							AV12Error.gxTpr_Error = "invalid_request";
						}
					}
					else
					{
						AV12Error.gxTpr_Error = "unsupported_grant_type";
					}
				}
				else
				{
					AV12Error.gxTpr_Error = "invalid_request";
				}
			}
			else
			{
				AV12Error.gxTpr_Error = "invalid_request";
			}
			// The trace lists every value gathered except the password.
			if ( AV9CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-&ContentType:" + StringUtil.Trim( AV11ContentType));
				context.StatusMessage( "GAMTrace-&GrantType:" + StringUtil.Trim( AV13GrantType));
				context.StatusMessage( "GAMTrace-&ClientId:" + StringUtil.Trim( AV10ClientId));
				context.StatusMessage( "GAMTrace-&Scope:" + StringUtil.Trim( AV21Scope));
				context.StatusMessage( "GAMTrace-&Ok:" + StringUtil.BoolToStr( AV15Ok));
				context.StatusMessage( "GAMTrace-==+++GAMSTSValidAccessTokenRequest ====== END ---");
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public gamstsvalidaccesstokenrequest(IGxContext context)
		{
			this.context = context;
			IsMain = false;
		}

		public gamstsvalidaccesstokenrequest( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Outputs are reset here and again in initialize, so a call never reports values left from
		/// an earlier call on the same instance.
		/// </summary>
		public void execute(  SdtCacheRepository aP0_CacheRepository ,
							  out string aP1_Scope ,
							  out string aP2_ClientId ,
							  out string aP3_UserPassword ,
							  out SdtSTSErrorSDT aP4_Error ,
							  out bool aP5_Ok )
		{
			this.AV9CacheRepository = aP0_CacheRepository;
			this.AV21Scope = "" ;
			this.AV10ClientId = "" ;
			this.AV22UserPassword = "" ;
			this.AV12Error = new SdtSTSErrorSDT(context) ;
			this.AV15Ok = false ;
			initialize();
			executePrivate();
			aP1_Scope=this.AV21Scope;
			aP2_ClientId=this.AV10ClientId;
			aP3_UserPassword=this.AV22UserPassword;
			aP4_Error=this.AV12Error;
			aP5_Ok=this.AV15Ok;
		}

		/// <summary>
		/// Returns Ok directly. The remaining values still come back through the out parameters.
		/// </summary>
		public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
								out string aP1_Scope ,
								out string aP2_ClientId ,
								out string aP3_UserPassword ,
								out SdtSTSErrorSDT aP4_Error )
		{
			execute(aP0_CacheRepository, out aP1_Scope, out aP2_ClientId, out aP3_UserPassword, out aP4_Error, out aP5_Ok);
			return AV15Ok ;
		}

		/// <summary>
		/// Runs the check on a new standalone instance via Submit, after copying the caller's
		/// context configuration onto it.
		/// </summary>
		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   out string aP1_Scope ,
								   out string aP2_ClientId ,
								   out string aP3_UserPassword ,
								   out SdtSTSErrorSDT aP4_Error ,
								   out bool aP5_Ok )
		{
			gamstsvalidaccesstokenrequest objgamstsvalidaccesstokenrequest;
			objgamstsvalidaccesstokenrequest = new gamstsvalidaccesstokenrequest();
			objgamstsvalidaccesstokenrequest.AV9CacheRepository = aP0_CacheRepository;
			objgamstsvalidaccesstokenrequest.AV21Scope = "" ;
			objgamstsvalidaccesstokenrequest.AV10ClientId = "" ;
			objgamstsvalidaccesstokenrequest.AV22UserPassword = "" ;
			objgamstsvalidaccesstokenrequest.AV12Error = new SdtSTSErrorSDT(context) ;
			objgamstsvalidaccesstokenrequest.AV15Ok = false ;
			objgamstsvalidaccesstokenrequest.context.SetSubmitInitialConfig(context);
			objgamstsvalidaccesstokenrequest.initialize();
			Submit( executePrivateCatch,objgamstsvalidaccesstokenrequest);
			aP1_Scope=this.AV21Scope;
			aP2_ClientId=this.AV10ClientId;
			aP3_UserPassword=this.AV22UserPassword;
			aP4_Error=this.AV12Error;
			aP5_Ok=this.AV15Ok;
		}

		/// <summary>
		/// Logs any exception from a submitted run and rethrows it.
		/// </summary>
		private void executePrivateCatch( Object stateInfo )
		{
			try
			{
				((gamstsvalidaccesstokenrequest)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		private string AV22UserPassword ;
		private bool AV15Ok ;
		private string AV21Scope ;
		private string AV8Authorization ;
		private string AV10ClientId ;
		private string AV11ContentType ;
		private string AV13GrantType ;
		private string aP1_Scope ;
		private string aP2_ClientId ;
		private string aP3_UserPassword ;
		private SdtSTSErrorSDT aP4_Error ;
		private bool aP5_Ok ;
		private GxHttpRequest AV14HttpRequest ;
		private SdtCacheRepository AV9CacheRepository ;
		private SdtSTSErrorSDT AV12Error ;
	}
}
