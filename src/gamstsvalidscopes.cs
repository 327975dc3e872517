/*
 * Checks a scope string by handing the parsing to gamstsgivescopesgetcollection and keeping only
 * its boolean result. The parsed collection stays in a private field.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Says whether an OAuth scope is well formed: one or more space-separated
	/// "application.permission" entries, as gamstsgivescopesgetcollection reads them.
	/// </summary>
	public class gamstsvalidscopes : GXProcedure
	{
		public gamstsvalidscopes( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Scope ,
							 out bool aP1_isValid )
		{
			this.AV8Scope = aP0_Scope;
			initialize();
			executePrivate();
			aP1_isValid=this.AV9isValid;
		}

		/// <summary>
		/// Runs the full execute path and returns the same flag, for callers that want the answer
		/// as a return value rather than an out argument.
		/// </summary>
		public bool executeUdp( string aP0_Scope )
		{
			execute(aP0_Scope, out aP1_isValid);
			return AV9isValid ;
		}

		void executePrivate( )
		{
			AV9isValid = new gamstsgivescopesgetcollection(context ).executeUdp( AV8Scope, out AV10Scopes);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// Starts each run at false. executePrivate then replaces it with whatever the parser's
			// executeUdp returns.
			AV9isValid = false;
			context.Gx_err = 0;
		}

		private bool AV9isValid ;
		private bool aP1_isValid ;
		private string AV8Scope ;
		private GxSimpleCollection<string> AV10Scopes ;
	}

}
