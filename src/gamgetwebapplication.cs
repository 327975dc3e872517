/*
 * Finds the web application registered in a cached repository and returns its data, or an empty
 * application plus an error when none is found. For repository id 1 the GUID to look up is fixed;
 * for any other id it comes from gamgetwebapplicationguid. gamgetcacheapplicationdata then fills
 * the application by that GUID. An empty GUID on the result counts as a failed lookup, which is
 * logged through gamgenerategenerallog and reported as error 174 in the errors collection. On
 * success the errors collection comes back empty.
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
   public class gamgetwebapplication : GXProcedure
   {
      /// <summary>
      /// Standalone use: creates its own context and loads the data stores; IsMain lets cleanup
      /// close its connections.
      /// </summary>
      public gamgetwebapplication( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested use: runs in the caller's context and leaves its connections open.
      /// </summary>
      public gamgetwebapplication( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           out SdtApplicationSDT aP1_Application ,
                           out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         this.AV9CacheRepository = aP0_CacheRepository;
         this.AV13Application = new SdtApplicationSDT(context) ;
         this.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP1_Application=this.AV13Application;
         aP2_Errors=this.AV12Errors;
      }

      /// <summary>
      /// Returns the errors as the function value and the application through the out parameter.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                       out SdtApplicationSDT aP1_Application )
      {
         this.execute(aP0_CacheRepository, out aP1_Application, out aP2_Errors);
         return AV12Errors ;
      }

      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 out SdtApplicationSDT aP1_Application ,
                                 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         gamgetwebapplication objgamgetwebapplication;
         objgamgetwebapplication = new gamgetwebapplication();
         objgamgetwebapplication.AV9CacheRepository = aP0_CacheRepository;
         objgamgetwebapplication.AV13Application = new SdtApplicationSDT(context) ;
         objgamgetwebapplication.AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamgetwebapplication.context.SetSubmitInitialConfig(context);
         objgamgetwebapplication.initialize();
         Submit( executePrivateCatch,objgamgetwebapplication);
         aP1_Application=this.AV13Application;
         aP2_Errors=this.AV12Errors;
      }

      /// <summary>
      /// Writes an exception from the submitted run to the event log and rethrows it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgetwebapplication)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         AV8ApplicationId = 0;
         // Repository id 1 uses a fixed GUID instead of a lookup; any other id asks
         // gamgetwebapplicationguid for it.
         if ( AV9CacheRepository.gxTpr_Id == 1 )
         {
            AV10WebAppGUID = StringUtil.Trim( "8d9934db-05db-4d64-adba-5e0466c3a56f");
         }
         else
         {
            // GXt_char1 is a temporary that carries the GUID back through the out parameter.
            GXt_char1 = AV10WebAppGUID;
            new gamgetwebapplicationguid(context ).execute( AV9CacheRepository, out  GXt_char1) ;
            AV10WebAppGUID = GXt_char1;
         }
         GXt_SdtApplicationSDT2 = AV13Application;
         // Looked up by GUID only, with id 0 and an empty client id; the application found comes
         // back through ref.
         new gamgetcacheapplicationdata(context ).execute( AV9CacheRepository,  0,  AV10WebAppGUID, "", ref  GXt_SdtApplicationSDT2) ;
         AV13Application = GXt_SdtApplicationSDT2;
         // A blank GUID on the returned application is treated as not found.
         if ( String.IsNullOrEmpty(StringUtil.RTrim( AV13Application.gxTpr_Guid)) )
         {
            // Replaces any partial data that came back, so the caller receives an empty
            // application on failure.
            AV13Application = new SdtApplicationSDT(context);
            // Str pads the id to nine characters and Trim removes the padding; for repository 7
            // and GUID "abc" the text is "RepId:7 - AppGUID:abc".
            Gx_msg = "RepId:" + StringUtil.Trim( StringUtil.Str( (decimal)(AV9CacheRepository.gxTpr_Id), 9, 0)) + " - AppGUID:" + AV10WebAppGUID;
            new gamgenerategenerallog(context ).execute( AV17Pgmname, "cannot find the Web Application - Errors:" + Gx_msg) ;
            AV11Error = new SdtErrorSDT(context);
            AV11Error.gxTpr_Code = 174;
            // The message is the domain description for code 174, with Gx_msg substituted as its
            // first argument.
            AV11Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,AV11Error.gxTpr_Code), Gx_msg, "", "", "", "", "", "", "", "");
            AV12Errors.Add(AV11Error, 0);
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
         AV13Application = new SdtApplicationSDT(context);
         AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV10WebAppGUID = "";
         GXt_char1 = "";
         GXt_SdtApplicationSDT2 = new SdtApplicationSDT(context);
         Gx_msg = "";
         AV17Pgmname = "";
         AV11Error = new SdtErrorSDT(context);
         // Program name passed to the general log as the source of the message.
         AV17Pgmname = "GAMGetWebApplication";
         /* GeneXus formulas. */
         AV17Pgmname = "GAMGetWebApplication";
         context.Gx_err = 0;
      }

      private long AV8ApplicationId ;
      private string AV10WebAppGUID ;
      private string GXt_char1 ;
      private string Gx_msg ;
      private string AV17Pgmname ;
      private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
      private GXBaseCollection<SdtErrorSDT> AV12Errors ;
      private SdtCacheRepository AV9CacheRepository ;
      private SdtErrorSDT AV11Error ;
      private SdtApplicationSDT aP1_Application ;
      private SdtApplicationSDT AV13Application ;
      private SdtApplicationSDT GXt_SdtApplicationSDT2 ;
   }

}
