using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns a new user role membership component loaded with the stored membership of the key
	/// (its messages tell when there is none).
	/// </summary>
	public class usermemroleloader : GXProcedure
	{
		public usermemroleloader( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Userguid ,
							 int aP1_Repid ,
							 long aP2_Usermemroleroleid ,
							 out SdtUserMemRole aP3_UserMemRole )
		{
			this.AV8Userguid = aP0_Userguid;
			this.AV9Repid = aP1_Repid;
			this.AV10Usermemroleroleid = aP2_Usermemroleroleid;
			initialize();
			executePrivate();
			aP3_UserMemRole=this.AV11UserMemRole;
		}

		void executePrivate( )
		{
			AV11UserMemRole.Load(AV8Userguid, AV9Repid, AV10Usermemroleroleid);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV11UserMemRole = new SdtUserMemRole(context);
			context.Gx_err = 0;
		}

		private string AV8Userguid ;
		private int AV9Repid ;
		private long AV10Usermemroleroleid ;
		private SdtUserMemRole AV11UserMemRole ;
	}

}
