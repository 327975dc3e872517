/*
 * Looks up one role by repository id and role id and returns it as a list of zero or one role.
 * execute stores the ids, and initialize creates both lists and a provider bound to two result
 * buffers. executePrivate runs the single SELECT of gamreturndefaultrepositoryroles__default,
 * whose getResults fills those buffers. The error list is created but never filled, so callers
 * always receive an empty one.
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
	/// Returns the repository's default role from gam.[Role]; no role when the default role id is 0
	/// or names no role of the repository. No errors are produced.
	/// </summary>
	public class gamreturndefaultrepositoryroles : GXProcedure
	{
		public gamreturndefaultrepositoryroles( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// The role id is a long to match the Int64 parameter of the query; the repository id is
		/// bound as Int32.
		/// </summary>
		public void execute( int aP0_RepositoryId ,
							 long aP1_DefaultRoleId ,
							 out GXBaseCollection<SdtRoleSDT> aP2_Roles ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8RepositoryId = aP0_RepositoryId;
			this.AV9DefaultRoleId = aP1_DefaultRoleId;
			initialize();
			executePrivate();
			aP2_Roles=this.AV10Roles;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			/* Using cursor P00DR2 */
			pr_default.execute(0, new Object[] {AV8RepositoryId, AV9DefaultRoleId});
			// Any status other than 101 is read as a found row from the buffers. The cursor is
			// closed in both cases.
			if ( pr_default.getStatus(0) != 101 )
			{
				AV12Role = new SdtRoleSDT(context);
				AV12Role.gxTpr_Id = P00DR2_A2RoleId[0];
				// The role name is trimmed before it is stored, and only the id and name are set
				// on the RoleSDT.
				AV12Role.gxTpr_Name = StringUtil.Trim( P00DR2_A17RoleName[0]);
				AV10Roles.Add(AV12Role, 0);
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
			// The roles list is created on every call, so a call with no match returns an empty
			// list rather than null.
			AV10Roles = new GXBaseCollection<SdtRoleSDT>( context, "RoleSDT", "");
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			// These are one-slot arrays: getResults writes row values at index 0, and the provider
			// holds these same array references, so executePrivate reads what was fetched.
			P00DR2_A2RoleId = new long[1] ;
			P00DR2_A17RoleName = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new gamreturndefaultrepositoryroles__default(),
				new Object[][] {
					new Object[] {
					P00DR2_A2RoleId, P00DR2_A17RoleName
					}
				}
			);
			context.Gx_err = 0;
		}

		private int AV8RepositoryId ;
		private long AV9DefaultRoleId ;
		private IDataStoreProvider pr_default ;
		private long[] P00DR2_A2RoleId ;
		private string[] P00DR2_A17RoleName ;
		private SdtRoleSDT AV12Role ;
		private GXBaseCollection<SdtRoleSDT> AV10Roles ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
	}

	public class gamreturndefaultrepositoryroles__default : DataStoreHelperBase, IDataStoreHelper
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
				Object[] prmP00DR2;
				prmP00DR2 = new Object[] {
				new ParDef("@AV8RepositoryId",GXType.Int32,9,0) ,
				new ParDef("@AV9DefaultRoleId",GXType.Int64,12,0)
				};
				// TOP 1 with both RepId and RoleId fixed in the WHERE clause returns at most one
				// row, so a role id that belongs to another repository yields none.
				def = new CursorDef[] {
					new CursorDef("P00DR2", "SELECT TOP 1 [RoleId], [RoleName] FROM gam.[Role] WITH (NOLOCK) WHERE [RepId] = @AV8RepositoryId and [RoleId] = @AV9DefaultRoleId ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DR2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Column 1 is read as a long for RoleId and column 2 as a varchar for RoleName, in
				// the order of the SELECT list.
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
