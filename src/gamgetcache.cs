using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Opens the named cache of the repository (one per cache name, additional name and repository
	/// id) and returns the value stored under the key, or "" when there is none.
	/// </summary>
	public class gamgetcache : GXProcedure
	{
		public gamgetcache( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_CacheName ,
							 string aP2_AdditionalName ,
							 ref string aP3_Key ,
							 out GeneXus.Utils.CacheAPI aP4_Cache ,
							 out string aP5_Value )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9CacheName = aP1_CacheName;
			this.AV10AdditionalName = aP2_AdditionalName;
			this.AV11Key = aP3_Key;
			initialize();
			executePrivate();
			aP3_Key=this.AV11Key;
			aP4_Cache=this.AV12Cache;
			aP5_Value=this.AV13Value;
		}

		void executePrivate( )
		{
			AV12Cache = GeneXus.Utils.CacheAPI.Open( StringUtil.Trim( AV9CacheName)+StringUtil.Trim( AV10AdditionalName)+"-RepId:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0)));
			AV13Value = AV12Cache.Get(AV11Key);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV13Value = "";
			context.Gx_err = 0;
		}

		private string AV9CacheName ;
		private string AV10AdditionalName ;
		private string AV11Key ;
		private string AV13Value ;
		private GeneXus.Utils.CacheAPI AV12Cache ;
		private SdtCacheRepository AV8CacheRepository ;
	}

}
