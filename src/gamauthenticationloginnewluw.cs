/*
 * Performs a password login in a separate unit of work. execute stores the repository, connection
 * name and login input. initialize prepares a read cursor on the user and an update cursor for its
 * failure count. executePrivate looks up the user, loads its security policy, runs the checks in a
 * fixed order and fills the outputs. S111 turns an error code into an error entry and
 * PasswordMatches compares the hashes; cleanup commits before exiting, so any change to the count
 * is kept.
 */
using System;
using System.Security.Cryptography;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Checks a user name and password against the users of the repository that have the login's
	/// authentication-type name, in its own unit of work. A user that is not there or a wrong
	/// password gives error 11, an inactive user error 12, and a user whose failures have reached
	/// the policy's maximum (when above 0) error 18; each wrong password is counted and a right one
	/// resets the count. On success it returns the user, its security policy and the
	/// authentication type from the cached repository. Passwords are kept as a PBKDF2-HMAC-SHA256
	/// hash (10000 iterations, 32 bytes) of the password with a salt, both as lowercase hex.
	/// </summary>
	public class gamauthenticationloginnewluw : GXProcedure
	{
		public gamauthenticationloginnewluw( IGxContext context )
		{
			DisconnectAtCleanup = true;
			// The work runs on a clone of the caller's context and commits at its end, so the
			// failure count is kept even when the caller's work is not committed.
			context = context.UtlClone();
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_ConnectionName ,
							 ref SdtGAMAuthenticationLoginParSDT aP2_LoginPar ,
							 out SdtCacheRepository_Authentication aP3_AuthenticationType ,
							 out SdtCacheRepository_Authentication aP4_AuthenticationType2FA ,
							 out SdtUserSDT aP5_User ,
							 out SdtSecurityPolicySDT aP6_SecurityPolicy ,
							 out string aP7_RedirURL ,
							 out SdtGAMExternalAuthenticationOutputSDT aP8_ExternalOutput ,
							 out SdtGAMAuthenticationUserExecuteEventsSDT aP9_Events ,
							 out GXBaseCollection<SdtErrorSDT> aP10_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9ConnectionName = aP1_ConnectionName;
			this.AV10LoginPar = aP2_LoginPar;
			initialize();
			executePrivate();
			aP2_LoginPar=this.AV10LoginPar;
			aP3_AuthenticationType=this.AV11AuthenticationType;
			aP4_AuthenticationType2FA=this.AV12AuthenticationType2FA;
			aP5_User=this.AV13User;
			aP6_SecurityPolicy=this.AV14SecurityPolicy;
			aP7_RedirURL=this.AV15RedirURL;
			aP8_ExternalOutput=this.AV16ExternalOutput;
			aP9_Events=this.AV17Events;
			aP10_Errors=this.AV18Errors;
		}

		void executePrivate( )
		{
			AV29AuthenticationTypeName = AV10LoginPar.gxTpr_Userauthtypename;
			// The authentication-type output is filled here, and the name is passed by ref. The
			// user query below still filters on the name taken from LoginPar.
			new gamvalidrepositoryauthenticationtype(context ).execute(  AV8CacheRepository,  false, out  AV27MasterAuthRepositoryGUID, ref  AV29AuthenticationTypeName, out  AV11AuthenticationType, out  AV28isValidAuthenticationType) ;
			/* Using cursor P00AL2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV10LoginPar.gxTpr_Username), StringUtil.Trim( AV10LoginPar.gxTpr_Userauthtypename)});
			// A missing user gives the same code 11 as a wrong password, so the outputs do not
			// show whether the name exists.
			if ( pr_default.getStatus(0) == 101 )
			{
				pr_default.close(0);
				S111 (11);
				// cleanup commits and ends the procedure; the return stops the checks below.
				cleanup();
				return;
			}
			AV20UserGUID = StringUtil.Trim( P00AL2_A286UserGUID[0]);
			AV21isActive = P00AL2_A299UserIsActive[0];
			AV22Hash = StringUtil.Trim( P00AL2_A300UserPasswordHash[0]);
			AV23Salt = StringUtil.Trim( P00AL2_A301UserPasswordSalt[0]);
			AV24Retries = P00AL2_A302UserLoginRetries[0];
			// The read cursor is closed before the update cursor may run on the same provider.
			pr_default.close(0);
			// The policy is looked up by the user's GUID, and its errors go to a list that is not
			// returned.
			new gamgetsecuritypolicy(context ).execute(  AV8CacheRepository,  AV20UserGUID, out  AV14SecurityPolicy, out  AV25IgnoredErrors) ;
			// The checks run in order: inactive, then locked, then password. An inactive or locked
			// user never has the password checked, and the count is not raised.
			if ( ! AV21isActive )
			{
				S111 (12);
			}
			else if ( ( AV14SecurityPolicy.gxTpr_Maxloginretries > 0 ) && ( AV24Retries >= AV14SecurityPolicy.gxTpr_Maxloginretries ) )
			{
				// With a maximum of 3 and a stored count of 3, the login fails with 18 even for a
				// right password. A maximum of 0 turns the lockout off.
				S111 (18);
			}
			else if ( ! PasswordMatches( AV10LoginPar.gxTpr_Userpassword, AV23Salt, AV22Hash) )
			{
				AV24Retries = AV24Retries+1;
				/* Using cursor P00AL3 */
				pr_default.execute(1, new Object[] {AV24Retries, AV20UserGUID});
				// Marks the User table as changed so that smart-cache entries for it are not
				// reused.
				pr_default.SmartCacheProvider.SetUpdated("User");
				// The attempt that reaches the maximum already reports 18. With a maximum of 3, a
				// count of 2 becomes 3 and gives 18, while a count of 1 becomes 2 and gives 11.
				S111 ((short)(( ( AV14SecurityPolicy.gxTpr_Maxloginretries > 0 ) && ( AV24Retries >= AV14SecurityPolicy.gxTpr_Maxloginretries ) ) ? 18 : 11));
			}
			else
			{
				// A count of 0 needs no write, so the reset runs only after earlier failures.
				if ( AV24Retries != 0 )
				{
					/* Using cursor P00AL3 */
					pr_default.execute(1, new Object[] {0, AV20UserGUID});
					pr_default.SmartCacheProvider.SetUpdated("User");
				}
				// The user API fills the user output from its GUID; errors of that display call
				// are not returned.
				AV13User.gxTpr_Guid = AV20UserGUID;
				new GeneXus.Programs.genexussecuritycommon.userapi(context ).execute( "Display", AV13User, out  AV25IgnoredErrors) ;
			}
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				// The trace holds the user GUID and the errors as JSON; the GUID is blank when the
				// login failed.
				context.StatusMessage( "GAMTrace-GAMAuthenticationLoginNewLUW &User:"+AV13User.gxTpr_Guid+" &Errors:"+AV18Errors.ToJSonString(false));
			}
			cleanup();
		}

		/// <summary>Adds the error with the given code.</summary>
		protected void S111( short code )
		{
			AV26Error = new SdtErrorSDT(context);
			AV26Error.gxTpr_Code = code;
			// The message text comes from the error-message domain for that code; entries are
			// added in call order.
			AV26Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV26Error.gxTpr_Code);
			AV18Errors.Add(AV26Error, 0);
		}

		static bool PasswordMatches( string password ,
									 string saltHex ,
									 string hashHex )
		{
			// A blank stored salt or hash never matches, whatever password is given.
			if ( String.IsNullOrEmpty( saltHex) || String.IsNullOrEmpty( hashHex) )
			{
				return false;
			}
			try
			{
				// A null password is hashed as an empty one. Convert.FromHexString accepts either
				// letter case, so "AB" and "ab" give the same byte.
				byte[] hash = Rfc2898DeriveBytes.Pbkdf2( password ?? "", Convert.FromHexString( saltHex), 10000, HashAlgorithmName.SHA256, 32);
				// FixedTimeEquals returns false when the lengths differ. Otherwise it compares
				// every byte, so timing does not show where the first difference lies.
				return CryptographicOperations.FixedTimeEquals( hash, Convert.FromHexString( hashHex));
			}
			catch ( FormatException )
			{
				return false;
			}
		}

		public override void cleanup( )
		{
			// Every exit passes through here, so this one commit covers both raising the count and
			// resetting it.
			context.CommitDataStores("gamauthenticationloginnewluw", pr_default);
			ExitApp();
		}

		public override void initialize( )
		{
			AV11AuthenticationType = new SdtCacheRepository_Authentication(context);
			AV12AuthenticationType2FA = new SdtCacheRepository_Authentication(context);
			AV13User = new SdtUserSDT(context);
			AV14SecurityPolicy = new SdtSecurityPolicySDT(context);
			AV15RedirURL = "";
			AV16ExternalOutput = new SdtGAMExternalAuthenticationOutputSDT(context);
			AV17Events = new SdtGAMAuthenticationUserExecuteEventsSDT(context);
			AV18Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV20UserGUID = "";
			AV22Hash = "";
			AV23Salt = "";
			P00AL2_A286UserGUID = new string[] {""} ;
			P00AL2_A299UserIsActive = new bool[1] ;
			P00AL2_A300UserPasswordHash = new string[] {""} ;
			P00AL2_A301UserPasswordSalt = new string[] {""} ;
			P00AL2_A302UserLoginRetries = new int[1] ;
			// The first buffer set matches the five columns read in getResults. The second is
			// empty because the update cursor returns nothing.
			pr_default = new DataStoreProvider(context, new gamauthenticationloginnewluw__default(),
				new Object[][] {
					new Object[] {
					P00AL2_A286UserGUID, P00AL2_A299UserIsActive, P00AL2_A300UserPasswordHash, P00AL2_A301UserPasswordSalt, P00AL2_A302UserLoginRetries
					}
					, new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private bool AV28isValidAuthenticationType ;
		private string AV29AuthenticationTypeName ;
		private string AV27MasterAuthRepositoryGUID ;
		private bool AV21isActive ;
		private int AV24Retries ;
		private string AV9ConnectionName ;
		private string AV15RedirURL ;
		private string AV20UserGUID ;
		private string AV22Hash ;
		private string AV23Salt ;
		private IDataStoreProvider pr_default ;
		private string[] P00AL2_A286UserGUID ;
		private bool[] P00AL2_A299UserIsActive ;
		private string[] P00AL2_A300UserPasswordHash ;
		private string[] P00AL2_A301UserPasswordSalt ;
		private int[] P00AL2_A302UserLoginRetries ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtGAMAuthenticationLoginParSDT AV10LoginPar ;
		private SdtCacheRepository_Authentication AV11AuthenticationType ;
		private SdtCacheRepository_Authentication AV12AuthenticationType2FA ;
		private SdtUserSDT AV13User ;
		private SdtSecurityPolicySDT AV14SecurityPolicy ;
		private SdtGAMExternalAuthenticationOutputSDT AV16ExternalOutput ;
		private SdtGAMAuthenticationUserExecuteEventsSDT AV17Events ;
		private SdtErrorSDT AV26Error ;
		private GXBaseCollection<SdtErrorSDT> AV18Errors ;
		private GXBaseCollection<SdtErrorSDT> AV25IgnoredErrors ;
	}

	public class gamauthenticationloginnewluw__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new UpdateCursor(def[1])
		  };
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00AL2;
				prmP00AL2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV10LoginPar__Username",GXType.NVarChar,100,0) ,
				new ParDef("@AV10LoginPar__Userauthtypename",GXType.NVarChar,60,0)
				};
				Object[] prmP00AL3;
				prmP00AL3 = new Object[] {
				new ParDef("@UserLoginRetries",GXType.Int32,9,0) ,
				new ParDef("@UserGUID",GXType.NChar,40,0)
				};
				def = new CursorDef[] {
					new CursorDef("P00AL2", "SELECT TOP 1 T1.[UserGUID], T1.[UserIsActive], T1.[UserPasswordHash], T1.[UserPasswordSalt], T1.[UserLoginRetries] FROM gam.[User] T1 WITH (NOLOCK) INNER JOIN gam.[UserRepository] T2 WITH (NOLOCK) ON T2.[UserGUID] = T1.[UserGUID] WHERE T2.[RepId] = @AV8CacheRepository__Id and T1.[UserName] = @AV10LoginPar__Username and T1.[UserAutTypeName] = @AV10LoginPar__Userauthtypename ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00AL2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00AL3", "UPDATE gam.[User] SET [UserLoginRetries]=@UserLoginRetries  WHERE [UserGUID] = @UserGUID", GxErrorMask.GX_NOMASK,prmP00AL3)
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
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					((bool[]) buf[1])[0] = rslt.getBool(2);
					((string[]) buf[2])[0] = rslt.getVarchar(3);
					((string[]) buf[3])[0] = rslt.getVarchar(4);
					((int[]) buf[4])[0] = rslt.getInt(5);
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
