/*
 * Serializes the given error collection to JSON and sends it as one status message with the prefix
 * "GAMRepositoryError-". Nothing is stored or returned.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Writes the repository's errors to the trace.
	/// </summary>
	public class gamsaverepositoryerror : GXProcedure
	{
		public gamsaverepositoryerror( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( GXBaseCollection<SdtErrorSDT> aP0_Errors )
		{
			this.AV8Errors = aP0_Errors;
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			// aP0_Errors must not be null, since ToJSonString is called on it directly. An empty
			// collection is sent as the JSON of an empty list.
			context.StatusMessage( "GAMRepositoryError-"+AV8Errors.ToJSonString(false));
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
	}

}
