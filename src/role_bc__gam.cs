/*
 * Supplies a data-store helper for the "GAM" store that declares no cursors: getCursors first
 * ensures the shared empty definition array exists, then returns an empty cursor list, so
 * getResults has no rows to read and parameter setting goes straight to the base helper.
 */
using System;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class role_bc__gam : GeneXus.Data.NTier.DataStoreHelperBase , GeneXus.Data.NTier.IDataStoreHelper
	{
		/// <summary>
		/// Static, so every instance shares the one definition array built by cursorDefinitions.
		/// </summary>
		static GeneXus.Data.NTier.ADO.CursorDef[] def;

      public GeneXus.Data.NTier.ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new GeneXus.Data.NTier.ICursor[]{
          };
      }

      private void cursorDefinitions( )
      {
            // The array is built on the first getCursors call only and reused after that.
            if ( def == null )
            {
                def = new GeneXus.Data.NTier.ADO.CursorDef[0];
            }
      }

      /// <summary>
      /// With no cursors defined, there are no fields to copy into buf.
      /// </summary>
      public void getResults( int cursor ,
                              GeneXus.Data.NTier.IFieldGetter rslt ,
                              Object[] buf )
      {
      }

      public override string getDataStoreName( )
      {               
         return "GAM";
      }

      public role_bc__gam( )  {  }

      void GeneXus.Data.NTier.IDataStoreHelper.setParameters( int cursor ,
                                                              GeneXus.Data.NTier.IFieldSetter rslt ,
                                                              Object[] parms )
      {
         base.setParameters(cursor, rslt, parms);
      }
	}
}
