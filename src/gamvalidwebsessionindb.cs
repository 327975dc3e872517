/*
 * Checks whether the session behind the current request has an accepted status in the gam Session
 * table for the repository, and can replace an invalid session with an anonymous one.
 * executePrivate takes the token from gamaccessfromdevice's OAuth token on device access,
 * otherwise from the passed session. If that token is blank, it takes the token of the session
 * read by gamreadwebsessionsession, then reads the token's status with cursor P00OY2. When the
 * status is not accepted and the caller asked for it, S111 and S121 build a fresh session in
 * AV24Session, which gamsavewebsessionsession then saves. The possibly replaced session and the
 * errors are returned through aP4_Session and aP5_Errors.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.WebControls;
using System.Xml.Serialization;
namespace GeneXus.Security.API
{
   /// <summary>
   /// Inputs, working values and the outgoing session are instance fields. S111 and S121 take no
   /// parameters and communicate with executePrivate only through these fields.
   /// </summary>
   public class gamvalidwebsessionindb : GXProcedure
   {
      /// <summary>
      /// Standalone construction with its own context. IsMain true makes cleanup close its
      /// connections.
      /// </summary>
      public gamvalidwebsessionindb( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
         IsMain = true;
         context.SetDefaultTheme("Modern", false);
      }

      /// <summary>
      /// Nested construction on the caller's context. IsMain false leaves that context's
      /// connections open in cleanup.
      /// </summary>
      public gamvalidwebsessionindb( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Gam");
      }

      /// <summary>
      /// Starts with an empty error collection and returns a session that may be a different object
      /// from the one passed. On the non-device path, and in the start trace, the passed session's
      /// token is read, so the session must not be null there.
      /// </summary>
      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           SdtCacheRepository_Authentication aP1_AuthenticationType ,
                           SdtApplicationSDT aP2_Application ,
                           bool aP3_GenerateNewSessionWhenError ,
                           ref SdtSessionSDT aP4_Session ,
                           out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         this.AV12CacheRepository = aP0_CacheRepository;
         this.AV10AuthenticationType = aP1_AuthenticationType;
         this.AV9Application = aP2_Application;
         this.AV17GenerateNewSessionWhenError = aP3_GenerateNewSessionWhenError;
         this.AV24Session = aP4_Session;
         this.AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         initialize();
         executePrivate();
         aP4_Session=this.AV24Session;
         aP5_Errors=this.AV16Errors;
      }

      /// <summary>
      /// Function-style wrapper that returns the error collection; the session still comes back
      /// through ref.
      /// </summary>
      public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                       SdtCacheRepository_Authentication aP1_AuthenticationType ,
                                                       SdtApplicationSDT aP2_Application ,
                                                       bool aP3_GenerateNewSessionWhenError ,
                                                       ref SdtSessionSDT aP4_Session )
      {
         execute(aP0_CacheRepository, aP1_AuthenticationType, aP2_Application, aP3_GenerateNewSessionWhenError, ref aP4_Session, out aP5_Errors);
         return AV16Errors ;
      }

      /// <summary>
      /// Prepares a separate instance whose own context is configured from this one, and hands it
      /// to Submit with executePrivateCatch as the callback.
      /// </summary>
      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 SdtCacheRepository_Authentication aP1_AuthenticationType ,
                                 SdtApplicationSDT aP2_Application ,
                                 bool aP3_GenerateNewSessionWhenError ,
                                 ref SdtSessionSDT aP4_Session ,
                                 out GXBaseCollection<SdtErrorSDT> aP5_Errors )
      {
         gamvalidwebsessionindb objgamvalidwebsessionindb;
         objgamvalidwebsessionindb = new gamvalidwebsessionindb();
         objgamvalidwebsessionindb.AV12CacheRepository = aP0_CacheRepository;
         objgamvalidwebsessionindb.AV10AuthenticationType = aP1_AuthenticationType;
         objgamvalidwebsessionindb.AV9Application = aP2_Application;
         objgamvalidwebsessionindb.AV17GenerateNewSessionWhenError = aP3_GenerateNewSessionWhenError;
         objgamvalidwebsessionindb.AV24Session = aP4_Session;
         objgamvalidwebsessionindb.AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
         objgamvalidwebsessionindb.context.SetSubmitInitialConfig(context);
         objgamvalidwebsessionindb.initialize();
         Submit( executePrivateCatch,objgamvalidwebsessionindb);
         aP4_Session=this.AV24Session;
         aP5_Errors=this.AV16Errors;
      }

      /// <summary>
      /// Callback for Submit: runs the check, records any exception in the event log, and rethrows
      /// it unchanged.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamvalidwebsessionindb)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==+++GAMValidWebSessionInDB ====== START ---");
            context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV12CacheRepository.gxTpr_Id), 9, 0)));
            context.StatusMessage( "GAMTrace-Parm2:"+StringUtil.BoolToStr( AV17GenerateNewSessionWhenError));
            context.StatusMessage( "GAMTrace-Parm3:"+AV24Session.gxTpr_Token);
         }
         // AV21Now is taken once. It is reused for the new session's date and last access, and as
         // the starting time given to gamgeneratetoken.
         AV21Now = DateTimeUtil.Now( context);
         AV20isSessionOK = false;
         GXt_boolean1 = AV19isFromDevice;
         // gamaccessfromdevice reports whether the request comes from a device and, if so,
         // supplies its OAuth token. This decides both the session type and the token to check.
         new gamaccessfromdevice(context ).execute( out  AV22OauthToken, out  AV8AppClientID, out  GXt_boolean1) ;
         AV19isFromDevice = GXt_boolean1;
         if ( AV19isFromDevice )
         {
            // Device path: session type 3, the token comes from OAuth, and the device id comes
            // from AV13ClientInformation.
            AV26SessionType = 3;
            AV27Token = AV22OauthToken;
            AV15DeviceId = StringUtil.Trim( AV13ClientInformation.gxTpr_Id);
         }
         else
         {
            // Other requests: session type 1, with the token of the session passed in and no
            // device id.
            AV26SessionType = 1;
            AV27Token = AV24Session.gxTpr_Token;
            AV15DeviceId = "";
         }
         // With no token yet, the session stored in the web session is read instead and replaces
         // AV24Session. If that token is also blank, no lookup happens and isSessionOK stays
         // false.
         if ( String.IsNullOrEmpty(StringUtil.RTrim( AV27Token)) )
         {
            new gamreadwebsessionsession(context ).execute( out  AV24Session) ;
            AV27Token = AV24Session.gxTpr_Token;
         }
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&Token:"+AV27Token);
         }
         if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV27Token)) )
         {
            /* Using cursor P00OY2 */
            pr_default.execute(0, new Object[] {AV12CacheRepository.gxTpr_Id, AV27Token});
            // Reads at most the first row for this repository and token. If none matches,
            // AV25SessionStatus keeps the empty value set in initialize.
            while ( (pr_default.getStatus(0) != 101) )
            {
               A276SesToken = P00OY2_A276SesToken[0];
               A1RepId = P00OY2_A1RepId[0];
               A82SesSts = P00OY2_A82SesSts[0];
               AV25SessionStatus = A82SesSts;
               /* Exiting from a For First loop. */
               if (true) break;
            }
            pr_default.close(0);
            // Statuses A, T, P and D count as a valid session. Any other value, including the
            // empty one left when no row matched, goes to the else branch.
            if ( ( StringUtil.StrCmp(AV25SessionStatus, "A") == 0 ) || ( StringUtil.StrCmp(AV25SessionStatus, "T") == 0 ) || ( StringUtil.StrCmp(AV25SessionStatus, "P") == 0 ) || ( StringUtil.StrCmp(AV25SessionStatus, "D") == 0 ) )
            {
               AV20isSessionOK = true;
            }
            else
            {
               // A replacement is built only when the caller asked for one; otherwise this step
               // leaves the session as it is, with isSessionOK false.
               if ( AV17GenerateNewSessionWhenError && ! AV20isSessionOK )
               {
                  // Collects the request's IP address, browser id and current URL for the new
                  // session; the operating-system id is fixed at 0.
                  GXt_char2 = AV18IPAddress;
                  new gamreturncurrentipaddress(context ).execute( out  GXt_char2) ;
                  AV18IPAddress = GXt_char2;
                  GXt_int3 = AV11BrowserId;
                  new gamreturncurrentbrowserid(context ).execute( out  GXt_int3) ;
                  AV11BrowserId = GXt_int3;
                  AV23OpeSystemId = 0;
                  new gamreturncurrenturl(context ).execute( out  AV14CurrentURL) ;
                  // S111 replaces AV24Session. If it leaves returnInSub set, this run ends through
                  // cleanup before saving.
                  S111 ();
                  if ( returnInSub )
                  {
                     cleanup();
                     if (true) return;
                  }
                  // Saves the new session, passing true, and replaces AV16Errors with the errors
                  // this call reports.
                  new gamsavewebsessionsession(context ).execute(  AV12CacheRepository,  true,  AV24Session, out  AV16Errors) ;
               }
            }
         }
         // The end trace reports the validity flag and the errors as JSON.
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-&isSessionOK:"+StringUtil.BoolToStr( AV20isSessionOK));
            context.StatusMessage( "GAMTrace-&Errors:"+AV16Errors.ToJSonString(false));
            context.StatusMessage( "GAMTrace-==++-GAMValidWebSessionInDB ====== END !!!");
         }
         cleanup();
      }

      /// <summary>
      /// Builds the replacement session. For a device session, it is left as a blank SdtSessionSDT.
      /// Otherwise S121 fills in an anonymous session with an empty token, and only when the
      /// repository's Giveanonymoussession flag is set does gamgeneratetoken supply a token.
      /// </summary>
      protected void S111( )
      {
         returnInSub = false;
         if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
         {
            context.StatusMessage( "GAMTrace-==GiveAnonymousSession ++++++");
         }
         // Device sessions return here with an empty session and never reach S121.
         if ( AV26SessionType == 3 )
         {
            AV24Session = new SdtSessionSDT(context);
            return;
         }
         S121 ();
         if ( returnInSub )
         {
            return;
         }
         if ( AV12CacheRepository.gxTpr_Giveanonymoussession )
         {
            GXt_char2 = AV27Token;
            GXt_dtime4 = AV21Now;
            // Passes 100 as the second argument and the time by ref. The generated token and the
            // time written back become the session's token and date.
            new gamgeneratetoken(context ).execute(  AV12CacheRepository,  100, ref  GXt_dtime4, out  GXt_char2) ;
            AV21Now = GXt_dtime4;
            AV27Token = GXt_char2;
            AV24Session.gxTpr_Isended = false;
            AV24Session.gxTpr_Token = AV27Token;
            AV24Session.gxTpr_Date = AV21Now;
         }
      }

      /// <summary>
      /// Builds an anonymous session from the values gathered in executePrivate: status A, not
      /// ended, not stored in the database, and marked anonymous. Date and last access are both
      /// AV21Now, and the application id comes from AV9Application.
      /// </summary>
      protected void S121( )
      {
         returnInSub = false;
         // S111 calls this only after the type 3 case has returned, so from there the anonymous
         // user is always built from the repository's anonymous user GUID and namespace.
         if ( AV26SessionType != 3 )
         {
            AV28User = new SdtUserSDT(context);
            AV28User.gxTpr_Guid = StringUtil.Trim( AV12CacheRepository.gxTpr_Anonymoususerguid);
            AV28User.gxTpr_Namespace = StringUtil.Trim( AV12CacheRepository.gxTpr_Namespace);
         }
         AV24Session = new SdtSessionSDT(context);
         AV24Session.gxTpr_Status = "A";
         AV24Session.gxTpr_Isended = false;
         // The token starts empty; S111 fills it only when anonymous sessions are given.
         AV24Session.gxTpr_Token = "";
         AV24Session.gxTpr_Date = AV21Now;
         AV24Session.gxTpr_Type = AV26SessionType;
         AV24Session.gxTpr_Initialurl = AV14CurrentURL;
         AV24Session.gxTpr_Initialipaddress = AV18IPAddress;
         AV24Session.gxTpr_Initialdeviceid = AV15DeviceId;
         AV24Session.gxTpr_Browserid = AV11BrowserId;
         AV24Session.gxTpr_Lasturl = AV14CurrentURL;
         AV24Session.gxTpr_Operatingsystemid = AV23OpeSystemId;
         AV24Session.gxTpr_User = AV28User;
         // The authentication type name comes from the AuthenticationType input, and this is the
         // only place that input is read.
         AV24Session.gxTpr_Authenticationtypename = AV10AuthenticationType.gxTpr_Name;
         AV24Session.gxTpr_Sessionindb = false;
         AV24Session.gxTpr_Isanonymous = true;
         AV24Session.gxTpr_Lastaccess = AV21Now;
         AV24Session.gxTpr_Lasturl = AV14CurrentURL;
         AV24Session.gxTpr_Applicationid = AV9Application.gxTpr_Id;
      }

      /// <summary>
      /// Closes connections only when IsMain, then calls ExitApp on every run.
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
      /// Must run before executePrivate. It resets AV25SessionStatus to empty, so a missing row is
      /// rejected by the status test. It also binds cursor 0 to three one-element buffers in the
      /// order getResults fills them.
      /// </summary>
      public override void initialize( )
      {
         AV16Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
         AV21Now = DateTime.MinValue;
         AV22OauthToken = "";
         AV8AppClientID = "";
         AV27Token = "";
         AV15DeviceId = "";
         AV13ClientInformation = new GeneXus.Core.genexus.client.SdtClientInformation(context);
         scmdbuf = "";
         P00OY2_A276SesToken = new string[] {""} ;
         P00OY2_A1RepId = new int[1] ;
         P00OY2_A82SesSts = new string[] {""} ;
         A276SesToken = "";
         A82SesSts = "";
         AV25SessionStatus = "";
         AV18IPAddress = "";
         AV14CurrentURL = "";
         GXt_char2 = "";
         GXt_dtime4 = DateTime.MinValue;
         AV28User = new SdtUserSDT(context);
         pr_default = new DataStoreProvider(context, new gamvalidwebsessionindb__default(),
            new Object[][] {
                new Object[] {
               P00OY2_A276SesToken, P00OY2_A1RepId, P00OY2_A82SesSts
               }
            }
         );
         /* GeneXus formulas. */
         context.Gx_err = 0;
      }

      /// <summary>
      /// 3 when gamaccessfromdevice reports device access, otherwise 1. It chooses both the token
      /// source and how S111 builds the replacement.
      /// </summary>
      private short AV26SessionType ;
      private short AV11BrowserId ;
      private short GXt_int3 ;
      private short AV23OpeSystemId ;
      private int A1RepId ;
      private string AV22OauthToken ;
      private string AV8AppClientID ;
      private string AV27Token ;
      private string AV15DeviceId ;
      private string scmdbuf ;
      private string A276SesToken ;
      private string A82SesSts ;
      private string AV25SessionStatus ;
      private string AV18IPAddress ;
      private string GXt_char2 ;
      private DateTime AV21Now ;
      private DateTime GXt_dtime4 ;
      private bool AV17GenerateNewSessionWhenError ;
      private bool AV20isSessionOK ;
      private bool AV19isFromDevice ;
      private bool GXt_boolean1 ;
      /// <summary>
      /// Set false at the start of S111 and S121, and tested after each call.
      /// </summary>
      private bool returnInSub ;
      private string AV14CurrentURL ;
      private IGxDataStore dsGAM ;
      private IGxDataStore dsDefault ;
      private SdtSessionSDT aP4_Session ;
      private IDataStoreProvider pr_default ;
      private string[] P00OY2_A276SesToken ;
      private int[] P00OY2_A1RepId ;
      private string[] P00OY2_A82SesSts ;
      private GXBaseCollection<SdtErrorSDT> aP5_Errors ;
      private GXBaseCollection<SdtErrorSDT> AV16Errors ;
      private SdtApplicationSDT AV9Application ;
      private SdtCacheRepository AV12CacheRepository ;
      private SdtCacheRepository_Authentication AV10AuthenticationType ;
      private GeneXus.Core.genexus.client.SdtClientInformation AV13ClientInformation ;
      private SdtSessionSDT AV24Session ;
      private SdtUserSDT AV28User ;
   }

   /// <summary>
   /// Cursor definitions for this procedure, run against the data store named by getDataStoreName.
   /// </summary>
   public class gamvalidwebsessionindb__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Static, so the definitions are built on first use and shared by every instance.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
          Object[] prmP00OY2;
          // Parameters bind in order: the repository id as a 9-digit integer, then the token as a
          // 120-character NChar.
          prmP00OY2 = new Object[] {
          new ParDef("@AV12CacheRepository__Id",GXType.Int32,9,0) ,
          new ParDef("@AV27Token",GXType.NChar,120,0)
          };
          // Selects the session row for one repository and token. The NOLOCK table hint reads
          // without taking shared locks.
          def= new CursorDef[] {
              new CursorDef("P00OY2", "SELECT [SesToken], [RepId], [SesSts] FROM gam.[Session] WITH (NOLOCK) WHERE [RepId] = @AV12CacheRepository__Id and [SesToken] = @AV27Token ORDER BY [RepId], [SesToken] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK | GxErrorMask.GX_MASKNOTFOUND, false, this,prmP00OY2,1, GxCacheFrequency.OFF ,false,true )
             };
       }
    }

    /// <summary>
    /// Copies the current row into the buffers: the token of up to 120 characters into buf[0], the
    /// repository id into buf[1] and the one-character status into buf[2]. This matches the array
    /// order set in initialize.
    /// </summary>
    public void getResults( int cursor ,
                                 IFieldGetter rslt ,
                                 Object[] buf )
    {
          switch ( cursor )
          {
                case 0 :
                   ((string[]) buf[0])[0] = rslt.getString(1, 120);
                   ((int[]) buf[1])[0] = rslt.getInt(2);
                   ((string[]) buf[2])[0] = rslt.getString(3, 1);
                   return;
          }
    }

    /// <summary>
    /// Cursors run on the GAM data store.
    /// </summary>
    public override string getDataStoreName( )
    {
       return "GAM";
    }

    /// <summary>
    /// Parameter binding is delegated to the base class.
    /// </summary>
    void IDataStoreHelper.setParameters( int cursor ,
                                             IFieldSetter stmt ,
                                             Object[] parms )
    {
       base.setParameters(cursor, stmt, parms);
    }
}
}
