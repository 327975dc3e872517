/*
 * Provides the data-store helper for the store named GAM, which declares no cursors: getCursors
 * prepares the shared definition array once and returns an empty cursor set, result reading does
 * nothing, and parameter binding is handed to the base helper.
 */
using System;
using System.Security;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.Types;
using GeneXus.Encryption;
using GeneXus.Http;
using GeneXus.Http.Server;
using GeneXus.Mail;
using GeneXus.Mime;
using GeneXus.Metadata;
using GeneXus.Cryptography;
using GeneXus.Reorg;
using GeneXus.Utils;
using GeneXus.Search;
using GeneXus.Procedure;
using GeneXus.Data.NTier;
namespace GeneXus.Security.API
{
	public class user_bc__gam : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{

		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			GeneXus.Data.NTier.ADO.Cursor[] cursors = new GeneXus.Data.NTier.ADO.Cursor[0];
			return cursors ;
		}

		private static GeneXus.Data.NTier.ADO.CursorDef[] def;
		private void cursorDefinitions( )
		{
			// The array is static, so it is created once and shared by every instance; it stays
			// empty.
			if ( def == null )
			{
				def = new GeneXus.Data.NTier.ADO.CursorDef[0];
			}
		}

		/// <summary>
		/// Nothing to read, since no cursor exists.
		/// </summary>
		public void getResults( int cursor ,  IFieldGetter rslt ,  Object[] buf)
		{
		}

		public override string getDataStoreName( )
		{
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,  IFieldSetter rslt ,  Object[] parms)
		{
			base.setParameters(cursor, rslt, parms);
		}

	}

}
