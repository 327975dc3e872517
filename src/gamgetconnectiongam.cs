/*
 * Resolves a connection by looking up gam.[RepositoryConnection] joined to its repository, using
 * whichever of the two filters is non-blank after trimming. The result lands in an
 * SdtCacheConnectionCli. The error check afterwards tests only the name it received, so a skipped
 * query and a query with no row take the same error path. The web session is written only on
 * success.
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
	/// Finds a connection (gam.[RepositoryConnection]) by its name, its repository's GUID, or both,
	/// and returns it with its repository GUID. With SaveWebSession the connection's JSON is stored
	/// under the web-session key "GAMConCli", which makes it the current one. Neither name nor GUID,
	/// or no match, gives error 3.
	/// </summary>
	public class gamgetconnectiongam : GXProcedure
	{
		public gamgetconnectiongam( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_ConName ,
							 string aP1_RepositoryGUID ,
							 bool aP2_SaveWebSession ,
							 out SdtCacheConnectionCli aP3_ConnectionCli ,
							 out GXBaseCollection<SdtErrorSDT> aP4_Errors )
		{
			this.AV8ConName = aP0_ConName;
			this.AV9RepositoryGUID = aP1_RepositoryGUID;
			this.AV10SaveWebSession = aP2_SaveWebSession;
			initialize();
			executePrivate();
			aP3_ConnectionCli=this.AV11ConnectionCli;
			aP4_Errors=this.AV12Errors;
		}

		void executePrivate( )
		{
			// When both values are blank the query is skipped, because the SQL would otherwise
			// accept any connection of any repository.
			if ( ( StringUtil.Len( StringUtil.Trim( AV8ConName)) > 0 ) || ( StringUtil.Len( StringUtil.Trim( AV9RepositoryGUID)) > 0 ) )
			{
				/* Using cursor P00CG2 */
				pr_default.execute(0, new Object[] {StringUtil.Trim( AV8ConName), StringUtil.Trim( AV9RepositoryGUID)});
				// Status 101 means no row, and the connection object then keeps an empty name.
				if ( pr_default.getStatus(0) != 101 )
				{
					AV11ConnectionCli.gxTpr_Name = StringUtil.Trim( P00CG2_A30ConName[0]);
					AV11ConnectionCli.gxTpr_Repository = StringUtil.Trim( P00CG2_A285RepGUID[0]);
				}
				pr_default.close(0);
			}
			// A row whose trimmed name is empty is also treated as not found.
			if ( StringUtil.Len( AV11ConnectionCli.gxTpr_Name) == 0 )
			{
				AV13Error = new SdtErrorSDT(context);
				AV13Error.gxTpr_Code = 3;
				AV13Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV13Error.gxTpr_Code);
				AV12Errors.Add(AV13Error, 0);
			}
			else if ( AV10SaveWebSession )
			{
				// The connection is stored as its JSON text.
				context.GetSession().Set("GAMConCli", AV11ConnectionCli.ToJSonString(false, true));
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// New objects on each call keep anything from a previous call out of the result.
			AV11ConnectionCli = new SdtCacheConnectionCli(context);
			AV12Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			P00CG2_A30ConName = new string[] {""} ;
			P00CG2_A285RepGUID = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new gamgetconnectiongam__default(),
				new Object[][] {
					new Object[] {
					P00CG2_A30ConName, P00CG2_A285RepGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV8ConName ;
		private string AV9RepositoryGUID ;
		private bool AV10SaveWebSession ;
		private IDataStoreProvider pr_default ;
		private string[] P00CG2_A30ConName ;
		private string[] P00CG2_A285RepGUID ;
		private SdtCacheConnectionCli AV11ConnectionCli ;
		private GXBaseCollection<SdtErrorSDT> AV12Errors ;
		private SdtErrorSDT AV13Error ;
	}

	public class gamgetconnectiongam__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
		  };
		}

		/// <summary>
		/// Built once on the first getCursors call and shared by all instances.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// With name "" and repository GUID G, the first connection of repository G in name
			// order is returned. When both are given, the row must match both.
			if ( def == null )
			{
				Object[] prmP00CG2;
				// The name is bound as up to 254 characters and the GUID as a 40-character NChar.
				prmP00CG2 = new Object[] {
				new ParDef("@AV8ConName",GXType.NVarChar,254,0) ,
				new ParDef("@AV9RepositoryGUID",GXType.NChar,40,0)
				};
				// A blank name or GUID does not filter.
				def = new CursorDef[] {
					new CursorDef("P00CG2", "SELECT TOP 1 T1.[ConName], T2.[RepGUID] FROM (gam.[RepositoryConnection] T1 WITH (NOLOCK) INNER JOIN gam.[Repository] T2 WITH (NOLOCK) ON T2.[RepId] = T1.[RepId]) WHERE (@AV8ConName = '' or T1.[ConName] = @AV8ConName) AND (@AV9RepositoryGUID = '' or T2.[RepGUID] = @AV9RepositoryGUID) ORDER BY T1.[ConName] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00CG2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		/// <summary>
		/// Column 1, the name, is read as varchar into buf[0]. Column 2, the GUID, is read as a
		/// fixed string 40 wide into buf[1].
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				case 0 :
					((string[]) buf[0])[0] = rslt.getVarchar(1);
					((string[]) buf[1])[0] = rslt.getString(2, 40);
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
