/*
 * Decides whether a user's profile meets the repository's required-field settings. The caller
 * passes the repository settings and a parameter object holding Has* flags plus the authentication
 * type name. executePrivate compares each flag with the matching Required* setting and appends one
 * error for each gap. The flag and the error list come back through out parameters, or the flag
 * comes back as the return value of executeUdp. executeSubmit runs the same check on a new
 * instance through Submit, and optional repository tracing writes start and end markers to the
 * status messages.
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
   /// <summary>
   /// Checks the user's data flags against the fields the repository marks as required. It returns
   /// one error per missing field and reports whether none are missing.
   /// </summary>
   public class gamuservalidrequireddatarepository : GeneXus.Procedure.GXProcedure
   {
      /// <summary>
      /// Backing field for the out argument that executeUdp forwards to execute. It receives the
      /// same value that AV9CompleteUserDataOK holds.
      /// </summary>
      private bool aP3_CompleteUserDataOK ;
      private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
      /// <summary>
      /// Input flags saying which profile fields the user already has, plus the authentication type
      /// name used for the email exemption.
      /// </summary>
      private SdtValidRequiredDataParSDT AV14ValidRequiredDataPar ;
      private bool AV9CompleteUserDataOK ;
      /// <summary>
      /// Output error list. initialize recreates it before every run, so errors from an earlier
      /// call on the same instance never carry over.
      /// </summary>
      private GXBaseCollection<SdtErrorSDT> AV11Errors ;
      /// <summary>
      /// Scratch error object. A new instance replaces it before every Add.
      /// </summary>
      private SdtErrorSDT AV10Error ;
      private SdtCacheRepository AV8CacheRepository ;

      /// <summary>
      /// Used when the procedure runs as a main program and by executeSubmit. It builds its own
      /// context, loads the data stores and sets IsMain, so cleanup also closes that context's
      /// connections.
      /// </summary>
      public gamuservalidrequireddatarepository( )
      {
         context = new GxContext();
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Used for calls from another procedure. It shares the caller's context, and because IsMain
      /// is false, cleanup leaves that context's connections open.
      /// </summary>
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
         // The outputs are preset here. initialize then recreates the list, and executePrivate
         // sets the flag to true before any check runs.
         this.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         this.AV9CompleteUserDataOK = false ;
         initialize();
         executePrivate();
         aP2_Errors=this.AV11Errors;
         aP3_CompleteUserDataOK=this.AV9CompleteUserDataOK;
      }

      /// <summary>
      /// Returns the flag directly, while the error list still comes back through the out
      /// parameter.
      /// </summary>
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
         // A separate instance with its own context does the work. Its context receives this
         // context through SetSubmitInitialConfig before initialize runs.
         objgamuservalidrequireddatarepository = new gamuservalidrequireddatarepository();
         objgamuservalidrequireddatarepository.AV8CacheRepository = aP0_CacheRepository;
         objgamuservalidrequireddatarepository.AV14ValidRequiredDataPar = aP1_ValidRequiredDataPar;
         objgamuservalidrequireddatarepository.AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamuservalidrequireddatarepository.AV9CompleteUserDataOK = false ;
         objgamuservalidrequireddatarepository.context.SetSubmitInitialConfig(context);
         objgamuservalidrequireddatarepository.initialize();
         // Submit hands the new instance to executePrivateCatch as its state object.
         Submit( executePrivateCatch,objgamuservalidrequireddatarepository);
         aP2_Errors=this.AV11Errors;
         aP3_CompleteUserDataOK=this.AV9CompleteUserDataOK;
      }

      /// <summary>
      /// Wrapper used by Submit. It casts the state object back to this type, runs its check, and
      /// logs any exception to the event log before rethrowing it.
      /// </summary>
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
         // Tracing is on for any value above zero. The start marker and the whole parameter object
         // as JSON go to the status messages.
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
            // Example: a login of any type other than the two exempt ones, with no email, against
            // a repository that requires email, adds one error. Its message is the code 60
            // template with the translated label Email filled in.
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
            // Unlike email, this check has no login-type exemption: first name is required
            // whenever the repository says so, even for the two exempt login types.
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
         // Each check needs both conditions. A missing field that the repository does not require
         // adds nothing, and a field the user has adds nothing even when it is required.
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasbirthday && AV8CacheRepository.gxTpr_Requiredbirthday )
         {
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Birthday", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasgender && AV8CacheRepository.gxTpr_Requiredgender )
         {
            // Example: the repository requires gender and phone, and the user has gender but not
            // phone. Only the phone check fires, giving one error, and the flag ends false.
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
            // Example: the repository requires address and city, and the user has neither. That
            // gives two code 60 errors, address before city, since each check appends to the end
            // of the list.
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
            // The label passed here is Post Code, while the repository setting it is checked
            // against is Requiredpostcode.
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
            // This label is the single word TimeZone, unlike the two-word labels used for first
            // name, last name and post code.
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "TimeZone", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         if ( ! AV14ValidRequiredDataPar.gxTpr_Hasphoto && AV8CacheRepository.gxTpr_Requiredphoto )
         {
            // Photo is the last check, so when a missing photo is reported it is always the last
            // entry in the list.
            AV10Error = new SdtErrorSDT(context);
            AV10Error.gxTpr_Code = 60;
            AV10Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV10Error.gxTpr_Code), context.GetMessage( "Photo", ""), "", "", "", "", "", "", "", "");
            AV11Errors.Add(AV10Error, 0);
         }
         // The result depends only on the error count, so if the repository requires nothing, the
         // result is always true with an empty list.
         if ( AV11Errors.Count > 0 )
         {
            // A single error is enough to turn the flag false. With three missing fields the flag
            // is still just false, and only the list shows how many fields are missing.
            AV9CompleteUserDataOK = false;
         }
         // Tracing is controlled by the repository's own setting, not the general settings.
         if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
         {
            // The end trace writes the final flag, the error list as JSON and the end marker, all
            // before cleanup runs.
            context.StatusMessage( "GAMTrace-&CompleteUserDataOK:"+StringUtil.BoolToStr( AV9CompleteUserDataOK));
            context.StatusMessage( "GAMTrace-&Errors:"+AV11Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==++-GAMUserValidRequiredDataRepository ====== END ---");
         }
         // Ends the run. When the instance built its own context, cleanup also closes that
         // context's connections.
         cleanup();
      }

      public override void cleanup( )
      {
         // Has no body, since this procedure opens no cursors. It still runs first on every
         // cleanup.
         CloseOpenCursors();
         if ( IsMain )
         {
            // Only an instance that created its own context closes its connections. One that
            // shares a caller's context leaves them open for that caller.
            context.CloseConnections();
         }
         ExitApp();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Runs before every executePrivate, both in execute and in executeSubmit. The error list and
      /// the scratch error start fresh each time, and Gx_err is cleared.
      /// </summary>
      public override void initialize( )
      {
         AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV10Error = new SdtErrorSDT(context);
         context.Gx_err = 0;
      }

   }
}
