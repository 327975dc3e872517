/*
 * Returns an external token unchanged when gamspecialtokenisssorest reports it as an SSO REST
 * token, and returns an empty string otherwise. Callers reach it through execute, executeUdp or
 * executeSubmit. Each of these sets the inputs, calls initialize and then runs executePrivate,
 * which ends with cleanup.
 */
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
using GeneXus.Data.NTier;
using System;
using System.Net.Http.Headers;
using System.Net.Http;
namespace GeneXus.Security.API
{
   public class gamgenerateexternaltokenssorestclient : GXProcedure
   {
      /// <summary>
      /// Standalone use: creates its own context and loads the data stores, and IsMain makes
      /// cleanup close that context's connections.
      /// </summary>
      public gamgenerateexternaltokenssorestclient( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested use: shares the caller's context, so cleanup leaves its connections open.
      /// </summary>
      public gamgenerateexternaltokenssorestclient( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( SdtCacheRepository aP0_Cacherepository ,
                           string aP1_ExternalToken ,
                           out string aP2_TokenSSORestFull )
      {
         this.AV10Cacherepository = aP0_Cacherepository;
         this.AV11ExternalToken = aP1_ExternalToken;
         this.AV21TokenSSORestFull = "" ;
         initialize();
         executePrivate();
         aP2_TokenSSORestFull=this.AV21TokenSSORestFull;
      }

      /// <summary>
      /// Same as execute, but hands the token back as the return value instead of through an out
      /// parameter.
      /// </summary>
      public string executeUdp( SdtCacheRepository aP0_Cacherepository ,
                                string aP1_ExternalToken )
      {
         this.execute(aP0_Cacherepository, aP1_ExternalToken, out aP2_TokenSSORestFull);
         return AV21TokenSSORestFull ;
      }

      /// <summary>
      /// Prepares a fresh instance with the caller's context settings and passes it to Submit,
      /// together with executePrivateCatch as the method to run on that instance.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_Cacherepository ,
                                 string aP1_ExternalToken ,
                                 out string aP2_TokenSSORestFull )
      {
         gamgenerateexternaltokenssorestclient objgamgenerateexternaltokenssorestclient;
         objgamgenerateexternaltokenssorestclient = new gamgenerateexternaltokenssorestclient();
         objgamgenerateexternaltokenssorestclient.AV10Cacherepository = aP0_Cacherepository;
         objgamgenerateexternaltokenssorestclient.AV11ExternalToken = aP1_ExternalToken;
         objgamgenerateexternaltokenssorestclient.AV21TokenSSORestFull = "" ;
         objgamgenerateexternaltokenssorestclient.context.SetSubmitInitialConfig(context);
         objgamgenerateexternaltokenssorestclient.initialize();
         Submit( executePrivateCatch,objgamgenerateexternaltokenssorestclient);
         aP2_TokenSSORestFull=this.AV21TokenSSORestFull;
      }

      /// <summary>
      /// Writes any exception from the submitted run to the event log and then rethrows it, so the
      /// failure still reaches the caller of the run.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgenerateexternaltokenssorestclient)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         AV21TokenSSORestFull = "";
         // A null, empty or all-blank token skips the check and leaves the result empty; for
         // example "   " right-trims to an empty string.
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV11ExternalToken)) )
         {
            // GXt_boolean1 receives the out flag; the server token, SSO REST part and
            // special-token array filled by the same call do not affect the result.
            GXt_boolean1 = AV16isSSORest;
            new gamspecialtokenisssorest(context ).execute( AV11ExternalToken, out  AV20ServerToken, out  AV15TokenSSORest, out  AV19GAMArraySpecialToken, out  GXt_boolean1) ;
            AV16isSSORest = GXt_boolean1;
            if ( AV16isSSORest )
            {
               // Returns the full input token, not the SSO REST part produced by the check.
               AV21TokenSSORestFull = AV11ExternalToken;
            }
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
         // Resets the outputs and work variables, so each run starts from empty strings and a new
         // collection.
         AV21TokenSSORestFull = "";
         AV20ServerToken = "";
         AV15TokenSSORest = "";
         AV19GAMArraySpecialToken = new GxSimpleCollection<string>();
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private bool AV16isSSORest ;
      private bool GXt_boolean1 ;
      private string AV20ServerToken ;
      private string aP2_TokenSSORestFull ;
      private string AV11ExternalToken ;
      private string AV21TokenSSORestFull ;
      private string AV15TokenSSORest ;
      private GxSimpleCollection<string> AV19GAMArraySpecialToken ;
      private SdtCacheRepository AV10Cacherepository ;
   }

}
