using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Reads the session kept as JSON under "GAMSession" in the web session; an empty session when
	/// none is kept.
	/// </summary>
	public class gamreadwebsessionsession : GXProcedure
	{
		public gamreadwebsessionsession( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out SdtSessionSDT aP0_Session )
		{
			initialize();
			executePrivate();
			aP0_Session=this.AV8Session;
		}

		void executePrivate( )
		{
			AV9Json = context.GetSession().Get("GAMSession");
			if ( StringUtil.Len( StringUtil.Trim( AV9Json)) != 0 )
			{
				AV8Session.FromJSonString(AV9Json, null);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8Session = new SdtSessionSDT(context);
			AV9Json = "";
			context.Gx_err = 0;
		}

		private string AV9Json ;
		private SdtSessionSDT AV8Session ;
	}

}
