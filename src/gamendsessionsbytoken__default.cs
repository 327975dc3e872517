/*
 * Defines the SQL statements of the GAM data store that end sessions. Nine UPDATE statements close
 * a session by setting its end date and status, and one SELECT reads a session by parent token and
 * user GUID. Callers address statements by their index in the array from getCursors, so the order
 * of def and of that array must stay the same. getResults fills row buffers only for index 3, the
 * single read statement. Every UPDATE skips rows whose status is already 'F' or 'R', so such
 * sessions keep their end date.
 */
using System;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamendsessionsbytoken__default : DataStoreHelperBase, IDataStoreHelper
	{
		/// <summary>
		/// Copies the current row of the SELECT into the caller's single-element buffers: buf[0] is
		/// UserGUID (read as 40 characters) and buf[1] its null flag, buf[2] is SesToken (120
		/// characters) and buf[3] is RepId. Columns 1 to 3 follow the SELECT list of P00J15; any
		/// other cursor number leaves the buffers as they are.
		/// </summary>
		public void getResults( int cursor ,
                                IFieldGetter rslt ,
                                Object[] buf )
		{
			switch ( cursor )
			{
				case 3 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					((bool[]) buf[1])[0] = rslt.wasNull(1);
					((string[]) buf[2])[0] = rslt.getString(2, 120);
					((int[]) buf[3])[0] = rslt.getInt(3);
					return;
			}
		}

		/// <summary>
		/// Ties these statements to the data store registered under this name.
		/// </summary>
		public override string getDataStoreName( )
		{
			return "GAM";
		}

		/// <summary>
		/// Wraps each entry of def in position order. Index 3 is the only ForEachCursor because it
		/// is the only statement that returns rows. Reordering the array would break the indexes
		/// callers pass and the case in getResults.
		/// </summary>
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new UpdateCursor(def[0])
			,new UpdateCursor(def[1])
			,new UpdateCursor(def[2])
			,new ForEachCursor(def[3])
			,new UpdateCursor(def[4])
			,new UpdateCursor(def[5])
			,new UpdateCursor(def[6])
			,new UpdateCursor(def[7])
			,new UpdateCursor(def[8])
			,new UpdateCursor(def[9])
		  };
		}

		/// <summary>
		/// Static, so the statements are built once and then shared by every instance.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// Only the first call fills def; later calls reuse it.
			if ( def == null )
			{
				// Each prm array declares the parameters of the statement with the same suffix,
				// giving type and size. Tokens are 120 characters, user GUIDs 40 and the status 1,
				// the same widths getResults reads.
				Object[] prmP00J12;
				prmP00J12 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV12SessionRepId",GXType.Int32,9,0) ,
				new ParDef("@AV14Token",GXType.NChar,120,0)
				};
				Object[] prmP00J13;
				prmP00J13 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV12SessionRepId",GXType.Int32,9,0) ,
				new ParDef("@AV14Token",GXType.NChar,120,0)
				};
				Object[] prmP00J14;
				prmP00J14 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV12SessionRepId",GXType.Int32,9,0) ,
				new ParDef("@AV14Token",GXType.NChar,120,0)
				};
				Object[] prmP00J15;
				prmP00J15 = new Object[] {
				new ParDef("@AV11ParentToken",GXType.NChar,120,0) ,
				new ParDef("@AV15UserGUID",GXType.NChar,40,0)
				};
				Object[] prmP00J16;
				prmP00J16 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV10ParentRepId",GXType.Int32,9,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0)
				};
				Object[] prmP00J17;
				prmP00J17 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV10ParentRepId",GXType.Int32,9,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0)
				};
				Object[] prmP00J18;
				prmP00J18 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV10ParentRepId",GXType.Int32,9,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0)
				};
				Object[] prmP00J19;
				prmP00J19 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0) ,
				new ParDef("@AV15UserGUID",GXType.NChar,40,0)
				};
				Object[] prmP00J110;
				prmP00J110 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0) ,
				new ParDef("@AV15UserGUID",GXType.NChar,40,0)
				};
				Object[] prmP00J111;
				prmP00J111 = new Object[] {
				new ParDef("@SesEndDate",GXType.DateTime,10,5) ,
				new ParDef("@SesSts",GXType.NChar,1,0) ,
				new ParDef("@AV11ParentToken",GXType.NChar,120,0) ,
				new ParDef("@AV15UserGUID",GXType.NChar,40,0)
				};
				// The three groups of three UPDATEs differ in how the session is found: by
				// repository id and token (P00J12-14), by parent repository id and parent token
				// (P00J16-18), or by external token and user GUID (P00J19-111). Within a group the
				// first matches SesType 3, the second any other type and the third every type.
				// P00J12 and P00J19 leave SesRefreshToken unchanged; the others blank it. The
				// SELECT reads WITH (NOLOCK) and TOP 1, so it does not wait on locked rows and
				// returns at most one row.
				def= new CursorDef[] {
					new CursorDef("P00J12", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts  WHERE ([RepId] = @AV12SessionRepId and [SesToken] = @AV14Token) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] = 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J12)
					,new CursorDef("P00J13", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([RepId] = @AV12SessionRepId and [SesToken] = @AV14Token) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] <> 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J13)
					,new CursorDef("P00J14", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([RepId] = @AV12SessionRepId and [SesToken] = @AV14Token) AND ([SesSts] <> 'F' and [SesSts] <> 'R')", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J14)
					,new CursorDef("P00J15", "SELECT TOP 1 [UserGUID], [SesToken], [RepId] FROM gam.[Session] WITH (NOLOCK) WHERE ([SesToken] = @AV11ParentToken) AND ([UserGUID] = @AV15UserGUID) ORDER BY [SesToken] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00J15,1, GxCacheFrequency.OFF ,false,true )
					,new CursorDef("P00J16", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([RepId] = @AV10ParentRepId and [SesToken] = @AV11ParentToken) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] = 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J16)
					,new CursorDef("P00J17", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([RepId] = @AV10ParentRepId and [SesToken] = @AV11ParentToken) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] <> 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J17)
					,new CursorDef("P00J18", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([RepId] = @AV10ParentRepId and [SesToken] = @AV11ParentToken) AND ([SesSts] <> 'F' and [SesSts] <> 'R')", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J18)
					,new CursorDef("P00J19", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts  WHERE ([SesExtToken] = @AV11ParentToken and [UserGUID] = @AV15UserGUID) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] = 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J19)
					,new CursorDef("P00J110", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([SesExtToken] = @AV11ParentToken and [UserGUID] = @AV15UserGUID) AND ([SesSts] <> 'F' and [SesSts] <> 'R') AND ([SesType] <> 3)", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J110)
					,new CursorDef("P00J111", "UPDATE gam.[Session] SET [SesEndDate]=@SesEndDate, [SesSts]=@SesSts, [SesRefreshToken]=''  WHERE ([SesExtToken] = @AV11ParentToken and [UserGUID] = @AV15UserGUID) AND ([SesSts] <> 'F' and [SesSts] <> 'R')", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00J111)
				};
			}
		}

		/// <summary>
		/// Binding is left to the base helper, so the values the caller passes must follow the
		/// order of that statement's prm array in def.
		/// </summary>
		void IDataStoreHelper.setParameters( int cursor ,
                                     IFieldSetter stmt ,
                                     Object[] parms )
		{
			base.setParameters(cursor, stmt, parms);
		}

	}

}
