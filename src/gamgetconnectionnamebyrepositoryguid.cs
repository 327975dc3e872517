/*
 * Reads the connection name from a repository already held in memory, with no database query, and
 * reports a missing connection as a GAM error.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns the name of the repository's connection: the first of the connections loaded with
	/// it (gamloadrepositorycache). A repository with none gives error 3.
	/// </summary>
	public class gamgetconnectionnamebyrepositoryguid : GXProcedure
	{
		public gamgetconnectionnamebyrepositoryguid( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 out string aP1_ConnectionName ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			initialize();
			executePrivate();
			aP1_ConnectionName=this.AV9ConnectionName;
			aP2_Errors=this.AV10Errors;
		}

		void executePrivate( )
		{
			// The Count check guards Item(1), which addresses the first element of a 1-based
			// collection.
			if ( AV8CacheRepository.gxTpr_Connections.Count > 0 )
			{
				// The name is trimmed, so a padded name comes back without spaces.
				AV9ConnectionName = StringUtil.Trim( AV8CacheRepository.gxTpr_Connections.Item(1).gxTpr_Name);
			}
			else
			{
				AV11Error = new SdtErrorSDT(context);
				AV11Error.gxTpr_Code = 3;
				// The message is the description of code 3 from the GAM error-message domain, with
				// no placeholders filled.
				AV11Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV11Error.gxTpr_Code);
				AV10Errors.Add(AV11Error, 0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// Starts as "", which is what the caller receives when the error is raised.
			AV9ConnectionName = "";
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			context.Gx_err = 0;
		}

		private string AV9ConnectionName ;
		private SdtCacheRepository AV8CacheRepository ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtErrorSDT AV11Error ;
	}

}
