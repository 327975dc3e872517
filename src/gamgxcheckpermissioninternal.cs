/*
 * Decides whether a session may use a named permission of an application and returns the answer in
 * isOK. A session on one fixed repository GUID passes at once when its user is not that
 * repository's anonymous user and its token resolves to the same repository. Otherwise the
 * application is loaded from the repository cache. Applications that do not require permission
 * pass, delegated ones send a JSON request to an external class through a dynamic call, and the
 * rest start from the application's default permission value and are refined by role and user
 * checks. A false result is logged when session statistics are "Full" and is raised as the
 * "application-checkprmfail" event.
 */
using GeneXus.Application;
using GeneXus.Metadata;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Mail;
using System;
using GeneXus.Utils;
using GeneXus.Programs.genexussecuritycommon;
namespace GeneXus.Security.API
{
   public class gamgxcheckpermissioninternal : GXProcedure
   {
      /// <summary>
      /// Standalone use: builds its own context and loads the data stores, and IsMain true makes
      /// cleanup close that context's connections.
      /// </summary>
      public gamgxcheckpermissioninternal( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false );
      }

      /// <summary>
      /// Nested use: runs on the caller's context, and IsMain false keeps cleanup from closing the
      /// caller's connections.
      /// </summary>
      public gamgxcheckpermissioninternal( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      /// <summary>
      /// isOK starts false, so any path that does not set it reports a denial. An empty Roles
      /// collection switches the non-delegated check to the user-only path.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtSessionSDT aP1_Session ,
                           GXBaseCollection<SdtSessionRoleSDT> aP2_Roles ,
                           long aP3_ApplicationId ,
                           string aP4_ApplicationPermissionName ,
                           string aP5_GAMPermissionCheckType ,
                           out bool aP6_isOK )
      {
         this.AV16CacheRepository = aP0_CacheRepository;
         this.AV34Session = aP1_Session;
         this.AV32Roles = aP2_Roles;
         this.AV11ApplicationId = aP3_ApplicationId;
         this.AV12ApplicationPermissionName = aP4_ApplicationPermissionName;
         this.AV47GAMPermissionCheckType = aP5_GAMPermissionCheckType;
         this.AV28isOK = false ;
         initialize();
         executePrivate();
         aP6_isOK=this.AV28isOK;
      }

      /// <summary>
      /// Same work as execute, with isOK as the return value.
      /// </summary>
      public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
                              SdtSessionSDT aP1_Session ,
                              GXBaseCollection<SdtSessionRoleSDT> aP2_Roles ,
                              long aP3_ApplicationId ,
                              string aP4_ApplicationPermissionName ,
                              string aP5_GAMPermissionCheckType )
      {
         execute(aP0_CacheRepository, aP1_Session, aP2_Roles, aP3_ApplicationId, aP4_ApplicationPermissionName, aP5_GAMPermissionCheckType, out aP6_isOK);
         return AV28isOK ;
      }

      /// <summary>
      /// Copies every input into a separate instance, sets up its context from this one through
      /// SetSubmitInitialConfig, and hands it to Submit to run executePrivateCatch.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtSessionSDT aP1_Session ,
                                 GXBaseCollection<SdtSessionRoleSDT> aP2_Roles ,
                                 long aP3_ApplicationId ,
                                 string aP4_ApplicationPermissionName ,
                                 string aP5_GAMPermissionCheckType ,
                                 out bool aP6_isOK )
      {
         gamgxcheckpermissioninternal objgamgxcheckpermissioninternal;
         objgamgxcheckpermissioninternal = new gamgxcheckpermissioninternal();
         objgamgxcheckpermissioninternal.AV16CacheRepository = aP0_CacheRepository;
         objgamgxcheckpermissioninternal.AV34Session = aP1_Session;
         objgamgxcheckpermissioninternal.AV32Roles = aP2_Roles;
         objgamgxcheckpermissioninternal.AV11ApplicationId = aP3_ApplicationId;
         objgamgxcheckpermissioninternal.AV12ApplicationPermissionName = aP4_ApplicationPermissionName;
         objgamgxcheckpermissioninternal.AV47GAMPermissionCheckType = aP5_GAMPermissionCheckType;
         objgamgxcheckpermissioninternal.AV28isOK = false ;
         objgamgxcheckpermissioninternal.context.SetSubmitInitialConfig(context);
         objgamgxcheckpermissioninternal.initialize();
         Submit( executePrivateCatch,objgamgxcheckpermissioninternal);
         aP6_isOK=this.AV28isOK;
      }

      /// <summary>
      /// Writes any exception from the submitted run to the event log and rethrows it, so the
      /// failure still propagates.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgxcheckpermissioninternal)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog( "GeneXus 18 U2 - Trunk", e);
            throw ;
         }
      }

      void executePrivate( )
      {
         // Tracing runs when the repository enables it or when the repository GUID is blank, so a
         // repository without a GUID is always traced, even with tracing off.
         if ( ( AV16CacheRepository.gxTpr_Enabletracing > 0 ) || ( StringUtil.Len( StringUtil.RTrim( AV16CacheRepository.gxTpr_Guid)) == 0 ) )
         {
            context.StatusMessage("GAMTrace-==+++GAMGXCheckPermissionInternal ====== START ---");
            context.StatusMessage("GAMTrace-Parm1:"+AV16CacheRepository.ToJSonString(false, true));
            // The session is copied through JSON and the copy's token and permission token are
            // blanked before logging. The trace therefore omits both values, while AV34Session
            // itself stays unchanged.
            SdtSessionSDT traceSession = new SdtSessionSDT(context);
            traceSession.FromJSonString(AV34Session.ToJSonString(false, true), null);
            traceSession.gxTpr_Token = "";
            traceSession.gxTpr_Permissiontoken = "";
            context.StatusMessage("GAMTrace-Parm2:"+traceSession.ToJSonString(false, true));
            context.StatusMessage("GAMTrace-Parm3:"+AV32Roles.ToJSonString(false));
            context.StatusMessage("GAMTrace-Parm4:"+StringUtil.Str( (decimal)(AV11ApplicationId), 12, 0));
            context.StatusMessage("GAMTrace-Parm5:"+AV12ApplicationPermissionName);
            new gamgetstacktrace(context ).execute( ) ;
         }
         // All three tests must hold: the repository GUID equals the fixed value, the session user
         // is not the repository's anonymous user, and the token resolves to this repository. The
         // token lookup is the last operand, so && skips it when either earlier test fails.
         if ( ( StringUtil.StrCmp(AV16CacheRepository.gxTpr_Guid, "92b783a2-2a50-4261-8ba7-684fb780967d") == 0 ) && ( StringUtil.StrCmp(AV34Session.gxTpr_User.gxTpr_Guid, AV16CacheRepository.gxTpr_Anonymoususerguid) != 0 ) && ( StringUtil.StrCmp(AV16CacheRepository.gxTpr_Guid, new gamgetrepositoryguidgiventoken(context).executeUdp( AV34Session.gxTpr_Token)) == 0 ) )
         {
            // This branch grants access without loading the application or checking any
            // permission.
            AV28isOK = true;
            if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage("GAMTrace-Is GAMAdmin Repository.");
            }
         }
         else
         {
            // With ApplicationId 0 nothing is checked: isOK stays false, and the run goes straight
            // to failure logging with an empty application.
            if ( AV11ApplicationId != 0 )
            {
               GXt_SdtApplicationSDT1 = AV10Application;
               // The application is read from the repository cache through the GXt temporary,
               // which is passed by ref and then copied back.
               new gamgetcacheapplicationdata(context ).execute( AV16CacheRepository,  AV11ApplicationId, "", "", ref  GXt_SdtApplicationSDT1) ;
               AV10Application = GXt_SdtApplicationSDT1;
               if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
               {
                  context.StatusMessage("GAMTrace-Application:"+AV10Application.ToJSonString(false, true));
               }
               // Applications not flagged as requiring permission are granted in the else branch
               // below.
               if ( AV10Application.gxTpr_Accessrequirespermission )
               {
                  if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage("GAMTrace-User:"+AV34Session.gxTpr_User.ToJSonString(false, true));
                     context.StatusMessage("GAMTrace-&Roles:"+AV32Roles.ToJSonString(false));
                  }
                  // Delegated authorization handles only version "10" of the request format. Any
                  // other version records error 211 and makes no external call.
                  if ( AV10Application.gxTpr_Isauthorizationdelegated )
                  {
                     if ( StringUtil.StrCmp(AV10Application.gxTpr_Delegateauthorization.gxTpr_Version, "10") == 0 )
                     {
                        // The request carries the session user's identity fields, the session
                        // roles, the application id, GUID and name, and the permission name, and
                        // is then serialized as the external input.
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Guid = AV34Session.gxTpr_User.gxTpr_Guid;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Namespace = AV34Session.gxTpr_User.gxTpr_Namespace;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Authenticationtypename = AV34Session.gxTpr_User.gxTpr_Authenticationtypename;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Name = AV34Session.gxTpr_User.gxTpr_Name;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Login = AV34Session.gxTpr_User.gxTpr_Login;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Email = AV34Session.gxTpr_User.gxTpr_Email;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Externalid = AV34Session.gxTpr_User.gxTpr_Externalid;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Firstname = AV34Session.gxTpr_User.gxTpr_Firstname;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Lastname = AV34Session.gxTpr_User.gxTpr_Lastname;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Birthday = AV34Session.gxTpr_User.gxTpr_Birthday;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_User.gxTpr_Gender = AV34Session.gxTpr_User.gxTpr_Gender;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_Roles = AV34Session.gxTpr_Roles;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_Application.gxTpr_Id = AV10Application.gxTpr_Id;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_Application.gxTpr_Guid = AV10Application.gxTpr_Guid;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_Application.gxTpr_Name = AV10Application.gxTpr_Name;
                        AV23ExternalAuthorization_v10InSDT.gxTpr_Permission.gxTpr_Name = AV12ApplicationPermissionName;
                        AV36StrInput = AV23ExternalAuthorization_v10InSDT.ToJSonString(false, true);
                     }
                     else
                     {
                        // The message text is looked up by code in the GAM error-message domain,
                        // and gamsaverepositoryerror stores the collection.
                        AV20Error = new SdtErrorSDT(context);
                        AV20Error.gxTpr_Code = 211;
                        AV20Error.gxTpr_Message = Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV20Error.gxTpr_Code));
                        AV21Errors.Add(AV20Error, 0);
                        new gamsaverepositoryerror(context ).execute( AV21Errors) ;
                     }
                     // The error collection is non-empty here only after the version error above,
                     // so that error blocks the external call.
                     if ( AV21Errors.Count == 0 )
                     {
                        // The class name is "Package.ClassName" when a package is set and
                        // ClassName alone otherwise. For example, package "pkg" and class "Check"
                        // give "pkg.Check".
                        if ( StringUtil.Len( StringUtil.RTrim( AV10Application.gxTpr_Delegateauthorization.gxTpr_Package)) == 0 )
                        {
                           AV19ClassName = "";
                        }
                        else
                        {
                           AV19ClassName = StringUtil.Trim( AV10Application.gxTpr_Delegateauthorization.gxTpr_Package) + ".";
                        }
                        AV19ClassName += StringUtil.Trim( AV10Application.gxTpr_Delegateauthorization.gxTpr_Classname);
                        if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage("GAMTrace-Call external object - Input:"+AV36StrInput);
                        }
                        // The dynamic call uses the delegate's file name, the built class name and
                        // its method, and passes the JSON input. The bool result says whether the
                        // call ran, and the JSON answer comes back in StrOutput.
                        AV22ExecuteOK = AV41DynamicCall.execute(StringUtil.Trim( AV10Application.gxTpr_Delegateauthorization.gxTpr_Filename), StringUtil.Trim( AV19ClassName), false, StringUtil.Trim( AV10Application.gxTpr_Delegateauthorization.gxTpr_Method), AV36StrInput, out  AV37StrOutput);
                        if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage("GAMTrace-Call external object - Output:"+AV37StrOutput);
                        }
                        // A call that ran still denies unless the version is "10" and the parsed
                        // answer has Authorized set.
                        if ( AV22ExecuteOK )
                        {
                           AV28isOK = false;
                           if ( StringUtil.StrCmp(AV10Application.gxTpr_Delegateauthorization.gxTpr_Version, "10") == 0 )
                           {
                              AV24ExternalAuthorization_v10OutSDT.FromJSonString(AV37StrOutput, null);
                              AV28isOK = AV24ExternalAuthorization_v10OutSDT.gxTpr_Authorized;
                           }
                        }
                        else
                        {
                           // A failed call's output is parsed as an external error, and its Error
                           // text is formatted into the message for code 212. That message is
                           // saved with the repository errors, and isOK stays false.
                           AV26GAMExternalError.FromJSonString(AV37StrOutput, null);
                           AV20Error = new SdtErrorSDT(context);
                           AV20Error.gxTpr_Code = 212;
                           AV20Error.gxTpr_Message = StringUtil.Format( Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV20Error.gxTpr_Code)), StringUtil.Trim( AV26GAMExternalError.gxTpr_Error), "", "", "", "", "", "", "", "");
                           AV21Errors.Add(AV20Error, 0);
                           new gamsaverepositoryerror(context ).execute( AV21Errors) ;
                        }
                     }
                  }
                  else
                  {
                     // Non-delegated check: the application's default value for the permission is
                     // the starting point. The checks that follow take isOK by ref, so each can
                     // change it.
                     GXt_boolean2 = AV28isOK;
                     new gamgetdefaultapppermissionvalue(context ).execute( AV16CacheRepository,  AV10Application,  AV12ApplicationPermissionName, ref  GXt_boolean2) ;
                     AV28isOK = GXt_boolean2;
                     if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage("GAMTrace-Default Permission - Access:"+StringUtil.BoolToStr( AV28isOK));
                     }
                     // With no roles supplied, only the user's own permission is checked.
                     if ( AV32Roles.Count == 0 )
                     {
                        new gamcheckuserpermission(context ).execute( AV16CacheRepository,  AV34Session.gxTpr_User.gxTpr_Guid,  AV10Application,  AV12ApplicationPermissionName, ref  AV28isOK) ;
                        if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage("GAMTrace-User Permission - Access...:"+StringUtil.BoolToStr( AV28isOK));
                        }
                     }
                     else
                     {
                        // With roles, the roles check runs first and is also given the session's
                        // permission token. The user check then runs on that result, so the
                        // user-level answer is applied last.
                        new gamcheckrolespermission(context ).execute( AV16CacheRepository,  AV32Roles,  AV10Application,  AV12ApplicationPermissionName,  AV34Session.gxTpr_Permissiontoken, ref  AV28isOK) ;
                        if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage("GAMTrace-Roles Permission - Access..:"+StringUtil.BoolToStr( AV28isOK));
                        }
                        new gamcheckuserpermission(context ).execute( AV16CacheRepository,  AV34Session.gxTpr_User.gxTpr_Guid,  AV10Application,  AV12ApplicationPermissionName, ref  AV28isOK) ;
                        if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                        {
                           context.StatusMessage("GAMTrace-User Permission - Access...:"+StringUtil.BoolToStr( AV28isOK));
                        }
                     }
                  }
               }
               else
               {
                  AV28isOK = true;
                  if ( AV16CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage("GAMTrace-The application does not check permissions.");
                  }
               }
            }
            // Every denial is recorded with the check type and the repository, application,
            // permission and user GUIDs, whichever branch produced it.
            if ( ! AV28isOK )
            {
               AV43SessionLogCheckPermissionFailSDT = new SdtSessionLogCheckPermissionFailSDT(context);
               AV43SessionLogCheckPermissionFailSDT.gxTpr_Checktype = AV47GAMPermissionCheckType;
               AV43SessionLogCheckPermissionFailSDT.gxTpr_Repositoryguid = AV16CacheRepository.gxTpr_Guid;
               AV43SessionLogCheckPermissionFailSDT.gxTpr_Applicationguid = AV10Application.gxTpr_Guid;
               AV43SessionLogCheckPermissionFailSDT.gxTpr_Permissionname = AV12ApplicationPermissionName;
               AV43SessionLogCheckPermissionFailSDT.gxTpr_Userguid = AV34Session.gxTpr_User.gxTpr_Guid;
               // The session log entry is written only when the repository's session statistics
               // setting is "Full"; the event below is raised either way.
               if ( StringUtil.StrCmp(AV16CacheRepository.gxTpr_Generatesessionstatistics, "Full") == 0 )
               {
                  AV42AddSessoinLog.gxTpr_Type = "CheckPermissionFail";
                  AV42AddSessoinLog.gxTpr_Detail = AV43SessionLogCheckPermissionFailSDT.ToJSonString(false, true);
                  new gamaddsessoinlog(context ).execute( AV16CacheRepository,  AV34Session,  AV42AddSessoinLog) ;
               }
               AV45ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
               // Subscribers of this event receive the same JSON as the log entry.
               AV45ExecuteEventSubscriptions_IN.gxTpr_Event = "application-checkprmfail";
               AV45ExecuteEventSubscriptions_IN.gxTpr_Input_json = AV43SessionLogCheckPermissionFailSDT.ToJSonString(false, true);
               new executeeventsubscriptions(context ).execute( AV16CacheRepository,  AV45ExecuteEventSubscriptions_IN, out  AV44EventOutput, out  AV46isEventOK) ;
            }
         }
         // The END trace uses the same condition as the START trace and reports the final isOK and
         // any errors.
         if ( ( AV16CacheRepository.gxTpr_Enabletracing > 0 ) || ( StringUtil.Len( StringUtil.RTrim( AV16CacheRepository.gxTpr_Guid)) == 0 ) )
         {
            context.StatusMessage("GAMTrace-&isOK..:"+StringUtil.BoolToStr( AV28isOK));
            context.StatusMessage("GAMTrace-&Errors:"+AV21Errors.ToJSonString(false));
            context.StatusMessage("GAMTrace-==++-GAMGXCheckPermissionInternal ====== END !!!");
         }
         cleanup();
      }

      /// <summary>
      /// Connections are closed only when this instance created its own context; ExitApp then ends
      /// the procedure.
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
      /// Creates every working object afresh, so the error collection starts empty and the
      /// delegated path's Count test sees only errors from this run.
      /// </summary>
      public override void initialize( )
      {
         AV10Application = new SdtApplicationSDT(context);
         GXt_SdtApplicationSDT1 = new SdtApplicationSDT(context);
         AV23ExternalAuthorization_v10InSDT = new SdtGAMExternalAuthorization_v10InSDT(context);
         AV36StrInput = "";
         AV20Error = new SdtErrorSDT(context);
         AV21Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV19ClassName = "";
         AV37StrOutput = "";
         AV41DynamicCall = new SdtDynamicCall(context);
         AV24ExternalAuthorization_v10OutSDT = new SdtGAMExternalAuthorization_v10OutSDT(context);
         AV26GAMExternalError = new SdtGAMExternalErrorSDT(context);
         AV43SessionLogCheckPermissionFailSDT = new SdtSessionLogCheckPermissionFailSDT(context);
         AV42AddSessoinLog = new SdtAddSessoinLogSDT(context);
         AV45ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
         AV44EventOutput = "";
         context.Gx_err = 0;
      }

      private long AV11ApplicationId ;
      private string AV12ApplicationPermissionName ;
      private string AV36StrInput ;
      private string AV19ClassName ;
      private string AV37StrOutput ;
      private string AV44EventOutput ;
      private bool AV28isOK ;
      private bool AV22ExecuteOK ;
      private bool GXt_boolean2 ;
      private bool AV46isEventOK ;
      private string AV47GAMPermissionCheckType ;
      private SdtDynamicCall AV41DynamicCall ;
      private bool aP6_isOK ;
      private GXBaseCollection<SdtErrorSDT> AV21Errors ;
      private GXBaseCollection<SdtSessionRoleSDT> AV32Roles ;
      private SdtAddSessoinLogSDT AV42AddSessoinLog ;
      private SdtApplicationSDT AV10Application ;
      private SdtApplicationSDT GXt_SdtApplicationSDT1 ;
      private SdtCacheRepository AV16CacheRepository ;
      private SdtErrorSDT AV20Error ;
      private SdtExecuteEventSubscriptions_IN AV45ExecuteEventSubscriptions_IN ;
      private SdtGAMExternalAuthorization_v10InSDT AV23ExternalAuthorization_v10InSDT ;
      private SdtGAMExternalAuthorization_v10OutSDT AV24ExternalAuthorization_v10OutSDT ;
      private SdtGAMExternalErrorSDT AV26GAMExternalError ;
      private SdtSessionSDT AV34Session ;
      private SdtSessionLogCheckPermissionFailSDT AV43SessionLogCheckPermissionFailSDT ;
   }

}
