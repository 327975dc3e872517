/*
 * Decides whether a session is allowed every permission named in a scope string. A helper turns
 * the scope into a list of "application.permission" strings. Each string is split on the dot, and
 * the application name is lowercased and trimmed. Its id is read from the GAM Application table of
 * the current repository through cursor P00KZ2, and the permission is then checked for that
 * application. The result is true only if the scope parses, the list is non-empty, and every
 * application exists and grants its permission. Any other case returns false.
 */
using GeneXus.Application;
using GeneXus.Data;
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
   public class gamstsvalidapppermissions : GXProcedure
   {
      public gamstsvalidapppermissions( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested entry: shares the caller's context, so the GAM data stores are resolved from that
      /// context, and cleanup leaves its connections open.
      /// </summary>
      public gamstsvalidapppermissions( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
      }

      /// <summary>
      /// isOk starts false and is set only by executePrivate, so any path that returns early from
      /// the checks yields false.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtSessionSDT aP1_Session ,
                           string aP2_Scope ,
                           out bool aP3_isOk )
      {
         this.AV10CacheRepository = aP0_CacheRepository;
         this.AV15Session = aP1_Session;
         this.AV19Scope = aP2_Scope;
         this.AV18isOk = false ;
         initialize();
         executePrivate();
         aP3_isOk=this.AV18isOk;
      }

      public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
                              SdtSessionSDT aP1_Session ,
                              string aP2_Scope )
      {
         execute(aP0_CacheRepository, aP1_Session, aP2_Scope, out aP3_isOk);
         return AV18isOk ;
      }

      /// <summary>
      /// Queues the check on a new instance with its own context. The instance's fields are set
      /// before Submit because the queued call reads only that instance.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtSessionSDT aP1_Session ,
                                 string aP2_Scope ,
                                 out bool aP3_isOk )
      {
         gamstsvalidapppermissions objgamstsvalidapppermissions;
         objgamstsvalidapppermissions = new gamstsvalidapppermissions();
         objgamstsvalidapppermissions.AV10CacheRepository = aP0_CacheRepository;
         objgamstsvalidapppermissions.AV15Session = aP1_Session;
         objgamstsvalidapppermissions.AV19Scope = aP2_Scope;
         objgamstsvalidapppermissions.AV18isOk = false ;
         objgamstsvalidapppermissions.context.SetSubmitInitialConfig(context);
         objgamstsvalidapppermissions.initialize();
         Submit( executePrivateCatch,objgamstsvalidapppermissions);
         aP3_isOk=this.AV18isOk;
      }

      void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamstsvalidapppermissions)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      /// <summary>
      /// Traces the repository id, the session and the scope, then runs the checks and traces the
      /// result.
      /// </summary>
      void executePrivate( )
      {
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMSTSValidAppPermissions ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:" + StringUtil.Str( (decimal)(AV10CacheRepository.gxTpr_Id), 9, 0));
            context.StatusMessage( "GAMTrace-Parm2:" + AV15Session.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm3:" + AV19Scope);
         }
         // Reset before the checks, so a scope that fails to parse, or one that yields no
         // permissions, returns false.
         AV18isOk = false ;
         if ( new gamstsgivescopesgetcollection(context ).executeUdp( AV19Scope, out  AV13PermissionCollection) )
         {
            AV14Roles = AV15Session.gxTpr_Roles;
            // An empty permission list skips the loop, and isOk stays false.
            if ( AV13PermissionCollection.Count > 0 )
            {
               AV22GXV1 = 1;
               while ( AV22GXV1 <= AV13PermissionCollection.Count )
               {
                  AV16Permission = AV13PermissionCollection.GetString(AV22GXV1);
                  // The string is split on a literal dot, and the parts are read from position 1.
                  // For example, "Sales.Invoices" gives the application "sales" and the permission
                  // "Invoices". Any part after the second is ignored.
                  AV17PermissionItem = GxRegex.Split(AV16Permission,"\\.");
                  AV9AppName = StringUtil.Trim( StringUtil.Lower( AV17PermissionItem.GetString(1)));
                  AV12PermissionName = AV17PermissionItem.GetString(2);
                  // AppId 0 marks "not found" when the cursor returns no row.
                  AV8AppId = 0;
                  /* Using cursor P00KZ2 */
                  pr_default.execute(0, new Object[] {AV10CacheRepository.gxTpr_Id, AV9AppName});
                  // The cursor reads one row at most: the query uses TOP 1, and the loop breaks
                  // after the first row.
                  while ( (pr_default.getStatus(0) != 101) )
                  {
                     A310AppName = P00KZ2_A310AppName[0];
                     n310AppName = P00KZ2_n310AppName[0];
                     A1RepId = P00KZ2_A1RepId[0];
                     A131AppId = P00KZ2_A131AppId[0];
                     AV8AppId = A131AppId;
                     /* Exiting from a For First loop. */
                     if (true) break;
                  }
                  pr_default.close(0);
                  // A matching application checks this permission in "STS" mode against the
                  // session and its roles. The first denial stops the loop with false.
                  if ( AV8AppId != 0 )
                  {
                     GXt_boolean1 = AV18isOk;
                     new gamgxcheckpermissioninternal(context ).execute( AV10CacheRepository, AV15Session, AV14Roles, AV8AppId, AV12PermissionName, "STS", out  GXt_boolean1) ;
                     AV18isOk = GXt_boolean1;
                     if ( ! AV18isOk )
                     {
                        if (true) break;
                     }
                  }
                  else
                  {
                     // An application name not found in this repository fails the whole scope at
                     // once.
                     AV18isOk = false ;
                     if (true) break;
                  }
                  AV22GXV1 = AV22GXV1+1;
               }
            }
         }
         // Traces the result and the end marker before cleanup.
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&isOk:" + StringUtil.BoolToStr( AV18isOk));
            context.StatusMessage( "GAMTrace-==++-GAMSTSValidAppPermissions ====== END !!!");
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

      public override void initialize( )
      {
         AV13PermissionCollection = new GxSimpleCollection<string>();
         AV14Roles = new GXBaseCollection<SdtSessionRoleSDT>( context, "SessionRoleSDT", "genexus.security");
         AV16Permission = "";
         AV17PermissionItem = new GxSimpleCollection<string>();
         AV9AppName = "";
         AV12PermissionName = "";
         scmdbuf = "";
         P00KZ2_A310AppName = new string[] {""} ;
         P00KZ2_n310AppName = new bool[] {false} ;
         P00KZ2_A1RepId = new int[1] ;
         P00KZ2_A131AppId = new long[1] ;
         A310AppName = "";
         // Binds cursor 0 to the result buffers in the order that getResults fills them: name,
         // name-null flag, RepId, AppId.
         pr_default = new DataStoreProvider(context, new gamstsvalidapppermissions__default(),
            new Object[][] {
                new Object[] {
               P00KZ2_A310AppName, P00KZ2_n310AppName, P00KZ2_A1RepId, P00KZ2_A131AppId
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private int AV22GXV1 ;
      private int A1RepId ;
      private long AV8AppId ;
      private long A131AppId ;
      private string AV16Permission ;
      private string AV9AppName ;
      private string AV12PermissionName ;
      private string scmdbuf ;
      private string A310AppName ;
      private bool AV18isOk ;
      private bool n310AppName ;
      private bool GXt_boolean1 ;
      private string AV19Scope ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private string[] P00KZ2_A310AppName ;
      private bool[] P00KZ2_n310AppName ;
      private int[] P00KZ2_A1RepId ;
      private long[] P00KZ2_A131AppId ;
      private bool aP3_isOk ;
      private GxSimpleCollection<string> AV13PermissionCollection ;
      private GxSimpleCollection<string> AV17PermissionItem ;
      private GXBaseCollection<SdtSessionRoleSDT> AV14Roles ;
      private SdtCacheRepository AV10CacheRepository ;
      private SdtSessionSDT AV15Session ;
   }

   /// <summary>
   /// Data-store helper that defines the Application lookup cursor and maps its columns into the
   /// buffers.
   /// </summary>
   public class gamstsvalidapppermissions__default : DataStoreHelperBase, IDataStoreHelper
   {
      /// <summary>
      /// Builds the cursor definitions if needed, then wraps definition 0 as a for-each cursor.
      /// </summary>
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
       };
      }

      private static CursorDef[] def ;

      /// <summary>
      /// The definitions are kept in a static array that all instances share. They are built on the
      /// first call and reused while the array is non-null.
      /// </summary>
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00KZ2;
             prmP00KZ2 = new Object[] {
             new ParDef("@AV10CacheRepository__Id",GXType.Int32,9,0) ,
             new ParDef("@AV9AppName",GXType.NChar,254,0)
             };
             // Matches on the repository id and on the stored name after it is lowercased and
             // trimmed, so the name lookup ignores case and surrounding spaces, given that the
             // parameter is already lowercased and trimmed.
             def = new CursorDef[] {
                 new CursorDef("P00KZ2", "SELECT TOP 1 [AppName], [RepId], [AppId] FROM gam.[Application] WITH (NOLOCK) WHERE ([RepId] = @AV10CacheRepository__Id) AND (RTRIM(LTRIM(LOWER([AppName]))) = @AV9AppName) ORDER BY [RepId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00KZ2,1, GxCacheFrequency.HARDLY_EVER,false,true )
             };
       }
    }

      /// <summary>
      /// For cursor 0, copies AppName, with a flag that tells whether it was null, then RepId and
      /// AppId into element 0 of each buffer array.
      /// </summary>
      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               case 0 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 254);
                  ((bool[]) buf[1])[0] = rslt.wasNull(1);
                  ((int[]) buf[2])[0] = rslt.getInt(2);
                  ((long[]) buf[3])[0] = rslt.getLong(3);
                  return;
         }
      }

      public override string getDataStoreName( )
      {
         return "GAM";
      }

 }
}
