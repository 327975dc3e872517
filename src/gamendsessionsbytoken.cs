using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Ends sessions in gam.[Session] (status "F", end date now) and commits. It ends the session of
	/// the given repository and token; a device session (type 3) keeps its refresh token, any other
	/// loses it. With a parent token it also ends the user's parent session (found by token and user,
	/// in whatever repository) and the user's sessions whose external token is that parent token.
	/// Sessions already finished ("F") or failed ("R") are left alone. The helper's cursors that end
	/// sessions of every type at once (P00J14, P00J18, P00J111) are not used.
	/// </summary>
	public class gamendsessionsbytoken : GXProcedure
	{
		public gamendsessionsbytoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( int aP0_SessionRepId ,
							 string aP1_Token ,
							 string aP2_ParentToken ,
							 string aP3_UserGUID )
		{
			this.AV12SessionRepId = aP0_SessionRepId;
			this.AV14Token = aP1_Token;
			this.AV11ParentToken = aP2_ParentToken;
			this.AV15UserGUID = aP3_UserGUID;
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			AV9Now = DateTimeUtil.Now( context);
			/* Using cursors P00J12, P00J13 */
			pr_default.execute(0, new Object[] {AV9Now, "F", AV12SessionRepId, StringUtil.Trim( AV14Token)});
			pr_default.execute(1, new Object[] {AV9Now, "F", AV12SessionRepId, StringUtil.Trim( AV14Token)});
			if ( StringUtil.Len( StringUtil.Trim( AV11ParentToken)) > 0 )
			{
				/* Using cursor P00J15 */
				pr_default.execute(3, new Object[] {StringUtil.Trim( AV11ParentToken), StringUtil.Trim( AV15UserGUID)});
				AV13isParentFound = ( pr_default.getStatus(3) != 101 );
				AV10ParentRepId = P00J15_A1RepId[0];
				pr_default.close(3);
				if ( AV13isParentFound )
				{
					/* Using cursors P00J16, P00J17 */
					pr_default.execute(4, new Object[] {AV9Now, "F", AV10ParentRepId, StringUtil.Trim( AV11ParentToken)});
					pr_default.execute(5, new Object[] {AV9Now, "F", AV10ParentRepId, StringUtil.Trim( AV11ParentToken)});
				}
				/* Using cursors P00J19, P00J110 */
				pr_default.execute(7, new Object[] {AV9Now, "F", StringUtil.Trim( AV11ParentToken), StringUtil.Trim( AV15UserGUID)});
				pr_default.execute(8, new Object[] {AV9Now, "F", StringUtil.Trim( AV11ParentToken), StringUtil.Trim( AV15UserGUID)});
			}
			pr_default.SmartCacheProvider.SetUpdated("Session") ;
			context.CommitDataStores("gamendsessionsbytoken",pr_default);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			P00J15_A286UserGUID = new string[] {""} ;
			P00J15_n286UserGUID = new bool[] {false} ;
			P00J15_A276SesToken = new string[] {""} ;
			P00J15_A1RepId = new int[1] ;
			pr_default = new DataStoreProvider(context, new gamendsessionsbytoken__default(),
				new Object[][] {
					new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P00J15_A286UserGUID, P00J15_n286UserGUID, P00J15_A276SesToken, P00J15_A1RepId
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private int AV12SessionRepId ;
		private int AV10ParentRepId ;
		private string AV14Token ;
		private string AV11ParentToken ;
		private string AV15UserGUID ;
		private bool AV13isParentFound ;
		private DateTime AV9Now ;
		private IDataStoreProvider pr_default ;
		private string[] P00J15_A286UserGUID ;
		private bool[] P00J15_n286UserGUID ;
		private string[] P00J15_A276SesToken ;
		private int[] P00J15_A1RepId ;
	}

}
