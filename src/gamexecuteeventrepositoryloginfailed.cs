/*
 * Reacts to a login attempt that has already failed by passing a description of the failed session
 * to the repository's "repository-loginfailed" event subscriptions. It acts only when the incoming
 * error list holds code 11 or 18. It first runs a check-only dispatch. Only when that reports OK
 * does it build or copy a session record and dispatch again with that record as JSON. A non-blank
 * subscriber reply is read as an error and returned in the Errors output. Tracing lines are
 * written through the context when the repository enables tracing.
 */
using GeneXus.Application;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Mail;
using GeneXus.Mail.Model;
using GeneXus.Procedure;
using GeneXus.Utils;
using System;
namespace GeneXus.Security.API
{
   public class gamexecuteeventrepositoryloginfailed : GXProcedure
   {
      /// <summary>
      /// Standalone entry: creates its own context and loads the data stores, and sets IsMain so
      /// that cleanup also closes the connections.
      /// </summary>
      public gamexecuteeventrepositoryloginfailed( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested entry: reuses the caller's context and leaves IsMain false, so the caller's
      /// connections stay open after cleanup.
      /// </summary>
      public gamexecuteeventrepositoryloginfailed( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      /// <summary>
      /// Stores the inputs in fields and starts a fresh Errors collection. initialize then resets
      /// the working variables, and executePrivate does the work. The Errors collection is empty
      /// unless a subscriber returns an error.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           string aP1_UserName ,
                           SdtLoginTmpParSDT aP2_LoginTmpPar ,
                           SdtSessionSDT aP3_Session ,
                           GXBaseCollection<SdtErrorSDT> aP4_LastErrors ,
                           out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         this.AV10CacheRepository = aP0_CacheRepository;
         this.AV25UserName = aP1_UserName;
         this.AV19LoginTmpPar = aP2_LoginTmpPar;
         this.AV22Session = aP3_Session;
         this.AV18LastErrors = aP4_LastErrors;
         this.AV28Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP5_Errors=this.AV28Errors;
      }

      /// <summary>
      /// Function-style wrapper around execute that returns the Errors collection the run produced.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                       string aP1_UserName ,
                                                       SdtLoginTmpParSDT aP2_LoginTmpPar ,
                                                       SdtSessionSDT aP3_Session ,
                                                       GXBaseCollection<SdtErrorSDT> aP4_LastErrors )
      {
         execute(aP0_CacheRepository, aP1_UserName, aP2_LoginTmpPar, aP3_Session, aP4_LastErrors, out aP5_Errors);
         return AV28Errors ;
      }

      /// <summary>
      /// Runs the procedure on a new instance with its own context, copying the submit
      /// configuration from this context. The instance's fields are filled before Submit, because
      /// the queued executePrivateCatch reads only that instance.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 string aP1_UserName ,
                                 SdtLoginTmpParSDT aP2_LoginTmpPar ,
                                 SdtSessionSDT aP3_Session ,
                                 GXBaseCollection<SdtErrorSDT> aP4_LastErrors ,
                                 out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         gamexecuteeventrepositoryloginfailed objgamexecuteeventrepositoryloginfailed;
         objgamexecuteeventrepositoryloginfailed = new gamexecuteeventrepositoryloginfailed();
         objgamexecuteeventrepositoryloginfailed.AV10CacheRepository = aP0_CacheRepository;
         objgamexecuteeventrepositoryloginfailed.AV25UserName = aP1_UserName;
         objgamexecuteeventrepositoryloginfailed.AV19LoginTmpPar = aP2_LoginTmpPar;
         objgamexecuteeventrepositoryloginfailed.AV22Session = aP3_Session;
         objgamexecuteeventrepositoryloginfailed.AV18LastErrors = aP4_LastErrors;
         objgamexecuteeventrepositoryloginfailed.AV28Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamexecuteeventrepositoryloginfailed.context.SetSubmitInitialConfig(context);
         objgamexecuteeventrepositoryloginfailed.initialize();
         Submit( executePrivateCatch,objgamexecuteeventrepositoryloginfailed);
         aP5_Errors=this.AV28Errors;
      }

      /// <summary>
      /// Entry point for Submit: writes any exception to the event log, then rethrows it so the
      /// failure is still raised.
      /// </summary>
      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamexecuteeventrepositoryloginfailed)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMExecuteEventRepositoryLoginFailed ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:" + StringUtil.Str( (decimal)(AV10CacheRepository.gxTpr_Id), 9, 0));
            context.StatusMessage( "GAMTrace-Parm2:" + AV25UserName);
            context.StatusMessage( "GAMTrace-Parm3:" + AV19LoginTmpPar.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm4:" + AV22Session.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm5:" + AV18LastErrors.ToJSonString(false));
         }
         // Scans the prior errors in order, from position 1 to Count, and stops at the first one
         // whose code is 11 or 18. An empty list therefore leaves the flag false, and no event is
         // raised.
         AV30isErrorOK = false ;
         AV34GXV1 = 1;
         while ( AV34GXV1 <= AV18LastErrors.Count )
         {
            AV29OneError = AV18LastErrors.Item(AV34GXV1);
            if ( ( AV29OneError.gxTpr_Code == 11 ) || ( AV29OneError.gxTpr_Code == 18 ) )
            {
               AV30isErrorOK = true;
               if (true) break;
            }
            AV34GXV1 = AV34GXV1+1;
         }
         // S111 resets returnInSub to false on entry. This branch returns early only if the flag
         // is true after the subroutine.
         if ( AV30isErrorOK )
         {
            /* Execute user subroutine: 'EXECUTEEVENTSUBSCRIPTIONS' */
            S111 ();
            if ( returnInSub )
            {
               cleanup();
               if (true) return;
            }
         }
         // Traces the outgoing errors and the end marker before cleanup runs.
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&Errors:" + AV28Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==++-GAMExecuteEventRepositoryLoginFailed ====== END !!!");
         }
         cleanup();
      }

      /// <summary>
      /// Dispatches the login-failed event. The first call sets Onlycheck and passes no payload.
      /// The session is built and sent only when that call sets isEventOK.
      /// </summary>
      protected void S111( )
      {
         /* 'EXECUTEEVENTSUBSCRIPTIONS' Routine */
         returnInSub = false;
         AV13ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
         AV13ExecuteEventSubscriptions_IN.gxTpr_Event = "repository-loginfailed";
         AV13ExecuteEventSubscriptions_IN.gxTpr_Onlycheck = true;
         new executeeventsubscriptions(context ).execute( AV10CacheRepository, AV13ExecuteEventSubscriptions_IN, out  AV12EventOutput, out  AV15isEventOK) ;
         if ( AV15isEventOK )
         {
            AV20Now = DateTimeUtil.Now( context);
            AV14FailedSession = new SdtSessionSDT(context);
            // If the caller's session has a non-blank token, it is cloned as is. Otherwise a new
            // session is built from the login parameters. A token of only spaces counts as blank,
            // because it is right-trimmed before the length test.
            if ( StringUtil.Len( StringUtil.RTrim( AV22Session.gxTpr_Token)) > 0 )
            {
               AV14FailedSession = (SdtSessionSDT)(AV22Session.Clone());
            }
            else
            {
               // Fresh session for the failed attempt: blank token, retry count 0, status "R", and
               // the current time as its date.
               AV14FailedSession.gxTpr_Token = "";
               AV14FailedSession.gxTpr_Date = AV20Now;
               AV14FailedSession.gxTpr_Loginretrycount = 0;
               AV14FailedSession.gxTpr_Status = "R";
               AV14FailedSession.gxTpr_Type = AV19LoginTmpPar.gxTpr_Sessiontype;
               // The authentication type name is passed by ref and written back into the login
               // parameters. This replaces the caller's value in their object, and
               // composeuserlogin below uses the value that came back.
               GXt_char1 = AV19LoginTmpPar.gxTpr_Authenticationtypename;
               new gamvalidrepositoryauthenticationtype(context ).execute( AV10CacheRepository, false, out  AV31MasterAuthRepositoryGUID, ref  GXt_char1, out  AV8AuthenticationType, out  AV17isValidAuthType) ;
               AV19LoginTmpPar.gxTpr_Authenticationtypename = GXt_char1;
               AV14FailedSession.gxTpr_Authenticationtype = AV8AuthenticationType.gxTpr_Type;
               // A non-blank impersonate value makes the session use the authentication type's
               // Impersonate name instead of its Name. The user lookup below also uses that chosen
               // name.
               if ( StringUtil.Len( StringUtil.RTrim( AV19LoginTmpPar.gxTpr_Authenticationimpersonate)) > 0 )
               {
                  AV16isImpersonate = true;
                  AV9AuthenticationTypeName = AV8AuthenticationType.gxTpr_Impersonate;
               }
               else
               {
                  AV9AuthenticationTypeName = AV8AuthenticationType.gxTpr_Name;
               }
               AV14FailedSession.gxTpr_Authenticationtypename = AV9AuthenticationTypeName;
               GXt_char1 = "";
               new composeuserlogin(context ).execute( AV10CacheRepository.gxTpr_Namespace,  AV19LoginTmpPar.gxTpr_Authenticationtypename,  AV25UserName, out  GXt_char1) ;
               AV14FailedSession.gxTpr_Authenticatedlogin = GXt_char1;
               AV23User = new SdtUserSDT(context);
               // When the user lookup reports any error, a placeholder user is built instead:
               // empty GUID, the repository namespace, the non-impersonated type name, and the
               // login text as both name and email.
               new usergetbylogin(context ).execute( AV9AuthenticationTypeName,  AV25UserName, out  AV23User, out  AV24UserLoginErrors) ;
               if ( AV24UserLoginErrors.Count > 0 )
               {
                  AV24UserLoginErrors.Clear();
                  AV23User.gxTpr_Guid = "";
                  AV23User.gxTpr_Namespace = AV10CacheRepository.gxTpr_Namespace;
                  AV23User.gxTpr_Authenticationtypename = AV8AuthenticationType.gxTpr_Name;
                  AV23User.gxTpr_Name = AV25UserName;
                  AV23User.gxTpr_Email = AV25UserName;
               }
               AV14FailedSession.gxTpr_User = AV23User;
               // Anonymous when the GUID matches the repository's anonymous user GUID, when the
               // user is auto-registered, or when the GUID is blank. The placeholder user from the
               // failed lookup always has an empty GUID, so it is always anonymous.
               if ( ( StringUtil.StrCmp(AV14FailedSession.gxTpr_User.gxTpr_Guid, AV10CacheRepository.gxTpr_Anonymoususerguid) == 0 ) || AV23User.gxTpr_Isautoregistereduser || ( StringUtil.Len( StringUtil.RTrim( AV23User.gxTpr_Guid)) == 0 ) )
               {
                  AV14FailedSession.gxTpr_Isanonymous = true;
               }
               else
               {
                  AV14FailedSession.gxTpr_Isanonymous = false;
               }
               // The security policy is looked up by the session user's GUID only while the held
               // policy's Id is 0.
               if ( AV21SecurityPolicy.gxTpr_Id == 0 )
               {
                  new gamgetsecuritypolicy(context ).execute(  AV10CacheRepository,  AV14FailedSession.gxTpr_User.gxTpr_Guid, out  AV21SecurityPolicy, out  AV26SecPolErrors) ;
               }
               AV14FailedSession.gxTpr_Securitypolicy = AV21SecurityPolicy;
               GXt_char1 = "";
               new gamreturncurrentipaddress(context ).execute( out  GXt_char1) ;
               AV14FailedSession.gxTpr_Initialipaddress = GXt_char1;
               GXt_int2 = 0;
               new gamreturncurrentbrowserid(context ).execute( out  GXt_int2) ;
               AV14FailedSession.gxTpr_Browserid = GXt_int2;
               new gamreturncurrenturl(context ).execute( out  AV11CurrentURL) ;
               // The initial URL and the last URL both come from the login parameters' FromURL.
               // The same Now value stamps both the session date and the last access.
               AV14FailedSession.gxTpr_Initialurl = AV19LoginTmpPar.gxTpr_Fromurl;
               AV14FailedSession.gxTpr_Lastaccess = AV20Now;
               AV14FailedSession.gxTpr_Lasturl = AV19LoginTmpPar.gxTpr_Fromurl;
               AV14FailedSession.gxTpr_Initialproperties = AV19LoginTmpPar.gxTpr_Initialproperties;
               AV14FailedSession.gxTpr_Applicationid = AV19LoginTmpPar.gxTpr_Applicationid;
               AV14FailedSession.gxTpr_Initialdeviceid = AV19LoginTmpPar.gxTpr_Deviceid;
            }
            if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-GAMExecuteEventRepositoryLoginFailed - &FailedSession:" + AV14FailedSession.ToJSonString(false, true));
            }
            // A second dispatch with Onlycheck false carries the session as JSON. It replaces the
            // request object so that none of the check-only settings carry over.
            AV13ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
            AV13ExecuteEventSubscriptions_IN.gxTpr_Event = "repository-loginfailed";
            AV13ExecuteEventSubscriptions_IN.gxTpr_Input_json = AV14FailedSession.ToJSonString(false, true);
            AV13ExecuteEventSubscriptions_IN.gxTpr_Onlycheck = false;
            new executeeventsubscriptions(context ).execute( AV10CacheRepository, AV13ExecuteEventSubscriptions_IN, out  AV12EventOutput, out  AV15isEventOK) ;
            // Only a successful dispatch with a non-blank reply is parsed. The reply is read as an
            // error.
            if ( ( AV15isEventOK ) && ( StringUtil.Len( StringUtil.RTrim( AV12EventOutput)) > 0 ) )
            {
               AV27Error = new SdtErrorSDT(context);
               AV27Error.FromJSonString(AV12EventOutput, null);
               // The parsed error is kept only when both its code and its message are set. A reply
               // with code 0, or with a blank message, adds nothing to Errors.
               if ( AV27Error.gxTpr_Code != 0 && ( StringUtil.Len( StringUtil.RTrim( AV27Error.gxTpr_Message)) > 0 ) )
               {
                  AV28Errors.Add(AV27Error, 0);
               }
            }
         }
      }

      /// <summary>
      /// Closes the connections only for a standalone run, then ends the procedure through ExitApp.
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
      /// Gives every working variable a new empty object or a default value, so nothing from an
      /// earlier run leaks into this one. It also clears the context's error code.
      /// </summary>
      public override void initialize( )
      {
         AV28Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV29OneError = new SdtErrorSDT(context);
         AV13ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
         AV12EventOutput = "";
         AV20Now = DateTime.MinValue;
         AV14FailedSession = new SdtSessionSDT(context);
         AV9AuthenticationTypeName = "";
         AV8AuthenticationType = new SdtCacheRepository_Authentication(context);
         AV31MasterAuthRepositoryGUID = "";
         AV23User = new SdtUserSDT(context);
         AV24UserLoginErrors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV21SecurityPolicy = new SdtSecurityPolicySDT(context);
         AV26SecPolErrors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         GXt_char1 = "";
         AV11CurrentURL = "";
         AV27Error = new SdtErrorSDT(context);
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private short GXt_int2 ;
      private int AV34GXV1 ;
      private string AV12EventOutput ;
      private string AV9AuthenticationTypeName ;
      private string AV31MasterAuthRepositoryGUID ;
      private string GXt_char1 ;
      private DateTime AV20Now ;
      private bool AV30isErrorOK ;
      private bool returnInSub ;
      private bool AV15isEventOK ;
      private bool AV16isImpersonate ;
      private bool AV17isValidAuthType ;
      private string AV25UserName ;
      private string AV11CurrentURL ;
      private GXBaseCollection<SdtErrorSDT> aP5_Errors ;
      private GXBaseCollection<SdtErrorSDT> AV18LastErrors ;
      private GXBaseCollection<SdtErrorSDT> AV28Errors ;
      private GXBaseCollection<SdtErrorSDT> AV24UserLoginErrors ;
      private GXBaseCollection<SdtErrorSDT> AV26SecPolErrors ;
      private SdtCacheRepository AV10CacheRepository ;
      private SdtCacheRepository_Authentication AV8AuthenticationType ;
      private SdtExecuteEventSubscriptions_IN AV13ExecuteEventSubscriptions_IN ;
      private SdtSessionSDT AV22Session ;
      private SdtSessionSDT AV14FailedSession ;
      private SdtUserSDT AV23User ;
      private SdtSecurityPolicySDT AV21SecurityPolicy ;
      private SdtErrorSDT AV29OneError ;
      private SdtErrorSDT AV27Error ;
      private SdtLoginTmpParSDT AV19LoginTmpPar ;
   }

}
