/*
 * Keeps short-lived login values in the LoginTmp table, keyed by the trimmed state and child name.
 * The procedure class takes a mode, builds the key and runs cursors defined by the default helper
 * class through the pr_default provider: an insert for "set", and a select followed by a delete
 * for "get" and "rem". Failures go into the returned error collection rather than being thrown,
 * and cleanup commits the data store on every exit. The GAM helper class defines no cursors, so
 * pr_gam has nothing to run.
 */
namespace GeneXus.Security.API {
   using System;
   using GeneXus.Application;
   using GeneXus.Metadata;
   using GeneXus.Procedure;
   using System.Xml.Serialization;
   using GeneXus.Data.NTier;
   using GeneXus.Reorg;
   using GeneXus.Search;
   using GeneXus.Data.NTier.ADO;
   using Microsoft.AspNetCore.Http;
   using GeneXus.Utils;
   using GeneXus.Data;
   using GeneXus.Http;
   using GeneXus.Security.API;
   /// <summary>
   /// Stores, reads or removes one short-lived login value. The key is the state and the child name
   /// joined by "-".
   /// </summary>
   public class gamlogintmpapichild : GXProcedure {
      /// <summary>
      /// This constructor builds its own context and loads the data stores. It marks the instance
      /// as main so that cleanup also closes the connections. executeSubmit uses it to create the
      /// instance that runs in the background.
      /// </summary>
      public gamlogintmpapichild( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context .GetDataStore("GAM");
         dsDefault = context .GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// This constructor is for calls from other procedures. It shares the caller's context, and
      /// because IsMain is false, cleanup leaves the caller's connections open.
      /// </summary>
      public gamlogintmpapichild( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsGAM = context .GetDataStore("GAM");
         dsDefault = context .GetDataStore("Gam");
      }

      /// <summary>
      /// aP4_String is the value to store in "set" mode and receives the stored value in "get" or
      /// "rem" mode. aP5_Errors is always a new collection and is empty when nothing failed.
      /// </summary>
      public void execute( string aP0_WSMode ,
                           SdtCacheRepository aP1_CacheRepository ,
                           string aP2_State ,
                           string aP3_ChildName ,
                           ref string aP4_String ,
                           out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         // The inputs are copied into fields before initialize runs, and initialize does not reset
         // these fields, so executePrivate sees them. initialize does replace the error collection
         // created just below with another new one, so the collection handed back is the one
         // created there.
         this.AV20WSMode = aP0_WSMode;
         this.AV10CacheRepository = aP1_CacheRepository;
         this.AV22State = aP2_State;
         this.AV21ChildName = aP3_ChildName;
         this.AV18String = aP4_String;
         this.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         // initialize has to run before executePrivate because it builds the data store providers
         // and the buffers that the select cursor fills.
         initialize();
         executePrivate();
         aP4_String=this.AV18String;
         aP5_Errors=this.AV12Errors;
      }

      /// <summary>
      /// This gives the same result as execute, but returns the error collection as the function
      /// result instead of through an out parameter.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( string aP0_WSMode ,
                                                       SdtCacheRepository aP1_CacheRepository ,
                                                       string aP2_State ,
                                                       string aP3_ChildName ,
                                                       ref string aP4_String )
      {
         // The out argument here writes to the aP5_Errors field, and AV12Errors holds the same
         // collection once execute returns.
         execute(aP0_WSMode, aP1_CacheRepository, aP2_State, aP3_ChildName, ref aP4_String, out aP5_Errors);
         return AV12Errors ;
      }

      public void executeSubmit( string aP0_WSMode ,
                                 SdtCacheRepository aP1_CacheRepository ,
                                 string aP2_State ,
                                 string aP3_ChildName ,
                                 ref string aP4_String ,
                                 out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         // A fresh instance gets a copy of the inputs and its own new error collection.
         // SetSubmitInitialConfig prepares its context from this one. Submit then calls
         // executePrivateCatch with that instance as the state object.
         gamlogintmpapichild objgamlogintmpapichild;
         objgamlogintmpapichild = new gamlogintmpapichild();
         objgamlogintmpapichild.AV20WSMode = aP0_WSMode;
         objgamlogintmpapichild.AV10CacheRepository = aP1_CacheRepository;
         objgamlogintmpapichild.AV22State = aP2_State;
         objgamlogintmpapichild.AV21ChildName = aP3_ChildName;
         objgamlogintmpapichild.AV18String = aP4_String;
         objgamlogintmpapichild.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamlogintmpapichild.context.SetSubmitInitialConfig(context);
         objgamlogintmpapichild.initialize();
         Submit( executePrivateCatch,objgamlogintmpapichild);
         // These lines copy this instance's fields, not the submitted instance's, so the caller
         // never sees the background result here.
         aP4_String=this.AV18String;
         aP5_Errors=this.AV12Errors;
      }

      /// <summary>
      /// The exception is written to the event log and then rethrown, so a failure in the
      /// background call still propagates.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamlogintmpapichild)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // Only the repository's tracing flag controls output here. Parm2 is the whole repository
         // written as JSON, and Parm5 is the incoming value, which is the data to store in "set"
         // mode.
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMLoginTmpAPIChild ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:"+AV20WSMode);
            context.StatusMessage( "GAMTrace-Parm2:"+AV10CacheRepository.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm3:"+AV22State);
            context.StatusMessage( "GAMTrace-Parm4:"+AV21ChildName);
            context.StatusMessage( "GAMTrace-Parm5:"+AV18String);
         }
         AV17Now = DateTimeUtil.Now( context);
         // Example: state "abc " with child name "x" gives the key "abc-x". The key column is
         // NChar(60), so a joined key longer than 60 characters will not fit the column.
         AV24ChildState = StringUtil.Trim( AV22State)+"-"+StringUtil.Trim( AV21ChildName);
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-GAMLoginTmpAPIChild &ChildState:"+AV24ChildState);
         }
         // Mode names are matched exactly, and any mode other than "set", "get" or "rem" touches
         // no data and returns no error.
         if ( StringUtil.StrCmp(AV20WSMode, "set") == 0 )
         {
            // With a blank state, nothing is stored or read and no error is added, so the call
            // returns silently.
            if ( StringUtil.Len( StringUtil.RTrim( AV22State)) != 0 )
            {
               A1113LoginTmpTokenState = AV24ChildState;
               // The stored timestamp comes from the context clock at the moment of the insert.
               A1120LoginTmpDateTime = DateTimeUtil.Now( context);
               A1121LoginTmpData = AV18String;
               /* Using cursor P00KJ2 */
               pr_default.execute(0, new Object[] {A1113LoginTmpTokenState, A1120LoginTmpDateTime, A1121LoginTmpData});
               pr_default.close(0);
               // This tells the smart cache provider that the LoginTmp table was written.
               pr_default.SmartCacheProvider.SetUpdated("LoginTmp") ;
               // A status of 1 after the insert is handled as a failed write, for example a key
               // that already exists, and becomes error 122.
               if ( (pr_default.getStatus(0) == 1) )
               {
                  // Gx_err and Gx_emsg are set alongside the error entry, but the caller of
                  // execute receives only the error collection.
                  context.Gx_err = 1;
                  Gx_emsg = context.GetMessage( "GXM_noupdate", "");
                  AV11Error = new SdtErrorSDT(context);
                  AV11Error.gxTpr_Code = 122;
                  AV11Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,AV11Error.gxTpr_Code);
                  AV12Errors.Add(AV11Error, 0);
               }
               else
               {
                  context.Gx_err = 0;
                  Gx_emsg = "";
               }
               // The commit here only happens when no error was recorded, although cleanup later
               // commits again whatever the outcome.
               if ( AV12Errors.Count == 0 )
               {
                  context.CommitDataStores("gamlogintmpapichild",pr_default);
                  if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( "GAMTrace-GAMLoginTmpAPIChild Commit");
                  }
               }
            }
         }
         else if ( ( StringUtil.StrCmp(AV20WSMode, "rem") == 0 ) || ( StringUtil.StrCmp(AV20WSMode, "get") == 0 ) )
         {
            if ( StringUtil.Len( StringUtil.RTrim( AV22State)) != 0 )
            {
               // This flag records whether the select returned a row: it is 0 before the loop and
               // is set to 1 when a row is read.
               AV27GXLvl38 = 0;
               /* Using cursor P00KJ3 */
               pr_default.execute(1, new Object[] {AV24ChildState});
               // Only the first matching row is used; the break ends the loop after one row.
               while ( (pr_default.getStatus(1) != 101) )
               {
                  // The row's values arrive in element 0 of the one-element buffers that
                  // initialize registered for cursor 1; getResults fills them.
                  A1113LoginTmpTokenState = P00KJ3_A1113LoginTmpTokenState[0];
                  A1121LoginTmpData = P00KJ3_A1121LoginTmpData[0];
                  AV27GXLvl38 = 1;
                  AV18String = A1121LoginTmpData;
                  break;
               }
               pr_default.close(1);
               // When nothing matched the key, error 13 is added and aP4_String keeps the value
               // the caller passed in.
               if ( AV27GXLvl38 == 0 )
               {
                  AV11Error = new SdtErrorSDT(context);
                  AV11Error.gxTpr_Code = 13;
                  AV11Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,AV11Error.gxTpr_Code);
                  AV12Errors.Add(AV11Error, 0);
               }
               /* Using cursor P00KJ4 */
               pr_default.execute(2, new Object[] {AV24ChildState});
               pr_default.close(2);
               pr_default.SmartCacheProvider.SetUpdated("LoginTmp") ;
            }
         }
         // The closing trace shows the errors as JSON and the value being returned to the caller.
         if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMLoginTmpAPIChild - &Errors:"+AV12Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==+++GAMLoginTmpAPIChild - &String:"+AV18String);
            context.StatusMessage( "GAMTrace-==++-GAMLoginTmpAPIChild ====== END !!!");
         }
         cleanup();
      }

      public override void cleanup( )
      {
         // Commits on every exit path, so the delete done in "get" or "rem" mode takes effect even
         // when error 13 was reported.
         context.CommitDataStores("gamlogintmpapichild",pr_default);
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
         // Every working value is reset on each run. The select buffers are one-element arrays
         // because getResults writes the current row into index 0.
         AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV17Now = DateTime.MinValue;
         AV24ChildState = "";
         A1113LoginTmpTokenState = "";
         A1120LoginTmpDateTime = DateTime.MinValue;
         A1121LoginTmpData = "";
         Gx_emsg = "";
         AV11Error = new SdtErrorSDT(context);
         scmdbuf = "";
         P00KJ3_A1113LoginTmpTokenState = new string[] {""} ;
         P00KJ3_A1121LoginTmpData = new string[] {""} ;
         // pr_gam uses the GAM helper, which has no cursors, so it gets an empty buffer list.
         pr_gam = new DataStoreProvider(context, new gamlogintmpapichild__gam(),
            new Object[][]{
            }
         );
         // The buffer list has one entry per cursor, in cursor order: none for the insert, the two
         // result arrays for the select, and none for the delete. These positions must match the
         // order of getCursors and of def.
         pr_default = new DataStoreProvider(context, new gamlogintmpapichild__default(),
            new Object[][]{
                new Object[] {
               }
               , new Object[] {
               P00KJ3_A1113LoginTmpTokenState, P00KJ3_A1121LoginTmpData
               }
               , new Object[] {
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private short AV27GXLvl38 ;
      private int GX_INS192 ;
      private string AV20WSMode ;
      private string AV22State ;
      private string AV21ChildName ;
      private string AV18String ;
      private string AV24ChildState ;
      private string A1113LoginTmpTokenState ;
      private string Gx_emsg ;
      private string scmdbuf ;
      private DateTime AV17Now ;
      private DateTime A1120LoginTmpDateTime ;
      private string A1121LoginTmpData ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      private string aP4_String ;
      private IDataStoreProvider pr_default ;
      private string[] P00KJ3_A1113LoginTmpTokenState ;
      private string[] P00KJ3_A1121LoginTmpData ;
      private GXBaseCollection<SdtErrorSDT> aP5_Errors ;
      private IDataStoreProvider pr_gam ;
      private GXBaseCollection<SdtErrorSDT> AV12Errors ;
      private SdtCacheRepository AV10CacheRepository ;
      private SdtErrorSDT AV11Error ;
   }

   /// <summary>
   /// This helper serves the GAM data store with no cursors. getCursors returns an empty array, and
   /// getResults and setParameters have nothing of their own to do.
   /// </summary>
   public class gamlogintmpapichild__gam : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         ICursor[] cursors = new ICursor[0];
         return cursors ;
      }

      /// <summary>
      /// def is static, so it is built on the first getCursors call and then shared by every
      /// instance of the helper.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            def = new CursorDef[0] ;
         }
      }

      public  void getResults( int cursor ,
                               IFieldGetter rslt ,
                               Object[] buf )
      {
      }

      public override string getDataStoreName( )
      {
         return "GAM";
      }

      public gamlogintmpapichild__gam( ) : base()
      {
      }

      void IDataStoreHelper.setParameters( int cursor ,
                                           IFieldSetter rslt ,
                                           Object[] parms )
      {
         base.setParameters(cursor, rslt, parms);
      }

   }

   /// <summary>
   /// This helper defines the SQL for the LoginTmp table. Index 0 is the insert, 1 is the select
   /// and 2 is the delete. Those indexes are the cursor numbers the procedure passes to execute,
   /// getStatus and close.
   /// </summary>
   public class gamlogintmpapichild__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         // Each entry wraps the definition at the same index in def. The insert and delete are
         // update cursors, and the select is a ForEachCursor that returns rows.
         return new Cursor[] {
          new UpdateCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new UpdateCursor(def[2])
       };
      }

      /// <summary>
      /// The definitions are static and built lazily on the first getCursors call. Every later call
      /// reuses the same array.
      /// </summary>
      private static CursorDef[] def;
      void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00KJ2;
            // The key is bound as NChar(60), the timestamp as DateTime, and the data as VarChar
            // with length 4000. The value stored in "set" mode is bound with that VarChar
            // definition.
            prmP00KJ2 = new Object[] {
            new ParDef("@LoginTmpTokenState",GXType.NChar,60,0) ,
            new ParDef("@LoginTmpDateTime",GXType.DateTime,10,5) ,
            new ParDef("@LoginTmpData",GXType.VarChar,4000,0)
            } ;
            Object[] prmP00KJ3;
            // The select and the delete each take the same single parameter: the joined key, bound
            // as NChar(60).
            prmP00KJ3 = new Object[] {
            new ParDef("@AV24ChildState",GXType.NChar,60,0)
            } ;
            Object[] prmP00KJ4;
            prmP00KJ4 = new Object[] {
            new ParDef("@AV24ChildState",GXType.NChar,60,0)
            } ;
            // The select reads WITH (NOLOCK), filters on the exact key, and has caching turned off
            // through GxCacheFrequency.OFF. The delete removes every row that has the key, not
            // just the first row the select returned.
            def = new CursorDef[] {
                new CursorDef("P00KJ2", "INSERT INTO gam.[LoginTmp]([LoginTmpTokenState], [LoginTmpDateTime], [LoginTmpData]) VALUES(@LoginTmpTokenState, @LoginTmpDateTime, @LoginTmpData)", GxErrorMask.GX_NOMASK,prmP00KJ2)
               ,new CursorDef("P00KJ3", "SELECT [LoginTmpTokenState], [LoginTmpData] FROM gam.[LoginTmp] WITH (NOLOCK) WHERE [LoginTmpTokenState] = @AV24ChildState ORDER BY [LoginTmpTokenState] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00KJ3,1,GxCacheFrequency.OFF,false,true )
               ,new CursorDef("P00KJ4", "DELETE FROM gam.[LoginTmp]  WHERE [LoginTmpTokenState] = @AV24ChildState", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00KJ4)
            };
         }
      }

      public  void getResults( int cursor ,
                               IFieldGetter rslt ,
                               Object[] buf )
      {
         // Only cursor 1, the select, returns columns: the key is read as fixed width 60 and the
         // data as a varchar.
         switch ( cursor )
         {
               // The column positions 1 and 2 follow the column order of the select: the token
               // state first, then the data.
               case 1 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 60);
                  ((string[]) buf[1])[0] = rslt.getVarchar(2);
                  return;
         }
      }

      /// <summary>
      /// This helper reports its data store name as "GAM", the same name the GAM helper returns.
      /// </summary>
      public override string getDataStoreName( )
      {
         return "GAM";
      }

      public gamlogintmpapichild__default( ) : base()
      {
      }

      /// <summary>
      /// Binding is left to the base class, which assigns parms in the order the cursor's ParDef
      /// list declares.
      /// </summary>
      void IDataStoreHelper.setParameters( int cursor ,
                                           IFieldSetter rslt ,
                                           Object[] parms )
      {
         base.setParameters(cursor, rslt, parms);
      }

   }

}
