/*
 * Runs gamupdateexternaltoken for the given repository and session as a separate procedure, and
 * returns the session as that call left it through the ref parameter. Both constructors set
 * DisconnectAtCleanup, and the nested constructor works on a UtlClone of the caller's context, so
 * this procedure does not run on the caller's context object.
 */
using GeneXus.Application;
using GeneXus.Metadata;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Mail;
using System;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
   public class gamupdateexternaltokennewluw : GXProcedure
   {
      /// <summary>
      /// Standalone use: builds its own context and loads the data stores, and IsMain true makes
      /// cleanup close that context's connections.
      /// </summary>
      public gamupdateexternaltokennewluw( )
      {
         DisconnectAtCleanup = true ;
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false );
      }

      /// <summary>
      /// The parameter is reassigned to the clone before it is stored, so this.context holds the
      /// clone and not the caller's context.
      /// </summary>
      public gamupdateexternaltokennewluw( IGxContext context )
      {
         DisconnectAtCleanup = true ;
         context = context.UtlClone( );
         this.context = context;
         IsMain = false;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           ref SdtSessionSDT aP1_Session )
      {
         this.AV8CacheRepository = aP0_CacheRepository;
         this.AV9Session = aP1_Session;
         initialize();
         executePrivate();
         aP1_Session=this.AV9Session;
      }

      /// <summary>
      /// Returns the session after the update.
      /// </summary>
      public SdtSessionSDT executeUdp( SdtCacheRepository aP0_CacheRepository )
      {
         execute(aP0_CacheRepository, ref aP1_Session);
         return AV9Session ;
      }

      /// <summary>
      /// Copies the inputs into a separate instance, sets up its context from this one through
      /// SetSubmitInitialConfig, and hands it to Submit to run executePrivateCatch.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 ref SdtSessionSDT aP1_Session )
      {
         gamupdateexternaltokennewluw objgamupdateexternaltokennewluw;
         objgamupdateexternaltokennewluw = new gamupdateexternaltokennewluw();
         objgamupdateexternaltokennewluw.AV8CacheRepository = aP0_CacheRepository;
         objgamupdateexternaltokennewluw.AV9Session = aP1_Session;
         objgamupdateexternaltokennewluw.context.SetSubmitInitialConfig(context);
         objgamupdateexternaltokennewluw.initialize();
         Submit( executePrivateCatch,objgamupdateexternaltokennewluw);
         aP1_Session=this.AV9Session;
      }

      /// <summary>
      /// Writes any exception from the submitted run to the event log and rethrows it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamupdateexternaltokennewluw)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog( "GeneXus 18 U2 - Trunk", e);
            throw ;
         }
      }

      /// <summary>
      /// All work is delegated. The session is passed by ref, so changes made by
      /// gamupdateexternaltoken land in AV9Session and flow back through execute.
      /// </summary>
      void executePrivate( )
      {
         new gamupdateexternaltoken(context ).execute( AV8CacheRepository, ref  AV9Session) ;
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

      /// <summary>
      /// Only the error code needs resetting, because execute sets both inputs before calling this.
      /// </summary>
      public override void initialize( )
      {
         context.Gx_err = 0;
      }

      private SdtSessionSDT aP1_Session ;
      private SdtCacheRepository AV8CacheRepository ;
      private SdtSessionSDT AV9Session ;
   }

}
