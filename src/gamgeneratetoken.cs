using System;
using System.Security.Cryptography;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns a new random token of letters and digits, of the requested length but never shorter
	/// than a GUID's 36 characters (so gamgeneraterefreshtoken, asking for 32, gets 36), and the
	/// current time in Now when Now comes in empty.
	/// </summary>
	public class gamgeneratetoken : GXProcedure
	{
		public gamgeneratetoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 int aP1_Length ,
							 ref DateTime aP2_Now ,
							 out string aP3_Token )
		{
			this.AV8Length = aP1_Length;
			this.AV9Now = aP2_Now;
			initialize();
			executePrivate();
			aP2_Now=this.AV9Now;
			aP3_Token=this.AV10Token;
		}

		void executePrivate( )
		{
			if ( AV9Now == DateTime.MinValue )
			{
				AV9Now = DateTimeUtil.Now( context);
			}
			AV10Token = RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", Math.Max(AV8Length, 36));
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV10Token = "";
			context.Gx_err = 0;
		}

		private int AV8Length ;
		private DateTime AV9Now ;
		private string AV10Token ;
	}

}
