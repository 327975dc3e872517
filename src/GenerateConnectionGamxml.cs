/*
 * Produces the XML form of a Connection_GAM object whose key is the given configuration key with
 * surrounding blanks trimmed. Every other field of that object is left as a newly created object
 * has it. execute stores the key, runs executePrivate and returns the XML string; executeUdp
 * returns the same string directly.
 */
using System;
using GeneXus.Application;
using GeneXus.Http;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class generateconnectiongamxml : GXProcedure
	{
		public generateconnectiongamxml( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public generateconnectiongamxml( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_SysConnCfgKey ,
							 out string aP1_ConnectionXML )
		{
			this.AV9SysConnCfgKey = aP0_SysConnCfgKey;
			this.AV10ConnectionXML = "" ;
			initialize();
			executePrivate();
			aP1_ConnectionXML=this.AV10ConnectionXML;
		}

		public string executeUdp( string aP0_SysConnCfgKey )
		{
			execute(aP0_SysConnCfgKey, out aP1_ConnectionXML);
			return AV10ConnectionXML ;
		}

		public void executeSubmit( string aP0_SysConnCfgKey ,
								   out string aP1_ConnectionXML )
		{
			generateconnectiongamxml objgenerateconnectiongamxml;
			objgenerateconnectiongamxml = new generateconnectiongamxml();
			objgenerateconnectiongamxml.AV9SysConnCfgKey = aP0_SysConnCfgKey;
			objgenerateconnectiongamxml.AV10ConnectionXML = "" ;
			objgenerateconnectiongamxml.context.SetSubmitInitialConfig(context);
			objgenerateconnectiongamxml.initialize();
			Submit( executePrivateCatch,objgenerateconnectiongamxml);
			aP1_ConnectionXML=this.AV10ConnectionXML;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((generateconnectiongamxml)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// The key is trimmed before it is stored, so "  main " is serialized as "main".
			AV8Connection_GAM.gxTpr_Key = StringUtil.Trim( AV9SysConnCfgKey);
			AV10ConnectionXML = AV8Connection_GAM.ToXml(true, true, "", "");
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// A new Connection_GAM is created on each run, so the XML holds only the key set in
		/// executePrivate and nothing left from an earlier call.
		/// </summary>
		public override void initialize( )
		{
			AV10ConnectionXML = "";
			AV8Connection_GAM = new SdtConnection_GAM(context);
			context.Gx_err = 0;
		}

		private string AV9SysConnCfgKey ;
		private string AV10ConnectionXML ;
		private string aP1_ConnectionXML ;
		private SdtConnection_GAM AV8Connection_GAM ;
	}

}
