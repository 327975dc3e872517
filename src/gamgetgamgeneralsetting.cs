/*
 * Reads two process environment variables on every call, with no caching, and packs them into a
 * new SdtGAMGeneralSettingSDT.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the general settings: the tracing level from GAM_ENABLETRACING and the default
	/// repository GUID from GAM_DEFAULTREPOSITORY.
	/// </summary>
	public class gamgetgamgeneralsetting : GXProcedure
	{
		public gamgetgamgeneralsetting( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out SdtGAMGeneralSettingSDT aP0_GAMGeneralSettingSDT )
		{
			initialize();
			executePrivate();
			aP0_GAMGeneralSettingSDT=this.AV8GAMGeneralSettingSDT;
		}

		void executePrivate( )
		{
			// The text is parsed as a number with "." as the decimal separator and then cast to
			// short. So "2" gives tracing level 2, and "1.9" becomes 1.
			AV8GAMGeneralSettingSDT.gxTpr_Enabletracing = (short)(NumberUtil.Val( Environment.GetEnvironmentVariable("GAM_ENABLETRACING"), "."));
			// Spaces around the repository GUID are trimmed.
			AV8GAMGeneralSettingSDT.gxTpr_Defaultrepository = StringUtil.Trim( Environment.GetEnvironmentVariable("GAM_DEFAULTREPOSITORY"));
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
			context.Gx_err = 0;
		}

		private SdtGAMGeneralSettingSDT AV8GAMGeneralSettingSDT ;
	}

}
