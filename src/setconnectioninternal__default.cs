/*
 * Defines three single-row SQL Server queries against the "GAM" data store and copies their
 * columns into caller-supplied buffers. getCursors builds the query definitions on first use and
 * keeps them in a static array shared by every instance. It then wraps each one in a
 * ForEachCursor. Cursor indexes 0, 1 and 2 follow the order of that array and match the case
 * numbers in getResults. Each query reads WITH (NOLOCK) and returns at most one row.
 */
using System;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;

namespace GeneXus.Security.API
{
	public class setconnectioninternal__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors()
		{
			cursorDefinitions();
			return new Cursor[]
			{
				new ForEachCursor(def[0]),new ForEachCursor(def[1]),new ForEachCursor(def[2])
			};
		}

		private void cursorDefinitions()
		{
			// Because def is static, the definitions are built once and reused by later instances
			// and later calls.
			if (def==null)
			{
				Object[] prmP00L62 = new Object[] {new ParDef("@AV44Session__User__Guid",GXType.VarChar,40,0), new ParDef("@AV14CacheRepository__Id",GXType.Int32,9,0)};
				Object[] prmP00L63 = new Object[] {new ParDef("@AV44Session__Token",GXType.VarChar,120,0), new ParDef("@AV44Session__User__Guid",GXType.VarChar,40,0)};
				Object[] prmP00L64 = new Object[] {new ParDef("@AV14CacheRepository__Id",GXType.Int32,9,0)};
				// Parameters bind by name from each prm array. Only the application lookup uses
				// the HARDLY_EVER cache frequency, and the other two use OFF.
				def = new CursorDef[] {
					new CursorDef("P00L62", "SELECT TOP 1 [RepId], [UserGUID] FROM gam.[UserRepository] WITH (NOLOCK) WHERE ([UserGUID] = @AV44Session__User__Guid) AND ([RepId] = @AV14CacheRepository__Id) ", false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00L62, 1, GxCacheFrequency.OFF, false, true),
					new CursorDef("P00L63", "SELECT TOP 1 T1.[RepId], T1.[UserGUID], T1.[SesToken], T2.[RepGUID] FROM (gam.[Session] T1 WITH (NOLOCK) INNER JOIN gam.[Repository] T2 WITH (NOLOCK) ON T2.[RepId] = T1.[RepId]) WHERE (T1.[SesToken] = @AV44Session__Token) AND (T1.[UserGUID] = @AV44Session__User__Guid) ORDER BY T1.[SesToken] ", false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00L63, 1, GxCacheFrequency.OFF, false, true),
					new CursorDef("P00L64", "SELECT TOP 1 [RepId], [AppId] FROM gam.[Application] WITH (NOLOCK) WHERE [RepId] = @AV14CacheRepository__Id ORDER BY [RepId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00L64, 1, GxCacheFrequency.HARDLY_EVER, false, true)
				};
			}
		}

		public void getResults( int cursor, IFieldGetter rslt, Object[] buf)
		{
			switch ( cursor )
			{
				// Each buf slot must already hold a one-element array of the exact type cast here,
				// or the cast throws. Any cursor index outside 0 to 2 returns without writing
				// anything.
				case 0 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((string[]) buf[1])[0] = rslt.getString(2, 40);
					return;
				// The null flag for UserGUID takes buf[2], so the token goes in buf[3] and RepGUID
				// in buf[4], not in buf[2] and buf[3].
				case 1 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((string[]) buf[1])[0] = rslt.getString(2, 40);
					((bool[]) buf[2])[0] = rslt.wasNull(2);
					((string[]) buf[3])[0] = rslt.getString(3, 120);
					((string[]) buf[4])[0] = rslt.getString(4, 40);
					return;
				// AppId is read as a long, while RepId is read as an int.
				case 2 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((long[]) buf[1])[0] = rslt.getLong(2);
					return;
			}
		}

		public override string getDataStoreName()
		{
			return "GAM";
		}

		void IDataStoreHelper.setParameters(int cursor, IFieldSetter rslt, Object[] parms)
		{
			base.setParameters(cursor, rslt,parms);
		}

		public setconnectioninternal__default()
		{
		}

		private static CursorDef[] def;

	}

}
