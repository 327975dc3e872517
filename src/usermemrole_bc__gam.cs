/*
 * Serves as the helper for the data store named "GAM", declaring no cursors. getCursors runs
 * cursorDefinitions and then returns an empty cursor array. Result reading is a no-op, and
 * parameter setting goes to the base class.
 */
#pragma warning disable 162
using System;
using GeneXus.Data.ADO;

namespace GeneXus.Security.API {
	public class usermemrole_bc__gam: GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		/// <summary>
		/// Static, so one empty definition array is shared by every instance once it is first
		/// created.
		/// </summary>
		private static GeneXus.Data.NTier.ADO.CursorDef[] def;
		public  GeneXus.Data.NTier.ICursor[] getCursors( )
		{
			cursorDefinitions();
			GeneXus.Data.NTier.ICursor[] cursors = new GeneXus.Data.NTier.ADO.Cursor[]{
			};
			return cursors;
		}

		private  void cursorDefinitions( )
		{
			if ( def == null )
			{
				 def = new GeneXus.Data.NTier.ADO.CursorDef[] {
			 };
			}
		}

		/// <summary>
		/// With no cursors defined, there are no fields to copy into buf.
		/// </summary>
		public  void getResults( int cursor ,GeneXus.Data.NTier.IFieldGetter rslt ,Object[] buf )
		{
		}

		public override string getDataStoreName( )
		{
			return "GAM";
		}

		public usermemrole_bc__gam( )
		{

		}

		/// <summary>
		/// Explicit interface implementation that simply forwards to the base class's
		/// setParameters.
		/// </summary>
		void GeneXus.Data.NTier.IDataStoreHelper.setParameters( int cursor ,GeneXus.Data.NTier.IFieldSetter rslt ,Object[] parms )
		{
			base.setParameters( cursor ,rslt ,parms );
		}

	}

}
