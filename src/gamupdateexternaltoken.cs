/*
 * Writes the external token fields of one session back to the GAM data store. execute stores the
 * session and repository, and executePrivate runs the single parameterized UPDATE cursor defined
 * in the __default helper. It then marks the Session table as changed for the smart cache and
 * commits. The session object comes back through ref as it was given, and nothing is read back
 * from the database.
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
	/// Stores the session's external token, its expiry and its refresh token in the session's row
	/// of gam.[Session] (repository and token) and commits.
	/// </summary>
	public class gamupdateexternaltoken : GXProcedure
	{
		public gamupdateexternaltoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 ref SdtSessionSDT aP1_Session )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9Session = aP1_Session;
			initialize();
			executePrivate();
			aP1_Session=this.AV9Session;
		}

		void executePrivate( )
		{
			/* Using cursor P00UE2 */
			pr_default.execute(0, new Object[] {AV9Session.gxTpr_Externaltoken, AV9Session.gxTpr_Externalexpires, AV9Session.gxTpr_Externalrefreshtoken, AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV9Session.gxTpr_Token)});
			pr_default.close(0);
			// Tells the smart cache provider that the Session table has changed, so cached reads
			// of it are not reused. This happens before the commit.
			pr_default.SmartCacheProvider.SetUpdated("Session") ;
			// Commits the update. If no row matches both the repository id and the token, the
			// UPDATE changes nothing and the commit still runs.
			context.CommitDataStores("gamupdateexternaltoken",pr_default);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			pr_default = new DataStoreProvider(context, new gamupdateexternaltoken__default(),
				new Object[][] {
					new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private IDataStoreProvider pr_default ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtSessionSDT AV9Session ;
	}

	public class gamupdateexternaltoken__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new UpdateCursor(def[0])
		  };
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// The cursor definitions are built only once and kept in a static field that every
			// instance of the helper shares.
			if ( def == null )
			{
				Object[] prmP00UE2;
				prmP00UE2 = new Object[] {
				new ParDef("@SesExtToken",GXType.NChar,120,0) ,
				new ParDef("@SesExtExpires",GXType.NVarChar,254,0) ,
				new ParDef("@SesExtRefreshToken",GXType.NVarChar,1024,0) ,
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV9Session__Token",GXType.NChar,120,0)
				};
				def = new CursorDef[] {
					new CursorDef("P00UE2", "UPDATE gam.[Session] SET [SesExtToken]=@SesExtToken, [SesExtExpires]=@SesExtExpires, [SesExtRefreshToken]=@SesExtRefreshToken  WHERE [RepId] = @AV8CacheRepository__Id and [SesToken] = @AV9Session__Token", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, prmP00UE2)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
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
