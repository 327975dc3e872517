/*
 * Writes one status line on the shared context: execute stores the program name and message,
 * resets the error code, writes "GAMLog-" with the trimmed name, then exits.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Writes a general log line, the program's name and a text, to the trace.
	/// </summary>
	public class gamgenerategenerallog : GXProcedure
	{
		public gamgenerategenerallog( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_PgmName ,
							 string aP1_Message )
		{
			this.AV8PgmName = aP0_PgmName;
			this.AV9Message = aP1_Message;
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			// Only the name is trimmed, so the message keeps its spaces: name " Auth " and message
			// " x" give "GAMLog-Auth:  x".
			context.StatusMessage( "GAMLog-"+StringUtil.Trim( AV8PgmName)+": "+AV9Message);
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

		private string AV8PgmName ;
		private string AV9Message ;
	}

}
