/*
 * Reads the GX_GAMCONNECTIONKEY environment variable and passes its value back as the single
 * output; no data store is queried.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class getenvironmentconnectionkey : GXProcedure
	{
		/// <summary>
		/// Standalone entry with its own context; IsMain makes cleanup close its connections.
		/// </summary>
		public getenvironmentconnectionkey( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Shares the caller's context; cleanup leaves that context's connections open.
		/// </summary>
		public getenvironmentconnectionkey( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_SysConnCfgKey )
		{
			this.AV8SysConnCfgKey = "" ;
			initialize();
			executePrivate();
			aP0_SysConnCfgKey=this.AV8SysConnCfgKey;
		}

		public string executeUdp( )
		{
			// The out value is stored in the aP0_SysConnCfgKey field, and the key is returned
			// directly.
			execute(out aP0_SysConnCfgKey);
			return AV8SysConnCfgKey ;
		}

		public void executeSubmit( out string aP0_SysConnCfgKey )
		{
			getenvironmentconnectionkey objgetenvironmentconnectionkey;
			objgetenvironmentconnectionkey = new getenvironmentconnectionkey();
			objgetenvironmentconnectionkey.AV8SysConnCfgKey = "" ;
			objgetenvironmentconnectionkey.context.SetSubmitInitialConfig(context);
			objgetenvironmentconnectionkey.initialize();
			// The submitted instance reads the variable on its own context through
			// executePrivateCatch, which logs any exception and rethrows it.
			Submit( executePrivateCatch,objgetenvironmentconnectionkey);
			aP0_SysConnCfgKey=this.AV8SysConnCfgKey;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((getenvironmentconnectionkey)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Returns null, not an empty string, when the variable is not set, which overrides the
			// empty value set by initialize.
			AV8SysConnCfgKey = Environment.GetEnvironmentVariable("GX_GAMCONNECTIONKEY");
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Connections are closed only for a context this instance created.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV8SysConnCfgKey = "" ;
			context.Gx_err = 0;
		}

		private string AV8SysConnCfgKey ;
		private string aP0_SysConnCfgKey ;
	}

}
