using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Used when no repository GUID and no default repository are given: takes the current client
	/// connection (gamgetconnectioncli) and loads its repository. Returns the errors of the first
	/// step that fails.
	/// </summary>
	public class gamgetrepositoryconnection : GXProcedure
	{
		public gamgetrepositoryconnection( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( ref SdtCacheRepository aP0_CacheRepository ,
							 out SdtCacheConnectionCli aP1_ConnectionCli ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			initialize();
			executePrivate();
			aP0_CacheRepository=this.AV8CacheRepository;
			aP1_ConnectionCli=this.AV9ConnectionCli;
			aP2_Errors=this.AV10Errors;
		}

		void executePrivate( )
		{
			new gamgetconnectioncli(context ).execute( "", out  AV9ConnectionCli, out  AV10Errors) ;
			if ( AV10Errors.Count == 0 )
			{
				new gamloadrepositorycache(context ).execute( AV9ConnectionCli.gxTpr_Repository, true, out  AV8CacheRepository, out  AV10Errors) ;
			}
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

		private SdtCacheRepository AV8CacheRepository ;
		private SdtCacheConnectionCli AV9ConnectionCli ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
	}

}
