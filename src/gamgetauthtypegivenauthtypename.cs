using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the type of the cached repository's authentication type with the given name (names
	/// compare trimmed and in any case); isValid is false and the type "" when there is none.
	/// </summary>
	public class gamgetauthtypegivenauthtypename : GXProcedure
	{
		public gamgetauthtypegivenauthtypename( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_AutTypeName ,
							 out string aP2_AutType ,
							 out bool aP3_isValid )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9AutTypeName = aP1_AutTypeName;
			initialize();
			executePrivate();
			aP2_AutType=this.AV10AutType;
			aP3_isValid=this.AV11isValid;
		}

		void executePrivate( )
		{
			foreach ( SdtCacheRepository_Authentication AV12Authentication in AV8CacheRepository.gxTpr_Authentications )
			{
				if ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Trim( AV12Authentication.gxTpr_Name)), StringUtil.Lower( StringUtil.Trim( AV9AutTypeName))) == 0 )
				{
					AV10AutType = StringUtil.Trim( AV12Authentication.gxTpr_Type);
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
			AV10AutType = "";
			AV11isValid = false;
			context.Gx_err = 0;
		}

		private bool AV11isValid ;
		private string AV9AutTypeName ;
		private string AV10AutType ;
		private SdtCacheRepository AV8CacheRepository ;
	}

}
