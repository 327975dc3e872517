/*
 * Delegates the name lookup to gamgetauthtypegivenauthtypename, which returns the type stored
 * under that name and a found flag. It then narrows the flag so it stays true only when that
 * stored type equals the requested one. A name that exists under a different type therefore gives
 * false.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Says whether the cached repository has an authentication type with the given name (trimmed,
	/// in any case) and of the given type.
	/// </summary>
	public class gamvalidrepositoryauthenticationtypename : GXProcedure
	{
		public gamvalidrepositoryauthenticationtypename( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_AutType ,
							 string aP2_AutTypeName ,
							 out bool aP3_isValid )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9AutType = aP1_AutType;
			this.AV10AutTypeName = aP2_AutTypeName;
			initialize();
			executePrivate();
			aP3_isValid=this.AV11isValid;
		}

		void executePrivate( )
		{
			new gamgetauthtypegivenauthtypename(context ).execute(  AV8CacheRepository,  AV10AutTypeName, out  AV12Type, out  AV11isValid) ;
			// Only the requested type is trimmed before the comparison: a requested " ABC " is
			// compared as "ABC", while the looked-up type is compared as returned.
			AV11isValid = AV11isValid && ( StringUtil.StrCmp(AV12Type, StringUtil.Trim( AV9AutType)) == 0 );
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV11isValid = false;
			AV12Type = "";
			context.Gx_err = 0;
		}

		private bool AV11isValid ;
		private string AV9AutType ;
		private string AV10AutTypeName ;
		private string AV12Type ;
		private SdtCacheRepository AV8CacheRepository ;
	}

}
