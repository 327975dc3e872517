/*
 * Runs a username-and-password OAuth login against a cached repository and returns one of three
 * results: an access-token bundle with an access code, a redirect URL, or a list of errors.
 * execute stores the four inputs in fields, resets the outputs and calls initialize and then
 * executePrivate, which does all the work; afterwards execute copies the fields to its out
 * parameters. executePrivate does its steps in this order: it checks that the repository allows
 * the protocol, may reuse a stored web session, settles the authentication type and logs in. If
 * login fails, it records the failed state in the session; if login succeeds, it validates a grant
 * and fills the token. Most errors collect in AV22Errors, and tracing goes to
 * context.StatusMessage whenever the repository's Enabletracing is above zero.
 */
using System;
using GeneXus.Utils;

namespace GeneXus.Security.API
{
    /// <summary>
    /// Keeps the state of one call in fields: AV-prefixed fields are working variables, aP-prefixed
    /// fields match out parameters, and GXt_ fields are temporaries that carry values through out
    /// and ref calls.
    /// </summary>
    public class gamgetoauthaccesstoken : GeneXus.Procedure.GXProcedure
    {
        /// <summary>
        /// Session type passed to the login, session and grant parameter objects; an input value of
        /// 0 becomes 3.
        /// </summary>
        private short AV57SessionType;
        private short AV33RememberUserType;
        /// <summary>
        /// Returned through aP5_AccessCode; set only after a successful grant, from the grant
        /// parameter object.
        /// </summary>
        private string AV48AccessCode;
        /// <summary>
        /// Plain password copied from the input before the input's copy can be masked for tracing;
        /// login is given this copy.
        /// </summary>
        private string AV43UserPassword;
        /// <summary>
        /// Authentication type from the input; replaced when the type name falls back to the
        /// repository default.
        /// </summary>
        private string AV17AutType;
        /// <summary>
        /// Compared with a stored session's Initialdeviceid to decide whether that session may be
        /// reused.
        /// </summary>
        private string AV20DeviceId;
        /// <summary>
        /// Authentication type name finally chosen, either the requested or stored name or the
        /// repository default.
        /// </summary>
        private string AV41UserAutTypeName;
        /// <summary>
        /// Output of gamvalidauthenticationtype for AV17AutType; the login, session and grant
        /// parameters get this value, not AV17AutType.
        /// </summary>
        private string AV64AutTypeDom;
        /// <summary>
        /// Temporary string for out calls: it first receives the validated type, then the SSO REST
        /// server token.
        /// </summary>
        private string GXt_char3;
        private System.DateTime AV30Now;
        /// <summary>
        /// Returned as aP8_isOK; set to true only after a successful grant or when a login redirect
        /// URL is returned.
        /// </summary>
        private bool AV28isOK;
        /// <summary>
        /// Result of the type and name checks; it decides whether the repository default is used.
        /// </summary>
        private bool AV45isValid;
        private bool GXt_boolean2;
        /// <summary>
        /// True when login returned no errors; it opens the grant or redirect stage and closes the
        /// failure-recording stage.
        /// </summary>
        private bool AV27GenerateGrant;
        /// <summary>
        /// Set by gamvalidcreategrantaccess; the token is filled only when it is true.
        /// </summary>
        private bool AV29IsOKGrant;
        /// <summary>
        /// Token picked over the plain session token when SSO REST or external tokens apply.
        /// </summary>
        private string AV60Token;
        /// <summary>
        /// Returned as aP4_RedirURL; filled only from AV32RedirURLLogin when the authentication
        /// type asks for a redirect.
        /// </summary>
        private string AV31RedirURL;
        private string AV42UserName;
        /// <summary>
        /// Redirect URL produced by the login call; it is copied to the output only on the redirect
        /// path.
        /// </summary>
        private string AV32RedirURLLogin;
        private string aP4_RedirURL;
        private string aP5_AccessCode;
        private SdtSessionSDT aP6_Session;
        private SdtOauth20AccessTokenSDT aP7_Oauth20AccessTokenSDT;
        private bool aP8_isOK;
        /// <summary>
        /// executeUdp passes this field as execute's out target for the errors and then returns
        /// AV22Errors, which is the same collection.
        /// </summary>
        private GeneXus.Utils.GXBaseCollection<SdtErrorSDT> aP9_Errors;
        /// <summary>
        /// Error list returned to the caller. gamvalidrepositoryoauthprotocolenable fills it first,
        /// login failures are appended, and gamvalidcreategrantaccess replaces it through its out
        /// parameter.
        /// </summary>
        private GeneXus.Utils.GXBaseCollection<SdtErrorSDT> AV22Errors;
        /// <summary>
        /// Errors from the login call; an empty list means the login succeeded.
        /// </summary>
        private GeneXus.Utils.GXBaseCollection<SdtErrorSDT> AV16AuthErrors;
        /// <summary>
        /// Errors from revalidating the web session after an OTP failure; they are appended to
        /// AV22Errors.
        /// </summary>
        private GeneXus.Utils.GXBaseCollection<SdtErrorSDT> AV63Errors2;
        /// <summary>
        /// Errors written by gamsessionapi on the failure path.
        /// </summary>
        private GeneXus.Utils.GXBaseCollection<SdtErrorSDT> AV37SessionErrors;
        private SdtApplicationSDT AV49Application;
        /// <summary>
        /// Repository settings passed to almost every call; its Enabletracing turns on the trace
        /// messages.
        /// </summary>
        private SdtCacheRepository AV19CacheRepository;
        /// <summary>
        /// Authentication type record returned by login; its Type, Redirtoauthenticate and
        /// Twofactorauthentication settings steer the later branches.
        /// </summary>
        private SdtCacheRepository_Authentication AV15AuthenticationType;
        private SdtCacheRepository_Authentication AV62AuthenticationType2FA;
        private SdtCacheConnectionCli AV18CacheConnectionCli;
        /// <summary>
        /// initialize creates this object fresh; its Id becomes AV20DeviceId.
        /// </summary>
        private GeneXus.Core.genexus.client.SdtClientInformation AV8ClientInformation;
        /// <summary>
        /// Filled field by field before login and passed by ref, so the login call can write back
        /// values such as Userdatareqcompletekey, which the session parameters read later.
        /// </summary>
        private SdtGAMAuthenticationLoginParSDT AV24GAMAuthenticationLoginPar;
        private SdtGAMAuthenticationUserExecuteEventsSDT AV51GAMAuthenticationUserExecuteEventsSDT;
        /// <summary>
        /// Login output from an external provider: OTP step, application data and external access
        /// and refresh tokens, copied into the session or grant parameters.
        /// </summary>
        private SdtGAMExternalAuthenticationOutputSDT AV52GAMExternalAuthenticationOutput;
        private SdtGAMGeneralSettingSDT AV61GAMGeneralSettingSDT;
        private SdtGAMGenerateSSORestToken_SDT AV59GAMGenerateSSORestToken_SDT;
        /// <summary>
        /// Caller's input; when general tracing is not 99, its Userpassword is overwritten with
        /// asterisks in place.
        /// </summary>
        private SdtGAMGetOauthAccessToken_IN AV53GAMGetOauthAccessToken_IN;
        /// <summary>
        /// Caller's input; its Authenticationtypename is trimmed and lower-cased in place and may
        /// be filled from a reused session.
        /// </summary>
        private SdtGAMOauthAuthentication_in AV25GAMOauthAuthentication_in;
        private SdtGAMSessionJSON_SDT AV54GAMSessionJSON_SDT;
        private SdtOauth20AccessTokenSDT AV55Oauth20AccessTokenSDT;
        private SdtSecurityPolicySDT AV35SecurityPolicy;
        /// <summary>
        /// Session returned to the caller; it may be the reused stored session, and the session and
        /// grant calls update it by ref.
        /// </summary>
        private SdtSessionSDT AV36Session;
        /// <summary>
        /// Stored web session read at the start; it is kept, replaced by an empty object or copied
        /// to AV36Session depending on the reuse checks.
        /// </summary>
        private SdtSessionSDT AV39SessionTmp;
        private SdtSessionSDT GXt_SdtSessionSDT1;
        private SdtUserSDT AV40User;
        /// <summary>
        /// Parameters for gamsessionapi on the failure path; Mode records why the login failed.
        /// </summary>
        private SdtAPISessionParSDT AV38SessionPar;
        /// <summary>
        /// Grant parameters; Sessionmode LOGINFROMTMP marks a reused session, and after the grant
        /// call it carries back the Accesscode.
        /// </summary>
        private SdtValidCreateGrantAccessParSDT AV44ValidCreateGrantAccessParSDT;
        /// <summary>
        /// Standalone constructor: it builds its own context and loads the data stores, and IsMain
        /// set to true makes cleanup close the connections.
        /// </summary>
        public gamgetoauthaccesstoken()
        {
            context = new GeneXus.Application.GxContext();
            GeneXus.Data.NTier.DataStoreUtil.LoadDataStores(context);
            IsMain = true;
            context.SetDefaultTheme("Modern", false);
        }

        /// <summary>
        /// Constructor used when another program calls this one: it shares the caller's context,
        /// and IsMain set to false leaves those connections open at cleanup.
        /// </summary>
        public gamgetoauthaccesstoken(GeneXus.Application.IGxContext context)
        {
            this.context = context;
            IsMain = false;
        }

        /// <summary>
        /// Synchronous entry point. The input objects are held, not cloned, so the in-place edits
        /// to the password and type name reach the caller's objects.
        /// </summary>
        public void execute(SdtCacheRepository aP0_CacheRepository, SdtApplicationSDT aP1_Application, SdtGAMOauthAuthentication_in aP2_GAMOauthAuthentication_in, SdtGAMGetOauthAccessToken_IN aP3_GAMGetOauthAccessToken_IN, out string aP4_RedirURL, out string aP5_AccessCode, out SdtSessionSDT aP6_Session, out SdtOauth20AccessTokenSDT aP7_Oauth20AccessTokenSDT, out bool aP8_isOK, out GeneXus.Utils.GXBaseCollection<SdtErrorSDT> aP9_Errors)
        {
            this.AV19CacheRepository = aP0_CacheRepository;
            this.AV49Application = aP1_Application;
            this.AV25GAMOauthAuthentication_in = aP2_GAMOauthAuthentication_in;
            this.AV53GAMGetOauthAccessToken_IN = aP3_GAMGetOauthAccessToken_IN;
            // Outputs are reset here and again in initialize, so each call starts with empty
            // strings, new objects and isOK false.
            this.AV31RedirURL = "" ;
            this.AV48AccessCode = "" ;
            this.AV36Session = new SdtSessionSDT(context) ;
            this.AV55Oauth20AccessTokenSDT = new SdtOauth20AccessTokenSDT(context) ;
            this.AV28isOK = false ;
            this.AV22Errors = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
            // initialize has to run before executePrivate, because it creates the SDT fields that
            // executePrivate reads or passes by ref, such as AV24 and AV44.
            initialize();
            executePrivate();
            // The out values are copied only after executePrivate returns, so they reflect its
            // final field values.
            aP4_RedirURL=this.AV31RedirURL;
            aP5_AccessCode=this.AV48AccessCode;
            aP6_Session=this.AV36Session;
            aP7_Oauth20AccessTokenSDT=this.AV55Oauth20AccessTokenSDT;
            aP8_isOK=this.AV28isOK;
            aP9_Errors=this.AV22Errors;
        }

        /// <summary>
        /// Same as execute, but the error list is the return value instead of an out parameter.
        /// </summary>
        public GeneXus.Utils.GXBaseCollection<SdtErrorSDT> executeUdp(SdtCacheRepository aP0_CacheRepository, SdtApplicationSDT aP1_Application, SdtGAMOauthAuthentication_in aP2_GAMOauthAuthentication_in, SdtGAMGetOauthAccessToken_IN aP3_GAMGetOauthAccessToken_IN, out string aP4_RedirURL, out string aP5_AccessCode, out SdtSessionSDT aP6_Session, out SdtOauth20AccessTokenSDT aP7_Oauth20AccessTokenSDT, out bool aP8_isOK)
        {
            execute(aP0_CacheRepository, aP1_Application, aP2_GAMOauthAuthentication_in, aP3_GAMGetOauthAccessToken_IN, out aP4_RedirURL, out aP5_AccessCode, out aP6_Session, out aP7_Oauth20AccessTokenSDT, out aP8_isOK, out aP9_Errors);
            return AV22Errors;
        }

        /// <summary>
        /// Queues the work on a new instance through Submit, with executePrivateCatch as the
        /// callback; the new instance's inputs and reset outputs are set directly because its
        /// execute is not called.
        /// </summary>
        public void executeSubmit(SdtCacheRepository aP0_CacheRepository, SdtApplicationSDT aP1_Application, SdtGAMOauthAuthentication_in aP2_GAMOauthAuthentication_in, SdtGAMGetOauthAccessToken_IN aP3_GAMGetOauthAccessToken_IN, out string aP4_RedirURL, out string aP5_AccessCode, out SdtSessionSDT aP6_Session, out SdtOauth20AccessTokenSDT aP7_Oauth20AccessTokenSDT, out bool aP8_isOK, out GeneXus.Utils.GXBaseCollection<SdtErrorSDT> aP9_Errors)
        {
            gamgetoauthaccesstoken objgamgetoauthaccesstoken;
            objgamgetoauthaccesstoken = new gamgetoauthaccesstoken();
            objgamgetoauthaccesstoken.AV19CacheRepository = aP0_CacheRepository;
            objgamgetoauthaccesstoken.AV49Application = aP1_Application;
            objgamgetoauthaccesstoken.AV25GAMOauthAuthentication_in = aP2_GAMOauthAuthentication_in;
            objgamgetoauthaccesstoken.AV53GAMGetOauthAccessToken_IN = aP3_GAMGetOauthAccessToken_IN;
            objgamgetoauthaccesstoken.AV31RedirURL = "" ;
            objgamgetoauthaccesstoken.AV48AccessCode = "" ;
            objgamgetoauthaccesstoken.AV36Session = new SdtSessionSDT(context) ;
            objgamgetoauthaccesstoken.AV55Oauth20AccessTokenSDT = new SdtOauth20AccessTokenSDT(context) ;
            objgamgetoauthaccesstoken.AV28isOK = false ;
            objgamgetoauthaccesstoken.AV22Errors = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
            // Passes the caller's context settings to the new instance's own context before
            // initialize runs.
            objgamgetoauthaccesstoken.context.SetSubmitInitialConfig(context);
            objgamgetoauthaccesstoken.initialize();
            Submit( executePrivateCatch,objgamgetoauthaccesstoken);
            aP4_RedirURL=this.AV31RedirURL;
            aP5_AccessCode=this.AV48AccessCode;
            aP6_Session=this.AV36Session;
            aP7_Oauth20AccessTokenSDT=this.AV55Oauth20AccessTokenSDT;
            aP8_isOK=this.AV28isOK;
            aP9_Errors=this.AV22Errors;
        }

        /// <summary>
        /// Callback for Submit: it casts the state object back to the instance, logs any exception
        /// to the event log and rethrows it.
        /// </summary>
        private void executePrivateCatch( object stateInfo )
        {
            try
            {
                ((gamgetoauthaccesstoken)stateInfo).executePrivate();
            }
            catch ( Exception e )
            {
                GeneXus.Utils.GXUtil.SaveToEventLog( "GeneXus 18 U2 - Trunk" ,e);
                throw;
            }
        }

        /// <summary>
        /// Returns early only when the repository rejects the protocol; every other path ends with
        /// the repository error save, the closing trace and cleanup.
        /// </summary>
        private void executePrivate()
        {
            AV28isOK = false;
            AV30Now = DateTimeUtil.Now( context);
            AV31RedirURL = "";
            // General settings are read first because the password-masking decision depends on
            // them.
            new gamgetgamgeneralsetting(context).execute( out  AV61GAMGeneralSettingSDT) ;
            // The password is saved before masking: unless Enabletracing in the general settings
            // is 99, the input's password becomes asterisks, so the Parm4 trace below does not
            // print it, while login still gets AV43UserPassword.
            AV43UserPassword = AV53GAMGetOauthAccessToken_IN.gxTpr_Userpassword;
            if ( AV61GAMGeneralSettingSDT.gxTpr_Enabletracing != 99 )
            {
               AV53GAMGetOauthAccessToken_IN.gxTpr_Userpassword = "******";
            }
            if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-==+++GAMGetOauthAccessToken ====== START ---") ;
               context.StatusMessage( "GAMTrace-Parm1:"+AV19CacheRepository.ToJSonString(false, true)) ;
               context.StatusMessage( "GAMTrace-Parm2:"+AV49Application.ToJSonString(false, true)) ;
               context.StatusMessage( "GAMTrace-Parm3:"+AV25GAMOauthAuthentication_in.ToJSonString(false, true)) ;
               context.StatusMessage( "GAMTrace-Parm4:"+AV53GAMGetOauthAccessToken_IN.ToJSonString(false, true)) ;
            }
            AV17AutType = AV53GAMGetOauthAccessToken_IN.gxTpr_Authenticationtype;
            AV42UserName = AV53GAMGetOauthAccessToken_IN.gxTpr_Username;
            // Trimming and lower-casing lets the later emptiness checks and name comparisons treat
            // " LOCAL " and "local" alike.
            AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename = StringUtil.Trim( StringUtil.Lower( AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename));
            // Checks that the repository allows this protocol, with argument 3; any error ends the
            // call here after the web session and cookie are deleted.
            new gamvalidrepositoryoauthprotocolenable(context ).execute(  AV19CacheRepository,  3, out  AV22Errors) ;
            if ( AV22Errors.Count > 0 )
            {
               if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
               {
                  context.StatusMessage( "GAMTrace-&Errors.:"+AV22Errors.ToJSonString(false)) ;
                  context.StatusMessage( "GAMTrace-==++-GAMGetOauthAccessToken ====== END !!!") ;
               }
               new gamdeletewebsessionandcookie(context ).execute(  AV19CacheRepository,  false) ;
               // Returning after cleanup skips the repository error save and the closing trace at
               // the end of the method.
               this.cleanup();
               return;
            }
            // Always true here, because the error case above has returned.
            if ( AV22Errors.Count == 0 )
            {
               // The device id comes from the fresh client information object created in
               // initialize.
               AV20DeviceId = AV8ClientInformation.gxTpr_Id;
               if ( ! AV53GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession )
               {
                  // The web session is read into the session object that comes back through out. An
                  // empty read leaves an empty token, which fails the reuse check below.
                  AV39SessionTmp = new SdtSessionSDT(context);
                  GXt_SdtSessionSDT1 = AV39SessionTmp;
                  new gamreadwebsessionsession(context ).execute( out  GXt_SdtSessionSDT1) ;
                  AV39SessionTmp = GXt_SdtSessionSDT1;
                  if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( "GAMTrace-&SessionTmp: "+AV39SessionTmp.ToJSonString(false, true)) ;
                  }
                  // A stored session is reused only when it has a token and a user GUID, was
                  // started on this device and has status T, P or D; an empty requested type name
                  // is then taken from it. Any other stored session is dropped by deleting the web
                  // session and cookie.
                  if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV39SessionTmp.gxTpr_Token)) && ! String.IsNullOrEmpty(StringUtil.RTrim( AV39SessionTmp.gxTpr_User.gxTpr_Guid)) && ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Initialdeviceid, StringUtil.Trim( AV20DeviceId)) == 0 ) && ( ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "T") == 0 ) || ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "P") == 0 ) || ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "D") == 0 ) ) )
                  {
                     if ( String.IsNullOrEmpty(StringUtil.RTrim( AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename)) )
                     {
                        AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename = AV39SessionTmp.gxTpr_Authenticationtypename;
                     }
                  }
                  else
                  {
                     new gamdeletewebsessionandcookie(context ).execute(  AV19CacheRepository,  false) ;
                  }
               }
               // With no type name, the name is looked up from AV17AutType. If that fails, the
               // repository default name is used and AV17AutType is recomputed from it.
               if ( String.IsNullOrEmpty(StringUtil.RTrim( AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename)) )
               {
                  GXt_boolean2 = AV45isValid;
                  new getauthtypenamegivenauthtypefromcache(context ).execute(  AV19CacheRepository,  AV17AutType, out  AV41UserAutTypeName, out  GXt_boolean2) ;
                  AV45isValid = GXt_boolean2;
                  if ( ! AV45isValid )
                  {
                     AV41UserAutTypeName = AV19CacheRepository.gxTpr_Defaultauthenticationtypename;
                     new gamgetauthtypegivenauthtypename(context ).execute(  AV19CacheRepository,  AV41UserAutTypeName, out  AV17AutType, out  AV45isValid) ;
                  }
               }
               else
               {
                  GXt_boolean2 = AV45isValid;
                  // With a type name, the name must match AV17AutType. On a mismatch the
                  // repository default replaces both the name and the type, for example an unknown
                  // name becomes the default name and that name's type.
                  new gamvalidrepositoryauthenticationtypename(context ).execute(  AV19CacheRepository,  AV17AutType,  AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename, out  GXt_boolean2) ;
                  AV45isValid = GXt_boolean2;
                  if ( AV45isValid )
                  {
                     AV41UserAutTypeName = AV25GAMOauthAuthentication_in.gxTpr_Authenticationtypename;
                  }
                  else
                  {
                     AV41UserAutTypeName = AV19CacheRepository.gxTpr_Defaultauthenticationtypename;
                     new gamgetauthtypegivenauthtypename(context ).execute(  AV19CacheRepository,  AV41UserAutTypeName, out  AV17AutType, out  AV45isValid) ;
                  }
               }
               GXt_char3 = AV64AutTypeDom;
               // The chosen type is passed through gamvalidauthenticationtype; its output, not
               // AV17AutType, feeds every later parameter object.
               new gamvalidauthenticationtype(context ).execute(  AV17AutType, out  GXt_char3) ;
               AV64AutTypeDom = GXt_char3;
               if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
               {
                  context.StatusMessage( "GAMTrace-&UserAutTypeName Selected:"+StringUtil.RTrim( context.localUtil.Format( AV64AutTypeDom, ""))+"  -  "+StringUtil.Trim( AV41UserAutTypeName)) ;
               }
               if ( AV22Errors.Count == 0 )
               {
                  // An input session type of 0 is replaced by 3; any other value, for example 1,
                  // passes through unchanged.
                  if ( AV53GAMGetOauthAccessToken_IN.gxTpr_Sessiontype == 0 )
                  {
                     AV57SessionType = 3;
                  }
                  else
                  {
                     AV57SessionType = AV53GAMGetOauthAccessToken_IN.gxTpr_Sessiontype;
                  }
                  // Login parameters are built from the settled type and name, the plain password
                  // and the OAuth input's two-factor, OTP step and property values.
                  AV24GAMAuthenticationLoginPar.gxTpr_Sessiontype = AV57SessionType;
                  AV24GAMAuthenticationLoginPar.gxTpr_Application = AV49Application;
                  AV24GAMAuthenticationLoginPar.gxTpr_Userauthtype = AV64AutTypeDom;
                  AV24GAMAuthenticationLoginPar.gxTpr_Userauthtypename = AV41UserAutTypeName;
                  AV24GAMAuthenticationLoginPar.gxTpr_Username = AV42UserName;
                  AV24GAMAuthenticationLoginPar.gxTpr_Userpassword = AV43UserPassword;
                  AV24GAMAuthenticationLoginPar.gxTpr_Usetwofactorauthentication = AV25GAMOauthAuthentication_in.gxTpr_Usetwofactorauthentication;
                  AV24GAMAuthenticationLoginPar.gxTpr_Otpstep = AV25GAMOauthAuthentication_in.gxTpr_Otpstep;
                  AV24GAMAuthenticationLoginPar.gxTpr_Rememberusertype = AV33RememberUserType;
                  AV24GAMAuthenticationLoginPar.gxTpr_Initialproperties = AV25GAMOauthAuthentication_in.gxTpr_Properties;
                  AV24GAMAuthenticationLoginPar.gxTpr_Repositoryssorest = AV53GAMGetOauthAccessToken_IN.gxTpr_Repositoryssorest;
                  // One call authenticates the user and returns the matched authentication type,
                  // the user, the security policy, a login redirect URL, external provider output,
                  // the user events to run later and AuthErrors. The connection name comes from
                  // AV18CacheConnectionCli.
                  new gamauthenticationloginnewluw(context ).execute(  AV19CacheRepository,  AV18CacheConnectionCli.gxTpr_Name, ref  AV24GAMAuthenticationLoginPar, out  AV15AuthenticationType, out  AV62AuthenticationType2FA, out  AV40User, out  AV35SecurityPolicy, out  AV32RedirURLLogin, out  AV52GAMExternalAuthenticationOutput, out  AV51GAMAuthenticationUserExecuteEventsSDT, out  AV16AuthErrors) ;
                  if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( "GAMTrace-&UserAutTypeName:"+AV41UserAutTypeName) ;
                     context.StatusMessage( "GAMTrace-&AuthenticationType:"+AV15AuthenticationType.ToJSonString(false, true)) ;
                     context.StatusMessage( "GAMTrace-&AuthErrors:"+AV16AuthErrors.ToJSonString(false)) ;
                  }
                  // After login the stored session is checked again, now against the logged-in
                  // user. With status P or D it is kept only if its user GUID equals the new
                  // user's, and the grant mode is marked LOGINFROMTMP; with status T it is kept
                  // without that check; anything else is emptied and the web session deleted.
                  if ( ! AV53GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession )
                  {
                     if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV39SessionTmp.gxTpr_Token)) && ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Initialdeviceid, StringUtil.Trim( AV20DeviceId)) == 0 ) && ( ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "P") == 0 ) || ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "D") == 0 ) ) )
                     {
                        if ( StringUtil.StrCmp(StringUtil.Trim( AV39SessionTmp.gxTpr_User.gxTpr_Guid), StringUtil.Trim( AV40User.gxTpr_Guid)) == 0 )
                        {
                           AV44ValidCreateGrantAccessParSDT.gxTpr_Sessionmode = "LOGINFROMTMP";
                           // The stored object itself becomes the output session, so the grant
                           // call later updates it by ref.
                           AV36Session = AV39SessionTmp;
                        }
                        else
                        {
                           AV39SessionTmp = new SdtSessionSDT(context);
                           new gamdeletewebsessionandcookie(context ).execute(  AV19CacheRepository,  false) ;
                        }
                     }
                     else if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV39SessionTmp.gxTpr_Token)) && ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Initialdeviceid, StringUtil.Trim( AV20DeviceId)) == 0 ) && ( StringUtil.StrCmp(AV39SessionTmp.gxTpr_Status, "T") == 0 ) )
                     {
                        AV36Session = AV39SessionTmp;
                     }
                     else
                     {
                        AV39SessionTmp = new SdtSessionSDT(context);
                        new gamdeletewebsessionandcookie(context ).execute(  AV19CacheRepository,  false) ;
                     }
                  }
                  // The session JSON carries the initial properties, plus the SSO REST server
                  // token when one is generated, into the session or grant parameters.
                  AV54GAMSessionJSON_SDT.gxTpr_Initialproperties = AV25GAMOauthAuthentication_in.gxTpr_Properties;
                  // A server token is generated only when SSO REST is enabled and its mode is
                  // exactly "server".
                  if ( AV49Application.gxTpr_Ssorestenable && ( StringUtil.StrCmp(AV49Application.gxTpr_Ssorestmode, "server") == 0 ) )
                  {
                     AV59GAMGenerateSSORestToken_SDT.gxTpr_Repositoryssorest = AV53GAMGetOauthAccessToken_IN.gxTpr_Repositoryssorest;
                     AV59GAMGenerateSSORestToken_SDT.gxTpr_Clientidssorest = StringUtil.Trim( AV49Application.gxTpr_Clientid);
                     GXt_char3 = "";
                     new gamgenerateservertokenssorest(context ).execute(  AV19CacheRepository,  AV59GAMGenerateSSORestToken_SDT, out  GXt_char3) ;
                     AV54GAMSessionJSON_SDT.gxTpr_Tokenssorest = GXt_char3;
                  }
                  if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( "GAMTrace-&GAMSessionJSON_SDT:"+AV54GAMSessionJSON_SDT.ToJSonString(false, true)) ;
                  }
                  // Any login error turns off the grant stage and starts the failure handling
                  // instead.
                  if ( AV16AuthErrors.Count == 0 )
                  {
                     AV27GenerateGrant = true;
                  }
                  else
                  {
                     AV27GenerateGrant = false;
                     // Without a web session the login errors are only appended to AV22Errors.
                     // With a web session they are also saved to the repository log and a session
                     // record is written that says why the login failed.
                     if ( AV53GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession )
                     {
                        new gamconcaterrors(context ).execute( ref  AV22Errors,  AV16AuthErrors) ;
                     }
                     else
                     {
                        new gamsaverepositoryerror(context ).execute(  AV16AuthErrors) ;
                        new gamconcaterrors(context ).execute( ref  AV22Errors,  AV16AuthErrors) ;
                        // The mode follows the failure. With no user GUID, an OTP type at step 2
                        // gives OTPFAILED and anything else gives LOGINFAILED. With a user, an OTP
                        // type at step 2, or two-factor enabled and requested, gives OTPFAILED;
                        // otherwise the code at Item(1) decides: 161 gives DATACOMPLETE, 23 or 24
                        // give MUSTCHANGEPWD, and anything else gives LOGINFAILED.
                        if ( String.IsNullOrEmpty(StringUtil.RTrim( AV40User.gxTpr_Guid)) )
                        {
                           if ( ( StringUtil.StrCmp(AV15AuthenticationType.gxTpr_Type, "OTP") == 0 ) && ( AV52GAMExternalAuthenticationOutput.gxTpr_Onetimepassword.gxTpr_Step == 2 ) )
                           {
                              AV38SessionPar.gxTpr_Mode = "OTPFAILED";
                           }
                           else
                           {
                              AV38SessionPar.gxTpr_Mode = "LOGINFAILED";
                           }
                        }
                        else if ( ( ( StringUtil.StrCmp(AV15AuthenticationType.gxTpr_Type, "OTP") == 0 ) && ( AV52GAMExternalAuthenticationOutput.gxTpr_Onetimepassword.gxTpr_Step == 2 ) ) || ( AV15AuthenticationType.gxTpr_Twofactorauthentication.gxTpr_Enable && AV25GAMOauthAuthentication_in.gxTpr_Usetwofactorauthentication ) )
                        {
                           AV38SessionPar.gxTpr_Mode = "OTPFAILED";
                        }
                        else if ( AV16AuthErrors.Item(1).gxTpr_Code == 161 )
                        {
                           AV38SessionPar.gxTpr_Mode = "DATACOMPLETE";
                        }
                        else if ( ( AV16AuthErrors.Item(1).gxTpr_Code == 23 ) || ( AV16AuthErrors.Item(1).gxTpr_Code == 24 ) )
                        {
                           AV38SessionPar.gxTpr_Mode = "MUSTCHANGEPWD";
                        }
                        else
                        {
                           AV38SessionPar.gxTpr_Mode = "LOGINFAILED";
                        }
                        // OTPFAILED revalidates the web session in the database instead of writing
                        // a new session record; any errors from that are appended to AV22Errors.
                        if ( StringUtil.StrCmp(AV38SessionPar.gxTpr_Mode, "OTPFAILED") == 0 )
                        {
                           new gamvalidwebsessionindb(context ).execute(  AV19CacheRepository,  AV15AuthenticationType,  AV49Application,  true, ref  AV36Session, out  AV63Errors2) ;
                           if ( AV63Errors2.Count > 0 )
                           {
                              new gamconcaterrors(context ).execute( ref  AV22Errors,  AV63Errors2) ;
                           }
                        }
                        else
                        {
                           // For the other modes, for example a known user whose Item(1) code is
                           // 23 (MUSTCHANGEPWD), a full session parameter is built and
                           // gamsessionapi writes the session by ref.
                           AV38SessionPar.gxTpr_Type = AV57SessionType;
                           AV38SessionPar.gxTpr_User = AV40User;
                           AV38SessionPar.gxTpr_Rememberuser = AV33RememberUserType;
                           AV38SessionPar.gxTpr_Applicationid = AV49Application.gxTpr_Id;
                           AV38SessionPar.gxTpr_Authenticationtype = AV64AutTypeDom;
                           AV38SessionPar.gxTpr_Authenticationtypename = AV41UserAutTypeName;
                           AV38SessionPar.gxTpr_Twofactorauthentication = AV15AuthenticationType.gxTpr_Twofactorauthentication;
                           AV38SessionPar.gxTpr_Onetimepassword = AV52GAMExternalAuthenticationOutput.gxTpr_Onetimepassword;
                           // This key is read from AV24, which the login call returned by ref.
                           AV38SessionPar.gxTpr_Userdatareqcompletekey = AV24GAMAuthenticationLoginPar.gxTpr_Userdatareqcompletekey;
                           AV38SessionPar.gxTpr_Notusewebsession = AV53GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession;
                           AV38SessionPar.gxTpr_Scope = AV53GAMGetOauthAccessToken_IN.gxTpr_Scope;
                           AV38SessionPar.gxTpr_Sessionjson = AV54GAMSessionJSON_SDT;
                           AV38SessionPar.gxTpr_Shareddata = AV52GAMExternalAuthenticationOutput.gxTpr_Application_data;
                           AV38SessionPar.gxTpr_Externaltoken = AV52GAMExternalAuthenticationOutput.gxTpr_Access_token;
                           AV38SessionPar.gxTpr_Externalexpires = AV52GAMExternalAuthenticationOutput.gxTpr_Expires_in;
                           AV38SessionPar.gxTpr_Externalrefreshtoken = AV52GAMExternalAuthenticationOutput.gxTpr_Refresh_token;
                           new gamsessionapi(context ).execute(  AV19CacheRepository,  AV38SessionPar, ref  AV36Session, out  AV37SessionErrors) ;
                        }
                     }
                  }
                  // Reached when login succeeded. A grant is tried only if the type does not ask
                  // for a redirect and login returned a user GUID; otherwise a non-empty login
                  // redirect URL is returned instead. If neither applies, isOK stays false and no
                  // URL is set.
                  if ( AV27GenerateGrant )
                  {
                     if ( ! AV15AuthenticationType.gxTpr_Redirtoauthenticate && ! String.IsNullOrEmpty(StringUtil.RTrim( AV40User.gxTpr_Guid)) )
                     {
                        // The grant parameters repeat the settled type, name and session type and
                        // add the application, user, scope, two-step flag and external tokens.
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Sessiontype = AV57SessionType;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Authenticationtype = AV64AutTypeDom;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Authenticationtypename = AV41UserAutTypeName;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Twofactorauthentication = AV15AuthenticationType.gxTpr_Twofactorauthentication;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Usetwofactorauthentication = AV25GAMOauthAuthentication_in.gxTpr_Usetwofactorauthentication;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Onetimepassword = AV52GAMExternalAuthenticationOutput.gxTpr_Onetimepassword;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Applicationid = AV49Application.gxTpr_Id;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Appcliaccessuniquebyuser = AV49Application.gxTpr_Clientaccessuniquebyuser;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_User = AV40User;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Shareddata = AV52GAMExternalAuthenticationOutput.gxTpr_Application_data;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Notusewebsession = AV53GAMGetOauthAccessToken_IN.gxTpr_Notusewebsession;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Scope = AV53GAMGetOauthAccessToken_IN.gxTpr_Scope;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Login2steps = AV53GAMGetOauthAccessToken_IN.gxTpr_Login2steps;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Sessionjson = AV54GAMSessionJSON_SDT;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Externaltoken = AV52GAMExternalAuthenticationOutput.gxTpr_Access_token;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Externalexpires = AV52GAMExternalAuthenticationOutput.gxTpr_Expires_in;
                        AV44ValidCreateGrantAccessParSDT.gxTpr_Externalrefreshtoken = AV52GAMExternalAuthenticationOutput.gxTpr_Refresh_token;
                        // The grant call replaces AV22Errors through its out parameter and updates
                        // AV36Session and AV44 by ref; AV44 then carries the Accesscode.
                        new gamvalidcreategrantaccess(context ).execute(  AV19CacheRepository,  AV35SecurityPolicy, ref  AV44ValidCreateGrantAccessParSDT, ref  AV36Session, out  AV29IsOKGrant, out  AV22Errors) ;
                        if ( AV29IsOKGrant )
                        {
                           if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
                           {
                              context.StatusMessage( "GAMTrace-GAMGetOauthAccessToken - Session:"+AV36Session.ToJSonString(false, true)) ;
                              context.StatusMessage( "GAMTrace-&AuthenticationType:"+StringUtil.BoolToStr( AV49Application.gxTpr_Ssorestenable)+context.GetMessage( "  Mode:", "")+AV49Application.gxTpr_Ssorestmode) ;
                           }
                           // Token choice: with SSO REST enabled, the session's SSO REST token is
                           // used; otherwise, if the repository uses external tokens in mobile
                           // apps, the external token is used. If the chosen value is blank, the
                           // plain session token is used instead.
                           AV60Token = "";
                           if ( AV49Application.gxTpr_Ssorestenable )
                           {
                              AV60Token = AV36Session.gxTpr_Ssoresttoken;
                           }
                           else if ( AV19CacheRepository.gxTpr_Useexternaltokeninmobileapps )
                           {
                              AV60Token = AV36Session.gxTpr_Externaltoken;
                           }
                           if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV60Token)) )
                           {
                              AV55Oauth20AccessTokenSDT.gxTpr_Access_token = AV60Token;
                           }
                           else
                           {
                              AV55Oauth20AccessTokenSDT.gxTpr_Access_token = AV36Session.gxTpr_Token;
                           }
                           // The expiry is the security policy's Oauthtokenexpire times 60; for
                           // example, 30 gives Expires_in 1800.
                           AV55Oauth20AccessTokenSDT.gxTpr_Token_type = "Bearer";
                           AV55Oauth20AccessTokenSDT.gxTpr_Expires_in = AV36Session.gxTpr_Securitypolicy.gxTpr_Oauthtokenexpire*60;
                           AV55Oauth20AccessTokenSDT.gxTpr_Refresh_token = StringUtil.Trim( AV36Session.gxTpr_Refreshtoken);
                           AV55Oauth20AccessTokenSDT.gxTpr_Scope = StringUtil.Trim( AV36Session.gxTpr_Scope);
                           AV55Oauth20AccessTokenSDT.gxTpr_User_guid = StringUtil.Trim( AV36Session.gxTpr_User.gxTpr_Guid);
                           AV48AccessCode = AV44ValidCreateGrantAccessParSDT.gxTpr_Accesscode;
                           AV28isOK = true;
                           // The user events returned by login run only after a successful grant.
                           new gamauthenticationuserexecuteevents(context ).execute(  AV19CacheRepository,  AV40User,  AV51GAMAuthenticationUserExecuteEventsSDT) ;
                        }
                     }
                     else
                     {
                        if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage( "GAMTrace-GAMGetOauthAccessToken - RedirToAuthenticate:"+StringUtil.BoolToStr( AV15AuthenticationType.gxTpr_Redirtoauthenticate)) ;
                        }
                        // A redirect counts as success only when the type asks for one and login
                        // returned a non-empty URL.
                        if ( AV15AuthenticationType.gxTpr_Redirtoauthenticate && ! String.IsNullOrEmpty(StringUtil.RTrim( AV32RedirURLLogin)) )
                        {
                           AV31RedirURL = AV32RedirURLLogin;
                           AV28isOK = true;
                        }
                     }
                  }
               }
            }
            // Errors from any stage are written to the repository error log at the end, the auth
            // errors among them (with a web session they were also written on their own before).
            if ( AV22Errors.Count > 0 )
            {
               new gamsaverepositoryerror(context ).execute(  AV22Errors) ;
            }
            // The closing trace shows the final session, redirect, result flag and errors, the
            // same values execute copies out.
            if ( AV19CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "&Session.:"+AV36Session.ToJSonString(false, true)) ;
               context.StatusMessage( "&RedirURL:"+AV31RedirURL) ;
               context.StatusMessage( "&isOK:"+StringUtil.BoolToStr( AV28isOK)) ;
               context.StatusMessage( "&Errors:"+AV22Errors.ToJSonString(false)) ;
               context.StatusMessage( "GAMTrace-==++-GAMGetOauthAccessToken ====== END !!!") ;
            }
            this.cleanup();
         }

         /// <summary>
         /// Cursors are closed first. Connections are closed only for a standalone instance
         /// (IsMain), then ExitApp is called.
         /// </summary>
         public override void cleanup()
         {
            CloseOpenCursors();
            if ( IsMain )
            {
               context.CloseConnections();
            }
            ExitApp();
         }

         protected void CloseOpenCursors()
         {
         }

         /// <summary>
         /// Creates every object field that executePrivate reads or passes by ref, so no field is
         /// null when the flow starts, and resets Gx_err to 0.
         /// </summary>
         public override void initialize( )
         {
            /* Output variables */
            AV31RedirURL = "";
            AV48AccessCode = "";
            AV36Session = new SdtSessionSDT(context);
            AV55Oauth20AccessTokenSDT = new SdtOauth20AccessTokenSDT(context);
            AV22Errors = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
            /* Local variables */
            AV30Now = DateTime.MinValue;
            AV61GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
            AV43UserPassword = "";
            AV17AutType = "";
            AV42UserName = "";
            AV20DeviceId = "";
            // A new, unfilled client information object is created on each call; its Id is read as
            // the device id.
            AV8ClientInformation = new GeneXus.Core.genexus.client.SdtClientInformation(context);
            AV39SessionTmp = new SdtSessionSDT(context);
            GXt_SdtSessionSDT1 = new SdtSessionSDT(context);
            AV41UserAutTypeName = "";
            AV64AutTypeDom = "";
            AV24GAMAuthenticationLoginPar = new SdtGAMAuthenticationLoginParSDT(context);
            AV18CacheConnectionCli = new SdtCacheConnectionCli(context);
            AV15AuthenticationType = new SdtCacheRepository_Authentication(context);
            AV62AuthenticationType2FA = new SdtCacheRepository_Authentication(context);
            AV40User = new SdtUserSDT(context);
            AV35SecurityPolicy = new SdtSecurityPolicySDT(context);
            AV32RedirURLLogin = "";
            AV52GAMExternalAuthenticationOutput = new SdtGAMExternalAuthenticationOutputSDT(context);
            AV51GAMAuthenticationUserExecuteEventsSDT = new SdtGAMAuthenticationUserExecuteEventsSDT(context);
            AV16AuthErrors = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
            AV44ValidCreateGrantAccessParSDT = new SdtValidCreateGrantAccessParSDT(context);
            AV54GAMSessionJSON_SDT = new SdtGAMSessionJSON_SDT(context);
            AV59GAMGenerateSSORestToken_SDT = new SdtGAMGenerateSSORestToken_SDT(context);
            GXt_char3 = "";
            AV38SessionPar = new SdtAPISessionParSDT(context);
            AV63Errors2 = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
            AV37SessionErrors = new GeneXus.Utils.GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
            AV60Token = "";
            /* GeneXus formulas. */
            context.Gx_err = 0;
         }
      }
}
