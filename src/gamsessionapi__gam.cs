/*
 * Defines a data store named "GAM" with no cursors: getCursors fills the shared definition array
 * once with an empty one and returns no cursors, getResults reads nothing, and parameter setting
 * goes to the base helper.
 */
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Http.Server;
using GeneXus.Procedure;
using GeneXus.Search;
using GeneXus.Utils;
using System;
using System.Data.SqlTypes;
namespace GeneXus.Security.API
{
   public class gamsessionapi__gam : DataStoreHelperBase, IDataStoreHelper
   {
      /// <summary>
      /// Static, so shared by all instances; null until the first getCursors call.
      /// </summary>
      private static CursorDef[] def ;
      public ICursor[] getCursors()
      {
         cursorDefinitions();
         return new Cursor[0];
      }
      private void cursorDefinitions()
      {
         if ( def == null )
         {
             def = new CursorDef[0] ;
         }
      }
      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
      }
      public override String getDataStoreName()
      {
         return "GAM";
      }
      void IDataStoreHelper.setParameters( int cursor ,
                                           IFieldSetter rslt ,
                                           Object[] parms )
      {
         // Reached only through an IDataStoreHelper reference.
         base.setParameters(cursor, rslt, parms);
      }
   }
}
