/*
 * Appends the errors of one collection to another in place: execute passes the target by ref and
 * hands the same collection back after executePrivate adds to it.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Appends every error of the source collection to the target collection.
	/// </summary>
	public class gamconcaterrors : GXProcedure
	{
		public gamconcaterrors( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( ref GXBaseCollection<SdtErrorSDT> aP0_Errors ,
							 GXBaseCollection<SdtErrorSDT> aP1_ErrorsToAdd )
		{
			this.AV8Errors = aP0_Errors;
			this.AV9ErrorsToAdd = aP1_ErrorsToAdd;
			initialize();
			executePrivate();
			aP0_Errors=this.AV8Errors;
		}

		void executePrivate( )
		{
			// Added items keep their order and follow any already in the target. An empty source
			// leaves the target as it was, and the target must already exist, since nothing here
			// creates it.
			foreach ( SdtErrorSDT AV10Error in AV9ErrorsToAdd )
			{
				AV8Errors.Add(AV10Error, 0);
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

		private GXBaseCollection<SdtErrorSDT> AV8Errors ;
		private GXBaseCollection<SdtErrorSDT> AV9ErrorsToAdd ;
	}

}
