/*
 * Decides whether any of a session's roles grants a named application permission, and caches the
 * answer. executePrivate builds a key from the application, the permission, the token and the role
 * ids, then asks gamgetcache for it. On a hit it decodes the stored SdtCacheRolePrm. On a miss it
 * queries RoleAppPrm role by role, first on the base application when there is one and then on the
 * application itself, and stores the result through gamsetcache. gamcheckrolespermission__default
 * defines the two single-row queries and fills the P00DH buffers that initialize hands to
 * pr_default. The answer travels in the isOK ref parameter, which keeps the caller's value when no
 * row matches.
 */
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Http;
using GeneXus.Http.Client;
using GeneXus.Http.Server;
using GeneXus.Mime;
using GeneXus.Notifications;
using GeneXus.Procedure;
using GeneXus.Search;
using GeneXus.Security.API;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Web.Notifications;
using GeneXus.Web.Security;
using System;
using System.Xml.Serialization;
namespace GeneXus.Security.API
{
	public class gamcheckrolespermission : GXProcedure
	{
		public gamcheckrolespermission( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			// Both the "GAM" and "Gam" data stores are fetched; the cursors below name "GAM".
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamcheckrolespermission( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 GXBaseCollection<SdtSessionRoleSDT> aP1_Roles ,
							 SdtApplicationSDT aP2_Application ,
							 string aP3_ApplicationPermissionName ,
							 string aP4_RolePermissionToken ,
							 ref bool aP5_isOK )
		{
			this.AV13CacheRepository = aP0_CacheRepository;
			this.AV21Roles = aP1_Roles;
			this.AV9Application = aP2_Application;
			this.AV10ApplicationPermissionName = aP3_ApplicationPermissionName;
			this.AV22RolePermissionToken = aP4_RolePermissionToken;
			// isOK is both input and output: its incoming value is the answer when no role has a
			// matching row.
			this.AV17isOK = aP5_isOK;
			initialize();
			executePrivate();
			aP5_isOK=this.AV17isOK;
		}

		public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
								GXBaseCollection<SdtSessionRoleSDT> aP1_Roles ,
								SdtApplicationSDT aP2_Application ,
								string aP3_ApplicationPermissionName ,
								string aP4_RolePermissionToken )
		{
			// aP5_isOK is a field that nothing assigns before this call, so this entry point
			// starts from false.
			this.execute(aP0_CacheRepository, aP1_Roles, aP2_Application, aP3_ApplicationPermissionName, aP4_RolePermissionToken, ref aP5_isOK);
			return AV17isOK ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   GXBaseCollection<SdtSessionRoleSDT> aP1_Roles ,
								   SdtApplicationSDT aP2_Application ,
								   string aP3_ApplicationPermissionName ,
								   string aP4_RolePermissionToken ,
								   ref bool aP5_isOK )
		{
			gamcheckrolespermission objgamcheckrolespermission;
			objgamcheckrolespermission = new gamcheckrolespermission();
			objgamcheckrolespermission.AV13CacheRepository = aP0_CacheRepository;
			objgamcheckrolespermission.AV21Roles = aP1_Roles;
			objgamcheckrolespermission.AV9Application = aP2_Application;
			objgamcheckrolespermission.AV10ApplicationPermissionName = aP3_ApplicationPermissionName;
			objgamcheckrolespermission.AV22RolePermissionToken = aP4_RolePermissionToken;
			objgamcheckrolespermission.AV17isOK = aP5_isOK;
			objgamcheckrolespermission.context.SetSubmitInitialConfig(context);
			objgamcheckrolespermission.initialize();
			Submit( executePrivateCatch,objgamcheckrolespermission);
			aP5_isOK=this.AV17isOK;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamcheckrolespermission)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			if ( AV13CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMCheckRolesPermission ====== START ---");
				context.StatusMessage( "GAMTrace-&ApplicationPermissionName:"+AV10ApplicationPermissionName);
			}
			// The cache key joins application id, trimmed permission name, role-permission token
			// and the role ids in list order, e.g. application 12, "Edit", token "*", roles 3 and 5
			// give "AppId:12-Prm:Edit-*-3-5", so only callers with the same roles share an answer.
			AV27GAMCacheKey = "AppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV9Application.gxTpr_Id), 12, 0))+"-Prm:"+StringUtil.Trim( AV10ApplicationPermissionName)+"-"+AV22RolePermissionToken;
			AV32GXV1 = 1;
			while ( AV32GXV1 <= AV21Roles.Count )
			{
				AV27GAMCacheKey += "-"+StringUtil.Trim( StringUtil.Str( (decimal)(AV21Roles.Item(AV32GXV1).gxTpr_Id), 12, 0));
				AV32GXV1 = AV32GXV1+1;
			}
			GXt_char1 = AV28GAMCacheValue;
			// The key is passed by ref, so whatever value it holds after this call is the key
			// later given to gamsetcache. AV26Cache, filled here, is handed back to gamsetcache as
			// well.
			new gamgetcache(context ).execute(  AV13CacheRepository, "com.genexus.gam.prmbyrole", AV29GAMChacheAdditionalName, ref  AV27GAMCacheKey, out  AV26Cache, out  GXt_char1) ;
			AV28GAMCacheValue = GXt_char1;
			// A blank value means a cache miss. A hit restores Isok from JSON and skips every
			// query.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV28GAMCacheValue)) )
			{
				AV8CacheRolePrm.FromJSonString(AV28GAMCacheValue, null);
				AV17isOK = AV8CacheRolePrm.gxTpr_Isok;
			}
			else
			{
				// isDeny and isAllow are reset once per call, not per role, so an allow found for
				// one role carries over to later roles.
				AV16isDeny = false;
				AV25isAllow = false;
				// The queries always use the token "*", while the RolePermissionToken parameter
				// only feeds the cache key.
				AV23RoleAppPrmToken = "*";
				AV32GXV1 = 1;
				while ( AV32GXV1 <= AV21Roles.Count )
				{
					AV20Role = AV21Roles.Item(AV32GXV1);
					if ( AV13CacheRepository.gxTpr_Enabletracing > 0 )
					{
						context.StatusMessage( "GAMTrace-RepositoryId:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV13CacheRepository.gxTpr_Id), 9, 0))+context.GetMessage( "   RoleId:", "")+StringUtil.Trim( StringUtil.Str( (decimal)(AV20Role.gxTpr_Id), 12, 0))+context.GetMessage( "   ApplicationId:", "")+StringUtil.Trim( StringUtil.Str( (decimal)(AV9Application.gxTpr_Id), 12, 0))+"   Permission:"+AV10ApplicationPermissionName);
					}
					// A base application id of 0 means none, so only the application's own rows
					// are read.
					if ( AV9Application.gxTpr_Applicationbase != 0 )
					{
						/* Using cursor P00DH2 */
						pr_default.execute(0, new Object[] {AV13CacheRepository.gxTpr_Id, AV20Role.gxTpr_Id, AV9Application.gxTpr_Applicationbase, AV10ApplicationPermissionName, AV23RoleAppPrmToken});
						// Status 101 means no row. Because of the break below and TOP 1, this loop
						// body runs at most once and acts as an "if a row was found".
						while ( (pr_default.getStatus(0) != 101) )
						{
							A889RoleAppPrmToken = P00DH2_A889RoleAppPrmToken[0];
							A599AppPrmName = P00DH2_A599AppPrmName[0];
							A131AppId = P00DH2_A131AppId[0];
							A2RoleId = P00DH2_A2RoleId[0];
							A1RepId = P00DH2_A1RepId[0];
							A315RoleAppPrmType = P00DH2_A315RoleAppPrmType[0];
							A596AppPrmGUID = P00DH2_A596AppPrmGUID[0];
							// A base-application "A" sets isOK but not isAllow, so a later "R" can
							// still clear it.
							if ( StringUtil.StrCmp(A315RoleAppPrmType, "D") == 0 )
							{
								AV17isOK = false;
								AV16isDeny = true;
							}
							else if ( StringUtil.StrCmp(A315RoleAppPrmType, "A") == 0 )
							{
								AV17isOK = true;
							}
							else if ( StringUtil.StrCmp(A315RoleAppPrmType, "R") == 0 )
							{
								// As on the application itself, "R" does not undo an earlier
								// role's allow.
								if ( ! AV25isAllow )
								{
									AV17isOK = false;
								}
							}
							if ( AV13CacheRepository.gxTpr_Enabletracing > 0 )
							{
								context.StatusMessage( "GAMTrace-For each RoleAppPrm: RoleId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A2RoleId), 12, 0))+" BaseAppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A131AppId), 12, 0))+" &isOK:"+StringUtil.BoolToStr( AV17isOK));
							}
							break;
						}
						// The cursor is closed before pr_default runs cursor 1 for the same role.
						pr_default.close(0);
					}
					/* Using cursor P00DH3 */
					pr_default.execute(1, new Object[] {AV13CacheRepository.gxTpr_Id, AV20Role.gxTpr_Id, AV9Application.gxTpr_Id, AV10ApplicationPermissionName, AV23RoleAppPrmToken});
					while ( (pr_default.getStatus(1) != 101) )
					{
						A889RoleAppPrmToken = P00DH3_A889RoleAppPrmToken[0];
						A599AppPrmName = P00DH3_A599AppPrmName[0];
						A131AppId = P00DH3_A131AppId[0];
						A2RoleId = P00DH3_A2RoleId[0];
						A1RepId = P00DH3_A1RepId[0];
						A315RoleAppPrmType = P00DH3_A315RoleAppPrmType[0];
						A596AppPrmGUID = P00DH3_A596AppPrmGUID[0];
						// A row on the application itself overrides the base application's outcome
						// for this role. Clearing isDeny means a base "D" no longer stops the
						// search, and the type below sets isOK.
						AV16isDeny = false;
						if ( StringUtil.StrCmp(A315RoleAppPrmType, "D") == 0 )
						{
							AV17isOK = false;
							AV16isDeny = true;
						}
						else if ( StringUtil.StrCmp(A315RoleAppPrmType, "A") == 0 )
						{
							AV17isOK = true;
							AV25isAllow = true;
						}
						else if ( StringUtil.StrCmp(A315RoleAppPrmType, "R") == 0 )
						{
							// "R" clears the result only when no earlier row on the application
							// itself, on any role, has allowed, so such an allow outlasts an "R"
							// on a later role.
							if ( ! AV25isAllow )
							{
								AV17isOK = false;
							}
						}
						if ( AV13CacheRepository.gxTpr_Enabletracing > 0 )
						{
							context.StatusMessage( "GAMTrace-For each RoleAppPrm: RoleId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A2RoleId), 12, 0))+" AppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(A131AppId), 12, 0))+" &isOK:"+StringUtil.BoolToStr( AV17isOK));
						}
						break;
					}
					pr_default.close(1);
					// The first role whose final outcome is "D" ends the search with isOK false.
					// For example, roles 3 ("A") then 5 ("D") give false, and roles 5 ("D") then 3
					// ("A") also give false because role 3 is never read. Roles without rows leave
					// isOK as it was.
					if ( AV16isDeny )
					{
						break;
					}
					AV32GXV1 = AV32GXV1+1;
				}
				// A fresh object carries only Isok, so the cached JSON holds just the final
				// answer, even when that answer is the caller's unchanged input.
				AV8CacheRolePrm = new SdtCacheRolePrm(context);
				AV8CacheRolePrm.gxTpr_Isok = AV17isOK;
				AV28GAMCacheValue = AV8CacheRolePrm.ToJSonString(false, true);
				new gamsetcache(context ).execute(  AV13CacheRepository, ref  AV26Cache, AV27GAMCacheKey, AV28GAMCacheValue) ;
			}
			if ( AV13CacheRepository.gxTpr_Enabletracing > 0 )
			{
				// This final trace reports the answer whether it came from the cache or from the
				// queries.
				context.StatusMessage( "GAMTrace-Permission isOK...........:"+StringUtil.BoolToStr( AV17isOK));
				context.StatusMessage( "GAMTrace-==++-GAMCheckRolesPermission ====== END !!!");
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// As in the other procedures, connections are closed only for an instance that owns
			// its context.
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
			AV27GAMCacheKey = "";
			AV28GAMCacheValue = "";
			GXt_char1 = "";
			AV29GAMChacheAdditionalName = "";
			AV26Cache = new GeneXus.Utils.CacheAPI();
			AV8CacheRolePrm = new SdtCacheRolePrm(context);
			// The token is set here and again before the role loop, so every query uses "*".
			AV23RoleAppPrmToken = "*";
			AV20Role = new SdtSessionRoleSDT(context);
			scmdbuf = "";
			P00DH2_A889RoleAppPrmToken = new string[] {""} ;
			P00DH2_A599AppPrmName = new string[] {""} ;
			P00DH2_A131AppId = new long[1] ;
			P00DH2_A2RoleId = new long[1] ;
			P00DH2_A1RepId = new int[1] ;
			P00DH2_A315RoleAppPrmType = new string[] {""} ;
			P00DH2_A596AppPrmGUID = new string[] {""} ;
			A889RoleAppPrmToken = "";
			A599AppPrmName = "";
			A315RoleAppPrmType = "";
			A596AppPrmGUID = "";
			P00DH3_A889RoleAppPrmToken = new string[] {""} ;
			P00DH3_A599AppPrmName = new string[] {""} ;
			P00DH3_A131AppId = new long[1] ;
			P00DH3_A2RoleId = new long[1] ;
			P00DH3_A1RepId = new int[1] ;
			P00DH3_A315RoleAppPrmType = new string[] {""} ;
			P00DH3_A596AppPrmGUID = new string[] {""} ;
			// Each inner array lists, in SELECT column order, the buffers that getResults fills
			// for cursor 0 and cursor 1. executePrivate then reads element [0] of each buffer.
			pr_default = new DataStoreProvider(context, new gamcheckrolespermission__default(),
				new Object[][] {
					new Object[] {
					P00DH2_A889RoleAppPrmToken, P00DH2_A599AppPrmName, P00DH2_A131AppId, P00DH2_A2RoleId, P00DH2_A1RepId, P00DH2_A315RoleAppPrmType, P00DH2_A596AppPrmGUID
					}
					, new Object[] {
					P00DH3_A889RoleAppPrmToken, P00DH3_A599AppPrmName, P00DH3_A131AppId, P00DH3_A2RoleId, P00DH3_A1RepId, P00DH3_A315RoleAppPrmType, P00DH3_A596AppPrmGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		/// <summary>
		/// A 1-based index shared by the cache-key loop and the role loop; it is reset to 1 before
		/// each.
		/// </summary>
		private int AV32GXV1 ;
		private int A1RepId ;
		private long A131AppId ;
		private long A2RoleId ;
		private string AV10ApplicationPermissionName ;
		private string AV22RolePermissionToken ;
		private string AV27GAMCacheKey ;
		private string GXt_char1 ;
		private string AV23RoleAppPrmToken ;
		private string scmdbuf ;
		private string A889RoleAppPrmToken ;
		private string A599AppPrmName ;
		private string A315RoleAppPrmType ;
		private string A596AppPrmGUID ;
		private bool AV17isOK ;
		private bool AV16isDeny ;
		/// <summary>
		/// Only an "A" row on the application itself sets this, and it never resets within a call.
		/// </summary>
		private bool AV25isAllow ;
		private string AV28GAMCacheValue ;
		private string AV29GAMChacheAdditionalName ;
		private GeneXus.Data.IGxDataStore dsGAM ;
		private GeneXus.Data.IGxDataStore dsDefault ;
		private bool aP5_isOK ;
		private IDataStoreProvider pr_default ;
		private string[] P00DH2_A889RoleAppPrmToken ;
		private string[] P00DH2_A599AppPrmName ;
		private long[] P00DH2_A131AppId ;
		private long[] P00DH2_A2RoleId ;
		private int[] P00DH2_A1RepId ;
		private string[] P00DH2_A315RoleAppPrmType ;
		private string[] P00DH2_A596AppPrmGUID ;
		private string[] P00DH3_A889RoleAppPrmToken ;
		private string[] P00DH3_A599AppPrmName ;
		private long[] P00DH3_A131AppId ;
		private long[] P00DH3_A2RoleId ;
		private int[] P00DH3_A1RepId ;
		private string[] P00DH3_A315RoleAppPrmType ;
		private string[] P00DH3_A596AppPrmGUID ;
		private GeneXus.Utils.CacheAPI AV26Cache ;
		private GXBaseCollection<SdtSessionRoleSDT> AV21Roles ;
		private SdtApplicationSDT AV9Application ;
		private SdtCacheRepository AV13CacheRepository ;
		private SdtCacheRolePrm AV8CacheRolePrm ;
		private SdtSessionRoleSDT AV20Role ;
	}

	/// <summary>
	/// Describes the two RoleAppPrm lookups for the "GAM" data store and copies a fetched row into
	/// the caller's buffers.
	/// </summary>
	public class gamcheckrolespermission__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			// Definitions are built before use. The array order gives the cursor indexes 0 and 1
			// that executePrivate passes to pr_default.
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new ForEachCursor(def[1])
			};
		}

		/// <summary>
		/// The field is static, so every instance shares the definitions built by the first call.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00DH2;
				// Parameter order matches the placeholders in the SQL. Role and application ids
				// are Decimal(12,0) and the repository id is Int32(9,0).
				prmP00DH2 = new Object[] {
				new ParDef("@AV13CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV20Role__Id",GXType.Decimal,12,0) ,
				new ParDef("@AV9Appli_1Applicationbase",GXType.Decimal,12,0) ,
				new ParDef("@AV10ApplicationPermissionName",GXType.NVarChar,254,0) ,
				new ParDef("@AV23RoleAppPrmToken",GXType.NVarChar,254,0)
				};
				Object[] prmP00DH3;
				prmP00DH3 = new Object[] {
				new ParDef("@AV13CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV20Role__Id",GXType.Decimal,12,0) ,
				new ParDef("@AV9Application__Id",GXType.Decimal,12,0) ,
				new ParDef("@AV10ApplicationPermissionName",GXType.NVarChar,254,0) ,
				new ParDef("@AV23RoleAppPrmToken",GXType.NVarChar,254,0)
				};
				// The two queries differ only in the AppId parameter: the base application for
				// P00DH2 and the application itself for P00DH3. TOP 1 returns at most one row, and
				// NOLOCK reads without taking shared locks.
				def= new CursorDef[] {
					new CursorDef("P00DH2", "SELECT TOP 1 [RoleAppPrmToken], [AppPrmName], [AppId], [RoleId], [RepId], [RoleAppPrmType], [AppPrmGUID] FROM gam.[RoleAppPrm] WITH (NOLOCK) WHERE ([RepId] = @AV13CacheRepository__Id and [RoleId] = @AV20Role__Id and [AppId] = @AV9Appli_1Applicationbase) AND ([AppPrmName] = @AV10ApplicationPermissionName) AND ([RoleAppPrmToken] = @AV23RoleAppPrmToken) ORDER BY [RepId], [RoleId], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DH2,1, GxCacheFrequency.OFF ,false,true )
					,new CursorDef("P00DH3", "SELECT TOP 1 [RoleAppPrmToken], [AppPrmName], [AppId], [RoleId], [RepId], [RoleAppPrmType], [AppPrmGUID] FROM gam.[RoleAppPrm] WITH (NOLOCK) WHERE ([RepId] = @AV13CacheRepository__Id and [RoleId] = @AV20Role__Id and [AppId] = @AV9Application__Id) AND ([AppPrmName] = @AV10ApplicationPermissionName) AND ([RoleAppPrmToken] = @AV23RoleAppPrmToken) ORDER BY [RepId], [RoleId], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DH3,1, GxCacheFrequency.OFF ,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
					// Columns 1 to 7 go to buf[0] to buf[6] in SELECT order. The type is read as 1
					// character and the GUID as 40 characters.
					case 0 :
						((string[]) buf[0])[0] = rslt.getString(1, 254);
						((string[]) buf[1])[0] = rslt.getString(2, 254);
						((long[]) buf[2])[0] = rslt.getLong(3);
						((long[]) buf[3])[0] = rslt.getLong(4);
						((int[]) buf[4])[0] = rslt.getInt(5);
						((string[]) buf[5])[0] = rslt.getString(6, 1);
						((string[]) buf[6])[0] = rslt.getString(7, 40);
						return;
					case 1 :
						((string[]) buf[0])[0] = rslt.getString(1, 254);
						((string[]) buf[1])[0] = rslt.getString(2, 254);
						((long[]) buf[2])[0] = rslt.getLong(3);
						((long[]) buf[3])[0] = rslt.getLong(4);
						((int[]) buf[4])[0] = rslt.getInt(5);
						((string[]) buf[5])[0] = rslt.getString(6, 1);
						((string[]) buf[6])[0] = rslt.getString(7, 40);
						return;
			}
		}

		/// <summary>
		/// This name must match the data store the procedure looks up.
		/// </summary>
		public override string getDataStoreName( )
		{
			return "GAM";
		}

	}

}
