/*
 * Looks up a country name by its id in gam.Country and returns it trimmed, or an empty string when
 * the id is blank or matches no row. execute stores the id, and initialize builds the provider
 * around one-element result arrays. executePrivate then opens cursor P00QL2, whose getResults in
 * the __default helper copies the row's columns into those arrays for executePrivate to read.
 */
using System;
using GeneXus;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamgetcountryname : GXProcedure
	{
		public gamgetcountryname( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsGAM = this.context.GetDataStore("GAM");
			dsDefault = this.context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Runs inside the caller's context and leaves its connections open at cleanup.
		/// </summary>
		public gamgetcountryname( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsGAM = this.context.GetDataStore("GAM");
			dsDefault = this.context.GetDataStore("Gam");
		}

		public void execute( string aP0_CountryId ,
							 out string aP1_CountryName )
		{
			this.AV10CountryId = aP0_CountryId;
			this.AV8CountryName = "" ;
			initialize();
			executePrivate();
			aP1_CountryName=this.AV8CountryName;
		}

		/// <summary>
		/// Passes a private field as the out argument and returns the name stored in
		/// AV8CountryName.
		/// </summary>
		public string executeUdp( string aP0_CountryId )
		{
			execute(aP0_CountryId, out aP1_CountryName);
			return AV8CountryName ;
		}

		/// <summary>
		/// Prepares a fresh instance with its own context and the caller's submit configuration,
		/// then hands it to Submit with executePrivateCatch as the callback.
		/// </summary>
		public void executeSubmit( string aP0_CountryId ,
								   out string aP1_CountryName )
		{
			gamgetcountryname objgamgetcountryname;
			objgamgetcountryname = new gamgetcountryname();
			objgamgetcountryname.AV10CountryId = aP0_CountryId;
			objgamgetcountryname.AV8CountryName = "" ;
			objgamgetcountryname.context.SetSubmitInitialConfig(context);
			objgamgetcountryname.initialize();
			Submit( executePrivateCatch, objgamgetcountryname);
			aP1_CountryName=this.AV8CountryName;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamgetcountryname)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// An id that is empty or only spaces skips the query, so the name stays "".
			if ( StringUtil.StrCmp(StringUtil.RTrim( AV10CountryId), "") != 0 )
			{
				AV8CountryName = "";
				// Trims both ends of the id, so " AR " is searched as "AR". The filter is sent as
				// a 9-character NChar parameter.
				AV11CountryIdFilter = StringUtil.Trim( AV10CountryId);
				/* Using cursor P00QL2 */
				pr_default.execute(0, new Object[] {AV11CountryIdFilter});
				// Status 101 marks the end of the cursor. The loop reads only the first matching
				// row and then breaks, and when no row matches the name stays "".
				while ( (pr_default.getStatus(0) != 101) )
				{
					A510CountryId = P00QL2_A510CountryId[0];
					A726CountryName = P00QL2_A726CountryName[0];
					// Trims the padded column value before returning it.
					AV8CountryName = StringUtil.Trim( A726CountryName);
					if (true) break;
				}
				pr_default.close(0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections() ;
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV8CountryName = "";
			AV11CountryIdFilter = "";
			scmdbuf = "";
			// One-element arrays that getResults fills for each fetched row. They are registered
			// with the provider below, so they must exist before pr_default is built.
			P00QL2_A510CountryId = new string[] {""} ;
			P00QL2_A726CountryName = new string[] {""} ;
			A510CountryId = "";
			A726CountryName = "";
			pr_default = new DataStoreProvider(context, new gamgetcountryname__default(),
				new Object[][] {
					new Object[] {
					P00QL2_A510CountryId, P00QL2_A726CountryName
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV10CountryId ;
		private string AV8CountryName ;
		private string AV11CountryIdFilter ;
		private string scmdbuf ;
		private string A510CountryId ;
		private string A726CountryName ;
		private IGxDataStore dsGAM;
		private IGxDataStore dsDefault;
		private IDataStoreProvider pr_default ;
		private string[] P00QL2_A510CountryId ;
		private string[] P00QL2_A726CountryName ;
		private string aP1_CountryName ;
	}

	public class gamgetcountryname__default : DataStoreHelperBase, IDataStoreHelper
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
				 Object[] prmP00QL2;
				 prmP00QL2 = new Object[] {
				 new ParDef("@AV11CountryIdFilter",GXType.NChar,9,0)
				 };
				 // Matches CountryId by equality and reads WITH (NOLOCK). GxCacheFrequency.OFF
				 // keeps this query out of the smart cache.
				 def = new CursorDef[] {
					 new CursorDef("P00QL2", "SELECT [CountryId], [CountryName] FROM gam.[Country] WITH (NOLOCK) WHERE [CountryId] = @AV11CountryIdFilter ORDER BY [CountryId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00QL2,1, GxCacheFrequency.OFF,false,true )
			};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			// Cursor 0 copies column 1 at length 9 and column 2 at length 120 into slot 0 of the
			// two buffers.
			switch ( cursor )
			{
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 9);
					((string[]) buf[1])[0] = rslt.getString(2, 120);
					return;
			}
		}

		public override string getDataStoreName( )
		{
			return "GAM" ;
		}

		public gamgetcountryname__default( )
		{
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}

	}

}
