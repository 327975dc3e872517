using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the name of the first authentication type of the cached repository that has the
	/// given type; isValid is false and the name "" when there is none.
	/// </summary>
	public class getauthtypenamegivenauthtypefromcache : GXProcedure
	{
		public getauthtypenamegivenauthtypefromcache( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_AutType ,
							 out string aP2_AutTypeName ,
							 out bool aP3_isValid )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9AutType = aP1_AutType;
			initialize();
			executePrivate();
			aP2_AutTypeName=this.AV10AutTypeName;
			aP3_isValid=this.AV11isValid;
		}

		void executePrivate( )
		{
			foreach ( SdtCacheRepository_Authentication AV12Authentication in AV8CacheRepository.gxTpr_Authentications )
			{
				if ( StringUtil.StrCmp(StringUtil.Trim( AV12Authentication.gxTpr_Type), StringUtil.Trim( AV9AutType)) == 0 )
				{
					AV10AutTypeName = StringUtil.Trim( AV12Authentication.gxTpr_Name);
					AV11isValid = true;
					break;
				}
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV10AutTypeName = "";
			AV11isValid = false;
			context.Gx_err = 0;
		}

		private bool AV11isValid ;
		private string AV9AutType ;
		private string AV10AutTypeName ;
		private SdtCacheRepository AV8CacheRepository ;
	}

}
