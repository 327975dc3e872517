/*
 * Defines the fifteen cursors of gamreturnidentificator on the GAM data store, in five groups of
 * three. Each group has a read with an update lock, an update of the row it read, and an insert.
 * Group one reads every gam.[SysPar] row in SysParId order. The other four each read one
 * repository's gam.[RepositoryNum] row for a fixed key: SecurityPolicy, Role, AppType or
 * Application. getCursors returns them in definition order, so a cursor's index is its position in
 * def, and getResults uses that index to choose which buffers to fill.
 */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Utils;
using System;
namespace GeneXus.Security.API
{
	/// <summary>
	/// The SQL of gamreturnidentificator: the "LastRepId" row of gam.[SysPar] (read, update, insert)
	/// and, for each per-repository key, its gam.[RepositoryNum] row (read, update, insert).
	/// </summary>
	public class gamreturnidentificator__default : DataStoreHelperBase, IDataStoreHelper
	{
		/// <summary>
		/// Positions 0, 3, 6, 9 and 12 are ForEachCursor reads, and the two positions after each
		/// are the UpdateCursor update and insert for the same table.
		/// </summary>
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new UpdateCursor(def[1])
			,new UpdateCursor(def[2])
			,new ForEachCursor(def[3])
			,new UpdateCursor(def[4])
			,new UpdateCursor(def[5])
			,new ForEachCursor(def[6])
			,new UpdateCursor(def[7])
			,new UpdateCursor(def[8])
			,new ForEachCursor(def[9])
			,new UpdateCursor(def[10])
			,new UpdateCursor(def[11])
			,new ForEachCursor(def[12])
			,new UpdateCursor(def[13])
			,new UpdateCursor(def[14])
		 };
		}

		/// <summary>
		/// def is static and built on the first call, and later instances reuse the same array.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				// The SysPar read takes no parameters because it has no WHERE clause and scans the
				// whole table.
				Object[] prmP00092;
				prmP00092 = new Object[] {
				};
				// The update binds the value first and the key second, matching SET before WHERE.
				// The insert binds key then value, matching its column list.
				Object[] prmP00093;
				prmP00093 = new Object[] {
				new ParDef("@SysParVal",GXType.NVarChar,254,0) ,
				new ParDef("@SysParId",GXType.NChar,60,0)
				};
				Object[] prmP00094;
				prmP00094 = new Object[] {
				new ParDef("@SysParId",GXType.NChar,60,0) ,
				new ParDef("@SysParVal",GXType.NVarChar,254,0)
				};
				// Each per-key read binds only the repository id, because the key string is a
				// literal in its SQL text.
				Object[] prmP000911;
				prmP000911 = new Object[] {
				new ParDef("@AV8RepId",GXType.Int32,9,0)
				};
				// The update binds RepNumLast and RepNumDate for SET, then RepId and RepNumId for
				// WHERE. The insert binds RepId and RepNumId first, as in its column list.
				Object[] prmP000912;
				prmP000912 = new Object[] {
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0)
				};
				Object[] prmP000913;
				prmP000913 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0) ,
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5)
				};
				// The Role, AppType and Application groups repeat this parameter layout exactly;
				// only the literal key in each SELECT differs.
				Object[] prmP000921;
				prmP000921 = new Object[] {
				new ParDef("@AV8RepId",GXType.Int32,9,0)
				};
				Object[] prmP000922;
				prmP000922 = new Object[] {
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0)
				};
				Object[] prmP000923;
				prmP000923 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0) ,
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5)
				};
				Object[] prmP000931;
				prmP000931 = new Object[] {
				new ParDef("@AV8RepId",GXType.Int32,9,0)
				};
				Object[] prmP000932;
				prmP000932 = new Object[] {
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0)
				};
				Object[] prmP000933;
				prmP000933 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0) ,
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5)
				};
				Object[] prmP000941;
				prmP000941 = new Object[] {
				new ParDef("@AV8RepId",GXType.Int32,9,0)
				};
				Object[] prmP000942;
				prmP000942 = new Object[] {
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0)
				};
				Object[] prmP000943;
				prmP000943 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RepNumId",GXType.NChar,40,0) ,
				new ParDef("@RepNumLast",GXType.Int64,12,0) ,
				new ParDef("@RepNumDate",GXType.DateTime,10,5)
				};
				// UPDLOCK holds update locks on the rows read until the transaction ends. A second
				// transaction reading the same row with UPDLOCK therefore waits until the first
				// commits or rolls back. The RepositoryNum reads fix both key columns and use TOP
				// 1, so each returns at most one row.
				def= new CursorDef[] {
					new CursorDef("P00092", "SELECT [SysParId], [SysParVal] FROM gam.[SysPar] WITH (UPDLOCK) ORDER BY [SysParId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00092,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00093", "UPDATE gam.[SysPar] SET [SysParVal]=@SysParVal  WHERE [SysParId] = @SysParId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00093)
					,new CursorDef("P00094", "INSERT INTO gam.[SysPar]([SysParId], [SysParVal]) VALUES(@SysParId, @SysParVal)", GxErrorMask.GX_NOMASK,prmP00094)
					,new CursorDef("P000911", "SELECT TOP 1 [RepNumId], [RepId], [RepNumLast], [RepNumDate] FROM gam.[RepositoryNum] WITH (UPDLOCK) WHERE [RepId] = @AV8RepId and [RepNumId] = 'SecurityPolicy' ORDER BY [RepId], [RepNumId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP000911,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P000912", "UPDATE gam.[RepositoryNum] SET [RepNumLast]=@RepNumLast, [RepNumDate]=@RepNumDate  WHERE [RepId] = @RepId AND [RepNumId] = @RepNumId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP000912)
					,new CursorDef("P000913", "INSERT INTO gam.[RepositoryNum]([RepId], [RepNumId], [RepNumLast], [RepNumDate]) VALUES(@RepId, @RepNumId, @RepNumLast, @RepNumDate)", GxErrorMask.GX_NOMASK,prmP000913)
					,new CursorDef("P000921", "SELECT TOP 1 [RepNumId], [RepId], [RepNumLast], [RepNumDate] FROM gam.[RepositoryNum] WITH (UPDLOCK) WHERE [RepId] = @AV8RepId and [RepNumId] = 'Role' ORDER BY [RepId], [RepNumId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP000921,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P000922", "UPDATE gam.[RepositoryNum] SET [RepNumLast]=@RepNumLast, [RepNumDate]=@RepNumDate  WHERE [RepId] = @RepId AND [RepNumId] = @RepNumId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP000922)
					,new CursorDef("P000923", "INSERT INTO gam.[RepositoryNum]([RepId], [RepNumId], [RepNumLast], [RepNumDate]) VALUES(@RepId, @RepNumId, @RepNumLast, @RepNumDate)", GxErrorMask.GX_NOMASK,prmP000923)
					,new CursorDef("P000931", "SELECT TOP 1 [RepNumId], [RepId], [RepNumLast], [RepNumDate] FROM gam.[RepositoryNum] WITH (UPDLOCK) WHERE [RepId] = @AV8RepId and [RepNumId] = 'AppType' ORDER BY [RepId], [RepNumId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP000931,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P000932", "UPDATE gam.[RepositoryNum] SET [RepNumLast]=@RepNumLast, [RepNumDate]=@RepNumDate  WHERE [RepId] = @RepId AND [RepNumId] = @RepNumId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP000932)
					,new CursorDef("P000933", "INSERT INTO gam.[RepositoryNum]([RepId], [RepNumId], [RepNumLast], [RepNumDate]) VALUES(@RepId, @RepNumId, @RepNumLast, @RepNumDate)", GxErrorMask.GX_NOMASK,prmP000933)
					,new CursorDef("P000941", "SELECT TOP 1 [RepNumId], [RepId], [RepNumLast], [RepNumDate] FROM gam.[RepositoryNum] WITH (UPDLOCK) WHERE [RepId] = @AV8RepId and [RepNumId] = 'Application' ORDER BY [RepId], [RepNumId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP000941,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P000942", "UPDATE gam.[RepositoryNum] SET [RepNumLast]=@RepNumLast, [RepNumDate]=@RepNumDate  WHERE [RepId] = @RepId AND [RepNumId] = @RepNumId", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP000942)
					,new CursorDef("P000943", "INSERT INTO gam.[RepositoryNum]([RepId], [RepNumId], [RepNumLast], [RepNumDate]) VALUES(@RepId, @RepNumId, @RepNumLast, @RepNumDate)", GxErrorMask.GX_NOMASK,prmP000943)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// SysPar columns are read as fixed-width strings, SysParId at 60 and SysParVal at
				// 254, the same sizes as their parameters.
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 60);
					((string[]) buf[1])[0] = rslt.getString(2, 254);
					return;
				// All four RepositoryNum reads share one column layout: RepNumId as a 40-character
				// string, RepId as an int, RepNumLast as a long and RepNumDate as a DateTime. The
				// caller's buffer arrays must follow that order and those types.
				case 3 :
				case 6 :
				case 9 :
				case 12 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					((int[]) buf[1])[0] = rslt.getInt(2);
					((long[]) buf[2])[0] = rslt.getLong(3);
					((DateTime[]) buf[3])[0] = rslt.getGXDateTime(4);
					return;
			}
		}

		public override string getDataStoreName( )
		{
			// All fifteen cursors run on the data store named GAM.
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
