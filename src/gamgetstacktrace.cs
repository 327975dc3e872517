/*
 * Writes the current call stack, prefixed with "GAMTrace-StackTrace:", as a context status
 * message.
 */
using System;
using System.Diagnostics;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Writes the current call stack to the trace.
	/// </summary>
	public class gamgetstacktrace : GXProcedure
	{
		public gamgetstacktrace( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( )
		{
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			// StackTrace(1, false) skips the executePrivate frame itself and leaves out file and
			// line information.
			context.StatusMessage( "GAMTrace-StackTrace:"+new StackTrace(1, false).ToString());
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
	}

}
