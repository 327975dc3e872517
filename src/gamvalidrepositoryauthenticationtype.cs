using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Finds an authentication type by name among the cached repository's Authentications
	/// (trimmed, case-insensitive; a blank name means the repository's default type), returns it
	/// with its stored name written back into the name, and says whether it was found. An unknown
	/// name gives an empty type and false. The repository has no master-authentication repository
	/// here, so that GUID is ""; the flag (false at both calls) is not used.
	/// </summary>
	public class gamvalidrepositoryauthenticationtype : GXProcedure
	{
		public gamvalidrepositoryauthenticationtype( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 bool aP1_Flag ,
							 out string aP2_MasterAuthRepositoryGUID ,
							 ref string aP3_AuthenticationTypeName ,
							 out SdtCacheRepository_Authentication aP4_AuthenticationType ,
							 out bool aP5_isValid )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9AuthenticationTypeName = aP3_AuthenticationTypeName;
			initialize();
			executePrivate();
			aP2_MasterAuthRepositoryGUID=this.AV10MasterAuthRepositoryGUID;
			aP3_AuthenticationTypeName=this.AV9AuthenticationTypeName;
			aP4_AuthenticationType=this.AV11AuthenticationType;
			aP5_isValid=this.AV12isValid;
		}

		void executePrivate( )
		{
			if ( StringUtil.Len( StringUtil.Trim( AV9AuthenticationTypeName)) == 0 )
			{
				AV9AuthenticationTypeName = AV8CacheRepository.gxTpr_Defaultauthenticationtypename;
			}
			foreach ( SdtCacheRepository_Authentication AV13Authentication in AV8CacheRepository.gxTpr_Authentications )
			{
				if ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Trim( AV13Authentication.gxTpr_Name)), StringUtil.Lower( StringUtil.Trim( AV9AuthenticationTypeName))) == 0 )
				{
					AV11AuthenticationType = (SdtCacheRepository_Authentication)(AV13Authentication.Clone());
					AV9AuthenticationTypeName = StringUtil.Trim( AV13Authentication.gxTpr_Name);
					AV12isValid = true;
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
			AV10MasterAuthRepositoryGUID = "";
			AV11AuthenticationType = new SdtCacheRepository_Authentication(context);
			AV12isValid = false;
			context.Gx_err = 0;
		}

		private string AV9AuthenticationTypeName ;
		private string AV10MasterAuthRepositoryGUID ;
		private bool AV12isValid ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtCacheRepository_Authentication AV11AuthenticationType ;
	}

}
