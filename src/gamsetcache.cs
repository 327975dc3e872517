/*
 * Writes one key/value pair into the cache object the caller passes, using CacheAPI.Set, and hands
 * the same cache reference back through the ref parameter.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Stores a value under a key in the cache that gamgetcache opened.
	/// </summary>
	public class gamsetcache : GXProcedure
	{
		public gamsetcache( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// The arguments are copied into fields before initialize clears Gx_err, so executePrivate
		/// can read them. The cache is copied back to the caller only after Set has run.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 ref GeneXus.Utils.CacheAPI aP1_Cache ,
							 string aP2_Key ,
							 string aP3_Value )
		{
			this.AV8Cache = aP1_Cache;
			this.AV9Key = aP2_Key;
			this.AV10Value = aP3_Value;
			initialize();
			executePrivate();
			aP1_Cache=this.AV8Cache;
		}

		void executePrivate( )
		{
			AV8Cache.Set(AV9Key, AV10Value);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			context.Gx_err = 0;
		}

		private string AV9Key ;
		private string AV10Value ;
		private GeneXus.Utils.CacheAPI AV8Cache ;
	}

}
