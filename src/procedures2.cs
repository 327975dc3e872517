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
   /// <summary>
   /// Finds the login type whose name matches the given one in the cached repository and returns
   /// its type and, for SAML 2.0, its sign-out address and endpoint.
   /// </summary>
   public class gamgetauthtypelogouturlgivenauthtypename : GeneXus.Procedure.GXProcedure
   {
      private SdtAuthenticationTypeGenericSDT aP2_AutType ;
      private string AV8UserAutTypeName ;
      private SdtAuthenticationTypeGenericSDT AV9AutType ;
      private int AV15GXV1 ;
      private SdtCacheRepository AV11CacheRepository ;
      private SdtCacheRepository_Authentication AV12AuthenticationType ;

      /// <summary>
      /// Used when run on its own: it builds its own context and sets IsMain, so cleanup closes
      /// that context's connections.
      /// </summary>
      public gamgetauthtypelogouturlgivenauthtypename( )
      {
         context = new GxContext();
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Used when called from another procedure: it shares the caller's context, and cleanup
      /// leaves the caller's connections open.
      /// </summary>
      public gamgetauthtypelogouturlgivenauthtypename( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           string aP1_UserAutTypeName ,
                           out SdtAuthenticationTypeGenericSDT aP2_AutType )
      {
         this.AV11CacheRepository = aP0_CacheRepository;
         this.AV8UserAutTypeName = aP1_UserAutTypeName;
         this.AV9AutType = new SdtAuthenticationTypeGenericSDT(context) ;
         initialize();
         executePrivate();
         aP2_AutType=this.AV9AutType;
      }

      public SdtAuthenticationTypeGenericSDT executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                         string aP1_UserAutTypeName )
      {
         execute(aP0_CacheRepository, aP1_UserAutTypeName, out aP2_AutType);
         return AV9AutType ;
      }

      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 string aP1_UserAutTypeName ,
                                 out SdtAuthenticationTypeGenericSDT aP2_AutType )
      {
         gamgetauthtypelogouturlgivenauthtypename objgamgetauthtypelogouturlgivenauthtypename;
         objgamgetauthtypelogouturlgivenauthtypename = new gamgetauthtypelogouturlgivenauthtypename();
         objgamgetauthtypelogouturlgivenauthtypename.AV11CacheRepository = aP0_CacheRepository;
         objgamgetauthtypelogouturlgivenauthtypename.AV8UserAutTypeName = aP1_UserAutTypeName;
         objgamgetauthtypelogouturlgivenauthtypename.AV9AutType = new SdtAuthenticationTypeGenericSDT(context) ;
         objgamgetauthtypelogouturlgivenauthtypename.context.SetSubmitInitialConfig(context);
         objgamgetauthtypelogouturlgivenauthtypename.initialize();
         Submit( executePrivateCatch,objgamgetauthtypelogouturlgivenauthtypename);
         aP2_AutType=this.AV9AutType;
      }

      /// <summary>
      /// Runs the work on the submitted instance. Any exception is written to the event log and
      /// then rethrown, so the caller still sees it.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgetauthtypelogouturlgivenauthtypename)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
             GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // A blank or whitespace-only name returns a fresh, empty result without searching the
         // repository.
         if ( String.IsNullOrEmpty(StringUtil.RTrim( AV8UserAutTypeName)) )
         {
            AV9AutType = new SdtAuthenticationTypeGenericSDT();
         }
         else
         {
            AV15GXV1 = 1;
            // The collection is 1-based, so the index runs from 1 to Count inclusive. If nothing
            // matches, the result keeps its initial empty state.
            while ( AV15GXV1 <= AV11CacheRepository.gxTpr_Authentications.Count )
            {
               AV12AuthenticationType = ((SdtCacheRepository_Authentication)AV11CacheRepository.gxTpr_Authentications.Item(AV15GXV1));
               // The input is trimmed and lower-cased but the stored name is not. A stored name
               // with capitals or spaces never matches, so "  Local " finds an entry only if it is
               // stored as "local".
               if ( StringUtil.StrCmp(AV12AuthenticationType.gxTpr_Name, StringUtil.Trim( StringUtil.Lower( AV8UserAutTypeName))) == 0 )
               {
                  AV9AutType.gxTpr_Type = AV12AuthenticationType.gxTpr_Type;
                  // Only SAML 2.0 types get a logout address. For every other type the result
                  // carries just the type.
                  if ( StringUtil.StrCmp(AV9AutType.gxTpr_Type, "Saml20") == 0 )
                  {
                     AV9AutType.gxTpr_Logouturl = AV12AuthenticationType.gxTpr_Saml.gxTpr_Localsiteurl + "/saml/gam/signout";
                     AV9AutType.gxTpr_Logoutendpoint = AV12AuthenticationType.gxTpr_Saml.gxTpr_Singlelogoutendpoint;
                  }
                  // Stops at the first match, so if names repeat, the earliest entry wins.
                  break;
               }
               AV15GXV1 = (int)(AV15GXV1+1);
            }
         }
         cleanup();
      }

      /// <summary>
      /// It closes connections only for a standalone run, so a shared context stays usable for the
      /// caller.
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

      public override void initialize( )
      {
         AV9AutType = new SdtAuthenticationTypeGenericSDT(context);
         AV12AuthenticationType = new SdtCacheRepository_Authentication(context);
         context.Gx_err = 0;
      }

   }

   /// <summary>
   /// Checks the user's data flags against the fields the repository marks as required. It returns
   /// one error per missing field and reports whether none are missing.
   /// </summary>
   public class gamuservalidrequireddatarepository : GeneXus.Procedure.GXProcedure
   {
      private bool aP3_CompleteUserDataOK ;
      private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
      private SdtValidRequiredDataParSDT AV14ValidRequiredDataPar ;
      private bool AV9CompleteUserDataOK ;
      private GXBaseCollection<SdtErrorSDT> AV11Errors ;
      private SdtErrorSDT AV10Error ;
      private SdtCacheRepository AV8CacheRepository ;

      public gamuservalidrequireddatarepository( )
      {
         context = new GxContext();
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("Modern", false);
      }

      public gamuservalidrequireddatarepository( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtValidRequiredDataParSDT aP1_ValidRequiredDataPar ,
                           out GXBaseCollection<SdtErrorSDT> aP2_Errors ,
                           out bool aP3_CompleteUserDataOK )
      {
         this.AV8CacheRepository = aP0_CacheRepository;
         this.AV14ValidRequiredDataPar = aP1_ValidRequiredDataPar;
         this.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         this.AV9CompleteUserDataOK = false ;
         initialize();
         executePrivate();
         aP2_Errors=this.AV11Errors;
         aP3_CompleteUserDataOK=this.AV9CompleteUserDataOK;
      }

      public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
                              SdtValidRequiredDataParSDT aP1_ValidRequiredDataPar ,
                              out GXBaseCollection<SdtErrorSDT> aP2_Errors )
      {
         execute(aP0_CacheRepository, aP1_ValidRequiredDataPar, out aP2_Errors, out aP3_CompleteUserDataOK);
         return AV9CompleteUserDataOK ;
      }

      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtValidRequiredDataParSDT aP1_ValidRequiredDataPar ,
                                 out GXBaseCollection<SdtErrorSDT> aP2_Errors ,
                                 out bool aP3_CompleteUserDataOK )
      {
         gamuservalidrequireddatarepository objgamuservalidrequireddatarepository;
         objgamuservalidrequireddatarepository = new gamuservalidrequireddatarepository();
         objgamuservalidrequireddatarepository.AV8CacheRepository = aP0_CacheRepository;
         objgamuservalidrequireddatarepository.AV14ValidRequiredDataPar = aP1_ValidRequiredDataPar;
         objgamuservalidrequireddatarepository.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamuservalidrequireddatarepository.AV9CompleteUserDataOK = false ;
         objgamuservalidrequireddatarepository.context.SetSubmitInitialConfig(context);
         objgamuservalidrequireddatarepository.initialize();
         Submit( executePrivateCatch,objgamuservalidrequireddatarepository);
         aP2_Errors=this.AV11Errors;
         aP3_CompleteUserDataOK=this.AV9CompleteUserDataOK;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamuservalidrequireddatarepository)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
             GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMUserValidRequiredDataRepository ====== START ---");
            context.StatusMessage( "GAMTrace-Parm2:"+AV14ValidRequiredDataPar.ToJSonString(false, true));
         }
         // The result starts as true and becomes false once any error is added.
         AV9CompleteUserDataOK = true;
         // A missing email is not reported for Twitter or AppleID logins, even if the repository
         // requires email. Every other login type is checked.
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasemail && AV8CacheRepository.gxTpr_Requiredemail && ( StringUtil.StrCmp(AV14ValidRequiredDataPar.gxTpr_Userauttypetype, "Twitter") != 0 ) && ( StringUtil.StrCmp(AV14ValidRequiredDataPar.gxTpr_Userauttypetype, "AppleID") != 0 ) )
         {
            AV10Error = new SdtErrorSDT(context);
            // Every missing field uses the same code, 60. Only the field label passed into the
            // message template tells the errors apart.
            AV10Error.gxTpr_Code = 60;
            // The label is the first argument of the template and goes through GetMessage, so it
            // can be translated. The other eight arguments are empty strings.
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Email", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         // The checks run in a fixed order, so errors always come back in the order email, first
         // name, last name, birthday, gender, phone, address, city, state, post code, language,
         // time zone and photo.
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasfirstname && AV8CacheRepository.gxTpr_Requiredfirstname )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "First name", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Haslastname && AV8CacheRepository.gxTpr_Requiredlastname )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Last name", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasbirthday && AV8CacheRepository.gxTpr_Requiredbirthday )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Birthday", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasgender && AV8CacheRepository.gxTpr_Requiredgender )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Gender", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasphone && AV8CacheRepository.gxTpr_Requiredphone )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Phone", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasaddress && AV8CacheRepository.gxTpr_Requiredaddress )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Address", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hascity && AV8CacheRepository.gxTpr_Requiredcity )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "City", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasstate && AV8CacheRepository.gxTpr_Requiredstate )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "State", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Haspostcode && AV8CacheRepository.gxTpr_Requiredpostcode )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Post Code", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Haslanguage && AV8CacheRepository.gxTpr_Requiredlanguage )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Language", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hastimezone && AV8CacheRepository.gxTpr_Requiredtimezone )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "TimeZone", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasphoto && AV8CacheRepository.gxTpr_Requiredphoto )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Photo", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         // The result depends only on the error count, so if the repository requires nothing, the
         // result is always true with an empty list.
         if ( AV11Errors.Count > 0 )
         {
            AV9CompleteUserDataOK = false;
         }
         // Tracing is controlled by the repository's own setting, not the general settings.
         if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&CompleteUserDataOK:"+StringUtil.BoolToStr( AV9CompleteUserDataOK));
            context.StatusMessage( "GAMTrace-&Errors:"+AV11Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==++-GAMUserValidRequiredDataRepository ====== END ---");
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
         AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV10Error = new SdtErrorSDT(context);
         context.Gx_err = 0;
      }

   }

   /// <summary>
   /// Loads a repository and opens its database connection. The repository is picked by the given
   /// GUID, or else by the stored default, or else by whatever repository connection is available.
   /// </summary>
   public class gamgetrepositoryandsetconnection : GeneXus.Procedure.GXProcedure
   {
      private string aP1_GUIDRepServer ;
      private SdtCacheRepository aP2_CacheRepository ;
      private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
      private string AV8GUIDRepServer ;
      private string AV10GAMConnectionName ;
      private GXBaseCollection<SdtErrorSDT> AV13Errors ;
      private bool AV18ValidCurrentSession ;
      private SdtCacheConnectionCli AV12CacheConnectionCli ;
      private SdtCacheRepository AV9CacheRepository ;
      private SdtGAMGeneralSettingSDT AV16GAMGeneralSettingSDT ;
      private bool returnInSub ;
      private bool AV11isOK ;

      public gamgetrepositoryandsetconnection( )
      {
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

      /// <summary>
      /// The GUID is passed by reference and comes back as the GUID actually used, which may differ
      /// when the input was blank.
      /// </summary>
      public void execute( bool aP0_ValidCurrentSession ,
                           ref string aP1_GUIDRepServer ,
                           out SdtCacheRepository aP2_CacheRepository ,
                           out GXBaseCollection<SdtErrorSDT> aP3_Errors )
      {
         this.AV18ValidCurrentSession = aP0_ValidCurrentSession;
         this.AV8GUIDRepServer = aP1_GUIDRepServer;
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
             GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // The general settings are read first because the repository is not loaded yet. Until it
         // is, only they can turn on tracing.
         new gamgetgamgeneralsetting(context ).execute( out  AV16GAMGeneralSettingSDT) ;
         if ( AV16GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMGetRepositoryAndSetConnection ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:"+AV8GUIDRepServer);
         }
         // An explicit GUID takes priority over the default repository.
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
            // With no GUID and no default, the repository and its connection name come straight
            // from the repository connection. The GUID is then taken from that repository.
            new gamgetrepositoryconnection(context ).execute( ref  AV9CacheRepository, out  AV12CacheConnectionCli, out  AV13Errors) ;
            AV10GAMConnectionName = AV12CacheConnectionCli.gxTpr_Name;
            AV8GUIDRepServer = AV9CacheRepository.gxTpr_Guid;
         }
         // Trace output appears if either the repository or the general settings enable it.
         if ( AV9CacheRepository.gxTpr_Enabletracing > 0 || AV16GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
         {
            // The START line was already written only when general tracing is on. Otherwise this
            // header is written so the trace still has an opening line.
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

      /// <summary>
      /// Loads the repository by GUID, looks up its connection name, then opens the connection.
      /// Each step runs only if the one before left no errors, so the returned errors come from the
      /// first step that failed.
      /// </summary>
      protected void S111( )
      {
         /* 'LOADREPOSITORYCONNECTION' Routine */
         returnInSub = false;
         // This reads the tracing flag of the repository held before the load on the next line
         // replaces it.
         if ( AV9CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==LoadRepositoryConnection ++++++");
         }
         new gamloadrepositorycache(context ).execute(  AV8GUIDRepServer,  true, out  AV9CacheRepository, out  AV13Errors) ;
         if ( AV13Errors.Count == 0 )
         {
            new gamgetconnectionnamebyrepositoryguid(context ).execute(  AV9CacheRepository, out  AV10GAMConnectionName, out  AV13Errors) ;
            if ( AV13Errors.Count == 0 )
            {
               // AV18ValidCurrentSession is passed through so the connection step can decide how
               // to treat the current session.
               new setconnectioninternal(context ).execute(  AV18ValidCurrentSession,  AV10GAMConnectionName, out  AV11isOK, out  AV13Errors) ;
            }
         }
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
         AV9CacheRepository = new SdtCacheRepository(context);
         AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV16GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
         AV12CacheConnectionCli = new SdtCacheConnectionCli(context);
         // The connection name starts empty so the trace line prints an empty name rather than
         // null when no branch sets it.
         AV10GAMConnectionName = "";
         context.Gx_err = 0;
      }

   }

}
