/*
 * Resolves the client-side connection for the current request. It first loads the GAM general
 * settings, then reads any connection cached as JSON under the web session key "GAMConCli"; a
 * cached connection that has a name is returned as is. Otherwise a repository GUID or a connection
 * name is chosen and handed to gamgetconnectiongam, which builds the connection. The sources are
 * tried in a fixed order: the caller's forced GUID, the default repository from the settings, the
 * repository behind an OAuth token from gamaccessfromdevice, and last the connection name stored
 * in the "GAMRememberUser" cookie.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Http;
using GeneXus.Mail;
using System.Xml.Serialization;
using GeneXus.Programs.genexussecuritycommon;
using GeneXus.Security;
namespace GeneXus.Security.API
{
   public class gamgetconnectioncli : GXProcedure
   {
      /// <summary>
      /// Standalone use: builds its own context and loads the data stores, and IsMain true makes
      /// cleanup close that context's connections.
      /// </summary>
      public gamgetconnectioncli( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Modern", false );
      }

      /// <summary>
      /// Nested use: runs on the caller's context, and IsMain false keeps cleanup from closing the
      /// caller's connections.
      /// </summary>
      public gamgetconnectioncli( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      /// <summary>
      /// ForceRepGUID may be blank, and then the repository comes from the settings, a token or the
      /// cookie. initialize replaces the connection and error objects created just before it, so
      /// the outputs are whatever executePrivate leaves in those fields.
      /// </summary>
      public void execute( string aP0_ForceRepGUID ,
                           out SdtCacheConnectionCli aP1_ConnectionCli ,
                           out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         this.AV23ForceRepGUID = aP0_ForceRepGUID;
         this.AV13ConnectionCli = new SdtCacheConnectionCli(context) ;
         this.AV15Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP1_ConnectionCli=this.AV13ConnectionCli;
         aP2_Errors=this.AV15Errors;
      }

      /// <summary>
      /// Same work as execute, but the error collection is the return value and the connection
      /// comes back through the out parameter.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( string aP0_ForceRepGUID ,
                                                       out SdtCacheConnectionCli aP1_ConnectionCli )
      {
         execute(aP0_ForceRepGUID, out aP1_ConnectionCli, out aP2_Errors);
         return AV15Errors ;
      }

      /// <summary>
      /// Prepares a separate instance whose context is set up from this one through
      /// SetSubmitInitialConfig, then hands it to Submit, which runs executePrivateCatch with that
      /// instance as its state.
      /// </summary>
      public void executeSubmit( string aP0_ForceRepGUID ,
                                 out SdtCacheConnectionCli aP1_ConnectionCli ,
                                 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         gamgetconnectioncli objgamgetconnectioncli;
         objgamgetconnectioncli = new gamgetconnectioncli();
         objgamgetconnectioncli.AV23ForceRepGUID = aP0_ForceRepGUID;
         objgamgetconnectioncli.AV13ConnectionCli = new SdtCacheConnectionCli(context) ;
         objgamgetconnectioncli.AV15Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamgetconnectioncli.context.SetSubmitInitialConfig(context);
         objgamgetconnectioncli.initialize();
         Submit( executePrivateCatch,objgamgetconnectioncli);
         aP1_ConnectionCli=this.AV13ConnectionCli;
         aP2_Errors=this.AV15Errors;
      }

      /// <summary>
      /// Writes any exception from the submitted run to the event log and rethrows it, so the
      /// failure still reaches the caller of the submitted work.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgetconnectioncli)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog( "GeneXus 18 U2 - Trunk", e);
            throw ;
         }
      }

      void executePrivate( )
      {
         // Settings are loaded first because both the tracing flag and the default repository come
         // from them.
         new gamgetgamgeneralsetting(context ).execute( out  AV25GAMGeneralSettingSDT) ;
         AV16String = AV11WebSession.Get("GAMConCli");
         // Only a non-blank session value is parsed. A blank one leaves the empty connection from
         // initialize, whose blank Name sends control into the lookup below.
         if ( StringUtil.Len( StringUtil.RTrim( AV16String)) > 0 )
         {
            AV13ConnectionCli.FromJSonString(AV16String, null);
         }
         // A named connection taken from the session skips every repository lookup.
         if ( StringUtil.Len( StringUtil.RTrim( AV13ConnectionCli.gxTpr_Name)) == 0 )
         {
            // A forced GUID wins over every other source; with tracing enabled, the chosen GUID is
            // written to the status messages.
            if ( StringUtil.Len( StringUtil.RTrim( AV23ForceRepGUID)) > 0 )
            {
               AV21RepositoryGUID = AV23ForceRepGUID;
               if ( AV25GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
               {
                  context.StatusMessage( StringUtil.Format( "GAMTrace-GAMGetConnectionCli Forced repository %1", AV21RepositoryGUID, "", "", "", "", "", "", "", ""));
               }
            }
            else if ( StringUtil.Len( StringUtil.RTrim( AV25GAMGeneralSettingSDT.gxTpr_Defaultrepository)) > 0 )
            {
               AV21RepositoryGUID = AV25GAMGeneralSettingSDT.gxTpr_Defaultrepository;
               if ( AV25GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
               {
                  context.StatusMessage( StringUtil.Format( "GAMTrace-GAMGetConnectionCli Default Repository %1", AV21RepositoryGUID, "", "", "", "", "", "", "", ""));
               }
            }
            else
            {
               // The temporary GXt_boolean1 carries the device flag through the out parameter;
               // only the token decides the path here.
               GXt_boolean1 = AV19isFromDevice;
               new gamaccessfromdevice(context ).execute( out  AV20OauthToken, out  AV24AppClientID, out  GXt_boolean1) ;
               AV19isFromDevice = GXt_boolean1;
               // A non-blank token is mapped to its repository GUID by
               // gamgetrepositoryguidgiventoken.
               if ( StringUtil.Len( StringUtil.RTrim( AV20OauthToken)) > 0 )
               {
                  new gamgetrepositoryguidgiventoken(context ).execute(  AV20OauthToken, out  AV21RepositoryGUID) ;
                  if ( AV25GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
                  {
                     context.StatusMessage( StringUtil.Format( "GAMTrace-GAMGetConnectionCli Token Repository %1", AV21RepositoryGUID, "", "", "", "", "", "", "", ""));
                  }
               }
               else
               {
                  // Without a token, the remembered-user cookie is read, and the connection name
                  // is the text before the first ';'. Example: for "conA;rest", StringSearch
                  // returns 5 and Substring(1, 4) yields "conA".
                  new gamcookieapi(context ).execute( "get", "GAMRememberUser", ref AV17Text, DateTime.MinValue, ref  AV22Errors2) ;
                  if ( StringUtil.Len( StringUtil.RTrim( AV17Text)) > 0 )
                  {
                     AV18Len = (short)(StringUtil.StringSearch( AV17Text, ";", 1));
                     AV12ConName = StringUtil.Substring( AV17Text, 1, AV18Len-1);
                     if ( AV25GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
                     {
                        context.StatusMessage( StringUtil.Format( "GAMTrace-GAMGetConnectionCli RememberMe Repository from Connection %1", AV12ConName, "", "", "", "", "", "", "", ""));
                     }
                  }
                  else
                  {
                     // With no cookie, the connection name stays empty. On this path the
                     // repository GUID also keeps its blank value from initialize, so
                     // gamgetconnectiongam receives both blank.
                     AV12ConName = "";
                  }
               }
            }
            // The connection is built from whichever of the repository GUID or the connection name
            // the chosen path filled, and its errors replace AV15Errors.
            if ( StringUtil.Len( StringUtil.RTrim( AV13ConnectionCli.gxTpr_Name)) == 0 )
            {
               new gamgetconnectiongam(context ).execute(  AV12ConName,  AV21RepositoryGUID,  false, out  AV13ConnectionCli, out  AV15Errors) ;
            }
            if ( AV25GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
            {
               context.StatusMessage( StringUtil.Format( "GAMTrace-GAMGetConnectionCli SET Repository %1", AV21RepositoryGUID, "", "", "", "", "", "", "", ""));
            }
         }
         // cleanup runs at the end of every executePrivate call, including the run started through
         // Submit.
         cleanup();
      }

      /// <summary>
      /// Connections are closed only when this instance created its own context; ExitApp then ends
      /// the procedure.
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
      /// Resets every working field, sets Gx_date to today and clears Gx_err. The session object is
      /// taken from the context here, so executePrivate reads the session of whichever context this
      /// instance runs on.
      /// </summary>
      public override void initialize( )
      {
         AV13ConnectionCli = new SdtCacheConnectionCli(context);
         AV15Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV25GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
         AV16String = "";
         AV11WebSession = context.GetSession();
         AV21RepositoryGUID = "";
         AV20OauthToken = "";
         AV24AppClientID = "";
         GXt_char2 = "";
         AV17Text = "";
         Gx_date = DateTime.MinValue;
         AV22Errors2 = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV12ConName = "";
         Gx_date = DateTimeUtil.Today( context);
         context.Gx_err = 0;
      }

      private short AV18Len ;
      private string AV23ForceRepGUID ;
      private string AV16String ;
      private string AV21RepositoryGUID ;
      private string AV20OauthToken ;
      private string AV24AppClientID ;
      private string GXt_char2 ;
      private string AV17Text ;
      private string AV12ConName ;
      private DateTime Gx_date ;
      private bool AV19isFromDevice ;
      private bool GXt_boolean1 ;
      private GeneXus.Http.IGxSession AV11WebSession ;
      private SdtCacheConnectionCli aP1_ConnectionCli ;
      private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
      private GXBaseCollection<SdtErrorSDT> AV15Errors ;
      private GXBaseCollection<SdtErrorSDT> AV22Errors2 ;
      private SdtCacheConnectionCli AV13ConnectionCli ;
      private SdtGAMGeneralSettingSDT AV25GAMGeneralSettingSDT ;
   }

}
