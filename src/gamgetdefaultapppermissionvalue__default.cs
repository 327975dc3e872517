/*
 * Defines two single-row cursors over gam.[AppPrm] that share one column list and one result
 * layout and differ only in which application id fills the [AppId] filter. Matching is exact on
 * repository id, application id and permission name.
 */
using System;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Data-store helper of gamgetdefaultapppermissionvalue: reads a permission's definition in
	/// gam.[AppPrm], of the base application (P00DF2) or of the application itself (P00DF3).
	/// </summary>
	public class gamgetdefaultapppermissionvalue__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new ForEachCursor(def[1])
			};
		}

		/// <summary>
		/// Built once, on the first getCursors call, and reused by every later instance.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00DF2;
				// Both cursors take the same three parameters in the same order: repository id, an
				// application id and the permission name.
				prmP00DF2 = new Object[] {
				new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV17Appli_1Applicationbase",GXType.Int64,12,0) ,
				new ParDef("@AV14ApplicationPermissionName",GXType.NVarChar,254,0)
				};
				Object[] prmP00DF3;
				prmP00DF3 = new Object[] {
				new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV17Application__Id",GXType.Int64,12,0) ,
				new ParDef("@AV14ApplicationPermissionName",GXType.NVarChar,254,0)
				};
				def = new CursorDef[] {
					new CursorDef("P00DF2", "SELECT TOP 1 [AppPrmName], [AppId], [RepId], [AppPrmDefType], [AppPrmGUID], [AppPrmPgmName], [AppPrmPgmPar], [AppPrmTokenTypeGUID] FROM gam.[AppPrm] WITH (NOLOCK) WHERE [RepId] = @AV11CacheRepository__Id and [AppId] = @AV17Appli_1Applicationbase and [AppPrmName] = @AV14ApplicationPermissionName ORDER BY [RepId], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DF2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00DF3", "SELECT TOP 1 [AppPrmName], [AppId], [RepId], [AppPrmDefType], [AppPrmGUID], [AppPrmPgmName], [AppPrmPgmPar], [AppPrmTokenTypeGUID] FROM gam.[AppPrm] WITH (NOLOCK) WHERE [RepId] = @AV11CacheRepository__Id and [AppId] = @AV17Application__Id and [AppPrmName] = @AV14ApplicationPermissionName ORDER BY [RepId], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DF3,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		/// <summary>
		/// Both cursors select the same eight columns, so one body serves them. The buffer has 11
		/// slots because three nullable columns each add a flag.
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				case 0 :
				// wasNull follows the read of the same column and stores true in the next buffer
				// slot when that column is NULL. Columns 6, 7 and 8 give flags in buf[6], buf[8]
				// and buf[10].
				case 1 :
					((string[]) buf[0])[0] = rslt.getString(1, 254);
					((long[]) buf[1])[0] = rslt.getLong(2);
					((int[]) buf[2])[0] = rslt.getInt(3);
					((string[]) buf[3])[0] = rslt.getString(4, 1);
					((string[]) buf[4])[0] = rslt.getString(5, 40);
					((string[]) buf[5])[0] = rslt.getVarchar(6);
					((bool[]) buf[6])[0] = rslt.wasNull(6);
					((string[]) buf[7])[0] = rslt.getVarchar(7);
					((bool[]) buf[8])[0] = rslt.wasNull(7);
					((string[]) buf[9])[0] = rslt.getString(8, 40);
					((bool[]) buf[10])[0] = rslt.wasNull(8);
					return;
			}
		}

		/// <summary>
		/// All cursors here run against the data store named GAM.
		/// </summary>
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
