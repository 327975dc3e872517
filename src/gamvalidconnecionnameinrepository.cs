/*
 * Checks that a client-side connection belongs to a cached repository and names one of that
 * repository's connections. It returns the problems found as an errors collection, which is empty
 * when both checks pass. It first compares the repository GUID with the connection's repository
 * value; a mismatch yields error 2 and ends the check. On a match it scans the repository's
 * connections for one whose name equals the client name, ignoring case. If none is found, it
 * reports error 30.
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
   public class gamvalidconnecionnameinrepository : GXProcedure
   {
      /// <summary>
      /// Standalone use: creates its own context and loads the data stores; cleanup closes that
      /// context's connections again.
      /// </summary>
      public gamvalidconnecionnameinrepository( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested use: shares the caller's context and leaves its connections open.
      /// </summary>
      public gamvalidconnecionnameinrepository( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtCacheConnectionCli aP1_CacheConnectionCli ,
                           out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         this.AV19CacheRepository = aP0_CacheRepository;
         this.AV17CacheConnectionCli = aP1_CacheConnectionCli;
         this.AV14Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP2_Errors=this.AV14Errors;
      }

      /// <summary>
      /// Returns the errors as the function value.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                       SdtCacheConnectionCli aP1_CacheConnectionCli )
      {
         this.execute(aP0_CacheRepository, aP1_CacheConnectionCli, out aP2_Errors);
         return AV14Errors ;
      }

      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtCacheConnectionCli aP1_CacheConnectionCli ,
                                 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         gamvalidconnecionnameinrepository objgamvalidconnecionnameinrepository;
         objgamvalidconnecionnameinrepository = new gamvalidconnecionnameinrepository();
         objgamvalidconnecionnameinrepository.AV19CacheRepository = aP0_CacheRepository;
         objgamvalidconnecionnameinrepository.AV17CacheConnectionCli = aP1_CacheConnectionCli;
         objgamvalidconnecionnameinrepository.AV14Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamvalidconnecionnameinrepository.context.SetSubmitInitialConfig(context);
         objgamvalidconnecionnameinrepository.initialize();
         Submit( executePrivateCatch,objgamvalidconnecionnameinrepository);
         aP2_Errors=this.AV14Errors;
      }

      /// <summary>
      /// Writes an exception from the submitted run to the event log and rethrows it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamvalidconnecionnameinrepository)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // StrCmp returning 0 means the repository GUID and the connection's repository value
         // compare as equal; unlike the name check below, no lowering is applied here.
         if ( StringUtil.StrCmp(AV19CacheRepository.gxTpr_Guid, AV17CacheConnectionCli.gxTpr_Repository) == 0 )
         {
            // The collection is indexed from 1, so the scan runs from 1 up to Count inclusive.
            AV22GXV1 = 1;
            while ( AV22GXV1 <= AV19CacheRepository.gxTpr_Connections.Count )
            {
               AV18ConnectionSrv = AV19CacheRepository.gxTpr_Connections.Item(AV22GXV1);
               // Both names are lowered before comparing, so "Main" in the repository matches
               // "main" from the client.
               if ( StringUtil.StrCmp(StringUtil.Lower( AV18ConnectionSrv.gxTpr_Name), StringUtil.Lower( AV17CacheConnectionCli.gxTpr_Name)) == 0 )
               {
                  AV16CacheConnectionSrv = AV18ConnectionSrv;
                  // Stops at the first match, so when names repeat, the earliest connection is the
                  // one kept.
                  if (true) break;
               }
               AV22GXV1 = AV22GXV1+1;
            }
            // If nothing matched, AV16CacheConnectionSrv still holds the empty object from
            // initialize, and its blank name signals not found; a match whose own name is blank is
            // reported the same way.
            if ( String.IsNullOrEmpty(StringUtil.RTrim( AV16CacheConnectionSrv.gxTpr_Name)) )
            {
               AV8Error = new SdtErrorSDT(context);
               AV8Error.gxTpr_Code = 30;
               AV8Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,AV8Error.gxTpr_Code);
               AV14Errors.Add(AV8Error, 0);
            }
         }
         else
         {
            AV8Error = new SdtErrorSDT(context);
            AV8Error.gxTpr_Code = 2;
            // The error 2 message is its domain description with the repository GUID substituted
            // as the first argument.
            AV8Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,AV8Error.gxTpr_Code), AV19CacheRepository.gxTpr_Guid, "", "", "", "", "", "", "", "");
            AV14Errors.Add(AV8Error, 0);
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
         // Fresh objects on each run keep a found connection or errors from a previous run from
         // carrying over.
         AV14Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV18ConnectionSrv = new SdtCacheConnectionSrv(context);
         AV16CacheConnectionSrv = new SdtCacheConnectionSrv(context);
         AV8Error = new SdtErrorSDT(context);
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private int AV22GXV1 ;
      private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
      private GXBaseCollection<SdtErrorSDT> AV14Errors ;
      private SdtCacheConnectionSrv AV18ConnectionSrv ;
      private SdtCacheConnectionSrv AV16CacheConnectionSrv ;
      private SdtCacheConnectionCli AV17CacheConnectionCli ;
      private SdtErrorSDT AV8Error ;
      private SdtCacheRepository AV19CacheRepository ;
   }

}
