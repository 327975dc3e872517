/*
 * Builds a cached repository object from three reads over one data-store provider. Cursor 0
 * fetches the repository row by GUID, cursor 1 every login type of that repository, and cursor 2
 * every connection name. The repository Id from the first read is the parameter of the other two,
 * so they must run after it, and each cursor is closed before the next one runs. A missing
 * repository stops the method before cursors 1 and 2, and the optional cache write comes last, so
 * the stored JSON includes both lists.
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
	/// Loads a repository by GUID from the database: its settings, its login types
	/// (gam.[AuthenticationType]) and its connections (gam.[RepositoryConnection]). With SaveCache
	/// the repository is also kept, as JSON under its GUID, in the in-process repository cache that
	/// gamapirepositorycache reads. An unknown GUID gives error 1 and an empty repository.
	/// </summary>
	public class gamloadrepositorycache : GXProcedure
	{
		public gamloadrepositorycache( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// On an unknown GUID the cache is not written, even with SaveCache set, because the method
		/// returns before that step.
		/// </summary>
		public void execute( string aP0_RepositoryGUID ,
							 bool aP1_SaveCache ,
							 out SdtCacheRepository aP2_CacheRepository ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8RepositoryGUID = aP0_RepositoryGUID;
			this.AV9SaveCache = aP1_SaveCache;
			initialize();
			executePrivate();
			aP2_CacheRepository=this.AV10CacheRepository;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			/* Using cursor P00LR2 */
			pr_default.execute(0, new Object[] {StringUtil.Trim( AV8RepositoryGUID)});
			if ( pr_default.getStatus(0) == 101 )
			{
				// The cursor is closed here as well, because this path returns before the close
				// further down.
				pr_default.close(0);
				AV12Error = new SdtErrorSDT(context);
				AV12Error.gxTpr_Code = 1;
				AV12Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV12Error.gxTpr_Code);
				AV11Errors.Add(AV12Error, 0);
				cleanup();
				return;
			}
			// Text columns are trimmed; numeric and boolean columns are copied as read.
			AV10CacheRepository.gxTpr_Id = P00LR2_A1RepId[0];
			AV10CacheRepository.gxTpr_Guid = StringUtil.Trim( P00LR2_A285RepGUID[0]);
			AV10CacheRepository.gxTpr_Namespace = StringUtil.Trim( P00LR2_A4RepNamespace[0]);
			AV10CacheRepository.gxTpr_Key = StringUtil.Trim( P00LR2_A5RepKey[0]);
			AV10CacheRepository.gxTpr_Allowoauthaccess = P00LR2_A6RepAllowOauthAccess[0];
			AV10CacheRepository.gxTpr_Defaultauthenticationtypename = StringUtil.Trim( P00LR2_A7RepDefaultAutTypeName[0]);
			AV10CacheRepository.gxTpr_Anonymoususerguid = StringUtil.Trim( P00LR2_A8RepAnonymousUserGUID[0]);
			AV10CacheRepository.gxTpr_Giveanonymoussession = P00LR2_A9RepGiveAnonymousSession[0];
			AV10CacheRepository.gxTpr_Generatesessionstatistics = StringUtil.Trim( P00LR2_A10RepGenerateSessionStatistics[0]);
			AV10CacheRepository.gxTpr_Defaultroleid = P00LR2_A11RepDefaultRoleId[0];
			AV10CacheRepository.gxTpr_Userremembermetype = StringUtil.Trim( P00LR2_A12RepUserRememberMeType[0]);
			AV10CacheRepository.gxTpr_Userremembermetimeout = P00LR2_A13RepUserRememberMeTimeout[0];
			AV10CacheRepository.gxTpr_Useexternaltokeninmobileapps = P00LR2_A14RepUseExternalTokenInMobileApps[0];
			AV10CacheRepository.gxTpr_Enabletracing = P00LR2_A15RepEnableTracing[0];
			// P00LR2_A16RepRequired[0] to [12] hold the thirteen Required flags in query order,
			// Email through Photo, which getResults fills from columns 15 to 27.
			AV10CacheRepository.gxTpr_Requiredemail = P00LR2_A16RepRequired[0][0];
			AV10CacheRepository.gxTpr_Requiredfirstname = P00LR2_A16RepRequired[1][0];
			AV10CacheRepository.gxTpr_Requiredlastname = P00LR2_A16RepRequired[2][0];
			AV10CacheRepository.gxTpr_Requiredbirthday = P00LR2_A16RepRequired[3][0];
			AV10CacheRepository.gxTpr_Requiredgender = P00LR2_A16RepRequired[4][0];
			AV10CacheRepository.gxTpr_Requiredphone = P00LR2_A16RepRequired[5][0];
			AV10CacheRepository.gxTpr_Requiredaddress = P00LR2_A16RepRequired[6][0];
			AV10CacheRepository.gxTpr_Requiredcity = P00LR2_A16RepRequired[7][0];
			AV10CacheRepository.gxTpr_Requiredstate = P00LR2_A16RepRequired[8][0];
			AV10CacheRepository.gxTpr_Requiredpostcode = P00LR2_A16RepRequired[9][0];
			AV10CacheRepository.gxTpr_Requiredlanguage = P00LR2_A16RepRequired[10][0];
			AV10CacheRepository.gxTpr_Requiredtimezone = P00LR2_A16RepRequired[11][0];
			AV10CacheRepository.gxTpr_Requiredphoto = P00LR2_A16RepRequired[12][0];
			// Cursor 0 is closed before cursor 1 runs on the same provider.
			pr_default.close(0);
			/* Using cursor P00LR3 */
			pr_default.execute(1, new Object[] {AV10CacheRepository.gxTpr_Id});
			// Each row gets a new Authentication object, so list entries are never shared. Rows
			// arrive ordered by AutTypeName, so the list keeps that order, and a repository with
			// no login types adds nothing.
			while ( (pr_default.getStatus(1) != 101) )
			{
				AV13Authentication = new SdtCacheRepository_Authentication(context);
				AV13Authentication.gxTpr_Name = StringUtil.Trim( P00LR3_A20AutTypeName[0]);
				AV13Authentication.gxTpr_Type = StringUtil.Trim( P00LR3_A21AutTypeType[0]);
				AV13Authentication.gxTpr_Impersonate = StringUtil.Trim( P00LR3_A22AutTypeImpersonate[0]);
				AV13Authentication.gxTpr_Redirtoauthenticate = P00LR3_A23AutTypeRedirToAuthenticate[0];
				// The two-factor and SAML settings are written into sub-objects of the
				// Authentication entry rather than onto it directly.
				AV13Authentication.gxTpr_Twofactorauthentication.gxTpr_Enable = P00LR3_A24AutTypeTwoFactorEnable[0];
				AV13Authentication.gxTpr_Twofactorauthentication.gxTpr_Forceforallusers = P00LR3_A25AutTypeTwoFactorForceAllUsers[0];
				AV13Authentication.gxTpr_Saml.gxTpr_Localsiteurl = StringUtil.Trim( P00LR3_A26AutTypeSamlLocalSiteUrl[0]);
				AV13Authentication.gxTpr_Saml.gxTpr_Singlelogoutendpoint = StringUtil.Trim( P00LR3_A27AutTypeSamlSingleLogoutEndpoint[0]);
				AV10CacheRepository.gxTpr_Authentications.Add(AV13Authentication, 0);
				pr_default.readNext(1);
			}
			pr_default.close(1);
			/* Using cursor P00LR4 */
			pr_default.execute(2, new Object[] {AV10CacheRepository.gxTpr_Id});
			// Connections arrive ordered by ConName and are added in that order, one new object
			// per row.
			while ( (pr_default.getStatus(2) != 101) )
			{
				AV14ConnectionSrv = new SdtCacheConnectionSrv(context);
				AV14ConnectionSrv.gxTpr_Name = StringUtil.Trim( P00LR4_A30ConName[0]);
				AV10CacheRepository.gxTpr_Connections.Add(AV14ConnectionSrv, 0);
				pr_default.readNext(2);
			}
			pr_default.close(2);
			if ( AV9SaveCache )
			{
				// The entry key is the trimmed GUID read from the row, not the input string. A
				// later load with the same GUID replaces the entry through Set.
				CacheAPI.Open( "gam.repository").Set( AV10CacheRepository.gxTpr_Guid, AV10CacheRepository.ToJSonString(false, true));
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV10CacheRepository = new SdtCacheRepository(context);
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			P00LR2_A1RepId = new int[1] ;
			P00LR2_A285RepGUID = new string[] {""} ;
			P00LR2_A4RepNamespace = new string[] {""} ;
			P00LR2_A5RepKey = new string[] {""} ;
			P00LR2_A6RepAllowOauthAccess = new bool[1] ;
			P00LR2_A7RepDefaultAutTypeName = new string[] {""} ;
			P00LR2_A8RepAnonymousUserGUID = new string[] {""} ;
			P00LR2_A9RepGiveAnonymousSession = new bool[1] ;
			P00LR2_A10RepGenerateSessionStatistics = new string[] {""} ;
			P00LR2_A11RepDefaultRoleId = new long[1] ;
			P00LR2_A12RepUserRememberMeType = new string[] {""} ;
			P00LR2_A13RepUserRememberMeTimeout = new short[1] ;
			P00LR2_A14RepUseExternalTokenInMobileApps = new bool[1] ;
			P00LR2_A15RepEnableTracing = new short[1] ;
			// The thirteen Required flags are one-slot arrays inside a jagged array, so each can
			// be handed to the provider as its own buffer.
			P00LR2_A16RepRequired = new bool[13][] ;
			for ( int i = 0 ; i < 13 ; i++ )
			{
				P00LR2_A16RepRequired[i] = new bool[1] ;
			}
			P00LR3_A20AutTypeName = new string[] {""} ;
			P00LR3_A21AutTypeType = new string[] {""} ;
			P00LR3_A22AutTypeImpersonate = new string[] {""} ;
			P00LR3_A23AutTypeRedirToAuthenticate = new bool[1] ;
			P00LR3_A24AutTypeTwoFactorEnable = new bool[1] ;
			P00LR3_A25AutTypeTwoFactorForceAllUsers = new bool[1] ;
			P00LR3_A26AutTypeSamlLocalSiteUrl = new string[] {""} ;
			P00LR3_A27AutTypeSamlSingleLogoutEndpoint = new string[] {""} ;
			P00LR4_A30ConName = new string[] {""} ;
			// This order matches getResults case 0: fourteen scalar columns at buf 0 to 13, then
			// the thirteen Required flags at buf 14 to 26.
			Object[] buffers0 = new Object[] {
			P00LR2_A1RepId, P00LR2_A285RepGUID, P00LR2_A4RepNamespace, P00LR2_A5RepKey, P00LR2_A6RepAllowOauthAccess, P00LR2_A7RepDefaultAutTypeName, P00LR2_A8RepAnonymousUserGUID, P00LR2_A9RepGiveAnonymousSession, P00LR2_A10RepGenerateSessionStatistics, P00LR2_A11RepDefaultRoleId,
			P00LR2_A12RepUserRememberMeType, P00LR2_A13RepUserRememberMeTimeout, P00LR2_A14RepUseExternalTokenInMobileApps, P00LR2_A15RepEnableTracing, P00LR2_A16RepRequired[0], P00LR2_A16RepRequired[1], P00LR2_A16RepRequired[2], P00LR2_A16RepRequired[3], P00LR2_A16RepRequired[4], P00LR2_A16RepRequired[5],
			P00LR2_A16RepRequired[6], P00LR2_A16RepRequired[7], P00LR2_A16RepRequired[8], P00LR2_A16RepRequired[9], P00LR2_A16RepRequired[10], P00LR2_A16RepRequired[11], P00LR2_A16RepRequired[12]
			};
			// One buffer list per cursor, in cursor order 0, 1 and 2, so cursor n fills the nth
			// list.
			pr_default = new DataStoreProvider(context, new gamloadrepositorycache__default(),
				new Object[][] {
					buffers0
					, new Object[] {
					P00LR3_A20AutTypeName, P00LR3_A21AutTypeType, P00LR3_A22AutTypeImpersonate, P00LR3_A23AutTypeRedirToAuthenticate, P00LR3_A24AutTypeTwoFactorEnable, P00LR3_A25AutTypeTwoFactorForceAllUsers, P00LR3_A26AutTypeSamlLocalSiteUrl, P00LR3_A27AutTypeSamlSingleLogoutEndpoint
					}
					, new Object[] {
					P00LR4_A30ConName
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV8RepositoryGUID ;
		private bool AV9SaveCache ;
		private IDataStoreProvider pr_default ;
		private int[] P00LR2_A1RepId ;
		private string[] P00LR2_A285RepGUID ;
		private string[] P00LR2_A4RepNamespace ;
		private string[] P00LR2_A5RepKey ;
		private bool[] P00LR2_A6RepAllowOauthAccess ;
		private string[] P00LR2_A7RepDefaultAutTypeName ;
		private string[] P00LR2_A8RepAnonymousUserGUID ;
		private bool[] P00LR2_A9RepGiveAnonymousSession ;
		private string[] P00LR2_A10RepGenerateSessionStatistics ;
		private long[] P00LR2_A11RepDefaultRoleId ;
		private string[] P00LR2_A12RepUserRememberMeType ;
		private short[] P00LR2_A13RepUserRememberMeTimeout ;
		private bool[] P00LR2_A14RepUseExternalTokenInMobileApps ;
		private short[] P00LR2_A15RepEnableTracing ;
		private bool[][] P00LR2_A16RepRequired ;
		private string[] P00LR3_A20AutTypeName ;
		private string[] P00LR3_A21AutTypeType ;
		private string[] P00LR3_A22AutTypeImpersonate ;
		private bool[] P00LR3_A23AutTypeRedirToAuthenticate ;
		private bool[] P00LR3_A24AutTypeTwoFactorEnable ;
		private bool[] P00LR3_A25AutTypeTwoFactorForceAllUsers ;
		private string[] P00LR3_A26AutTypeSamlLocalSiteUrl ;
		private string[] P00LR3_A27AutTypeSamlSingleLogoutEndpoint ;
		private string[] P00LR4_A30ConName ;
		private SdtCacheRepository AV10CacheRepository ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
		private SdtErrorSDT AV12Error ;
		private SdtCacheRepository_Authentication AV13Authentication ;
		private SdtCacheConnectionSrv AV14ConnectionSrv ;
	}

	public class gamloadrepositorycache__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new ForEachCursor(def[1])
			,new ForEachCursor(def[2])
		  };
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// def is static, so the three cursor definitions are built once and shared by all
			// instances.
			if ( def == null )
			{
				Object[] prmP00LR2;
				prmP00LR2 = new Object[] {
				new ParDef("@AV8RepositoryGUID",GXType.NChar,40,0)
				};
				Object[] prmP00LR3;
				prmP00LR3 = new Object[] {
				new ParDef("@AV10CacheRepository__Id",GXType.Int32,9,0)
				};
				Object[] prmP00LR4;
				prmP00LR4 = new Object[] {
				new ParDef("@AV10CacheRepository__Id",GXType.Int32,9,0)
				};
				// Cursor 0 reads at most one row because of TOP 1, while cursors 1 and 2 can
				// return many rows, which executePrivate walks with readNext.
				def = new CursorDef[] {
					new CursorDef("P00LR2", "SELECT TOP 1 [RepId], [RepGUID], [RepNamespace], [RepKey], [RepAllowOauthAccess], [RepDefaultAutTypeName], [RepAnonymousUserGUID], [RepGiveAnonymousSession], [RepGenerateSessionStatistics], [RepDefaultRoleId], [RepUserRememberMeType], [RepUserRememberMeTimeout], [RepUseExternalTokenInMobileApps], [RepEnableTracing], [RepRequiredEmail], [RepRequiredFirstName], [RepRequiredLastName], [RepRequiredBirthday], [RepRequiredGender], [RepRequiredPhone], [RepRequiredAddress], [RepRequiredCity], [RepRequiredState], [RepRequiredPostCode], [RepRequiredLanguage], [RepRequiredTimeZone], [RepRequiredPhoto] FROM gam.[Repository] WITH (NOLOCK) WHERE [RepGUID] = @AV8RepositoryGUID ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00LR2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00LR3", "SELECT [AutTypeName], [AutTypeType], [AutTypeImpersonate], [AutTypeRedirToAuthenticate], [AutTypeTwoFactorEnable], [AutTypeTwoFactorForceAllUsers], [AutTypeSamlLocalSiteUrl], [AutTypeSamlSingleLogoutEndpoint] FROM gam.[AuthenticationType] WITH (NOLOCK) WHERE [RepId] = @AV10CacheRepository__Id ORDER BY [AutTypeName] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00LR3,100, GxCacheFrequency.OFF,false,false )
					,new CursorDef("P00LR4", "SELECT [ConName] FROM gam.[RepositoryConnection] WITH (NOLOCK) WHERE [RepId] = @AV10CacheRepository__Id ORDER BY [ConName] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00LR4,100, GxCacheFrequency.OFF,false,false )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				case 0 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((string[]) buf[1])[0] = rslt.getString(2, 40);
					((string[]) buf[2])[0] = rslt.getVarchar(3);
					((string[]) buf[3])[0] = rslt.getVarchar(4);
					((bool[]) buf[4])[0] = rslt.getBool(5);
					((string[]) buf[5])[0] = rslt.getVarchar(6);
					((string[]) buf[6])[0] = rslt.getString(7, 40);
					((bool[]) buf[7])[0] = rslt.getBool(8);
					((string[]) buf[8])[0] = rslt.getVarchar(9);
					((long[]) buf[9])[0] = rslt.getLong(10);
					((string[]) buf[10])[0] = rslt.getVarchar(11);
					((short[]) buf[11])[0] = rslt.getShort(12);
					((bool[]) buf[12])[0] = rslt.getBool(13);
					((short[]) buf[13])[0] = rslt.getShort(14);
					// The loop maps columns 15 to 27 to buf 14 to 26, the Required flags. The loop
					// bounds must change if a flag is added to the query or to buffers0.
					for ( int i = 14 ; i < 27 ; i++ )
					{
						((bool[]) buf[i])[0] = rslt.getBool(i+1);
					}
					return;
				// The buffer order here matches the login type list in initialize: three texts,
				// three booleans, then the two SAML texts.
				case 1 :
					((string[]) buf[0])[0] = rslt.getVarchar(1);
					((string[]) buf[1])[0] = rslt.getVarchar(2);
					((string[]) buf[2])[0] = rslt.getVarchar(3);
					((bool[]) buf[3])[0] = rslt.getBool(4);
					((bool[]) buf[4])[0] = rslt.getBool(5);
					((bool[]) buf[5])[0] = rslt.getBool(6);
					((string[]) buf[6])[0] = rslt.getVarchar(7);
					((string[]) buf[7])[0] = rslt.getVarchar(8);
					return;
				// Cursor 2 reads only the connection name.
				case 2 :
					((string[]) buf[0])[0] = rslt.getVarchar(1);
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
