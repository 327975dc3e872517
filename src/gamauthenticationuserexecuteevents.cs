/*
 * Fires user-related event subscriptions after an authentication step. From a cache repository, a
 * user and a flags object, it can make up to three calls to executeeventsubscriptions, in a fixed
 * order. The first is a caller-named event carrying the user's JSON, the second is
 * "user-updateroles" carrying a JSON list with the user's GUID, and the third is
 * "user-savecustominfo" carrying the custom info text. The first two commit the data stores when
 * the call reports success. Trace messages bracket the run when the repository's tracing level is
 * above zero, and two helper classes supply empty cursor tables to the data store providers.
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
   public class gamauthenticationuserexecuteevents : GXProcedure {
      /// <summary>
      /// The standalone constructor creates its own context and loads the data stores; IsMain set
      /// true makes cleanup close connections at the end.
      /// </summary>
      public gamauthenticationuserexecuteevents( ) {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context .GetDataStore("GAM");
         dsDefault = context .GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// The nested constructor shares the caller's context; IsMain set false keeps cleanup from
      /// closing connections that the caller still owns.
      /// </summary>
      public gamauthenticationuserexecuteevents( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsGAM = context .GetDataStore("GAM");
         dsDefault = context .GetDataStore("Gam");
      }

      /// <summary>
      /// Runs synchronously on this instance by storing the arguments, resetting working fields
      /// through initialize, then calling executePrivate. None of the three arguments is
      /// null-checked, and executePrivate dereferences all of them.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtUserSDT aP1_User ,
                           SdtGAMAuthenticationUserExecuteEventsSDT aP2_GAMAuthenticationUserExecuteEventsSDT )
      {
         this.AV8CacheRepository = aP0_CacheRepository;
         this.AV15User = aP1_User;
         this.AV11GAMAuthenticationUserExecuteEventsSDT = aP2_GAMAuthenticationUserExecuteEventsSDT;
         initialize();
         executePrivate();
      }

      /// <summary>
      /// Runs in the background on a fresh standalone instance. The arguments and this context's
      /// submit configuration are copied onto it before initialize, and Submit then runs it through
      /// executePrivateCatch.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtUserSDT aP1_User ,
                                 SdtGAMAuthenticationUserExecuteEventsSDT aP2_GAMAuthenticationUserExecuteEventsSDT )
      {
         gamauthenticationuserexecuteevents objgamauthenticationuserexecuteevents;
         objgamauthenticationuserexecuteevents = new gamauthenticationuserexecuteevents();
         objgamauthenticationuserexecuteevents.AV8CacheRepository = aP0_CacheRepository;
         objgamauthenticationuserexecuteevents.AV15User = aP1_User;
         objgamauthenticationuserexecuteevents.AV11GAMAuthenticationUserExecuteEventsSDT = aP2_GAMAuthenticationUserExecuteEventsSDT;
         objgamauthenticationuserexecuteevents.context.SetSubmitInitialConfig(context);
         objgamauthenticationuserexecuteevents.initialize();
         Submit( executePrivateCatch,objgamauthenticationuserexecuteevents);
      }

      /// <summary>
      /// Writes any failure to the event log, and the bare throw then rethrows it with its original
      /// stack trace.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamauthenticationuserexecuteevents)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // Any tracing value above zero turns tracing on, and both parameters are dumped as JSON
         // before any event runs.
         if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMAuthenticationUserExecuteEvents ====== START ---");
            context.StatusMessage( "GAMTrace-Parm2:"+AV15User.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-Parm3:"+AV11GAMAuthenticationUserExecuteEventsSDT.ToJSonString(false, true));
         }
         // Fires only when the event name has non-space characters; a name made only of spaces
         // trims to length zero and is skipped.
         if ( StringUtil.Len( StringUtil.RTrim( AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Userevent)) != 0 )
         {
            if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-GAMAuthenticationUserExecuteEvents EVENT:"+AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Userevent);
            }
            // A new input object for each event keeps fields from an earlier call in this run from
            // carrying over.
            AV10ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
            AV10ExecuteEventSubscriptions_IN.gxTpr_Event = AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Userevent;
            AV10ExecuteEventSubscriptions_IN.gxTpr_Input_json = AV15User.ToJSonString(false, true);
            // Besides the success flag, the subscription's text output lands in AV9EventOutput,
            // which is overwritten by each later call.
            new executeeventsubscriptions(context ).execute( AV8CacheRepository, AV10ExecuteEventSubscriptions_IN, out  AV9EventOutput, out  AV14isUserEventOK) ;
            if ( AV14isUserEventOK )
            {
               // Commits only on success; a failed call commits nothing here, and the blocks below
               // still run.
               context.CommitDataStores("gamauthenticationuserexecuteevents",pr_default);
            }
         }
         // This block is independent of the user event, so both events can fire in a single call.
         if ( AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Isupdateroles )
         {
            if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-GAMAuthenticationUserExecuteEvents EVENT: User_UpdateRoles");
            }
            // The payload is the list of GUIDs of the users whose roles changed: this user's.
            AV17UsersGUID.Add(AV15User.gxTpr_Guid, 0);
            AV10ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
            AV10ExecuteEventSubscriptions_IN.gxTpr_Event = "user-updateroles";
            // Because initialize rebuilds the list before each run, the serialized payload holds
            // just this user's GUID, a one-element JSON array.
            AV10ExecuteEventSubscriptions_IN.gxTpr_Input_json = AV17UsersGUID.ToJSonString(false);
            new executeeventsubscriptions(context ).execute( AV8CacheRepository, AV10ExecuteEventSubscriptions_IN, out  AV9EventOutput, out  AV13isRoleEventOK) ;
            if ( AV13isRoleEventOK )
            {
               context.CommitDataStores("gamauthenticationuserexecuteevents",pr_default);
            }
         }
         // Unlike the two blocks above, no commit follows this call.
         if ( AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Isusersavecustominfo )
         {
            if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-GAMAuthenticationUserExecuteEvents EVENT: User_SaveCustomInfo");
            }
            AV10ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
            AV10ExecuteEventSubscriptions_IN.gxTpr_Event = "user-savecustominfo";
            // The custom info string is passed as the input JSON as-is, without being serialized
            // again.
            AV10ExecuteEventSubscriptions_IN.gxTpr_Input_json = AV11GAMAuthenticationUserExecuteEventsSDT.gxTpr_Custominfo;
            new executeeventsubscriptions(context ).execute( AV8CacheRepository, AV10ExecuteEventSubscriptions_IN, out  AV9EventOutput, out  AV12isEventOK) ;
         }
         if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==++-GAMAuthenticationUserExecuteEvents ====== END !!!");
         }
         // Reached only on the normal path; an exception thrown above skips cleanup and goes to
         // executePrivateCatch when submitted.
         cleanup();
      }

      /// <summary>
      /// Closes connections only for a standalone instance, so a nested call leaves its caller's
      /// connections open, then calls ExitApp.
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
      /// Resets every working field, so a reused instance starts each run with an empty GUID list
      /// and empty output. Both providers get empty cursor tables because this procedure issues no
      /// queries of its own.
      /// </summary>
      public override void initialize( )
      {
         AV10ExecuteEventSubscriptions_IN = new SdtExecuteEventSubscriptions_IN(context);
         AV9EventOutput = "";
         AV17UsersGUID = new GxSimpleCollection<string>();
         AV16Users = new GxSimpleCollection<short>();
         pr_gam = new DataStoreProvider(context, new gamauthenticationuserexecuteevents__gam(),
            new Object[][]{
            }
         );
         pr_default = new DataStoreProvider(context, new gamauthenticationuserexecuteevents__default(),
            new Object[][]{
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      /// <summary>
      /// Holds the latest subscription output; each executeeventsubscriptions call replaces it.
      /// </summary>
      private string AV9EventOutput ;
      private bool AV14isUserEventOK ;
      private bool AV13isRoleEventOK ;
      private bool AV12isEventOK ;
      private GxSimpleCollection<short> AV16Users ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private IDataStoreProvider pr_gam ;
      private GxSimpleCollection<string> AV17UsersGUID ;
      private SdtCacheRepository AV8CacheRepository ;
      private SdtExecuteEventSubscriptions_IN AV10ExecuteEventSubscriptions_IN ;
      private SdtGAMAuthenticationUserExecuteEventsSDT AV11GAMAuthenticationUserExecuteEventsSDT ;
      private SdtUserSDT AV15User ;
   }

   /// <summary>
   /// Data store helper for pr_gam. It defines no cursors, so getCursors returns an empty array and
   /// setParameters only defers to the base class.
   /// </summary>
   public class gamauthenticationuserexecuteevents__gam : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         ICursor[] cursors = new ICursor[0];
         return cursors ;
      }

      /// <summary>
      /// Static, so it is shared by all instances; the first getCursors call sets it to an empty
      /// array, and later calls keep that array.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            def = new CursorDef[0] ;
         }
      }

      /// <summary>
      /// Has nothing to read, because no cursor is ever defined.
      /// </summary>
      public  void getResults( int cursor ,
                               IFieldGetter rslt ,
                               Object[] buf )
      {
      }

      public override string getDataStoreName( )
      {
         return "GAM";
      }

      public gamauthenticationuserexecuteevents__gam( ) : base()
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
   /// Data store helper for pr_default, with the same empty cursor setup as the helper above.
   /// </summary>
   public class gamauthenticationuserexecuteevents__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         ICursor[] cursors = new ICursor[0];
         return cursors ;
      }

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
         // Reports the store name "GAM", the same name the other helper returns.
         return "GAM";
      }

      public gamauthenticationuserexecuteevents__default( ) : base()
      {
      }

      void IDataStoreHelper.setParameters( int cursor ,
                                           IFieldSetter rslt ,
                                           Object[] parms )
      {
         base.setParameters(cursor, rslt, parms);
      }

   }

}
