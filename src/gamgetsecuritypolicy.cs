/*
 * Looks up the single security policy row that applies to a user in a repository and copies four
 * of its settings into a policy object. execute stores the inputs, initialize creates the result
 * object and the one-slot arrays that the data-store provider fills, and executePrivate runs
 * cursor 0. The helper class gamgetsecuritypolicy__default defines that cursor and copies its row
 * into those arrays through getResults.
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
	/// Returns the security policy that applies to a user in the repository: the user's own
	/// policy, else the repository's default one. An empty policy (Id 0) when there is none.
	/// </summary>
	public class gamgetsecuritypolicy : GXProcedure
	{
		public gamgetsecuritypolicy( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// initialize must run before executePrivate, because it builds pr_default and the result
		/// object that executePrivate fills. When no row matches, the out policy is that fresh
		/// object unchanged.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_UserGUID ,
							 out SdtSecurityPolicySDT aP2_SecurityPolicy ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9UserGUID = aP1_UserGUID;
			initialize();
			executePrivate();
			aP2_SecurityPolicy=this.AV10SecurityPolicy;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			/* Using cursor P00SP2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV9UserGUID)});
			// Status 101 means the cursor returned no row, and the policy then keeps its initial
			// values. The query has TOP 1, so at most one row is read, and index 0 of each array
			// holds it.
			if ( pr_default.getStatus(0) != 101 )
			{
				AV10SecurityPolicy.gxTpr_Id = P00SP2_A150SecPolId[0];
				AV10SecurityPolicy.gxTpr_Oauthtokenexpire = P00SP2_A151SecPolOauthTokenExpire[0];
				AV10SecurityPolicy.gxTpr_Oauthaccesscodeexpire = P00SP2_A152SecPolOauthAccessCodeExpire[0];
				AV10SecurityPolicy.gxTpr_Maxloginretries = P00SP2_A153SecPolMaxLoginRetries[0];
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
			AV10SecurityPolicy = new SdtSecurityPolicySDT(context);
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			// Each array has one slot because the provider writes the single fetched row into
			// index 0.
			P00SP2_A150SecPolId = new int[1] ;
			P00SP2_A151SecPolOauthTokenExpire = new int[1] ;
			P00SP2_A152SecPolOauthAccessCodeExpire = new int[1] ;
			P00SP2_A153SecPolMaxLoginRetries = new short[1] ;
			// The arrays are listed in the same order that getResults indexes buf. For example,
			// buf[0] receives SecPolId and buf[3] receives MaxLoginRetries, so reordering either
			// list puts values into the wrong fields.
			pr_default = new DataStoreProvider(context, new gamgetsecuritypolicy__default(),
				new Object[][] {
					new Object[] {
					P00SP2_A150SecPolId, P00SP2_A151SecPolOauthTokenExpire, P00SP2_A152SecPolOauthAccessCodeExpire, P00SP2_A153SecPolMaxLoginRetries
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV9UserGUID ;
		private IDataStoreProvider pr_default ;
		private int[] P00SP2_A150SecPolId ;
		private int[] P00SP2_A151SecPolOauthTokenExpire ;
		private int[] P00SP2_A152SecPolOauthAccessCodeExpire ;
		private short[] P00SP2_A153SecPolMaxLoginRetries ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtSecurityPolicySDT AV10SecurityPolicy ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
	}

	public class gamgetsecuritypolicy__default : DataStoreHelperBase, IDataStoreHelper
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
			// def is static, so the first instance builds the cursor definitions and every later
			// instance reuses them.
			if ( def == null )
			{
				// The values that executePrivate passes (repository id, then the trimmed user
				// GUID) follow the order of this ParDef list.
				Object[] prmP00SP2;
				prmP00SP2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV9UserGUID",GXType.NChar,40,0)
				};
				// A user's policy id of 0 (or no user) falls back to the repository's default policy.
				def = new CursorDef[] {
					new CursorDef("P00SP2", "SELECT TOP 1 [SecPolId], [SecPolOauthTokenExpire], [SecPolOauthAccessCodeExpire], [SecPolMaxLoginRetries] FROM gam.[SecurityPolicy] WITH (NOLOCK) WHERE [RepId] = @AV8CacheRepository__Id and [SecPolId] = COALESCE(NULLIF((SELECT [SecPolId] FROM gam.[User] WHERE [UserGUID] = @AV9UserGUID), 0), (SELECT [RepDefaultSecPolId] FROM gam.[Repository] WHERE [RepId] = @AV8CacheRepository__Id)) ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00SP2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Result columns are 1-based and buffers are 0-based, so column n lands in
				// buf[n-1]. MaxLoginRetries is read as a short to match its short[] buffer.
				case 0 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((int[]) buf[1])[0] = rslt.getInt(2);
					((int[]) buf[2])[0] = rslt.getInt(3);
					((short[]) buf[3])[0] = rslt.getShort(4);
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
