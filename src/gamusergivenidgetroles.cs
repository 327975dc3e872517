/*
 * Loads the id and name of each role assigned to one user in one repository. executePrivate opens
 * the single ForEach cursor from the __default helper. For every row it builds a RoleSDT and
 * appends it to the output collection, stopping when the cursor reports end of data. The row
 * values arrive through one-element arrays that initialize registers with the DataStoreProvider
 * and that getResults fills for each fetched row.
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
	/// Returns the roles of a user in the repository, from gam.[UserMemRole] joined to gam.[Role],
	/// in role id order. No errors are produced; the flag (true at both calls) is not used.
	/// </summary>
	public class gamusergivenidgetroles : GXProcedure
	{
		public gamusergivenidgetroles( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_UserGUID ,
							 bool aP2_Flag ,
							 out GXBaseCollection<SdtRoleSDT> aP3_Roles ,
							 out GXBaseCollection<SdtErrorSDT> aP4_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9UserGUID = aP1_UserGUID;
			initialize();
			executePrivate();
			aP3_Roles=this.AV10Roles;
			aP4_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			/* Using cursor P00UR2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV9UserGUID)});
			// Status 101 marks end of data. An unknown user, or a user with no roles, leaves the
			// loop at once, and the caller gets an empty collection.
			while ( pr_default.getStatus(0) != 101 )
			{
				// The P00UR2 buffers hold only the current row, so their values are copied into a
				// new RoleSDT before readNext overwrites them. Role names are trimmed of
				// surrounding spaces.
				AV12Role = new SdtRoleSDT(context);
				AV12Role.gxTpr_Id = P00UR2_A2RoleId[0];
				AV12Role.gxTpr_Name = StringUtil.Trim( P00UR2_A17RoleName[0]);
				AV10Roles.Add(AV12Role, 0);
				pr_default.readNext(0);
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
			// Both output collections are created here, so callers always receive non-null
			// collections that may be empty. Nothing in this procedure ever adds to the errors
			// collection.
			AV10Roles = new GXBaseCollection<SdtRoleSDT>( context, "RoleSDT", "");
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			// These are single-slot arrays shared with the provider. getResults writes column 1
			// into the RoleId slot and column 2 into the RoleName slot for the current row.
			P00UR2_A2RoleId = new long[1] ;
			P00UR2_A17RoleName = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new gamusergivenidgetroles__default(),
				new Object[][] {
					new Object[] {
					P00UR2_A2RoleId, P00UR2_A17RoleName
					}
				}
			);
			pr_gam = new DataStoreProvider(context, new role_bc__gam(), new Object[][] {});
			context.Gx_err = 0;
		}

		private string AV9UserGUID ;
		private IDataStoreProvider pr_default ;
		private IDataStoreProvider pr_gam ;
		private long[] P00UR2_A2RoleId ;
		private string[] P00UR2_A17RoleName ;
		private SdtRoleSDT AV12Role ;
		private SdtCacheRepository AV8CacheRepository ;
		private GXBaseCollection<SdtRoleSDT> AV10Roles ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
	}

	public class gamusergivenidgetroles__default : DataStoreHelperBase, IDataStoreHelper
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
				Object[] prmP00UR2;
				prmP00UR2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV9UserGUID",GXType.NChar,40,0)
				};
				// The inner join returns only memberships that have a matching gam.[Role] row in
				// the same repository. Rows come ordered by RoleId, and the NOLOCK hints let the
				// read run without waiting on other transactions' locks.
				def = new CursorDef[] {
					new CursorDef("P00UR2", "SELECT T1.[RoleId], T2.[RoleName] FROM (gam.[UserMemRole] T1 WITH (NOLOCK) INNER JOIN gam.[Role] T2 WITH (NOLOCK) ON T2.[RepId] = T1.[RepId] AND T2.[RoleId] = T1.[RoleId]) WHERE T1.[RepId] = @AV8CacheRepository__Id and T1.[UserGUID] = @AV9UserGUID ORDER BY T1.[RoleId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00UR2,100, GxCacheFrequency.OFF,false,false )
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
					((long[]) buf[0])[0] = rslt.getLong(1);
					((string[]) buf[1])[0] = rslt.getVarchar(2);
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
