/*
 * Resolves the repository to work with and sets the context's data connection to it, returning the
 * repository's GUID, its cached data and any errors. A non-blank GUID is used as given, and a
 * blank one is replaced by the default repository when one exists. In both of those cases S111
 * loads the repository cache, looks up its connection name and sets that connection, stopping at
 * the first step that reports errors. With no default, gamgetrepositoryconnection supplies both
 * the repository and its connection. Trace lines go out as status messages when general or
 * repository tracing is on.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Http.Client;
using GeneXus.Preferences.Gam;
using GeneXus.Procedure;
using System;
using GeneXus.XML;
using System.Xml.Serialization;
using GeneXus.Encryption;
using GeneXus.Mail;
using GeneXus.Mail.Auth;
using GeneXus.Cryptography;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Metadata;
using GeneXus.Diagnostics;
namespace GeneXus.Security.API
{
   public class gamgetrepositoryandsetconnection : GeneXus.Procedure.GXProcedure
   {
      private string aP1_GUIDRepServer ;
      private SdtCacheRepository aP2_CacheRepository ;
      /// <summary>
      /// Out target used only by executeUdp, which returns AV13Errors.
      /// </summary>
      private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
      private string AV8GUIDRepServer ;
      private string AV10GAMConnectionName ;
      private GXBaseCollection<SdtErrorSDT> AV13Errors ;
      /// <summary>
      /// Passed unchanged to setconnectioninternal, and nothing else here reads it.
      /// </summary>
      private bool AV18ValidCurrentSession ;
      private SdtCacheConnectionCli AV12CacheConnectionCli ;
      private SdtCacheRepository AV9CacheRepository ;
      private SdtGAMGeneralSettingSDT AV16GAMGeneralSettingSDT ;
      private bool returnInSub ;
      private bool AV11isOK ;

      public gamgetrepositoryandsetconnection( )
      {
         // A standalone instance gets its own context with data stores loaded, and cleanup closes
         // its connections again.
         context = new GxContext();
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("Modern", false);
      }

      public gamgetrepositoryandsetconnection( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( bool aP0_ValidCurrentSession ,
                           ref string aP1_GUIDRepServer ,
                           out SdtCacheRepository aP2_CacheRepository ,
                           out GXBaseCollection<SdtErrorSDT> aP3_Errors )
      {
         this.AV18ValidCurrentSession = aP0_ValidCurrentSession;
         this.AV8GUIDRepServer = aP1_GUIDRepServer;
         // Initialize, which runs next, replaces these objects again.
         this.AV9CacheRepository = new SdtCacheRepository(context) ;
         this.AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP1_GUIDRepServer=this.AV8GUIDRepServer;
         aP2_CacheRepository=this.AV9CacheRepository;
         aP3_Errors=this.AV13Errors;
      }

      public GXBaseCollection<SdtErrorSDT> executeUdp( bool aP0_ValidCurrentSession ,
                                                       ref string aP1_GUIDRepServer ,
                                                       out SdtCacheRepository aP2_CacheRepository )
      {
         execute(aP0_ValidCurrentSession, ref aP1_GUIDRepServer, out aP2_CacheRepository, out aP3_Errors);
         return AV13Errors ;
      }

      public void executeSubmit( bool aP0_ValidCurrentSession ,
                                 ref string aP1_GUIDRepServer ,
                                 out SdtCacheRepository aP2_CacheRepository ,
                                 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
      {
         gamgetrepositoryandsetconnection objgamgetrepositoryandsetconnection;
         objgamgetrepositoryandsetconnection = new gamgetrepositoryandsetconnection();
         objgamgetrepositoryandsetconnection.AV18ValidCurrentSession = aP0_ValidCurrentSession;
         objgamgetrepositoryandsetconnection.AV8GUIDRepServer = aP1_GUIDRepServer;
         objgamgetrepositoryandsetconnection.AV9CacheRepository = new SdtCacheRepository(context) ;
         objgamgetrepositoryandsetconnection.AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamgetrepositoryandsetconnection.context.SetSubmitInitialConfig(context);
         objgamgetrepositoryandsetconnection.initialize();
         Submit( executePrivateCatch,objgamgetrepositoryandsetconnection);
         aP1_GUIDRepServer=this.AV8GUIDRepServer;
         aP2_CacheRepository=this.AV9CacheRepository;
         aP3_Errors=this.AV13Errors;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgetrepositoryandsetconnection)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
             // Logs the failure to the event log and rethrows it.
             GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         new gamgetgamgeneralsetting(context ).execute( out  AV16GAMGeneralSettingSDT) ;
         // General tracing writes the START line and the incoming GUID before any work is done.
         if ( AV16GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMGetRepositoryAndSetConnection ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:"+AV8GUIDRepServer);
         }
         // RTrim makes an all-blank GUID count as missing.
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV8GUIDRepServer)) )
         {
            /* Execute user subroutine: S111 */
            S111 ();
            if ( returnInSub )
            {
               cleanup();
               return;
            }
         }
         else if ( new gamgetpropertytodefaultrepository(context).executeUdp( out  AV8GUIDRepServer) )
         {
            if ( AV16GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( "GAMTrace-Load Default Repository:"+AV8GUIDRepServer);
            }
            /* Execute user subroutine: S111 */
            S111 ();
            if ( returnInSub )
            {
               cleanup();
               return;
            }
         }
         else
         {
            // With no GUID and no default, this call fills the repository by ref and gives the
            // connection client. Its errors replace AV13Errors, and setconnectioninternal is not
            // called on this path.
            new gamgetrepositoryconnection(context ).execute( ref  AV9CacheRepository, out  AV12CacheConnectionCli, out  AV13Errors) ;
            AV10GAMConnectionName = AV12CacheConnectionCli.gxTpr_Name;
            // The GUID handed back is the one of the repository this call returned.
            AV8GUIDRepServer = AV9CacheRepository.gxTpr_Guid;
         }
         // Repository tracing also counts, so a repository with tracing on is traced even when
         // general tracing is off. Only in that case is the header line needed, since START was
         // written for general tracing alone.
         if ( AV9CacheRepository.gxTpr_Enabletracing > 0 || AV16GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
         {
            if ( AV16GAMGeneralSettingSDT.gxTpr_Enabletracing == 0 )
            {
               context.StatusMessage( "GAMTrace-==+++GAMGetRepositoryAndSetConnection ======");
            }
            context.StatusMessage( "GAMTrace-&GAMConnectionName:"+AV10GAMConnectionName);
            context.StatusMessage( "GAMTrace-&CacheRepository:"+AV9CacheRepository.ToJSonString(false, true));
            context.StatusMessage( "GAMTrace-&Errors:"+AV13Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==++-GAMGetRepositoryAndSetConnection ====== END !!!");
         }
         cleanup();
      }

      protected void S111( )
      {
         /* 'LOADREPOSITORYCONNECTION' Routine */
         returnInSub = false;
         // This reads the repository held before the load below replaces it, not the loaded one.
         if ( AV9CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==LoadRepositoryConnection ++++++");
         }
         // The load replaces both the repository and the error collection through its out
         // parameters.
         new gamloadrepositorycache(context ).execute(  AV8GUIDRepServer,  true, out  AV9CacheRepository, out  AV13Errors) ;
         // Each step runs only when the one before left the error collection empty. The errors
         // returned therefore come from the first step that failed, or else from the last one.
         if ( AV13Errors.Count == 0 )
         {
            new gamgetconnectionnamebyrepositoryguid(context ).execute(  AV9CacheRepository, out  AV10GAMConnectionName, out  AV13Errors) ;
            if ( AV13Errors.Count == 0 )
            {
               // Sets the connection by the name found above, and its error collection becomes the
               // procedure's result.
               new setconnectioninternal(context ).execute(  AV18ValidCurrentSession,  AV10GAMConnectionName, out  AV11isOK, out  AV13Errors) ;
            }
         }
      }

      public override void cleanup( )
      {
         CloseOpenCursors();
         // Only a standalone instance closes its connections.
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
         // Fresh objects built on this instance's context, so a run starts with no data from an
         // earlier one.
         AV9CacheRepository = new SdtCacheRepository(context);
         AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV16GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
         AV12CacheConnectionCli = new SdtCacheConnectionCli(context);
         // The connection name starts empty, and stays so when no branch sets it.
         AV10GAMConnectionName = "";
         context.Gx_err = 0;
      }

   }

}
