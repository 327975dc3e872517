/*
 * Loads the general settings through gamgetgamgeneralsetting, then resolves the files folder, so
 * both results come from one call; the settings passed in are not read, only replaced.
 */
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Fills the general settings and returns the folder of the module's files (GAM_FILES_PATH,
	/// else the working directory), ending with a path separator.
	/// </summary>
	public class getpathfilesgam : GXProcedure
	{
		public getpathfilesgam( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( ref SdtGAMGeneralSettingSDT aP0_GAMGeneralSettingSDT ,
							 out string aP1_Dir )
		{
			initialize();
			executePrivate();
			aP0_GAMGeneralSettingSDT=this.AV8GAMGeneralSettingSDT;
			aP1_Dir=this.AV9Dir;
		}

		void executePrivate( )
		{
			new gamgetgamgeneralsetting(context ).execute( out  AV8GAMGeneralSettingSDT) ;
			// Trimming makes a value of only blanks count as empty, which falls back to the
			// working directory.
			AV9Dir = StringUtil.Trim( Environment.GetEnvironmentVariable("GAM_FILES_PATH"));
			if ( StringUtil.Len( AV9Dir) == 0 )
			{
				AV9Dir = Directory.GetCurrentDirectory();
			}
			// The separator is added only when missing: on Linux "/data/gam" becomes "/data/gam/",
			// while "/data/gam/" stays as is.
			if ( ! AV9Dir.EndsWith(Path.DirectorySeparatorChar) )
			{
				AV9Dir += Path.DirectorySeparatorChar;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9Dir = "";
			context.Gx_err = 0;
		}

		private string AV9Dir ;
		private SdtGAMGeneralSettingSDT AV8GAMGeneralSettingSDT ;
	}

}
