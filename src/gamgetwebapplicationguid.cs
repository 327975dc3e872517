/*
 * Reads one repository row by the cached repository's Id and returns its trimmed web application
 * GUID. execute stores the input, and initialize sets the result and builds the provider over a
 * one-slot array. executePrivate then runs the cursor and copies the value only when a row comes
 * back.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the GUID of the repository's web application (gam.[Repository].RepWebAppGUID); ""
	/// when the repository names none.
	/// </summary>
	public class gamgetwebapplicationguid : GXProcedure
	{
		public gamgetwebapplicationguid( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// The out value is "" when no repository has the given Id, because initialize sets it
		/// before the lookup and nothing overwrites it.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 out string aP1_WebAppGUID )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			initialize();
			executePrivate();
			aP1_WebAppGUID=this.AV9WebAppGUID;
		}

		void executePrivate( )
		{
			/* Using cursor P00WG2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id});
			if ( pr_default.getStatus(0) != 101 )
			{
				// The column is read as a fixed 40-character string, so it is trimmed before it is
				// returned.
				AV9WebAppGUID = StringUtil.Trim( P00WG2_A40RepWebAppGUID[0]);
			}
			pr_default.close(0);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9WebAppGUID = "";
			P00WG2_A40RepWebAppGUID = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new gamgetwebapplicationguid__default(),
				new Object[][] {
					new Object[] {
					P00WG2_A40RepWebAppGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV9WebAppGUID ;
		private IDataStoreProvider pr_default ;
		private string[] P00WG2_A40RepWebAppGUID ;
		private SdtCacheRepository AV8CacheRepository ;
	}

	public class gamgetwebapplicationguid__default : DataStoreHelperBase, IDataStoreHelper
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
			// def is static, so the cursor definition is built once and reused by every instance.
			if ( def == null )
			{
				Object[] prmP00WG2;
				prmP00WG2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0)
				};
				// TOP 1 with a filter on RepId reads at most one row, which lands in slot 0 of the
				// buffer.
				def = new CursorDef[] {
					new CursorDef("P00WG2", "SELECT TOP 1 [RepWebAppGUID] FROM gam.[Repository] WITH (NOLOCK) WHERE [RepId] = @AV8CacheRepository__Id ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00WG2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					return;
			}
		}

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
