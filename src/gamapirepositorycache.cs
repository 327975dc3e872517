/*
 * Takes a mode and a repository whose Guid selects a cache entry; for "GET", it replaces that
 * repository with the cached JSON or records an error in the list that initialize creates.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Repository cache API. Mode "GET" fills the repository from the in-process repository cache
	/// (filled by gamloadrepositorycache) by its Guid; on a miss it returns error 1 and a repository
	/// with a blank Guid.
	/// </summary>
	public class gamapirepositorycache : GXProcedure
	{
		public gamapirepositorycache( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Mode ,
							 ref SdtCacheRepository aP1_CacheRepository ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV8Mode = aP0_Mode;
			this.AV9CacheRepository = aP1_CacheRepository;
			initialize();
			executePrivate();
			aP1_CacheRepository=this.AV9CacheRepository;
			aP2_Errors=this.AV10Errors;
		}

		void executePrivate( )
		{
			// The mode match is exact and case-sensitive, so any other mode, "get" included,
			// returns the repository unchanged and no errors.
			if ( StringUtil.StrCmp(AV8Mode, "GET") == 0 )
			{
				// The key is the trimmed Guid, so " g1 " and "g1" find the same entry.
				AV11Json = CacheAPI.Open( "gam.repository").Get( StringUtil.Trim( AV9CacheRepository.gxTpr_Guid));
				// The repository is replaced before the lookup is checked, so on a miss the caller
				// gets a fresh, empty object rather than the one it passed in.
				AV9CacheRepository = new SdtCacheRepository(context);
				if ( StringUtil.Len( AV11Json) > 0 )
				{
					AV9CacheRepository.FromJSonString(AV11Json, null);
				}
				else
				{
					AV12Error = new SdtErrorSDT(context);
					AV12Error.gxTpr_Code = 1;
					AV12Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV12Error.gxTpr_Code);
					AV10Errors.Add(AV12Error, 0);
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
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV11Json = "";
			context.Gx_err = 0;
		}

		private string AV8Mode ;
		private string AV11Json ;
		private SdtCacheRepository AV9CacheRepository ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtErrorSDT AV12Error ;
	}

}
