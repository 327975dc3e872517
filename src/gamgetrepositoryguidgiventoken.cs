/*
 * Looks up a session token in gam.[Session] joined to gam.[Repository] and returns the owning
 * repository's GUID, trimmed. A blank token skips the database entirely. The executeUdp form
 * returns the GUID directly instead of through an out parameter.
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
	/// Returns the GUID of the repository that owns a session token; "" for a blank or unknown
	/// token.
	/// </summary>
	public class gamgetrepositoryguidgiventoken : GXProcedure
	{
		public gamgetrepositoryguidgiventoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Token ,
							 out string aP1_RepGUID )
		{
			this.AV8Token = aP0_Token;
			initialize();
			executePrivate();
			aP1_RepGUID=this.AV9RepGUID;
		}

		public string executeUdp( string aP0_Token )
		{
			execute(aP0_Token, out aP1_RepGUID);
			return AV9RepGUID ;
		}

		void executePrivate( )
		{
			// Whitespace-only tokens count as blank, because the length is taken after trimming.
			if ( StringUtil.Len( StringUtil.Trim( AV8Token)) != 0 )
			{
				/* Using cursor P00RG2 */
				pr_default.execute(0, new Object[] {StringUtil.Trim( AV8Token)});
				// Status 101 means no session row, which leaves the GUID at the "" set in
				// initialize.
				if ( pr_default.getStatus(0) != 101 )
				{
					AV9RepGUID = StringUtil.Trim( P00RG2_A285RepGUID[0]);
				}
				pr_default.close(0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// Reset on every call, so a failed lookup cannot return an earlier GUID.
			AV9RepGUID = "";
			P00RG2_A285RepGUID = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new gamgetrepositoryguidgiventoken__default(),
				new Object[][] {
					new Object[] {
					P00RG2_A285RepGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV8Token ;
		private string AV9RepGUID ;
		private string aP1_RepGUID ;
		private IDataStoreProvider pr_default ;
		private string[] P00RG2_A285RepGUID ;
	}

	public class gamgetrepositoryguidgiventoken__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
		  };
		}

		/// <summary>
		/// Built once on first use and shared by all instances.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00RG2;
				// The token is bound as a 120-character NChar.
				prmP00RG2 = new Object[] {
				new ParDef("@AV8Token",GXType.NChar,120,0)
				};
				// TOP 1 without ORDER BY means that if several session rows carry the same token,
				// the query does not fix which repository is returned.
				def = new CursorDef[] {
					new CursorDef("P00RG2", "SELECT TOP 1 T2.[RepGUID] FROM (gam.[Session] T1 WITH (NOLOCK) INNER JOIN gam.[Repository] T2 WITH (NOLOCK) ON T2.[RepId] = T1.[RepId]) WHERE T1.[SesToken] = @AV8Token ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00RG2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		/// <summary>
		/// The single column, RepGUID, is read as a fixed string 40 wide into buf[0]; the procedure
		/// trims it.
		/// </summary>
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
