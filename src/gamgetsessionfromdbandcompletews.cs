/*
 * Finds one stored session in the GAM database, checks it against the caller's validation flags,
 * and copies the session, its security policy and its user into the objects the caller passed.
 * executePrivate uses cursor 0 or cursor 1 to find the row and returns early with one error when a
 * check fails. Otherwise it can update the last access time (cursor 2), reload the roles (cursor
 * 3) and save the web session, and it commits only on this success path. Cursors 0 and 1 share one
 * set of result arrays, so the code after the lookup reads the P00GS2_ fields whichever cursor
 * ran.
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
	/// Reads a stored session from gam.[Session] and completes the ref session and user with it.
	/// Mode 1 finds it by Token (any repository), mode 2 by Parenttoken in the current repository
	/// (Usecurrentrepository) or in Usethisrepositoryid, the latest first; both only for Userguid
	/// when one is given. The Valid flags then apply: Sessionstatus needs status "A",
	/// Sessionexpired rejects a session idle longer than its policy's OAuth token time (minutes,
	/// when above 0), Uservalid needs an active user (error 12); a missing or rejected session
	/// gives error 6 and leaves the session as it was. Updatesession stores now as last access and
	/// commits, Loaduserroles loads the user's roles in the session's repository and the
	/// Permissiontoken that names them (as gamsessionapi does), Savewebsession keeps the session in
	/// the web session. Ignorevalidusernamespace is ignored: no namespace
	/// check is made.
	/// </summary>
	public class gamgetsessionfromdbandcompletews : GXProcedure
	{
		public gamgetsessionfromdbandcompletews( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// On either error path, User and Session come back exactly as they were passed, because
		/// nothing is assigned to them before the early return. On success, User is a new object
		/// and Session is the same object, now filled in. Output and Errors are always the new
		/// objects that initialize creates.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtGAMGetSessionFromDBForeach_SDT aP1_Foreach ,
							 SdtGAMGetSessionFromDBValid_SDT aP2_Valid ,
							 ref SdtUserSDT aP3_User ,
							 ref SdtSessionSDT aP4_Session ,
							 out SdtGAMGetSessionFromDBOutput_SDT aP5_Output ,
							 out GXBaseCollection<SdtErrorSDT> aP6_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9Foreach = aP1_Foreach;
			this.AV10Valid = aP2_Valid;
			this.AV11User = aP3_User;
			this.AV12Session = aP4_Session;
			initialize();
			executePrivate();
			aP3_User=this.AV11User;
			aP4_Session=this.AV12Session;
			aP5_Output=this.AV13Output;
			aP6_Errors=this.AV14Errors;
		}

		void executePrivate( )
		{
			// Now is read once, so the expiry test, the stored last access and the returned
			// Lastaccess all use the same instant.
			AV16Now = DateTimeUtil.Now( context);
			// Any mode other than 2, including 0, uses the token lookup of cursor 0.
			if ( AV9Foreach.gxTpr_Sessionfromdbmode == 2 )
			{
				// Usecurrentrepository selects the cached repository's Id; otherwise
				// Usethisrepositoryid is used exactly as given.
				AV17RepId = ( AV9Foreach.gxTpr_Usecurrentrepository ? AV8CacheRepository.gxTpr_Id : AV9Foreach.gxTpr_Usethisrepositoryid );
				// AV18Cursor records which cursor ran, so the status check and the close below act
				// on that cursor.
				AV18Cursor = 1;
				/* Using cursor P00GS3 */
				pr_default.execute(1, new Object[] {StringUtil.Trim( AV9Foreach.gxTpr_Parenttoken), AV17RepId, StringUtil.Trim( AV9Foreach.gxTpr_Userguid)});
			}
			else
			{
				AV18Cursor = 0;
				/* Using cursor P00GS2 */
				pr_default.execute(0, new Object[] {StringUtil.Trim( AV9Foreach.gxTpr_Token), StringUtil.Trim( AV9Foreach.gxTpr_Userguid)});
			}
			// Status 101 means the lookup returned no row. The cursor is closed at once, but the
			// values it fetched stay in the shared arrays for the rest of the method.
			AV19isFound = ( pr_default.getStatus(AV18Cursor) != 101 );
			pr_default.close(AV18Cursor);
			// The || operands are evaluated left to right, so status and expiry are tested only
			// when a row was found. Expiry adds 60 × OauthTokenExpire seconds to the last access.
			// With 30 minutes and a last access of 10:00:00, the limit is 10:30:00, so a call at
			// 10:31 fails with error 6. A token time of 0 or less skips the expiry test.
			if ( ! AV19isFound || ( AV10Valid.gxTpr_Sessionstatus && ( StringUtil.StrCmp(StringUtil.Trim( P00GS2_A82SesSts[0]), "A") != 0 ) ) || ( AV10Valid.gxTpr_Sessionexpired && ( P00GS2_A151SecPolOauthTokenExpire[0] > 0 ) && ( DateTimeUtil.TAdd( P00GS2_A280SesLastAccess[0], 60*P00GS2_A151SecPolOauthTokenExpire[0]) < AV16Now ) ) )
			{
				AddError( 6);
				cleanup();
				return;
			}
			// The user check runs after the session checks, so a missing or rejected session
			// always reports error 6, never 12.
			if ( AV10Valid.gxTpr_Uservalid && ! P00GS2_A299UserIsActive[0] )
			{
				AddError( 12);
				cleanup();
				return;
			}
			// Text values are trimmed before they are stored. Scope, here, and the application
			// data below are copied untrimmed.
			AV12Session.gxTpr_Token = StringUtil.Trim( P00GS2_A276SesToken[0]);
			AV12Session.gxTpr_Status = StringUtil.Trim( P00GS2_A82SesSts[0]);
			AV12Session.gxTpr_Type = P00GS2_A83SesType[0];
			AV12Session.gxTpr_Applicationid = P00GS2_A131AppId[0];
			AV12Session.gxTpr_Parenttoken = StringUtil.Trim( P00GS2_A277SesParentToken[0]);
			AV12Session.gxTpr_Refreshtoken = StringUtil.Trim( P00GS2_A278SesRefreshToken[0]);
			AV12Session.gxTpr_Ssoresttoken = StringUtil.Trim( P00GS2_A279SesSsoRestToken[0]);
			AV12Session.gxTpr_Externaltoken = StringUtil.Trim( P00GS2_A281SesExtToken[0]);
			AV12Session.gxTpr_Externalexpires = StringUtil.Trim( P00GS2_A282SesExtExpires[0]);
			AV12Session.gxTpr_Externalrefreshtoken = StringUtil.Trim( P00GS2_A283SesExtRefreshToken[0]);
			AV12Session.gxTpr_Scope = P00GS2_A284SesScope[0];
			AV12Session.gxTpr_Isanonymous = P00GS2_A84SesIsAnonymous[0];
			AV12Session.gxTpr_Date = P00GS2_A88SesStartDate[0];
			AV12Session.gxTpr_Lastaccess = P00GS2_A280SesLastAccess[0];
			AV12Session.gxTpr_Authenticationtype = StringUtil.Trim( P00GS2_A85SesAutType[0]);
			AV12Session.gxTpr_Authenticationtypename = StringUtil.Trim( P00GS2_A86SesAutTypeName[0]);
			// A session read from the database is always marked as not ended and as stored in the
			// database, whatever its stored status is.
			AV12Session.gxTpr_Isended = false;
			AV12Session.gxTpr_Sessionindb = true;
			AV12Session.gxTpr_Securitypolicy.gxTpr_Id = P00GS2_A150SecPolId[0];
			AV12Session.gxTpr_Securitypolicy.gxTpr_Oauthtokenexpire = P00GS2_A151SecPolOauthTokenExpire[0];
			AV12Session.gxTpr_Securitypolicy.gxTpr_Oauthaccesscodeexpire = P00GS2_A152SecPolOauthAccessCodeExpire[0];
			// A new user object replaces the one passed in, so fields the caller set on it are
			// dropped. The same object is attached to the session below.
			AV11User = new SdtUserSDT(context);
			AV11User.gxTpr_Guid = StringUtil.Trim( P00GS2_A286UserGUID[0]);
			// UserData rows 0 to 6 hold, in order, name, login, namespace, login type name, email,
			// first name and last name. These match query columns 23 to 29.
			AV11User.gxTpr_Name = StringUtil.Trim( P00GS2_UserData[0][0]);
			AV11User.gxTpr_Login = StringUtil.Trim( P00GS2_UserData[1][0]);
			AV11User.gxTpr_Namespace = StringUtil.Trim( P00GS2_UserData[2][0]);
			AV11User.gxTpr_Authenticationtypename = StringUtil.Trim( P00GS2_UserData[3][0]);
			AV11User.gxTpr_Email = StringUtil.Trim( P00GS2_UserData[4][0]);
			AV11User.gxTpr_Firstname = StringUtil.Trim( P00GS2_UserData[5][0]);
			AV11User.gxTpr_Lastname = StringUtil.Trim( P00GS2_UserData[6][0]);
			AV11User.gxTpr_Isautoregistereduser = P00GS2_A297UserIsAutoRegistered[0];
			AV11User.gxTpr_Enabletwofactorauthentication = P00GS2_A298UserEnableTwoFactor[0];
			AV12Session.gxTpr_User = AV11User;
			// The repository id comes from the session row. In mode 1 this can be a repository
			// other than the cached one, and the update and role query below both use it.
			AV13Output.gxTpr_Repositoryid = P00GS2_A1RepId[0];
			AV13Output.gxTpr_Applicationdata = P00GS2_A87SesAppData[0];
			if ( AV10Valid.gxTpr_Updatesession )
			{
				/* Using cursor P00GS4 */
				pr_default.execute(2, new Object[] {AV16Now, P00GS2_A1RepId[0], AV12Session.gxTpr_Token});
				pr_default.close(2);
				AV12Session.gxTpr_Lastaccess = AV16Now;
			}
			if ( AV10Valid.gxTpr_Loaduserroles )
			{
				// Roles and Permissiontoken are cleared first, so any roles already on the session
				// are replaced rather than added to.
				AV12Session.gxTpr_Roles.Clear();
				AV12Session.gxTpr_Permissiontoken = "";
				/* Using cursor P00GS5 */
				pr_default.execute(3, new Object[] {AV11User.gxTpr_Guid, P00GS2_A1RepId[0]});
				while ( (pr_default.getStatus(3) != 101) )
				{
					AV20Role = new SdtSessionRoleSDT(context);
					AV20Role.gxTpr_Id = P00GS5_A2RoleId[0];
					AV12Session.gxTpr_Roles.Add(AV20Role, 0);
					// Each role id is formatted with 12 digits and no decimals, trimmed, and
					// followed by a semicolon: roles 3 and 17 give "3;17;". The query orders by
					// RoleId, so the token lists ids in ascending order, and a user with no roles
					// gets "".
					AV12Session.gxTpr_Permissiontoken += StringUtil.Trim( StringUtil.Str( (decimal)(AV20Role.gxTpr_Id), 12, 0))+";";
					pr_default.readNext(3);
				}
				pr_default.close(3);
			}
			if ( AV10Valid.gxTpr_Savewebsession )
			{
				// Errors from saving the web session go into AV21IgnoredErrors and never reach the
				// caller's Errors.
				new gamsavewebsessionsession(context ).execute( AV8CacheRepository, true, AV12Session, out  AV21IgnoredErrors) ;
			}
			// The commit is reached only on the success path, after the optional last-access
			// update.
			context.CommitDataStores("gamgetsessionfromdbandcompletews",pr_default);
			cleanup();
		}

		/// <summary>
		/// Appends one error with the given code and the message that gxdomaingamerrormessages
		/// returns for it. Both callers return immediately afterwards, so each call adds at most
		/// one error.
		/// </summary>
		void AddError( short code )
		{
			AV15Error = new SdtErrorSDT(context);
			AV15Error.gxTpr_Code = code;
			AV15Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV15Error.gxTpr_Code);
			AV14Errors.Add(AV15Error, 0);
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV13Output = new SdtGAMGetSessionFromDBOutput_SDT(context);
			AV14Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			P00GS2_A1RepId = new int[1] ;
			P00GS2_A276SesToken = new string[] {""} ;
			P00GS2_A82SesSts = new string[] {""} ;
			P00GS2_A83SesType = new short[1] ;
			P00GS2_A286UserGUID = new string[] {""} ;
			P00GS2_A131AppId = new long[1] ;
			P00GS2_A277SesParentToken = new string[] {""} ;
			P00GS2_A278SesRefreshToken = new string[] {""} ;
			P00GS2_A279SesSsoRestToken = new string[] {""} ;
			P00GS2_A281SesExtToken = new string[] {""} ;
			P00GS2_A282SesExtExpires = new string[] {""} ;
			P00GS2_A283SesExtRefreshToken = new string[] {""} ;
			P00GS2_A284SesScope = new string[] {""} ;
			P00GS2_A84SesIsAnonymous = new bool[1] ;
			P00GS2_A88SesStartDate = new DateTime[] {DateTime.MinValue} ;
			P00GS2_A280SesLastAccess = new DateTime[] {DateTime.MinValue} ;
			P00GS2_A85SesAutType = new string[] {""} ;
			P00GS2_A86SesAutTypeName = new string[] {""} ;
			P00GS2_A87SesAppData = new string[] {""} ;
			P00GS2_A150SecPolId = new int[1] ;
			P00GS2_A151SecPolOauthTokenExpire = new int[1] ;
			P00GS2_A152SecPolOauthAccessCodeExpire = new int[1] ;
			// The seven user text fields are kept as one-slot arrays inside a jagged array, so
			// each can be handed to the provider as its own buffer.
			P00GS2_UserData = new string[7][] ;
			for ( int i = 0 ; i < 7 ; i++ )
			{
				P00GS2_UserData[i] = new string[] {""} ;
			}
			P00GS2_A299UserIsActive = new bool[1] ;
			P00GS2_A297UserIsAutoRegistered = new bool[1] ;
			P00GS2_A298UserEnableTwoFactor = new bool[1] ;
			P00GS5_A2RoleId = new long[1] ;
			// This order must match the buf indexes in getResults cases 0 and 1. UserData[0] to
			// UserData[6] sit at buf 22 to 28.
			Object[] bufP00GS2 = new Object[] {
			P00GS2_A1RepId, P00GS2_A276SesToken, P00GS2_A82SesSts, P00GS2_A83SesType, P00GS2_A286UserGUID, P00GS2_A131AppId, P00GS2_A277SesParentToken, P00GS2_A278SesRefreshToken, P00GS2_A279SesSsoRestToken, P00GS2_A281SesExtToken,
			P00GS2_A282SesExtExpires, P00GS2_A283SesExtRefreshToken, P00GS2_A284SesScope, P00GS2_A84SesIsAnonymous, P00GS2_A88SesStartDate, P00GS2_A280SesLastAccess, P00GS2_A85SesAutType, P00GS2_A86SesAutTypeName, P00GS2_A87SesAppData, P00GS2_A150SecPolId,
			P00GS2_A151SecPolOauthTokenExpire, P00GS2_A152SecPolOauthAccessCodeExpire, P00GS2_UserData[0], P00GS2_UserData[1], P00GS2_UserData[2], P00GS2_UserData[3], P00GS2_UserData[4], P00GS2_UserData[5], P00GS2_UserData[6], P00GS2_A299UserIsActive,
			P00GS2_A297UserIsAutoRegistered, P00GS2_A298UserEnableTwoFactor
			};
			// The same buffer array is given to cursors 0 and 1, so either lookup fills the
			// P00GS2_ arrays. Cursor 2 is an update with no result buffers, and cursor 3 fills
			// only the role id.
			pr_default = new DataStoreProvider(context, new gamgetsessionfromdbandcompletews__default(),
				new Object[][] {
					bufP00GS2
					, bufP00GS2
					, new Object[] {
					}
					, new Object[] {
					P00GS5_A2RoleId
					}
				}
			);
			context.Gx_err = 0;
		}

		private short AV18Cursor ;
		private int AV17RepId ;
		private bool AV19isFound ;
		private DateTime AV16Now ;
		private IDataStoreProvider pr_default ;
		private int[] P00GS2_A1RepId ;
		private string[] P00GS2_A276SesToken ;
		private string[] P00GS2_A82SesSts ;
		private short[] P00GS2_A83SesType ;
		private string[] P00GS2_A286UserGUID ;
		private long[] P00GS2_A131AppId ;
		private string[] P00GS2_A277SesParentToken ;
		private string[] P00GS2_A278SesRefreshToken ;
		private string[] P00GS2_A279SesSsoRestToken ;
		private string[] P00GS2_A281SesExtToken ;
		private string[] P00GS2_A282SesExtExpires ;
		private string[] P00GS2_A283SesExtRefreshToken ;
		private string[] P00GS2_A284SesScope ;
		private bool[] P00GS2_A84SesIsAnonymous ;
		private DateTime[] P00GS2_A88SesStartDate ;
		private DateTime[] P00GS2_A280SesLastAccess ;
		private string[] P00GS2_A85SesAutType ;
		private string[] P00GS2_A86SesAutTypeName ;
		private string[] P00GS2_A87SesAppData ;
		private int[] P00GS2_A150SecPolId ;
		private int[] P00GS2_A151SecPolOauthTokenExpire ;
		private int[] P00GS2_A152SecPolOauthAccessCodeExpire ;
		private string[][] P00GS2_UserData ;
		private bool[] P00GS2_A299UserIsActive ;
		private bool[] P00GS2_A297UserIsAutoRegistered ;
		private bool[] P00GS2_A298UserEnableTwoFactor ;
		private long[] P00GS5_A2RoleId ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtGAMGetSessionFromDBForeach_SDT AV9Foreach ;
		private SdtGAMGetSessionFromDBValid_SDT AV10Valid ;
		private SdtUserSDT AV11User ;
		private SdtSessionSDT AV12Session ;
		private SdtGAMGetSessionFromDBOutput_SDT AV13Output ;
		private GXBaseCollection<SdtErrorSDT> AV14Errors ;
		private SdtErrorSDT AV15Error ;
		private SdtSessionRoleSDT AV20Role ;
		private GXBaseCollection<SdtErrorSDT> AV21IgnoredErrors ;
	}

	public class gamgetsessionfromdbandcompletews__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new ForEachCursor(def[1])
			,new UpdateCursor(def[2])
			,new ForEachCursor(def[3])
		  };
		}

		// The session with its policy and its user; P00GS2 and P00GS3 differ only in how the
		// session is found.
		private const string SelectSession = "SELECT TOP 1 T1.[RepId], T1.[SesToken], T1.[SesSts], T1.[SesType], T1.[UserGUID], T1.[AppId], T1.[SesParentToken], T1.[SesRefreshToken], T1.[SesSsoRestToken], T1.[SesExtToken], T1.[SesExtExpires], T1.[SesExtRefreshToken], T1.[SesScope], T1.[SesIsAnonymous], T1.[SesStartDate], T1.[SesLastAccess], T1.[SesAutType], T1.[SesAutTypeName], T1.[SesAppData], T1.[SecPolId], T2.[SecPolOauthTokenExpire], T2.[SecPolOauthAccessCodeExpire], T3.[UserName], T3.[UserLogin], T3.[UserNamespace], T3.[UserAutTypeName], T3.[UserEmail], T3.[UserFirstName], T3.[UserLastName], T3.[UserIsActive], T3.[UserIsAutoRegistered], T3.[UserEnableTwoFactor] FROM ((gam.[Session] T1 WITH (NOLOCK) LEFT JOIN gam.[SecurityPolicy] T2 WITH (NOLOCK) ON T2.[RepId] = T1.[RepId] AND T2.[SecPolId] = T1.[SecPolId]) LEFT JOIN gam.[User] T3 WITH (NOLOCK) ON T3.[UserGUID] = T1.[UserGUID]) ";

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// def is static, so the four cursor definitions are built once and shared by all
			// instances.
			if ( def == null )
			{
				Object[] prmP00GS2;
				prmP00GS2 = new Object[] {
				new ParDef("@AV9Foreach__Token",GXType.NChar,120,0) ,
				new ParDef("@AV9Foreach__Userguid",GXType.NChar,40,0)
				};
				Object[] prmP00GS3;
				prmP00GS3 = new Object[] {
				new ParDef("@AV9Foreach__Parenttoken",GXType.NChar,120,0) ,
				new ParDef("@AV17RepId",GXType.Int32,9,0) ,
				new ParDef("@AV9Foreach__Userguid",GXType.NChar,40,0)
				};
				Object[] prmP00GS4;
				prmP00GS4 = new Object[] {
				new ParDef("@SesLastAccess",GXType.DateTime,10,5) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@SesToken",GXType.NChar,120,0)
				};
				Object[] prmP00GS5;
				prmP00GS5 = new Object[] {
				new ParDef("@AV11User__Guid",GXType.NChar,40,0) ,
				new ParDef("@RepId",GXType.Int32,9,0)
				};
				// In P00GS2 and P00GS3, an empty Userguid makes the user test true, so a session
				// of any user matches. P00GS3 orders by start date descending under TOP 1, so it
				// returns the newest session carrying that parent token.
				def = new CursorDef[] {
					new CursorDef("P00GS2", SelectSession+"WHERE T1.[SesToken] = @AV9Foreach__Token AND (@AV9Foreach__Userguid = '' or T1.[UserGUID] = @AV9Foreach__Userguid) ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00GS2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00GS3", SelectSession+"WHERE T1.[SesParentToken] = @AV9Foreach__Parenttoken AND T1.[RepId] = @AV17RepId AND (@AV9Foreach__Userguid = '' or T1.[UserGUID] = @AV9Foreach__Userguid) ORDER BY T1.[SesStartDate] DESC ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00GS3,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00GS4", "UPDATE gam.[Session] SET [SesLastAccess]=@SesLastAccess  WHERE [RepId] = @RepId and [SesToken] = @SesToken", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00GS4)
					,new CursorDef("P00GS5", "SELECT [RoleId] FROM gam.[UserMemRole] WITH (NOLOCK) WHERE [UserGUID] = @AV11User__Guid and [RepId] = @RepId ORDER BY [RoleId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00GS5,100, GxCacheFrequency.OFF,false,false )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Cases 0 and 1 share one body because both cursors select the same SelectSession
				// columns into the same buffer.
				case 0 :
				case 1 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((string[]) buf[1])[0] = rslt.getString(2, 120);
					((string[]) buf[2])[0] = rslt.getString(3, 1);
					((short[]) buf[3])[0] = rslt.getShort(4);
					((string[]) buf[4])[0] = rslt.getString(5, 40);
					((long[]) buf[5])[0] = rslt.getLong(6);
					((string[]) buf[6])[0] = rslt.getString(7, 120);
					((string[]) buf[7])[0] = rslt.getString(8, 40);
					((string[]) buf[8])[0] = rslt.getVarchar(9);
					((string[]) buf[9])[0] = rslt.getString(10, 120);
					((string[]) buf[10])[0] = rslt.getVarchar(11);
					((string[]) buf[11])[0] = rslt.getVarchar(12);
					((string[]) buf[12])[0] = rslt.getVarchar(13);
					((bool[]) buf[13])[0] = rslt.getBool(14);
					((DateTime[]) buf[14])[0] = rslt.getGXDateTime(15);
					((DateTime[]) buf[15])[0] = rslt.getGXDateTime(16);
					((string[]) buf[16])[0] = rslt.getVarchar(17);
					((string[]) buf[17])[0] = rslt.getVarchar(18);
					((string[]) buf[18])[0] = rslt.getVarchar(19);
					((int[]) buf[19])[0] = rslt.getInt(20);
					((int[]) buf[20])[0] = rslt.getInt(21);
					((int[]) buf[21])[0] = rslt.getInt(22);
					// Columns 23 to 29 are the seven user text fields, read into buf[22] to
					// buf[28].
					for ( int i = 22 ; i < 29 ; i++ )
					{
						((string[]) buf[i])[0] = rslt.getVarchar(i+1);
					}
					((bool[]) buf[29])[0] = rslt.getBool(30);
					((bool[]) buf[30])[0] = rslt.getBool(31);
					((bool[]) buf[31])[0] = rslt.getBool(32);
					return;
				// Case 3 reads one role id per row; executePrivate calls readNext to move through
				// the rows.
				case 3 :
					((long[]) buf[0])[0] = rslt.getLong(1);
					return;
			}
		}

		public override string getDataStoreName( )
		{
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
