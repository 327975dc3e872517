/*
 * Builds the client connection from the web session, runs one lookup cursor for the first matching
 * user GUID, and passes that GUID to userapi to fill the user. On a match, the errors returned are
 * the list userapi gives back; without one, they are this procedure's own list holding error 11.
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
	/// Reads the user with a login and authentication type name (both trimmed, case-insensitive)
	/// from gam.[User]. There is no repository argument: when the web session holds the current
	/// client connection ("GAMConCli"), only users linked to its repository (gam.[UserRepository])
	/// are searched; otherwise the login and type alone decide. No such user gives error 11 and an
	/// empty user. The user found is read through userapi "Display".
	/// </summary>
	public class usergetbylogin : GXProcedure
	{
		public usergetbylogin( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_AuthenticationTypeName ,
							 string aP1_UserLogin ,
							 out SdtUserSDT aP2_User ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8AuthenticationTypeName = aP0_AuthenticationTypeName;
			this.AV9UserLogin = aP1_UserLogin;
			initialize();
			executePrivate();
			aP2_User=this.AV10User;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			// The session value is parsed as JSON into the client connection; only its repository
			// GUID is used below.
			AV12ConnectionCli.FromJSonString(context.GetSession().Get("GAMConCli"), null);
			/* Using cursor P00UL2 */
			pr_default.execute(0, new Object[] {StringUtil.Lower( StringUtil.Trim( AV9UserLogin)), StringUtil.Lower( StringUtil.Trim( AV8AuthenticationTypeName)), StringUtil.Trim( AV12ConnectionCli.gxTpr_Repository)});
			if ( pr_default.getStatus(0) != 101 )
			{
				// Only the GUID is set here; userapi "Display" reads the rest of the row into this
				// same object.
				AV10User.gxTpr_Guid = StringUtil.Trim( P00UL2_A286UserGUID[0]);
				// AV11Errors is replaced by the collection userapi returns, which holds error 20
				// if the user row cannot be read.
				new GeneXus.Programs.genexussecuritycommon.userapi(context ).execute( "Display", AV10User, out  AV11Errors) ;
			}
			else
			{
				AV13Error = new SdtErrorSDT(context);
				AV13Error.gxTpr_Code = 11;
				AV13Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context, AV13Error.gxTpr_Code);
				AV11Errors.Add(AV13Error, 0);
			}
			pr_default.close(0);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// A fresh user each run, so a login with no match returns an empty user rather than a
			// previous one.
			AV10User = new SdtUserSDT(context);
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV12ConnectionCli = new SdtCacheConnectionCli(context);
			P00UL2_A286UserGUID = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new usergetbylogin__default(),
				new Object[][] {
					new Object[] {
					P00UL2_A286UserGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV8AuthenticationTypeName ;
		private string AV9UserLogin ;
		private IDataStoreProvider pr_default ;
		private string[] P00UL2_A286UserGUID ;
		private SdtUserSDT AV10User ;
		private SdtErrorSDT AV13Error ;
		private SdtCacheConnectionCli AV12ConnectionCli ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
	}

	public class usergetbylogin__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00UL2;
				// Parameter order matches the value array passed to pr_default.execute: login (up
				// to 250), type name (up to 60), then repository GUID (40 characters).
				prmP00UL2 = new Object[] {
				new ParDef("@AV9UserLogin",GXType.NVarChar,250,0) ,
				new ParDef("@AV8AuthenticationTypeName",GXType.NVarChar,60,0) ,
				new ParDef("@AV12Conne_1Repository",GXType.NChar,40,0)
				};
				// An empty repository value turns off the repository test. Otherwise the user must
				// be linked, through gam.[UserRepository] joined to gam.[Repository], to the
				// repository with the given RepGUID. TOP 1 with ORDER BY UserGUID picks the lowest
				// GUID when several users match.
				def = new CursorDef[] {
					new CursorDef("P00UL2", "SELECT TOP 1 T1.[UserGUID] FROM gam.[User] T1 WITH (NOLOCK) WHERE RTRIM(LTRIM(LOWER(T1.[UserLogin]))) = @AV9UserLogin and RTRIM(LTRIM(LOWER(T1.[UserAutTypeName]))) = @AV8AuthenticationTypeName and (@AV12Conne_1Repository = '' or EXISTS (SELECT 1 FROM gam.[UserRepository] T2 WITH (NOLOCK) INNER JOIN gam.[Repository] T3 WITH (NOLOCK) ON T3.[RepId] = T2.[RepId] WHERE T2.[UserGUID] = T1.[UserGUID] and T3.[RepGUID] = @AV12Conne_1Repository)) ORDER BY T1.[UserGUID] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00UL2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Reads only the GUID, as a 40-character string.
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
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
