/*
 * Reports the network address of the remote client of the current context. executePrivate reads it
 * from the context and trims it, and execute or executeUdp hand it back to the caller.
 */
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using System;
using System.Net.Http.Headers;
using System.Net.Http;

namespace GeneXus.Security.API
{
   public class gamreturncurrentipaddress : GXProcedure
   {
      /// <summary>
      /// Standalone use: creates and owns a context, so cleanup closes its connections.
      /// </summary>
      public gamreturncurrentipaddress( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested use: reads the address from the caller's context and leaves that context's
      /// connections open.
      /// </summary>
      public gamreturncurrentipaddress( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void execute( out string aP0_GAMIPAddress )
      {
         this.AV8GAMIPAddress = "" ;
         initialize();
         executePrivate();
         aP0_GAMIPAddress=this.AV8GAMIPAddress;
      }

      /// <summary>
      /// Returns the address as the function value instead of through an out parameter.
      /// </summary>
      public string executeUdp( )
      {
         this.execute(out aP0_GAMIPAddress);
         return AV8GAMIPAddress ;
      }

      /// <summary>
      /// The address comes from the submitted instance's own context, and the value returned is
      /// this instance's, which this call does not set.
      /// </summary>
      public void executeSubmit( out string aP0_GAMIPAddress )
      {
         gamreturncurrentipaddress objgamreturncurrentipaddress;
         objgamreturncurrentipaddress = new gamreturncurrentipaddress();
         objgamreturncurrentipaddress.AV8GAMIPAddress = "" ;
         objgamreturncurrentipaddress.context.SetSubmitInitialConfig(context);
         objgamreturncurrentipaddress.initialize();
         Submit( executePrivateCatch,objgamreturncurrentipaddress);
         aP0_GAMIPAddress=this.AV8GAMIPAddress;
      }

      /// <summary>
      /// Writes an exception from the submitted run to the event log and rethrows it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamreturncurrentipaddress)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GeneXus.Utils.GXUtil.SaveToEventLog( "GeneXus 18 U2 - Trunk", e) ;
            throw;
         }
      }

      void executePrivate( )
      {
         // Takes the remote address from the context; the next step removes leading and trailing
         // spaces, and an empty address stays empty.
         AV8GAMIPAddress = context.GetRemoteAddress();
         AV8GAMIPAddress = StringUtil.Trim( AV8GAMIPAddress);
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
         // Starts each run with an empty address.
         AV8GAMIPAddress = "";
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      private string AV8GAMIPAddress ;
      private string aP0_GAMIPAddress ;
   }

}
