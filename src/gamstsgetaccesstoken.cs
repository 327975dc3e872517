/*
 * Issues an OAuth access token for an application that acts as a security token server. It uses
 * the user GUID configured on that application, together with the password and scope passed in.
 * executePrivate first requires the STS protocol to be enabled with mode "server", then loads that
 * user through userapi and calls gamgetoauthaccesstoken with a local GAM login. Finally it checks
 * the application's permissions for the scope through gamstsvalidapppermissions. Failures come
 * back as status 400 with "invalid_client" or "unauthorized_client" plus an ErrorSDT in the error
 * collection; on success the status stays 0 and the session from the token call is returned.
 */
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Programs;
using GeneXus.Programs.genexussecuritycommon;
using GeneXus.Utils;
using System;
namespace GeneXus.Security.API
{
	public class gamstsgetaccesstoken : GXProcedure
	{
		public gamstsgetaccesstoken( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			context.SetDefaultTheme("Modern");
			IsMain = true;
		}

		/// <summary>
		/// Uses the caller's context as is, without cloning it, and leaves IsMain false so cleanup
		/// keeps the connections open.
		/// </summary>
		public gamstsgetaccesstoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// Outputs start as status 0, an empty description, a new session and an empty error list,
		/// so a caller can recognise success as status 0 with no errors.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
								 SdtApplicationSDT aP1_Application ,
								 string aP2_UserPassword ,
								 string aP3_Scope ,
								out short aP4_StatusCode ,
								out string aP5_StatusDsc ,
								out SdtSessionSDT aP6_Session ,
								out GXBaseCollection<SdtErrorSDT> aP7_Errors )
		{
			this.AV10CacheRepository = aP0_CacheRepository;
			this.AV9Application = aP1_Application;
			this.AV24UserPassword = aP2_UserPassword;
			this.AV19Scope = aP3_Scope;
			this.AV21StatusCode = 0 ;
			this.AV22StatusDsc = "" ;
			this.AV20Session = new SdtSessionSDT(context) ;
			this.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP4_StatusCode=this.AV21StatusCode;
			aP5_StatusDsc=this.AV22StatusDsc;
			aP6_Session=this.AV20Session;
			aP7_Errors=this.AV12Errors;
		}

		/// <summary>
		/// Does the same as execute but returns the error collection instead of passing it out.
		/// </summary>
		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
										 SdtApplicationSDT aP1_Application ,
										 string aP2_UserPassword ,
										 string aP3_Scope ,
										out short aP4_StatusCode ,
										out string aP5_StatusDsc ,
										out SdtSessionSDT aP6_Session )
		{
			execute(aP0_CacheRepository, aP1_Application, aP2_UserPassword, aP3_Scope, out aP4_StatusCode, out aP5_StatusDsc, out aP6_Session, out aP7_Errors);
			return AV12Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
										 SdtApplicationSDT aP1_Application ,
										 string aP2_UserPassword ,
										 string aP3_Scope ,
										out short aP4_StatusCode ,
										out string aP5_StatusDsc ,
										out SdtSessionSDT aP6_Session ,
										out GXBaseCollection<SdtErrorSDT> aP7_Errors )
		{
			gamstsgetaccesstoken objgamstsgetaccesstoken;
			objgamstsgetaccesstoken = new gamstsgetaccesstoken();
			objgamstsgetaccesstoken.AV10CacheRepository = aP0_CacheRepository;
			objgamstsgetaccesstoken.AV9Application = aP1_Application;
			objgamstsgetaccesstoken.AV24UserPassword = aP2_UserPassword;
			objgamstsgetaccesstoken.AV19Scope = aP3_Scope;
			objgamstsgetaccesstoken.AV21StatusCode = 0 ;
			objgamstsgetaccesstoken.AV22StatusDsc = "" ;
			objgamstsgetaccesstoken.AV20Session = new SdtSessionSDT(context) ;
			objgamstsgetaccesstoken.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamstsgetaccesstoken.context.SetSubmitInitialConfig(context);
			objgamstsgetaccesstoken.initialize();
			Submit( executePrivateCatch,objgamstsgetaccesstoken);
			aP4_StatusCode=this.AV21StatusCode;
			aP5_StatusDsc=this.AV22StatusDsc;
			aP6_Session=this.AV20Session;
			aP7_Errors=this.AV12Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamstsgetaccesstoken)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw ;
			}
		}

		void executePrivate( )
		{
			// Both conditions must hold. Otherwise error 230 is added and the call ends with
			// invalid_client without calling the token procedure.
			if ( AV9Application.gxTpr_Stsprotocolenable && StringUtil.StrCmp(AV9Application.gxTpr_Stsmode, "server") == 0 )
			{
				AV15GAMOauthAuthentication_in.gxTpr_Authenticationtypename = "local";
				AV15GAMOauthAuthentication_in.gxTpr_Repository = AV10CacheRepository.gxTpr_Guid;
				AV23User = new SdtUserSDT(context) ;
				AV23User.gxTpr_Guid = AV9Application.gxTpr_Stsauthorizationuserguid;
				// AV12Errors is an out argument here and again in the token call below, so only
				// the token call's collection reaches the check that follows.
				new GeneXus.Programs.genexussecuritycommon.userapi(context ).execute( "Display", AV23User, out  AV12Errors) ;
				AV13GAMGetOauthAccessToken_IN.gxTpr_Authenticationtype = "GAMLocal";
				// The token request logs in with the name found for the configured user GUID, not
				// with a name supplied by the caller.
				AV13GAMGetOauthAccessToken_IN.gxTpr_Username = AV23User.gxTpr_Name;
				AV13GAMGetOauthAccessToken_IN.gxTpr_Userpassword = AV24UserPassword;
				AV13GAMGetOauthAccessToken_IN.gxTpr_Scope = AV19Scope;
				// These request options are fixed for every call to this procedure.
				AV13GAMGetOauthAccessToken_IN.gxTpr_Sessiontype = 3;
				AV13GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession = true;
				AV13GAMGetOauthAccessToken_IN.gxTpr_Login2steps = false;
				new gamgetoauthaccesstoken(context ).execute(  AV10CacheRepository,  AV9Application,  AV15GAMOauthAuthentication_in,  AV13GAMGetOauthAccessToken_IN, out  AV18RedirURL, out  AV8AccessCode, out  AV20Session, out  AV14GAMOauth20AccessTokenSDT, out  AV16isOk, out  AV12Errors) ;
				// The permission check runs only when isOk is true and the error list is empty. If
				// either fails, the result is invalid_client with whatever errors the token call
				// returned.
				if ( AV16isOk && AV12Errors.Count == 0 )
				{
					// GXt_boolean1 carries the out result of the permission check back into
					// AV17Ok.
					GXt_boolean1 = AV17Ok;
					new GeneXus.Security.API.gamstsvalidapppermissions(context ).execute(  AV10CacheRepository,  AV20Session,  AV19Scope, out  GXt_boolean1) ;
					AV17Ok = GXt_boolean1;
					// A token that was issued but lacks permission for the scope yields error 139
					// and unauthorized_client, while AV20Session still holds the session from the
					// token call.
					if ( ! AV17Ok )
					{
						AV11Error = new SdtErrorSDT(context) ;
						AV11Error.gxTpr_Code = 139;
						// The message text is looked up from the error code through
						// gxdomaingamerrormessages.
						AV11Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context,AV11Error.gxTpr_Code);
						AV12Errors.Add(AV11Error, 0);
						AV21StatusCode = 400;
						AV22StatusDsc = "unauthorized_client";
					}
				}
				else
				{
					AV21StatusCode = 400;
					AV22StatusDsc = "invalid_client";
				}
			}
			else
			{
				AV11Error = new SdtErrorSDT(context) ;
				AV11Error.gxTpr_Code = 230;
				AV11Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context,AV11Error.gxTpr_Code);
				AV12Errors.Add(AV11Error, 0);
				AV21StatusCode = 400;
				AV22StatusDsc = "invalid_client";
			}
			cleanup();
		}

		/// <summary>
		/// Closes the connections only when this instance created its own context.
		/// </summary>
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

		/// <summary>
		/// Creates fresh request, user and result objects before each run; executePrivate writes
		/// into these objects without creating them.
		/// </summary>
		public override void initialize( )
		{
			AV22StatusDsc = "";
			AV20Session = new SdtSessionSDT(context);
			AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV15GAMOauthAuthentication_in = new SdtGAMOauthAuthentication_in(context);
			AV23User = new SdtUserSDT(context);
			AV13GAMGetOauthAccessToken_IN = new SdtGAMGetOauthAccessToken_IN(context);
			AV18RedirURL = "";
			AV8AccessCode = "";
			AV14GAMOauth20AccessTokenSDT = new SdtOauth20AccessTokenSDT(context);
			AV11Error = new SdtErrorSDT(context);
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}

		private short AV21StatusCode ;
		private string AV24UserPassword ;
		private string AV22StatusDsc ;
		private string AV8AccessCode ;
		private bool AV16isOk ;
		private bool AV17Ok ;
		private bool GXt_boolean1 ;
		private string AV19Scope ;
		private string AV18RedirURL ;
		private short aP4_StatusCode ;
		private string aP5_StatusDsc ;
		private SdtSessionSDT aP6_Session ;
		private GXBaseCollection<SdtErrorSDT> aP7_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV12Errors ;
		private SdtApplicationSDT AV9Application ;
		private SdtCacheRepository AV10CacheRepository ;
		private SdtErrorSDT AV11Error ;
		private SdtGAMGetOauthAccessToken_IN AV13GAMGetOauthAccessToken_IN ;
		private SdtOauth20AccessTokenSDT AV14GAMOauth20AccessTokenSDT ;
		private SdtGAMOauthAuthentication_in AV15GAMOauthAuthentication_in ;
		private SdtSessionSDT AV20Session ;
		private SdtUserSDT AV23User ;
	}

}
