/*
 * Applies one session operation to gam.[Session] and hands back the resulting session and error
 * list. execute copies the inputs into fields and runs initialize before executePrivate, which
 * maps Mode to a status. A non-empty status routes to S111, failed-login modes run the retry-count
 * update, and FINISH delegates to gamendsessionsbytoken. S111 calls other procedures for the
 * token, refresh token, policy, roles, URL, IP and browser id, then inserts the row with cursor 0.
 * Every path, including the error path, ends in one commit and cleanup.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Session API: creates, counts failures of, or finishes a session in gam.[Session] by
	/// SessionPar.Mode, and commits. Login modes create a new session row with a new 100-character
	/// token, refresh token number 1, the user's security policy and the SSO-REST token of the
	/// session JSON, fill the ref session with it and with the user's roles (gamgetuserroles;
	/// Permissiontoken names that set: the role ids, each followed by ";") and, unless
	/// Notusewebsession, keep it in the web session; LOGIN, LOGINFROMADMIN, LOGINFROMTMP and
	/// OTPVALID give an active session ("A"),
	/// LOGINTEMP and OTPGENERATE a pending one ("T"), MUSTCHANGEPWD "P" and DATACOMPLETE "D". Before
	/// that, a pending session ("T", "P", "D") carried in the ref session and the grant's previous
	/// session (Oldaccesstoken) are ended. LOGINFAILED and OTPFAILED add one to the ref session's
	/// failure count and store it in its row, if it has one. FINISH ends the ref session, with its
	/// parent, through gamendsessionsbytoken; a session without token gives error 6. Other
	/// modes do nothing.
	/// </summary>
	public class gamsessionapi : GXProcedure
	{
		public gamsessionapi( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// The ref session is both input and output. Login modes replace it with a new object,
		/// failure modes change its retry count and FINISH marks it ended. The caller receives
		/// whatever AV10Session holds at the end.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtAPISessionParSDT aP1_SessionPar ,
							 ref SdtSessionSDT aP2_Session ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9SessionPar = aP1_SessionPar;
			this.AV10Session = aP2_Session;
			initialize();
			executePrivate();
			aP2_Session=this.AV10Session;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMSessionAPI ====== START --- Mode:"+AV9SessionPar.gxTpr_Mode);
			}
			// Mode is trimmed before the comparisons, so " LOGIN " selects the same branch as
			// "LOGIN". The start trace logs it untrimmed.
			AV13Mode = StringUtil.Trim( AV9SessionPar.gxTpr_Mode);
			AV14Status = "";
			if ( ( StringUtil.StrCmp(AV13Mode, "LOGIN") == 0 ) || ( StringUtil.StrCmp(AV13Mode, "LOGINFROMADMIN") == 0 ) || ( StringUtil.StrCmp(AV13Mode, "LOGINFROMTMP") == 0 ) || ( StringUtil.StrCmp(AV13Mode, "OTPVALID") == 0 ) )
			{
				AV14Status = "A";
			}
			else if ( ( StringUtil.StrCmp(AV13Mode, "LOGINTEMP") == 0 ) || ( StringUtil.StrCmp(AV13Mode, "OTPGENERATE") == 0 ) )
			{
				AV14Status = "T";
			}
			else if ( StringUtil.StrCmp(AV13Mode, "MUSTCHANGEPWD") == 0 )
			{
				AV14Status = "P";
			}
			else if ( StringUtil.StrCmp(AV13Mode, "DATACOMPLETE") == 0 )
			{
				AV14Status = "D";
			}
			// Status doubles as the dispatch flag. The eight login-type modes leave it non-empty
			// and run S111, and every other mode keeps it empty and is tested against the
			// remaining branches.
			if ( StringUtil.Len( AV14Status) > 0 )
			{
				/* Execute user subroutine: 'LOGIN' */
				S111 ();
			}
			else if ( ( StringUtil.StrCmp(AV13Mode, "LOGINFAILED") == 0 ) || ( StringUtil.StrCmp(AV13Mode, "OTPFAILED") == 0 ) )
			{
				// The count rises on the in-memory session even without a token; the row is simply
				// not touched then. For example, a count of 2 becomes 3 and 3 is written. The
				// short cast wraps 32767 to -32768.
				AV10Session.gxTpr_Loginretrycount = (short)(AV10Session.gxTpr_Loginretrycount+1);
				if ( StringUtil.Len( StringUtil.Trim( AV10Session.gxTpr_Token)) > 0 )
				{
					/* Using cursor P00SA3 */
					pr_default.execute(1, new Object[] {AV10Session.gxTpr_Loginretrycount, AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV10Session.gxTpr_Token)});
					pr_default.close(1);
				}
			}
			else if ( StringUtil.StrCmp(AV13Mode, "FINISH") == 0 )
			{
				if ( StringUtil.Len( StringUtil.Trim( AV10Session.gxTpr_Token)) > 0 )
				{
					new gamendsessionsbytoken(context ).execute( AV8CacheRepository.gxTpr_Id, AV10Session.gxTpr_Token, AV10Session.gxTpr_Parenttoken, AV10Session.gxTpr_User.gxTpr_Guid) ;
					// The status "F" and the Isended flag change only the in-memory session; any
					// row changes are those made by gamendsessionsbytoken.
					AV10Session.gxTpr_Status = "F";
					AV10Session.gxTpr_Isended = true;
				}
				else
				{
					AV12Error = new SdtErrorSDT(context);
					AV12Error.gxTpr_Code = 6;
					// Error 6 gets its description with no format parameters, and the commit below
					// still runs with nothing written.
					AV12Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV12Error.gxTpr_Code);
					AV11Errors.Add(AV12Error, 0);
				}
			}
			// The commit runs on every path, including the error path and modes that do nothing.
			context.CommitDataStores("gamsessionapi",pr_default);
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-&Errors:"+AV11Errors.ToJSonString(false));
				context.StatusMessage( "GAMTrace-==++-GAMSessionAPI ====== END ---");
			}
			cleanup();
		}

		/// <summary>
		/// LOGIN: ends the sessions this login replaces, then creates the new session row and
		/// fills the ref session with it.
		/// </summary>
		protected void S111( )
		{
			// Only a pending session ("T", "P" or "D") with a token is ended here, so an active
			// "A" session passed in is left running. Its parent token is passed empty, unlike
			// FINISH.
			if ( ( StringUtil.Len( StringUtil.Trim( AV10Session.gxTpr_Token)) > 0 ) && ( ( StringUtil.StrCmp(AV10Session.gxTpr_Status, "T") == 0 ) || ( StringUtil.StrCmp(AV10Session.gxTpr_Status, "P") == 0 ) || ( StringUtil.StrCmp(AV10Session.gxTpr_Status, "D") == 0 ) ) )
			{
				new gamendsessionsbytoken(context ).execute( AV8CacheRepository.gxTpr_Id, AV10Session.gxTpr_Token, "", AV10Session.gxTpr_User.gxTpr_Guid) ;
			}
			if ( StringUtil.Len( StringUtil.Trim( AV9SessionPar.gxTpr_Oldaccesstoken)) > 0 )
			{
				// The old access token and its user GUID both come from SessionPar, not from the
				// ref session.
				new gamendsessionsbytoken(context ).execute( AV8CacheRepository.gxTpr_Id, AV9SessionPar.gxTpr_Oldaccesstoken, "", AV9SessionPar.gxTpr_User.gxTpr_Guid) ;
			}
			// Now starts at MinValue and is passed by ref to gamgeneratetoken. Whatever it holds
			// afterwards becomes both the start date and the last access.
			AV15Now = DateTime.MinValue;
			new gamgeneratetoken(context ).execute( AV8CacheRepository, 100, ref  AV15Now, out  AV16Token) ;
			new gamgeneraterefreshtoken(context ).execute( AV8CacheRepository, 1, out  AV17RefreshToken) ;
			// Policy errors go into AV19IgnoredErrors and are neither checked nor returned.
			new gamgetsecuritypolicy(context ).execute( AV8CacheRepository, AV9SessionPar.gxTpr_User.gxTpr_Guid, out  AV18SecurityPolicy, out  AV19IgnoredErrors) ;
			// From here the ref session is a new object, so the caller's previous roles and retry
			// count are not carried over. The row's SesLoginRetries is written as the literal 0.
			AV10Session = new SdtSessionSDT(context);
			AV10Session.gxTpr_Token = AV16Token;
			AV10Session.gxTpr_Status = AV14Status;
			AV10Session.gxTpr_Type = AV9SessionPar.gxTpr_Type;
			AV10Session.gxTpr_Date = AV15Now;
			AV10Session.gxTpr_Lastaccess = AV15Now;
			AV10Session.gxTpr_Isended = false;
			AV10Session.gxTpr_Sessionindb = true;
			AV10Session.gxTpr_User = AV9SessionPar.gxTpr_User;
			AV22UserRoles = new gamgetuserroles(context ).executeUdp( AV8CacheRepository, AV9SessionPar.gxTpr_User) ;
			// Item is 1-based, so the loop runs from 1 to Count inclusive. An empty role list adds
			// no roles and nothing to Permissiontoken.
			AV23GXV1 = 1;
			while ( AV23GXV1 <= AV22UserRoles.Count )
			{
				AV24SessionRole = new SdtSessionRoleSDT(context);
				AV24SessionRole.gxTpr_Id = AV22UserRoles.Item(AV23GXV1).gxTpr_Id;
				AV10Session.gxTpr_Roles.Add(AV24SessionRole, 0);
				// Each id goes through Str at width 12 and is then trimmed, so roles 5 and 12
				// append "5;12;".
				AV10Session.gxTpr_Permissiontoken += StringUtil.Trim( StringUtil.Str( (decimal)(AV24SessionRole.gxTpr_Id), 12, 0))+";";
				AV23GXV1 = AV23GXV1+1;
			}
			// The session is anonymous when the user GUID is blank, equals the repository's
			// anonymous user GUID after both are trimmed, or belongs to an auto-registered user.
			AV10Session.gxTpr_Isanonymous = ( StringUtil.Len( StringUtil.Trim( AV9SessionPar.gxTpr_User.gxTpr_Guid)) == 0 ) || ( StringUtil.StrCmp(StringUtil.Trim( AV9SessionPar.gxTpr_User.gxTpr_Guid), StringUtil.Trim( AV8CacheRepository.gxTpr_Anonymoususerguid)) == 0 ) || AV9SessionPar.gxTpr_User.gxTpr_Isautoregistereduser;
			AV10Session.gxTpr_Securitypolicy = AV18SecurityPolicy;
			AV10Session.gxTpr_Applicationid = AV9SessionPar.gxTpr_Applicationid;
			AV10Session.gxTpr_Authenticationtype = AV9SessionPar.gxTpr_Authenticationtype;
			AV10Session.gxTpr_Authenticationtypename = AV9SessionPar.gxTpr_Authenticationtypename;
			AV10Session.gxTpr_Scope = AV9SessionPar.gxTpr_Scope;
			AV10Session.gxTpr_Parenttoken = StringUtil.Trim( AV9SessionPar.gxTpr_Parenttoken);
			AV10Session.gxTpr_Refreshtoken = AV17RefreshToken;
			// Sessionjson must be set, because its members are read directly for the SSO-REST
			// token and initial properties.
			AV10Session.gxTpr_Ssoresttoken = AV9SessionPar.gxTpr_Sessionjson.gxTpr_Tokenssorest;
			AV10Session.gxTpr_Externaltoken = AV9SessionPar.gxTpr_Externaltoken;
			AV10Session.gxTpr_Externalexpires = AV9SessionPar.gxTpr_Externalexpires;
			AV10Session.gxTpr_Externalrefreshtoken = AV9SessionPar.gxTpr_Externalrefreshtoken;
			AV10Session.gxTpr_Initialproperties = AV9SessionPar.gxTpr_Sessionjson.gxTpr_Initialproperties;
			AV10Session.gxTpr_Initialdeviceid = AV9SessionPar.gxTpr_Deviceid;
			AV10Session.gxTpr_Initialipaddress = new gamreturncurrentipaddress(context).executeUdp( );
			// gamreturncurrenturl returns an empty string outside an HTTP request, so the URL
			// fields are empty then.
			new gamreturncurrenturl(context ).execute( out  AV20URL) ;
			AV10Session.gxTpr_Initialurl = AV20URL;
			// The initial and last URL start out equal. The insert binds @SesInitialUrl to both
			// SesInitialUrl and SesLastUrl.
			AV10Session.gxTpr_Lasturl = AV20URL;
			new gamreturncurrentbrowserid(context ).execute( out  AV21BrowserId) ;
			AV10Session.gxTpr_Browserid = AV21BrowserId;
			/* Using cursor P00SA2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, AV10Session.gxTpr_Token, AV10Session.gxTpr_Status, AV10Session.gxTpr_Type, AV10Session.gxTpr_User.gxTpr_Guid, AV10Session.gxTpr_Applicationid, AV10Session.gxTpr_Securitypolicy.gxTpr_Id, AV10Session.gxTpr_Parenttoken, AV10Session.gxTpr_Refreshtoken, AV10Session.gxTpr_Ssoresttoken, AV10Session.gxTpr_Externaltoken, AV10Session.gxTpr_Externalexpires, AV10Session.gxTpr_Externalrefreshtoken, AV10Session.gxTpr_Scope, AV10Session.gxTpr_Isanonymous, AV10Session.gxTpr_Date, AV10Session.gxTpr_Lastaccess, AV10Session.gxTpr_Initialurl, AV10Session.gxTpr_Initialipaddress, AV10Session.gxTpr_Initialdeviceid, AV10Session.gxTpr_Browserid, AV10Session.gxTpr_Authenticationtype, AV10Session.gxTpr_Authenticationtypename, AV9SessionPar.gxTpr_Shareddata});
			// The insert is closed and the Session table is marked changed in the smart cache
			// before the web session is written.
			pr_default.close(0);
			pr_default.SmartCacheProvider.SetUpdated("Session") ;
			if ( ! AV9SessionPar.gxTpr_Notusewebsession )
			{
				// The errors of this call overwrite AV19IgnoredErrors and are not examined.
				new gamsavewebsessionsession(context ).execute( AV8CacheRepository, true, AV10Session, out  AV19IgnoredErrors) ;
			}
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV13Mode = "";
			AV14Status = "";
			AV16Token = "";
			AV17RefreshToken = "";
			AV20URL = "";
			// pr_default holds both cursors of gamsessionapi__default, and neither has result
			// buffers.
			pr_default = new DataStoreProvider(context, new gamsessionapi__default(),
				new Object[][] {
					new Object[] {
					}
					, new Object[] {
					}
				}
			);
			pr_gam = new DataStoreProvider(context, new gamsessionapi__gam(),
				new Object[][] {
				}
			);
			context.Gx_err = 0;
		}

		/// <summary>
		/// A short, matching the Int16 parameter SesBrowserId.
		/// </summary>
		private short AV21BrowserId ;
		private int AV23GXV1 ;
		private string AV13Mode ;
		private string AV14Status ;
		private string AV16Token ;
		private string AV17RefreshToken ;
		private string AV20URL ;
		private DateTime AV15Now ;
		private IDataStoreProvider pr_default ;
		private IDataStoreProvider pr_gam ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtAPISessionParSDT AV9SessionPar ;
		private SdtSessionSDT AV10Session ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
		private SdtErrorSDT AV12Error ;
		private SdtSecurityPolicySDT AV18SecurityPolicy ;
		private GXBaseCollection<SdtErrorSDT> AV19IgnoredErrors ;
		private GXBaseCollection<SdtRoleSDT> AV22UserRoles ;
		private SdtSessionRoleSDT AV24SessionRole ;
	}

	public class gamsessionapi__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new UpdateCursor(def[0])
			,new UpdateCursor(def[1])
		  };
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00SA2;
				prmP00SA2 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@SesToken",GXType.NChar,120,0) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@SesType",GXType.Int16,4,0) ,
				new ParDef("@UserGUID",GXType.NChar,40,0) ,
				new ParDef("@AppId",GXType.Int64,12,0) ,
				new ParDef("@SecPolId",GXType.Int32,9,0) ,
				new ParDef("@SesParentToken",GXType.NChar,120,0) ,
				new ParDef("@SesRefreshToken",GXType.NChar,40,0) ,
				new ParDef("@SesSsoRestToken",GXType.NVarChar,1024,0) ,
				new ParDef("@SesExtToken",GXType.NChar,120,0) ,
				new ParDef("@SesExtExpires",GXType.NVarChar,254,0) ,
				new ParDef("@SesExtRefreshToken",GXType.NVarChar,1024,0) ,
				new ParDef("@SesScope",GXType.NVarChar,2000,0) ,
				new ParDef("@SesIsAnonymous",GXType.Boolean,4,0) ,
				new ParDef("@SesStartDate",GXType.DateTime,10,5) ,
				new ParDef("@SesLastAccess",GXType.DateTime,10,5) ,
				new ParDef("@SesInitialUrl",GXType.NVarChar,2048,0) ,
				new ParDef("@SesInitialIP",GXType.NVarChar,45,0) ,
				new ParDef("@SesInitialDeviceId",GXType.NVarChar,128,0) ,
				new ParDef("@SesBrowserId",GXType.Int16,4,0) ,
				new ParDef("@SesAutType",GXType.NVarChar,20,0) ,
				new ParDef("@SesAutTypeName",GXType.NVarChar,60,0) ,
				new ParDef("@SesAppData",GXType.NVarChar,4000,0)
				};
				Object[] prmP00SA3;
				prmP00SA3 = new Object[] {
				new ParDef("@SesLoginRetries",GXType.Int32,9,0) ,
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV10Session__Token",GXType.NChar,120,0)
				};
				// The insert names 26 columns but binds 24 parameters: @SesInitialUrl fills both
				// URL columns and SesLoginRetries is the literal 0. The order of prmP00SA2 must
				// match the argument array built in S111. SesToken's NChar width of 120 holds the
				// 100-character token. The retry update binds the count first, then repository id
				// and token for its WHERE clause.
				def = new CursorDef[] {
					new CursorDef("P00SA2", "INSERT INTO gam.[Session]([RepId], [SesToken], [SesSts], [SesType], [UserGUID], [AppId], [SecPolId], [SesParentToken], [SesRefreshToken], [SesSsoRestToken], [SesExtToken], [SesExtExpires], [SesExtRefreshToken], [SesScope], [SesIsAnonymous], [SesStartDate], [SesLastAccess], [SesInitialUrl], [SesLastUrl], [SesInitialIP], [SesInitialDeviceId], [SesBrowserId], [SesAutType], [SesAutTypeName], [SesLoginRetries], [SesAppData]) VALUES(@RepId, @SesToken, @SesSts, @SesType, @UserGUID, @AppId, @SecPolId, @SesParentToken, @SesRefreshToken, @SesSsoRestToken, @SesExtToken, @SesExtExpires, @SesExtRefreshToken, @SesScope, @SesIsAnonymous, @SesStartDate, @SesLastAccess, @SesInitialUrl, @SesInitialUrl, @SesInitialIP, @SesInitialDeviceId, @SesBrowserId, @SesAutType, @SesAutTypeName, 0, @SesAppData)", GxErrorMask.GX_NOMASK, prmP00SA2)
					,new CursorDef("P00SA3", "UPDATE gam.[Session] SET [SesLoginRetries]=@SesLoginRetries  WHERE [RepId] = @AV8CacheRepository__Id and [SesToken] = @AV10Session__Token", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00SA3)
				};
			}
		}

		/// <summary>
		/// Neither cursor returns rows, so there is nothing to read.
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
		}

		public override string getDataStoreName( )
		{
			// Both cursors run on the data store named GAM.
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}
	}

}
