/*
 * Supplies a data store helper tied to the store named GAM that declares no cursors. It hands back
 * an empty cursor list, reads no results, and passes parameter binding to the base helper.
 */
using System;
using System.Data.Common;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class securitypolicy_bc__gam : GeneXus.Data.NTier.DataStoreHelperBase, IDataStoreHelper
	{
		/// <summary>
		/// Shared by all instances and set to an empty array on the first getCursors call, then
		/// left as is.
		/// </summary>
		private static CursorDef[] def;
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			ICursor[] cursors = new ICursor[0] ;
			return cursors;
		}

		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				def = new CursorDef[0];
			}
		}

		public void getResults( int cursor ,
                               IFieldGetter rslt ,
                               Object[] buf )
		{
		}

		public override string getDataStoreName( )
		{
			// The store name this helper answers to.
			return "GAM";
		}

		public securitypolicy_bc__gam( ) : base()
		{
		}

		void IDataStoreHelper.setParameters( int cursor ,
                               IFieldSetter rslt ,
                               Object[] parms )
		{
			base.setParameters( cursor, rslt, parms);
		}

	}

}
