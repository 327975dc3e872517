/*
 * Decides whether the caller may work against a named GAM connection, and on request reconciles
 * the current web session with that connection's repository. The public entry points fill the
 * input fields, initialize allocates all working objects and the cursor provider, and
 * executePrivate runs the flow and leaves isOK and Errors in fields for the caller to read.
 * executePrivate returns early when the web session already caches a connection with the same
 * name. Otherwise it loads the connection and repository caches and, when ValidCurrentSession is
 * true, validates the session token (S111), checks the user belongs to the repository, and then
 * either moves the session to that repository (S131, which uses S141 and S151) or finishes a
 * session held in another repository. The subroutines share state only through instance fields and
 * the returnInSub flag, which each resets on entry and the caller tests after the call.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Http;
using GeneXus.Security;
using GeneXus.Security.API;
using GeneXus.Security.Common;
namespace GeneXus.Security.API
{
   /// <summary>
   /// A procedure object whose working state lives entirely in instance fields, so the subroutines
   /// read and write the same session, repository and error objects rather than passing them as
   /// arguments.
   /// </summary>
   public class setconnectioninternal : GXProcedure
   {
      /// <summary>
      /// Standalone construction: builds a new context and loads its data stores, and sets IsMain
      /// so that cleanup closes this context's connections.
      /// </summary>
      public setconnectioninternal( )
      {
         DisconnectAtCleanup = true;
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Construction from a caller's context: works on a clone of that context, and IsMain is
      /// false so cleanup leaves the connections open for the caller.
      /// </summary>
      public setconnectioninternal( IGxContext context )
      {
         DisconnectAtCleanup = true;
         // Reassigning the parameter makes the following GetDataStore calls use the clone, not the
         // caller's context.
         context = context.UtlClone();
         this.context = context;
         IsMain = false;
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
      }

      /// <summary>
      /// Copies the inputs into fields and runs the flow synchronously. initialize assigns
      /// AV16Errors again, and later called procedures replace it through their out parameters, so
      /// the collection handed back is whichever one was written last.
      /// </summary>
      public void execute( bool aP0_ValidCurrentSession ,
                           string aP1_ConName ,
                           out bool aP2_isOK ,
                           out GXBaseCollection<SdtErrorSDT> aP3_Errors )
      {
         this.AV59ValidCurrentSession = aP0_ValidCurrentSession;
         this.AV15ConName = aP1_ConName;
         this.AV30isOK = false ;
         this.AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP2_isOK=this.AV30isOK;
         aP3_Errors=this.AV16Errors;
      }

      /// <summary>
      /// Same as execute, but returns the error collection; the out errors value is written into
      /// the aP3_Errors field.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( bool aP0_ValidCurrentSession ,
                                                       string aP1_ConName ,
                                                       out bool aP2_isOK )
      {
         execute(aP0_ValidCurrentSession, aP1_ConName, out aP2_isOK, out aP3_Errors);
         return AV16Errors ;
      }

      /// <summary>
      /// Runs the flow on a separate instance created with the parameterless constructor, taking
      /// the submit configuration from this instance's context. aP2_isOK and aP3_Errors are then
      /// taken from this instance's own fields.
      /// </summary>
      public void executeSubmit( bool aP0_ValidCurrentSession ,
                                 string aP1_ConName ,
                                 out bool aP2_isOK ,
                                 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
      {
         setconnectioninternal objsetconnectioninternal;
         objsetconnectioninternal = new setconnectioninternal();
         objsetconnectioninternal.AV59ValidCurrentSession = aP0_ValidCurrentSession;
         objsetconnectioninternal.AV15ConName = aP1_ConName;
         objsetconnectioninternal.AV30isOK = false ;
         objsetconnectioninternal.AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objsetconnectioninternal.context.SetSubmitInitialConfig(context);
         objsetconnectioninternal.initialize();
         Submit( executePrivateCatch,objsetconnectioninternal);
         aP2_isOK=this.AV30isOK;
         aP3_Errors=this.AV16Errors;
      }

      /// <summary>
      /// Target of Submit: runs the flow on the instance passed as state and, on an exception,
      /// writes it to the event log and rethrows it with its stack trace intact.
      /// </summary>
      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((setconnectioninternal)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      /// <summary>
      /// Main flow; every exit goes through cleanup. isOK ends true only when the early-match
      /// shortcut applies or AV16Errors is empty at the end.
      /// </summary>
      void executePrivate( )
      {
         /* GeneralSetting */
         new gamgetgamgeneralsetting(context ).execute( out  AV18GAMGeneralSettingSDT) ;
         AV30isOK = false ;
         // The web session key GAMConCli holds the JSON of the connection already set for this
         // session.
         AV52String = AV55WebSession.Get("GAMConCli");
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV52String)) )
         {
            AV57ConnectionCli.FromJSonString(AV52String, null);
            // Names are compared trimmed and lower-cased, so a stored name of "Main " matches a
            // requested "main".
            if ( StringUtil.StrCmp(StringUtil.Trim( StringUtil.Lower( AV57ConnectionCli.gxTpr_Name)), StringUtil.Trim( StringUtil.Lower( AV15ConName))) == 0 )
            {
               // A matching cached connection returns success at once, without loading caches and
               // without session validation, even when ValidCurrentSession is true.
               AV30isOK = true ;
               cleanup();
               if (true) return;
            }
         }
         // Loads the named connection; AV43RepositoryGUID is still the empty string from
         // initialize here. Any error ends the run with isOK false.
         new gamgetconnectiongam(context ).execute(  AV15ConName,  AV43RepositoryGUID,  true, out  AV13CacheConnectionCli, out  AV16Errors) ;
         if ( AV16Errors.Count > 0 )
         {
            new gamgenerategenerallog(context ).execute(  AV62Pgmname,  "Return because cannot load Connection - Errors:"+AV16Errors.ToJSonString(false)) ;
            cleanup();
            if (true) return;
         }
         // The repository cache is looked up by the GUID of the connection's repository.
         AV14CacheRepository.gxTpr_Guid = AV13CacheConnectionCli.gxTpr_Repository;
         new gamapirepositorycache(context ).execute( "GET", ref AV14CacheRepository, out  AV16Errors) ;
         // Tracing is on when either the repository or the general setting has Enabletracing above
         // zero; this test gates every trace message in the class.
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==+++SetConnectionInternal ====== START ---");
            context.StatusMessage( "GAMTrace-"+"Parm1:"+StringUtil.BoolToStr( AV59ValidCurrentSession));
            context.StatusMessage( "GAMTrace-"+"Parm2:"+AV15ConName+":");
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - 1 &CacheRepository:"+AV14CacheRepository.ToJSonString(false, true));
            new gamgetstacktrace(context ).execute() ;
         }
         // When the cache GET failed, the repository is loaded instead; only errors from that load
         // end the run.
         if ( AV16Errors.Count > 0 )
         {
            AV16Errors.Clear();
            new gamloadrepositorycache(context ).execute(  AV13CacheConnectionCli.gxTpr_Repository,  true, out  AV14CacheRepository, out  AV16Errors) ;
            if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
            {
               // When general tracing is on, the first trace block already wrote the START header,
               // so it is written here only in the other case.
               if ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing == 0 )
               {
                  context.StatusMessage( "GAMTrace-"+"==+++SetConnectionInternal ====== START ---");
               }
               context.StatusMessage( "GAMTrace-"+"Parm1:"+StringUtil.BoolToStr( AV59ValidCurrentSession));
               context.StatusMessage( "GAMTrace-"+"Parm2:"+AV15ConName+":");
               context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - 2 &CacheRepository:"+AV14CacheRepository.ToJSonString(false, true));
               new gamgetstacktrace(context ).execute() ;
            }
            if ( AV16Errors.Count > 0 )
            {
               new gamgenerategenerallog(context ).execute(  AV62Pgmname,  "Return because cannot load Repository - Errors:"+AV16Errors.ToJSonString(false)) ;
               cleanup();
               if (true) return;
            }
         }
         // Everything from here to the final isOK check runs only when the caller asked for
         // session validation.
         if ( AV59ValidCurrentSession )
         {
            // GXt_boolean1 is a temporary for the out argument; AV29isFromDevice also steers the
            // application id choice in S131.
            GXt_boolean1 = AV29isFromDevice;
            new gamaccessfromdevice(context ).execute( out  AV36OauthToken, out  AV9AppClientID, out  GXt_boolean1) ;
            AV29isFromDevice = GXt_boolean1;
            // Device requests use the OAuth token; web requests use the token of the session read
            // from the web session, and AV53Token stays empty when that token is blank. In the
            // device branch AV44Session remains the empty object from initialize.
            if ( AV29isFromDevice )
            {
               AV53Token = AV36OauthToken;
            }
            else
            {
               GXt_SdtSessionSDT2 = AV44Session;
               new gamreadwebsessionsession(context ).execute( out  GXt_SdtSessionSDT2) ;
               AV44Session = GXt_SdtSessionSDT2;
               if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Token)) )
               {
                  AV53Token = AV44Session.gxTpr_Token;
               }
            }
            if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
            {
               context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &isFromDevice:"+StringUtil.BoolToStr( AV29isFromDevice)+context.GetMessage( "   &Token:", "")+AV53Token);
            }
            /* Execute user subroutine: 'VALIDCURRENTSESSION' */
            S111 ();
            // S111 sets returnInSub after deleting the connection; the run then stops with isOK
            // still false.
            if ( returnInSub )
            {
               cleanup();
               if (true) return;
            }
            // AV28isCurrentSessionOK is true only when S111 reloaded the session without errors;
            // when S111 skipped validation (blank token or anonymous user) this block is skipped
            // and the run can still succeed.
            if ( AV28isCurrentSessionOK )
            {
               if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
               {
                  context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &Session:"+AV44Session.ToJSonString(false, true));
               }
               // Handles a real user: not anonymous, GUID different from the repository's
               // anonymous user GUID, and both user and repository GUIDs non-blank.
               if ( ! AV44Session.gxTpr_Isanonymous && ( StringUtil.StrCmp(AV44Session.gxTpr_User.gxTpr_Guid, StringUtil.Trim( AV14CacheRepository.gxTpr_Anonymoususerguid)) != 0 ) && ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_User.gxTpr_Guid)) && ! String.IsNullOrEmpty(StringUtil.RTrim( AV14CacheRepository.gxTpr_Guid)) )
               {
                  AV33isUserRepositoryOK = false ;
                  /* Using cursor P00L62 */
                  pr_default.execute(0, new Object[] {AV44Session.gxTpr_User.gxTpr_Guid, AV14CacheRepository.gxTpr_Id});
                  while ( (pr_default.getStatus(0) != 101) )
                  {
                     A1RepId = P00L62_A1RepId[0] ;
                     A286UserGUID = P00L62_A286UserGUID[0] ;
                     n286UserGUID = P00L62_n286UserGUID[0] ;
                     if ( AV14CacheRepository.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage( "GAMTrace-"+"SetConnectionInternal UserRepository OK! - User:"+AV44Session.gxTpr_User.gxTpr_Guid+context.GetMessage( " RepId:", "")+StringUtil.Str( (decimal)(AV14CacheRepository.gxTpr_Id), 9, 0));
                     }
                     AV33isUserRepositoryOK = true ;
                     /* Exit For each command. Update data (if necessary), close cursors & exit. */
                     if (true) break;
                  }
                  // The cursor is closed right after its loop, whether the loop broke or ran out
                  // of rows.
                  pr_default.close(0);
                  // A member of the repository gets a session there through S131; otherwise the
                  // session tied to the token is ended in the repository it belongs to.
                  if ( AV33isUserRepositoryOK )
                  {
                     /* Execute user subroutine: 'GENERATEREPOSITORYTOKEN' */
                     S131 ();
                     if ( returnInSub )
                     {
                        cleanup();
                        if (true) return;
                     }
                  }
                  else
                  {
                     if ( AV14CacheRepository.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage( "GAMTrace-"+"SetConnectionInternal Error when access to UserRepository, user not found (User:"+AV44Session.gxTpr_User.gxTpr_Guid+" RepId:"+StringUtil.Str( (decimal)(AV14CacheRepository.gxTpr_Id), 9, 0)+").");
                     }
                     if ( AV14CacheRepository.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage( "GAMTrace-"+"SetConnectionInternal Validating user token:"+AV44Session.gxTpr_Token);
                     }
                     // The old repository is looked for only when the session has a token.
                     if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Token)) )
                     {
                        AV38OLDRepGUID = "";
                        /* Using cursor P00L63 */
                        pr_default.execute(1, new Object[] {AV44Session.gxTpr_Token, AV44Session.gxTpr_User.gxTpr_Guid});
                        while ( (pr_default.getStatus(1) != 101) )
                        {
                           A1RepId = P00L63_A1RepId[0] ;
                           A286UserGUID = P00L63_A286UserGUID[0] ;
                           n286UserGUID = P00L63_n286UserGUID[0] ;
                           A276SesToken = P00L63_A276SesToken[0] ;
                           A285RepGUID = P00L63_A285RepGUID[0] ;
                           AV38OLDRepGUID = A285RepGUID;
                           /* Exit For each command. Update data (if necessary), close cursors & exit. */
                           if (true) break;
                        }
                        pr_default.close(1);
                        if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV38OLDRepGUID)) )
                        {
                           AV37OLDCacheRepository.gxTpr_Guid = AV38OLDRepGUID;
                           // Errors from this lookup go to AV27IgnoredErrors and are not examined;
                           // a blank GUID afterwards means the lookup found nothing.
                           new gamapirepositorycache(context ).execute( "GET", ref AV37OLDCacheRepository, out  AV27IgnoredErrors) ;
                           if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV37OLDCacheRepository.gxTpr_Guid)) )
                           {
                              // FINISH mode ends the session in the old repository.
                              AV46SessionPar.gxTpr_Mode = "FINISH";
                              new gamsessionapi(context ).execute( AV37OLDCacheRepository, AV46SessionPar, ref AV44Session, out  AV16Errors) ;
                              if ( AV16Errors.Count > 0 )
                              {
                                 new gamgenerategenerallog(context ).execute(  AV62Pgmname,  "finishing Session - Errors:"+AV16Errors.ToJSonString(false)) ;
                              }
                              // Errors from finishing are logged, then cleared before being passed
                              // on, so they do not make the final isOK false.
                              AV16Errors.Clear();
                              new gamsaverepositoryerror(context ).execute(  AV16Errors) ;
                           }
                        }
                     }
                  }
               }
               else if ( ! AV44Session.gxTpr_Isanonymous || ( StringUtil.StrCmp(AV44Session.gxTpr_User.gxTpr_Guid, StringUtil.Trim( AV14CacheRepository.gxTpr_Anonymoususerguid)) != 0 ) )
               {
                  new gamdeletewebsessionandcookie(context ).execute(  AV14CacheRepository,  false) ;
               }
            }
         }
         // AV16Errors holds whatever the last called procedure wrote, so this depends on which
         // branch ran last.
         if ( AV16Errors.Count == 0 )
         {
            AV30isOK = true ;
         }
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            // The session key is read again because S121 may have removed it during this run.
            AV52String = AV55WebSession.Get("GAMConCli");
            context.StatusMessage( "GAMTrace-"+"Connection:"+AV52String);
            context.StatusMessage( "GAMTrace-"+"&CacheRepository:"+AV14CacheRepository.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-"+"&Errors:"+AV16Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-"+"&isOK:"+StringUtil.BoolToStr( AV30isOK));
            context.StatusMessage( "GAMTrace-"+"==++-SetConnectionInternal ====== END !!!");
         }
         cleanup();
      }

      /// <summary>
      /// VALIDCURRENTSESSION: reloads the session for AV53Token from the database and sets
      /// AV28isCurrentSessionOK. When there is no token or the user is anonymous it returns with
      /// both flags false, and the caller goes on.
      /// </summary>
      protected void S111( )
      {
         /* 'VALIDCURRENTSESSION' Routine */
         returnInSub = false;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==ValidCurrentSession ++++++");
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &Session.IsAnonymous:"+StringUtil.BoolToStr( AV44Session.gxTpr_Isanonymous)+context.GetMessage( "   &Session.User.GUID:", "")+AV44Session.gxTpr_User.gxTpr_Guid);
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &CacheRepository.GenerateSessionStatistics:"+AV14CacheRepository.gxTpr_Generatesessionstatistics);
         }
         AV28isCurrentSessionOK = false ;
         // Unlike executePrivate, the anonymous user GUID is compared here without trimming.
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV53Token)) && ! AV44Session.gxTpr_Isanonymous && ( StringUtil.StrCmp(AV44Session.gxTpr_User.gxTpr_Guid, AV14CacheRepository.gxTpr_Anonymoususerguid) != 0 ) )
         {
            // When the repository's session statistics setting is "None" the connection is deleted
            // and returnInSub is set, so executePrivate stops.
            if ( StringUtil.StrCmp(AV14CacheRepository.gxTpr_Generatesessionstatistics, "None") != 0 )
            {
               // Validation options for the lookup; Savewebsession and Loaduserroles stay in this
               // shared object and S131 changes them before S141 reuses it.
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionstatus = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionexpired = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Updatesession = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Savewebsession = false;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Uservalid = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Ignorevalidusernamespace = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Loaduserroles = false;
               // The lookup is by AV53Token and the user GUID, with no parent token and no fixed
               // repository id.
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Sessionfromdbmode = 1;
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Token = AV53Token;
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Parenttoken = "";
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usecurrentrepository = false;
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usethisrepositoryid = 0;
               AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Userguid = StringUtil.Trim( AV44Session.gxTpr_User.gxTpr_Guid);
               // GXt_SdtUserSDT3 carries the user by reference and is copied back, since a
               // property cannot be passed by ref.
               GXt_SdtUserSDT3 = AV44Session.gxTpr_User;
               new gamgetsessionfromdbandcompletews(context ).execute(  AV14CacheRepository,  AV21GAMGetSessionFromDBForeach_SDT,  AV8GAMGetSessionFromDBValid_SDT, ref  GXt_SdtUserSDT3, ref  AV44Session, out  AV22GAMGetSessionFromDBOutput_SDT, out  AV16Errors) ;
               AV44Session.gxTpr_User = GXt_SdtUserSDT3;
               if ( AV16Errors.Count == 0 )
               {
                  // The repository id and application data are kept; AV45SessionAppData becomes
                  // the shared data of a new session in S131.
                  AV49SessionRepId = AV22GAMGetSessionFromDBOutput_SDT.gxTpr_Repositoryid;
                  AV45SessionAppData = AV22GAMGetSessionFromDBOutput_SDT.gxTpr_Applicationdata;
                  AV28isCurrentSessionOK = true ;
                  // A session without a parent token is itself the master; S131 and S151 build or
                  // find child sessions from this copy. When the session has a parent, S141 loads
                  // the master instead.
                  if ( String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Parenttoken)) )
                  {
                     AV47MasterSession = (SdtSessionSDT)(AV44Session.Clone());
                  }
                  if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
                  {
                     context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &isCurrentSessionOK:"+StringUtil.BoolToStr( AV28isCurrentSessionOK));
                  }
               }
               else
               {
                  /* Execute user subroutine: 'DELETECONNECTION' */
                  S121 ();
                  if ( returnInSub )
                  {
                     returnInSub = true;
                     if (true) return;
                  }
                  returnInSub = true;
                  if (true) return;
               }
            }
            else
            {
               /* Execute user subroutine: 'DELETECONNECTION' */
               S121 ();
               if ( returnInSub )
               {
                  returnInSub = true;
                  if (true) return;
               }
               returnInSub = true;
               if (true) return;
            }
         }
      }

      /// <summary>
      /// GENERATEREPOSITORYTOKEN: makes sure the session belongs to the connection's repository.
      /// Example: repository R2 and a token of R1 with no parent token give GenNewSession true, and
      /// a session for R2 is built from the master session.
      /// </summary>
      protected void S131( )
      {
         /* 'GENERATEREPOSITORYTOKEN' Routine */
         returnInSub = false;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==GenerateRepositoryToken ++++++");
         }
         AV25GenNewSession = false ;
         GXt_char4 = AV48SessionRepGUID;
         // Finds the repository GUID that owns the session token; when it equals the connection's
         // repository GUID nothing more is done.
         new gamgetrepositoryguidgiventoken(context ).execute(  AV44Session.gxTpr_Token, out  GXt_char4) ;
         AV48SessionRepGUID = GXt_char4;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &SessionRepGUID:"+AV48SessionRepGUID);
         }
         if ( StringUtil.StrCmp(AV14CacheRepository.gxTpr_Guid, AV48SessionRepGUID) != 0 )
         {
            GXt_char4 = AV39ParentRepGUID;
            // The parent token's repository is checked next.
            new gamgetrepositoryguidgiventoken(context ).execute(  AV44Session.gxTpr_Parenttoken, out  GXt_char4) ;
            AV39ParentRepGUID = GXt_char4;
            if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
            {
               context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &ParentRepGUID:"+AV39ParentRepGUID);
            }
            // The parent belongs to the target repository: the parent session is validated with
            // web-session saving and role loading on, and no new session is created.
            if ( StringUtil.StrCmp(AV14CacheRepository.gxTpr_Guid, AV39ParentRepGUID) == 0 )
            {
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Savewebsession = true;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Loaduserroles = true;
               /* Execute user subroutine: 'VALIDSESSIONPARENTREPOSITORY' */
               S141 ();
               if ( returnInSub )
               {
                  returnInSub = true;
                  if (true) return;
               }
            }
            else if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Parenttoken)) )
            {
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Savewebsession = false;
               AV8GAMGetSessionFromDBValid_SDT.gxTpr_Loaduserroles = false;
               /* Execute user subroutine: 'VALIDSESSIONPARENTREPOSITORY' */
               S141 ();
               if ( returnInSub )
               {
                  returnInSub = true;
                  if (true) return;
               }
               if ( AV31isTokenOK )
               {
                  AV25GenNewSession = true ;
               }
            }
            else
            {
               // No parent token: the session is a root of another repository, so a child session
               // is created directly.
               AV25GenNewSession = true ;
            }
         }
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &GenNewSession:"+StringUtil.BoolToStr( AV25GenNewSession));
         }
         if ( AV25GenNewSession )
         {
            /* Execute user subroutine: 'SEARCHSESSIONINNEWREPOSITORY' */
            S151 ();
            if ( returnInSub )
            {
               returnInSub = true;
               if (true) return;
            }
            if ( ! AV26hasTokenInNewRepository )
            {
               // AV65GXLvl246 records whether cursor 2 returned a row; it decides whether the
               // repository has any application.
               AV65GXLvl246 = 0 ;
               /* Using cursor P00L64 */
               pr_default.execute(2, new Object[] {AV14CacheRepository.gxTpr_Id});
               while ( (pr_default.getStatus(2) != 101) )
               {
                  A1RepId = P00L64_A1RepId[0] ;
                  A131AppId = P00L64_A131AppId[0] ;
                  AV65GXLvl246 = 1 ;
                  AV58isRepWithApps = true ;
                  /* Exit For each command. Update data (if necessary), close cursors & exit. */
                  if (true) break;
               }
               pr_default.close(2);
               if ( AV65GXLvl246 == 0 )
               {
                  AV58isRepWithApps = false ;
               }
               // Without applications the session's application id is reused; otherwise device
               // requests keep it and web requests use the repository's web application id.
               if ( ! AV58isRepWithApps )
               {
                  AV12ApplicationId = AV44Session.gxTpr_Applicationid;
               }
               else
               {
                  new gamgetwebapplication(context ).execute(  AV14CacheRepository, out  AV10Application, out  AV16Errors) ;
                  if ( AV29isFromDevice )
                  {
                     AV12ApplicationId = AV44Session.gxTpr_Applicationid;
                  }
                  else
                  {
                     AV12ApplicationId = AV10Application.gxTpr_Id;
                  }
               }
               if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
               {
                  context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - GAMGetWebApplication Errors:"+AV16Errors.ToJSonString(false));
               }
               // Depends on gamgetwebapplication's errors when that call ran; otherwise on
               // whatever AV16Errors held before.
               if ( AV16Errors.Count == 0 )
               {
                  if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
                  {
                     context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &MasterSession:"+AV47MasterSession.ToJSonString(false, true));
                  }
                  // The new session inherits the master session's initial properties.
                  AV24GAMSessionJSON_SDT.gxTpr_Initialproperties = AV47MasterSession.gxTpr_Initialproperties;
                  // Fresh session and parameter objects keep values from the previous session out
                  // of the one being created.
                  AV44Session = new SdtSessionSDT(context);
                  AV46SessionPar = new SdtAPISessionParSDT(context);
                  // The new session takes the master's type, authentication, user and scope, and
                  // its parent token is the master's token, which makes it a child of the master.
                  AV46SessionPar.gxTpr_Mode = "LOGINFROMADMIN";
                  AV46SessionPar.gxTpr_Type = AV47MasterSession.gxTpr_Type;
                  AV46SessionPar.gxTpr_Applicationid = AV12ApplicationId;
                  AV46SessionPar.gxTpr_Authenticationtypename = AV47MasterSession.gxTpr_Authenticationtypename;
                  AV46SessionPar.gxTpr_Authenticationtype = AV47MasterSession.gxTpr_Authenticationtype;
                  AV46SessionPar.gxTpr_User = AV47MasterSession.gxTpr_User;
                  AV46SessionPar.gxTpr_Parenttoken = AV47MasterSession.gxTpr_Token;
                  AV46SessionPar.gxTpr_Scope = AV47MasterSession.gxTpr_Scope;
                  AV46SessionPar.gxTpr_Shareddata = AV45SessionAppData;
                  AV46SessionPar.gxTpr_Sessionjson = AV24GAMSessionJSON_SDT;
                  // When the external SSO REST token can be moved to the target repository, the
                  // converted token is used; otherwise the master's is kept. Expiry and refresh
                  // token always come from the master.
                  if ( new gamchangerepositoryinexternaltokenssorest(context ).executeUdp(  AV14CacheRepository,  AV47MasterSession.gxTpr_Externaltoken,  AV14CacheRepository.gxTpr_Guid, out  AV56TokenSSOrest) )
                  {
                     AV46SessionPar.gxTpr_Externaltoken = AV56TokenSSOrest;
                     AV46SessionPar.gxTpr_Externalexpires = AV47MasterSession.gxTpr_Externalexpires;
                     AV46SessionPar.gxTpr_Externalrefreshtoken = AV47MasterSession.gxTpr_Externalrefreshtoken;
                  }
                  else
                  {
                     AV46SessionPar.gxTpr_Externaltoken = AV47MasterSession.gxTpr_Externaltoken;
                     AV46SessionPar.gxTpr_Externalexpires = AV47MasterSession.gxTpr_Externalexpires;
                     AV46SessionPar.gxTpr_Externalrefreshtoken = AV47MasterSession.gxTpr_Externalrefreshtoken;
                  }
                  // Errors from creating the session are logged and left in AV16Errors, so
                  // executePrivate then reports isOK false.
                  new gamsessionapi(context ).execute( AV14CacheRepository, AV46SessionPar, ref AV44Session, out  AV16Errors) ;
                  if ( AV16Errors.Count > 0 )
                  {
                     new gamgenerategenerallog(context ).execute(  AV62Pgmname,  "creating New Session - Errors:"+AV16Errors.ToJSonString(false)) ;
                  }
                  if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
                  {
                     context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - New Session:"+AV16Errors.ToJSonString(false));
                  }
               }
            }
         }
      }

      /// <summary>
      /// VALIDSESSIONPARENTREPOSITORY: validates the parent token in the target repository and sets
      /// isTokenOK. If the token is missing or invalid, the connection is deleted and isTokenOK
      /// and returnInSub stay false, so the caller continues.
      /// </summary>
      protected void S141( )
      {
         /* 'VALIDSESSIONPARENTREPOSITORY' Routine */
         returnInSub = false;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==ValidSessionParentRepository ++++++");
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &Session.ParentToken:"+AV44Session.gxTpr_Parenttoken);
         }
         AV31isTokenOK = false ;
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Parenttoken)) )
         {
            // Uservalid is false here, unlike in S111; Savewebsession and Loaduserroles keep the
            // values S131 set just before the call.
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionstatus = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionexpired = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Updatesession = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Uservalid = false;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Ignorevalidusernamespace = true;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Sessionfromdbmode = 1;
            // The lookup is by the parent token, with the child's user GUID.
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Token = AV44Session.gxTpr_Parenttoken;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Parenttoken = "";
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usecurrentrepository = false;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usethisrepositoryid = 0;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Userguid = AV44Session.gxTpr_User.gxTpr_Guid;
            GXt_SdtUserSDT3 = AV44Session.gxTpr_User;
            // The parent session is loaded into AV47MasterSession by reference, so it becomes the
            // master that S131 builds the new session from; the user is still copied back into
            // AV44Session.
            new gamgetsessionfromdbandcompletews(context ).execute(  AV14CacheRepository,  AV21GAMGetSessionFromDBForeach_SDT,  AV8GAMGetSessionFromDBValid_SDT, ref  GXt_SdtUserSDT3, ref  AV47MasterSession, out  AV22GAMGetSessionFromDBOutput_SDT, out  AV16Errors) ;
            AV44Session.gxTpr_User = GXt_SdtUserSDT3;
            if ( AV16Errors.Count == 0 )
            {
               AV31isTokenOK = true ;
               if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
               {
                  context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &isTokenOK:"+StringUtil.BoolToStr( AV31isTokenOK));
               }
               // Success returns with returnInSub false, so S131 goes on and reads AV31isTokenOK.
               if (true) return;
            }
            else
            {
               /* Execute user subroutine: 'DELETECONNECTION' */
               S121 ();
               if ( returnInSub )
               {
                  returnInSub = true;
                  if (true) return;
               }
            }
            if (true) return;
         }
         else
         {
            /* Execute user subroutine: 'DELETECONNECTION' */
            S121 ();
            if ( returnInSub )
            {
               returnInSub = true;
               if (true) return;
            }
         }
      }

      /// <summary>
      /// SEARCHSESSIONINNEWREPOSITORY: looks for a child of the master session already open in the
      /// current repository and sets AV26hasTokenInNewRepository. Without a parent token it finds
      /// nothing.
      /// </summary>
      protected void S151( )
      {
         /* 'SEARCHSESSIONINNEWREPOSITORY' Routine */
         returnInSub = false;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==SearchSessionInNewRepository ++++++");
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &Session.ParentToken:"+AV44Session.gxTpr_Parenttoken);
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &Session.User.GUID:"+AV44Session.gxTpr_User.gxTpr_Guid);
         }
         AV26hasTokenInNewRepository = false ;
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV44Session.gxTpr_Parenttoken)) )
         {
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionstatus = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Sessionexpired = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Updatesession = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Savewebsession = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Uservalid = false;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Ignorevalidusernamespace = true;
            AV8GAMGetSessionFromDBValid_SDT.gxTpr_Loaduserroles = true;
            // The search is by parent token (the master's token) in the current repository, with
            // web-session saving and role loading on; a match is loaded into AV44Session.
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Sessionfromdbmode = 2;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Token = "";
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Parenttoken = AV47MasterSession.gxTpr_Token;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usecurrentrepository = true;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Usethisrepositoryid = 0;
            AV21GAMGetSessionFromDBForeach_SDT.gxTpr_Userguid = AV44Session.gxTpr_User.gxTpr_Guid;
            GXt_SdtUserSDT3 = AV44Session.gxTpr_User;
            new gamgetsessionfromdbandcompletews(context ).execute(  AV14CacheRepository,  AV21GAMGetSessionFromDBForeach_SDT,  AV8GAMGetSessionFromDBValid_SDT, ref  GXt_SdtUserSDT3, ref  AV44Session, out  AV22GAMGetSessionFromDBOutput_SDT, out  AV16Errors) ;
            AV44Session.gxTpr_User = GXt_SdtUserSDT3;
            if ( AV16Errors.Count == 0 )
            {
               AV26hasTokenInNewRepository = true ;
            }
            else
            {
               // Not finding a child is not a failure: the errors are cleared so S131 creates the
               // session instead and executePrivate is not made to report them.
               AV16Errors.Clear();
            }
         }
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"SetConnectionInternal - &hasTokenInNewRepository:"+StringUtil.BoolToStr( AV26hasTokenInNewRepository));
         }
      }

      /// <summary>
      /// DELETECONNECTION: removes the cached connection from the web session and deletes the web
      /// session and cookie. It only resets returnInSub; S111 sets it after the call, S141 does not.
      /// </summary>
      protected void S121( )
      {
         /* 'DELETECONNECTION' Routine */
         returnInSub = false;
         if ( ( AV14CacheRepository.gxTpr_Enabletracing > 0 ) || ( AV18GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 ) )
         {
            context.StatusMessage( "GAMTrace-"+"==DeleteConnection ++++++");
         }
         // Removing GAMConCli means the next call cannot take the matching-name shortcut at the
         // start of executePrivate.
         AV55WebSession.Remove("GAMConCli");
         new gamdeletewebsessionandcookie(context ).execute(  AV14CacheRepository,  false) ;
      }

      /// <summary>
      /// Connections are closed only for a standalone instance; an instance built on a caller's
      /// context leaves them to the caller.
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

      /// <summary>
      /// Each read loop closes its cursor right after it, so no cursor is closed here.
      /// </summary>
      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Allocates every working object before executePrivate, so subroutines can read fields such
      /// as AV47MasterSession even on paths that never fill them.
      /// </summary>
      public override void initialize( )
      {
         AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV18GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
         AV52String = "";
         // Handle to the web session, used for the GAMConCli key.
         AV55WebSession = context.GetSession();
         AV57ConnectionCli = new SdtCacheConnectionCli(context);
         AV13CacheConnectionCli = new SdtCacheConnectionCli(context);
         AV43RepositoryGUID = "";
         AV62Pgmname = "";
         AV14CacheRepository = new SdtCacheRepository(context);
         AV36OauthToken = "";
         AV9AppClientID = "";
         AV53Token = "";
         AV44Session = new SdtSessionSDT(context);
         GXt_SdtSessionSDT2 = new SdtSessionSDT(context);
         scmdbuf = "";
         // One-element buffers that the cursors fill on each fetch; row values are read at index
         // 0.
         P00L62_A1RepId = new int[1] ;
         P00L62_A286UserGUID = new string[] {""} ;
         P00L62_n286UserGUID = new bool[] {false} ;
         A286UserGUID = "";
         AV38OLDRepGUID = "";
         P00L63_A1RepId = new int[1] ;
         P00L63_A286UserGUID = new string[] {""} ;
         P00L63_n286UserGUID = new bool[] {false} ;
         P00L63_A276SesToken = new string[] {""} ;
         P00L63_A285RepGUID = new string[] {""} ;
         A276SesToken = "";
         A285RepGUID = "";
         AV37OLDCacheRepository = new SdtCacheRepository(context);
         AV27IgnoredErrors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV46SessionPar = new SdtAPISessionParSDT(context);
         AV8GAMGetSessionFromDBValid_SDT = new SdtGAMGetSessionFromDBValid_SDT(context);
         AV21GAMGetSessionFromDBForeach_SDT = new SdtGAMGetSessionFromDBForeach_SDT(context);
         AV22GAMGetSessionFromDBOutput_SDT = new SdtGAMGetSessionFromDBOutput_SDT(context);
         AV45SessionAppData = "";
         AV47MasterSession = new SdtSessionSDT(context);
         AV48SessionRepGUID = "";
         AV39ParentRepGUID = "";
         GXt_char4 = "";
         P00L64_A1RepId = new int[1] ;
         P00L64_A131AppId = new long[1] ;
         AV10Application = new SdtApplicationSDT(context);
         AV24GAMSessionJSON_SDT = new SdtGAMSessionJSON_SDT(context);
         AV56TokenSSOrest = "";
         GXt_SdtUserSDT3 = new SdtUserSDT(context);
         // The provider binds cursors by position: index 0 is P00L62, 1 is P00L63 and 2 is P00L64,
         // matching the numbers passed to execute, getStatus and close.
         pr_default = new DataStoreProvider(context, new setconnectioninternal__default(),
            new Object[][] {
                new Object[] {
               P00L62_A1RepId, P00L62_A286UserGUID
               }
               , new Object[] {
               P00L63_A1RepId, P00L63_A286UserGUID, P00L63_n286UserGUID, P00L63_A276SesToken, P00L63_A285RepGUID
               }
               , new Object[] {
               P00L64_A1RepId, P00L64_A131AppId
               }
            }
         );
         // Program name written into every general log entry.
         AV62Pgmname = "SetConnectionInternal";
         /* GeneXus formulas. */
         AV62Pgmname = "SetConnectionInternal";
         // Starts the run with no error recorded on the context.
         context.Gx_err = 0;
      }

      /// <summary>
      /// 0 or 1: whether cursor 2 returned a row in S131.
      /// </summary>
      private short AV65GXLvl246 ;
      private int A1RepId ;
      private int AV49SessionRepId ;
      private long A131AppId ;
      private long AV12ApplicationId ;
      private string AV15ConName ;
      private string AV52String ;
      private string AV43RepositoryGUID ;
      private string AV62Pgmname ;
      private string AV36OauthToken ;
      private string AV9AppClientID ;
      private string AV53Token ;
      private string scmdbuf ;
      private string A286UserGUID ;
      private string AV38OLDRepGUID ;
      private string A276SesToken ;
      private string A285RepGUID ;
      private string AV48SessionRepGUID ;
      private string AV39ParentRepGUID ;
      private string GXt_char4 ;
      private bool AV59ValidCurrentSession ;
      private bool AV30isOK ;
      private bool AV29isFromDevice ;
      private bool GXt_boolean1 ;
      /// <summary>
      /// Set by a subroutine to tell its caller to stop; each subroutine resets it on entry.
      /// </summary>
      private bool returnInSub ;
      /// <summary>
      /// Result of S111: the session was reloaded from the database without errors.
      /// </summary>
      private bool AV28isCurrentSessionOK ;
      private bool AV33isUserRepositoryOK ;
      private bool n286UserGUID ;
      /// <summary>
      /// Set in S131 when a session must be created in the connection's repository.
      /// </summary>
      private bool AV25GenNewSession ;
      private bool AV31isTokenOK ;
      private bool AV26hasTokenInNewRepository ;
      private bool AV58isRepWithApps ;
      private string AV45SessionAppData ;
      private string AV56TokenSSOrest ;
      /// <summary>
      /// Web session of the current request; it holds the cached connection JSON.
      /// </summary>
      private IGxSession AV55WebSession ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      /// <summary>
      /// Cursor provider built in initialize; its three cursors are addressed by index.
      /// </summary>
      private IDataStoreProvider pr_default ;
      private int[] P00L62_A1RepId ;
      private string[] P00L62_A286UserGUID ;
      private bool[] P00L62_n286UserGUID ;
      private int[] P00L63_A1RepId ;
      private string[] P00L63_A286UserGUID ;
      private bool[] P00L63_n286UserGUID ;
      private string[] P00L63_A276SesToken ;
      private string[] P00L63_A285RepGUID ;
      private int[] P00L64_A1RepId ;
      private long[] P00L64_A131AppId ;
      private bool aP2_isOK ;
      /// <summary>
      /// Out target used by executeUdp.
      /// </summary>
      private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
      /// <summary>
      /// Error collection shared by the whole flow; called procedures replace it through their out
      /// parameters, and its count at the end decides isOK.
      /// </summary>
      private GXBaseCollection<SdtErrorSDT> AV16Errors ;
      private GXBaseCollection<SdtErrorSDT> AV27IgnoredErrors ;
      private SdtApplicationSDT AV10Application ;
      private SdtCacheConnectionCli AV57ConnectionCli ;
      private SdtCacheConnectionCli AV13CacheConnectionCli ;
      /// <summary>
      /// Repository of the requested connection; its tracing flag and GUID steer most decisions.
      /// </summary>
      private SdtCacheRepository AV14CacheRepository ;
      private SdtCacheRepository AV37OLDCacheRepository ;
      private SdtGAMGeneralSettingSDT AV18GAMGeneralSettingSDT ;
      private SdtGAMGetSessionFromDBForeach_SDT AV21GAMGetSessionFromDBForeach_SDT ;
      private SdtGAMGetSessionFromDBOutput_SDT AV22GAMGetSessionFromDBOutput_SDT ;
      /// <summary>
      /// Validation options shared by S111, S141 and S151; values set by one caller persist into
      /// later lookups unless set again.
      /// </summary>
      private SdtGAMGetSessionFromDBValid_SDT AV8GAMGetSessionFromDBValid_SDT ;
      private SdtGAMSessionJSON_SDT AV24GAMSessionJSON_SDT ;
      private SdtSessionSDT AV44Session ;
      private SdtSessionSDT GXt_SdtSessionSDT2 ;
      /// <summary>
      /// Root session that new or found child sessions descend from: a clone in S111, or the parent
      /// session loaded in S141.
      /// </summary>
      private SdtSessionSDT AV47MasterSession ;
      private SdtUserSDT GXt_SdtUserSDT3 ;
      private SdtAPISessionParSDT AV46SessionPar ;
   }

}
