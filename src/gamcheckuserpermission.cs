/*
 * Decides whether a user holds a named permission in an application, with a two-level cache in
 * front of the database lookups. The first level is keyed by application id and user GUID, and
 * records whether the user has any permission row in that application. Only when that is true does
 * the second level, keyed also by the permission name, resolve the answer from the base
 * application's rows and then from the application's own rows. Each cache miss is filled by
 * querying pr_default, and the result is written back as SdtCacheUserPrm JSON through gamsetcache.
 * Every entry point runs initialize before executePrivate, which ends in cleanup.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.WebControls;
using System.Xml.Serialization;
namespace GeneXus.Security.API
{
   /// <summary>
   /// The inputs and the result are instance fields shared by executePrivate, so an instance holds
   /// the state of the call in progress.
   /// </summary>
   public class gamcheckuserpermission : GXProcedure
   {
      /// <summary>
      /// Standalone construction creates its own context and loads its data stores. IsMain true
      /// makes cleanup close that context's connections.
      /// </summary>
      public gamcheckuserpermission( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested construction reuses the caller's context. IsMain false keeps cleanup from closing
      /// that context's connections.
      /// </summary>
      public gamcheckuserpermission( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
      }

      /// <summary>
      /// Copies the inputs into fields, prepares the cursors and buffers in initialize, runs the
      /// check, then copies AV15isOK back. The value passed in for isOK acts as the default answer:
      /// it is returned unchanged when the user has no permission row in the application or when no
      /// row alters it.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           string aP1_UserGUID ,
                           SdtApplicationSDT aP2_Application ,
                           string aP3_ApplicationPermissionName ,
                           ref bool aP4_isOK )
      {
         this.AV12CacheRepository = aP0_CacheRepository;
         this.AV17UserGUID = aP1_UserGUID;
         this.AV8Application = aP2_Application;
         this.AV9ApplicationPermissionName = aP3_ApplicationPermissionName;
         this.AV15isOK = aP4_isOK;
         initialize();
         executePrivate();
         aP4_isOK=this.AV15isOK;
      }

      /// <summary>
      /// Function-style wrapper that returns the result of the check instead of using a ref
      /// parameter.
      /// </summary>
      public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
                              string aP1_UserGUID ,
                              SdtApplicationSDT aP2_Application ,
                              string aP3_ApplicationPermissionName )
      {
         execute(aP0_CacheRepository, aP1_UserGUID, aP2_Application, aP3_ApplicationPermissionName, ref aP4_isOK);
         return AV15isOK ;
      }

      /// <summary>
      /// Prepares a separate instance whose own context is configured from this one by
      /// SetSubmitInitialConfig. It then hands that instance to Submit, with executePrivateCatch as
      /// the callback.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 string aP1_UserGUID ,
                                 SdtApplicationSDT aP2_Application ,
                                 string aP3_ApplicationPermissionName ,
                                 ref bool aP4_isOK )
      {
         gamcheckuserpermission objgamcheckuserpermission;
         objgamcheckuserpermission = new gamcheckuserpermission();
         objgamcheckuserpermission.AV12CacheRepository = aP0_CacheRepository;
         objgamcheckuserpermission.AV17UserGUID = aP1_UserGUID;
         objgamcheckuserpermission.AV8Application = aP2_Application;
         objgamcheckuserpermission.AV9ApplicationPermissionName = aP3_ApplicationPermissionName;
         objgamcheckuserpermission.AV15isOK = aP4_isOK;
         objgamcheckuserpermission.context.SetSubmitInitialConfig(context);
         objgamcheckuserpermission.initialize();
         Submit( executePrivateCatch,objgamcheckuserpermission);
         aP4_isOK=this.AV15isOK;
      }

      /// <summary>
      /// Callback for Submit: runs the check on the state object, records any exception in the
      /// event log, and rethrows it with a bare throw so the original stack trace is kept.
      /// </summary>
      private void executePrivateCatch( Object stateInfo )
      {
         try
         {
            ((gamcheckuserpermission)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // Tracing is on for any Enabletracing value above zero, and the same test guards every
         // trace message below.
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMCheckUserPermission ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:"+AV12CacheRepository.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm2:"+StringUtil.Trim( AV17UserGUID));
            context.StatusMessage( "GAMTrace-Parm3:"+AV8Application.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm4:"+StringUtil.Trim( AV9ApplicationPermissionName));
            context.StatusMessage( "GAMTrace-Parm5:"+StringUtil.Trim( StringUtil.BoolToStr( AV15isOK)));
         }
         // First-level key. For example, application id 42 and user GUID abc give
         // AppId:42-Usr:abc. Str formats the id with width 12 and no decimals, and Trim drops the
         // padding.
         AV24GAMCacheKey = "AppId:" + StringUtil.Trim( StringUtil.Str( (decimal)(AV8Application.gxTpr_Id), 12, 0)) + "-Usr:" + StringUtil.Trim( AV17UserGUID);
         GXt_char1 = AV25GAMCacheValue;
         // gamgetcache looks the key up under the hasprmbyuser name. It returns the cache handle
         // in AV23Cache for the later gamsetcache call and the stored value through GXt_char1. An
         // empty or blank value is handled as a miss.
         new gamgetcache(context ).execute(  AV12CacheRepository,  "com.genexus.gam.hasprmbyuser",  AV26GAMChacheAdditionalName, ref  AV24GAMCacheKey, out  AV23Cache, out  GXt_char1) ;
         AV25GAMCacheValue = GXt_char1;
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV25GAMCacheValue)) )
         {
            // Cache hit: the JSON holds only Isok, which here records whether the user has at
            // least one permission row in the application.
            AV21CacheAppUserPrm.FromJSonString(AV25GAMCacheValue, null);
            AV22isAppHasPrm = AV21CacheAppUserPrm.gxTpr_Isok;
         }
         else
         {
            // Cache miss: AV29GXLvl17 stays 0 unless the cursor returns a row, so it records
            // whether any row exists for this repository, user and application.
            AV29GXLvl17 = 0;
            /* Using cursor P00DG2 */
            pr_default.execute(0, new Object[] {AV12CacheRepository.gxTpr_Id, AV17UserGUID, AV8Application.gxTpr_Id});
            // The unconditional break makes this a first-row-only read. The fetched columns are
            // copied, but only the existence of a row is used.
            while ( (pr_default.getStatus(0) != 101) )
            {
               A131AppId = P00DG2_A131AppId[0];
               A286UserGUID = P00DG2_A286UserGUID[0];
               A1RepId = P00DG2_A1RepId[0];
               A596AppPrmGUID = P00DG2_A596AppPrmGUID[0];
               A1005UserAppPrmToken = P00DG2_A1005UserAppPrmToken[0];
               AV29GXLvl17 = 1;
               AV22isAppHasPrm = true;
               /* Exiting from a For First loop. */
               if (true) break;
            }
            // Cursor 0 is closed before the next branch runs; cursors 1 and 2 follow the same
            // pattern.
            pr_default.close(0);
            if ( AV29GXLvl17 == 0 )
            {
               AV22isAppHasPrm = false;
            }
            // The lookup outcome is cached whether true or false, so a later call with the same
            // key skips the query in either case.
            AV21CacheAppUserPrm = new SdtCacheUserPrm(context);
            AV21CacheAppUserPrm.gxTpr_Isok = AV22isAppHasPrm;
            AV25GAMCacheValue = AV21CacheAppUserPrm.ToJSonString(false, true);
            new gamsetcache(context ).execute(  AV12CacheRepository, ref  AV23Cache,  AV24GAMCacheKey,  AV25GAMCacheValue) ;
         }
         // Without any permission row in the application, the second level is skipped entirely.
         if ( AV22isAppHasPrm )
         {
            // Second-level key. For example, application 42, permission Edit and user abc give
            // AppId:42-Prm:Edit-Usr:abc. The user GUID is appended as passed, without Trim.
            AV24GAMCacheKey = "AppId:" + StringUtil.Trim( StringUtil.Str( (decimal)(AV8Application.gxTpr_Id), 12, 0)) + "-Prm:" + StringUtil.Trim( AV9ApplicationPermissionName) + "-Usr:" + AV17UserGUID;
            GXt_char1 = AV25GAMCacheValue;
            new gamgetcache(context ).execute(  AV12CacheRepository,  "com.genexus.gam.prmbyuser",  AV26GAMChacheAdditionalName, ref  AV24GAMCacheKey, out  AV23Cache, out  GXt_char1) ;
            AV25GAMCacheValue = GXt_char1;
            if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV25GAMCacheValue)) )
            {
               AV18CacheUserPrm.FromJSonString(AV25GAMCacheValue, null);
               AV15isOK = AV18CacheUserPrm.gxTpr_Isok;
            }
            else
            {
               // The permission-token filter is set to * before both queries; initialize sets the
               // same value.
               AV19UserAppPrmToken = "*";
               // An application with a nonzero Applicationbase first consults the user's rows in
               // that base application. Because this query runs first, the application's own rows
               // below can override its answer.
               if ( AV8Application.gxTpr_Applicationbase != 0 )
               {
                  /* Using cursor P00DG3 */
                  pr_default.execute(1, new Object[] {AV12CacheRepository.gxTpr_Id, AV17UserGUID, AV8Application.gxTpr_Applicationbase, AV9ApplicationPermissionName, AV19UserAppPrmToken});
                  while ( (pr_default.getStatus(1) != 101) )
                  {
                     A1005UserAppPrmToken = P00DG3_A1005UserAppPrmToken[0];
                     A599AppPrmName = P00DG3_A599AppPrmName[0];
                     A131AppId = P00DG3_A131AppId[0];
                     A286UserGUID = P00DG3_A286UserGUID[0];
                     A1RepId = P00DG3_A1RepId[0];
                     A1006UserAppPrmType = P00DG3_A1006UserAppPrmType[0];
                     A596AppPrmGUID = P00DG3_A596AppPrmGUID[0];
                     // Only the first row is used. D or R sets isOK false, A sets it true, and any
                     // other type leaves isOK unchanged.
                     if ( StringUtil.StrCmp(A1006UserAppPrmType, "D") == 0 )
                     {
                        AV15isOK = false;
                     }
                     else if ( StringUtil.StrCmp(A1006UserAppPrmType, "R") == 0 )
                     {
                        AV15isOK = false;
                     }
                     else if ( StringUtil.StrCmp(A1006UserAppPrmType, "A") == 0 )
                     {
                        AV15isOK = true;
                     }
                     if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage( "GAMTrace-For each UserAppPrm: UserGUID:"+StringUtil.Trim( A286UserGUID)+" BaseAppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A131AppId), 12, 0))+" &isOK:"+StringUtil.BoolToStr( AV15isOK));
                     }
                     /* Exiting from a For First loop. */
                     if (true) break;
                  }
                  pr_default.close(1);
               }
               /* Using cursor P00DG4 */
               pr_default.execute(2, new Object[] {AV12CacheRepository.gxTpr_Id, AV17UserGUID, AV8Application.gxTpr_Id, AV9ApplicationPermissionName, AV19UserAppPrmToken});
               // The own-application query always runs. A row here overwrites any answer from the
               // base application, while no row leaves that answer, or the caller's value, in
               // place.
               while ( (pr_default.getStatus(2) != 101) )
               {
                  A1005UserAppPrmToken = P00DG4_A1005UserAppPrmToken[0];
                  A599AppPrmName = P00DG4_A599AppPrmName[0];
                  A131AppId = P00DG4_A131AppId[0];
                  A286UserGUID = P00DG4_A286UserGUID[0];
                  A1RepId = P00DG4_A1RepId[0];
                  A1006UserAppPrmType = P00DG4_A1006UserAppPrmType[0];
                  A596AppPrmGUID = P00DG4_A596AppPrmGUID[0];
                  // Same mapping as for the base application: D or R denies, A allows, and other
                  // types change nothing.
                  if ( StringUtil.StrCmp(A1006UserAppPrmType, "D") == 0 )
                  {
                     AV15isOK = false;
                  }
                  else if ( StringUtil.StrCmp(A1006UserAppPrmType, "R") == 0 )
                  {
                     AV15isOK = false;
                  }
                  else if ( StringUtil.StrCmp(A1006UserAppPrmType, "A") == 0 )
                  {
                     AV15isOK = true;
                  }
                  if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( "GAMTrace-For each UserAppPrm: UserGUID:"+StringUtil.Trim( A286UserGUID)+" AppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A131AppId), 12, 0))+" &isOK:"+StringUtil.BoolToStr( AV15isOK));
                  }
                  /* Exiting from a For First loop. */
                  if (true) break;
               }
               pr_default.close(2);
               // The final answer is cached under the permission key, so later calls reuse it
               // without running either query.
               AV18CacheUserPrm = new SdtCacheUserPrm(context);
               AV18CacheUserPrm.gxTpr_Isok = AV15isOK;
               AV25GAMCacheValue = AV18CacheUserPrm.ToJSonString(false, true);
               new gamsetcache(context ).execute(  AV12CacheRepository, ref  AV23Cache,  AV24GAMCacheKey,  AV25GAMCacheValue) ;
            }
         }
         // The end trace reports the permission name and the result returned through isOK.
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&ApplicationPermissionName:"+AV9ApplicationPermissionName);
            context.StatusMessage( "GAMTrace-Permission isOK...........:"+StringUtil.BoolToStr( AV15isOK));
            context.StatusMessage( "GAMTrace-==++-GAMCheckUserPermission ====== END !!!");
         }
         // cleanup runs at the end of every check.
         cleanup();
      }

      /// <summary>
      /// Shared ending for every run. ExitApp is called whether or not this instance owns its
      /// connections.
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
      /// Must run before executePrivate. It resets the working fields and allocates the one-element
      /// arrays that receive each cursor's current row.
      /// </summary>
      public override void initialize( )
      {
         AV24GAMCacheKey = "";
         AV25GAMCacheValue = "";
         AV26GAMChacheAdditionalName = "";
         AV23Cache = new GeneXus.Utils.CacheAPI();
         AV21CacheAppUserPrm = new SdtCacheUserPrm(context);
         scmdbuf = "";
         P00DG2_A131AppId = new long[1] ;
         P00DG2_A286UserGUID = new string[] {""} ;
         P00DG2_A1RepId = new int[1] ;
         P00DG2_A596AppPrmGUID = new string[] {""} ;
         P00DG2_A1005UserAppPrmToken = new string[] {""} ;
         A286UserGUID = "";
         A596AppPrmGUID = "";
         A1005UserAppPrmToken = "";
         GXt_char1 = "";
         AV18CacheUserPrm = new SdtCacheUserPrm(context);
         AV19UserAppPrmToken = "*";
         P00DG3_A1005UserAppPrmToken = new string[] {""} ;
         P00DG3_A599AppPrmName = new string[] {""} ;
         P00DG3_A131AppId = new long[1] ;
         P00DG3_A286UserGUID = new string[] {""} ;
         P00DG3_A1RepId = new int[1] ;
         P00DG3_A1006UserAppPrmType = new string[] {""} ;
         P00DG3_A596AppPrmGUID = new string[] {""} ;
         A599AppPrmName = "";
         A1006UserAppPrmType = "";
         P00DG4_A1005UserAppPrmToken = new string[] {""} ;
         P00DG4_A599AppPrmName = new string[] {""} ;
         P00DG4_A131AppId = new long[1] ;
         P00DG4_A286UserGUID = new string[] {""} ;
         P00DG4_A1RepId = new int[1] ;
         P00DG4_A1006UserAppPrmType = new string[] {""} ;
         P00DG4_A596AppPrmGUID = new string[] {""} ;
         // The outer index is the cursor number used in pr_default.execute: 0 is the first-level
         // check, 1 the base application and 2 the own application. Buffer order inside each inner
         // array must match the column order that cursor fills.
         pr_default = new DataStoreProvider(context, new gamcheckuserpermission__default(),
            new Object[][] {
                new Object[] {
               P00DG2_A131AppId, P00DG2_A286UserGUID, P00DG2_A1RepId, P00DG2_A596AppPrmGUID, P00DG2_A1005UserAppPrmToken
               }
               , new Object[] {
               P00DG3_A1005UserAppPrmToken, P00DG3_A599AppPrmName, P00DG3_A131AppId, P00DG3_A286UserGUID, P00DG3_A1RepId, P00DG3_A1006UserAppPrmType, P00DG3_A596AppPrmGUID
               }
               , new Object[] {
               P00DG4_A1005UserAppPrmToken, P00DG4_A599AppPrmName, P00DG4_A131AppId, P00DG4_A286UserGUID, P00DG4_A1RepId, P00DG4_A1006UserAppPrmType, P00DG4_A596AppPrmGUID
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      /// <summary>
      /// Set to 1 when the first-level query returns a row; 0 means no row was found.
      /// </summary>
      private short AV29GXLvl17 ;
      private int A1RepId ;
      private long A131AppId ;
      private string AV17UserGUID ;
      private string AV9ApplicationPermissionName ;
      private string AV24GAMCacheKey ;
      private string scmdbuf ;
      private string A286UserGUID ;
      private string A596AppPrmGUID ;
      private string A1005UserAppPrmToken ;
      /// <summary>
      /// Temporary that carries the cached string out of gamgetcache.
      /// </summary>
      private string GXt_char1 ;
      private string AV19UserAppPrmToken ;
      private string A599AppPrmName ;
      private string A1006UserAppPrmType ;
      /// <summary>
      /// Result of the check, which starts as the caller's value.
      /// </summary>
      private bool AV15isOK ;
      /// <summary>
      /// Whether the user has any permission row in the application, taken from the cache or from
      /// the first query.
      /// </summary>
      private bool AV22isAppHasPrm ;
      private string AV25GAMCacheValue ;
      private string AV26GAMChacheAdditionalName ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      private bool aP4_isOK ;
      private IDataStoreProvider pr_default ;
      private long[] P00DG2_A131AppId ;
      private string[] P00DG2_A286UserGUID ;
      private int[] P00DG2_A1RepId ;
      private string[] P00DG2_A596AppPrmGUID ;
      private string[] P00DG2_A1005UserAppPrmToken ;
      private string[] P00DG3_A1005UserAppPrmToken ;
      private string[] P00DG3_A599AppPrmName ;
      private long[] P00DG3_A131AppId ;
      private string[] P00DG3_A286UserGUID ;
      private int[] P00DG3_A1RepId ;
      private string[] P00DG3_A1006UserAppPrmType ;
      private string[] P00DG3_A596AppPrmGUID ;
      private string[] P00DG4_A1005UserAppPrmToken ;
      private string[] P00DG4_A599AppPrmName ;
      private long[] P00DG4_A131AppId ;
      private string[] P00DG4_A286UserGUID ;
      private int[] P00DG4_A1RepId ;
      private string[] P00DG4_A1006UserAppPrmType ;
      private string[] P00DG4_A596AppPrmGUID ;
      /// <summary>
      /// Cache handle from gamgetcache, passed by ref to gamsetcache so it can store the value.
      /// </summary>
      private GeneXus.Utils.CacheAPI AV23Cache ;
      private SdtApplicationSDT AV8Application ;
      private SdtCacheUserPrm AV21CacheAppUserPrm ;
      private SdtCacheUserPrm AV18CacheUserPrm ;
      private SdtCacheRepository AV12CacheRepository ;
   }

}
