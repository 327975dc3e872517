/*
 * Reads a key value from a connection.gam XML file and returns it trimmed. The directory comes
 * from getpathfilesgam, which also fills the general settings whose tracing level decides whether
 * messages are written. The MESSAGE subroutine S111 turns AV16Message into a trace line, so each
 * call site sets that field first. The reader opens the file and moves to a Connection element. It
 * reads one node and takes its value only if that node is named key; otherwise the result is
 * empty.
 */
using System;
using Microsoft.AspNetCore.Http;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
using GeneXus.XML;
namespace GeneXus.Security.API
{
	public class getfileconnectionkey : GXProcedure
	{
		public override void initialize( )
		{
			AV17SysConnCfgKey = "";
			AV11FileName = "";
			GXt_char1 = "";
			AV15GAMGeneralSettingSDT = new SdtGAMGeneralSettingSDT(context);
			AV16Message = "";
			AV19XMLReader = new GXXMLReader(context.GetPhysicalPath());
			AV20Text = "";
			context.Gx_err = 0;
		}
		private void executePrivate()
		{
			// GXt_char1 is a scratch holder that receives the path. The settings argument is
			// passed by ref and filled for the tracing checks below.
			GXt_char1 = AV11FileName;
			new getpathfilesgam(context ).execute( ref AV15GAMGeneralSettingSDT, out  GXt_char1) ;
			AV11FileName = GXt_char1;
			// No separator is added, so the returned path must already end with one for the file
			// to be found.
			AV11FileName += "connection.gam";
			AV16Message = "&FileName: " + AV11FileName;
			/* Execute user subroutine: 'MESSAGE' */
			S111 ();
			if ( returnInSub )
			{
				cleanup();
				return;
			}
			if ( AV15GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
			{
				// When tracing is on, gamgetstacktrace is called before the file is read.
				new gamgetstacktrace(context ).execute();
			}
			AV19XMLReader.Open(AV11FileName);
			// After moving to the Connection element, a single Read advances one node. That node
			// must be named key for its value to be taken.
			AV19XMLReader.ReadType(1, "Connection");
			AV19XMLReader.Read();
			if ( StringUtil.StrCmp(AV19XMLReader.Name, "key") == 0 )
			{
				AV17SysConnCfgKey = AV19XMLReader.Value;
			}
			AV19XMLReader.Close();
			// Trimming after the reader is closed strips any surrounding spaces from the stored
			// key.
			AV17SysConnCfgKey = StringUtil.Trim( AV17SysConnCfgKey);
			AV16Message = "&SysConnCfgKey: " + AV17SysConnCfgKey;
			/* Execute user subroutine: 'MESSAGE' */
			S111 ();
			if ( returnInSub )
			{
				cleanup();
				return;
			}
			cleanup();
		}

		/// <summary>
		/// Writes AV16Message as a formatted trace line only when tracing is above zero. With
		/// tracing off, it only resets returnInSub.
		/// </summary>
		protected void S111( )
		{
			/* 'MESSAGE' Routine */
			returnInSub = false;
			if ( AV15GAMGeneralSettingSDT.gxTpr_Enabletracing > 0 )
			{
				AV20Text = StringUtil.Format( "GAMTrace-GetFileConnectionKey connection.gam file (%1).", StringUtil.Trim( AV16Message), "", "", "", "", "", "", "", "");
				context.StatusMessage( AV20Text);
			}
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

		public getfileconnectionkey(IGxContext context)
		{
			this.context = context;
			IsMain = false;
		}

		public getfileconnectionkey( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// The output is reset before initialize, so an instance reused for several calls starts
		/// from an empty key.
		/// </summary>
		public void execute(  out string aP0_SysConnCfgKey )
		{
			this.AV17SysConnCfgKey = "" ;
			initialize();
			executePrivate();
			aP0_SysConnCfgKey=this.AV17SysConnCfgKey;
		}

		/// <summary>
		/// Returns the key directly; the out argument lands in a private field.
		/// </summary>
		public string executeUdp( )
		{
			execute(out aP0_SysConnCfgKey);
			return AV17SysConnCfgKey ;
		}

		public void executeSubmit( out string aP0_SysConnCfgKey )
		{
			getfileconnectionkey objgetfileconnectionkey;
			objgetfileconnectionkey = new getfileconnectionkey();
			objgetfileconnectionkey.AV17SysConnCfgKey = "" ;
			objgetfileconnectionkey.context.SetSubmitInitialConfig(context);
			objgetfileconnectionkey.initialize();
			Submit( executePrivateCatch,objgetfileconnectionkey);
			aP0_SysConnCfgKey=this.AV17SysConnCfgKey;
		}

		/// <summary>
		/// Logs any exception from a submitted run and rethrows it.
		/// </summary>
		private void executePrivateCatch( Object stateInfo )
		{
			try
			{
				((getfileconnectionkey)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		private string AV17SysConnCfgKey ;
		private string GXt_char1 ;
		private string AV16Message ;
		private string AV20Text ;
		private bool returnInSub;
		private string AV11FileName ;
		private string aP0_SysConnCfgKey ;
		private GXXMLReader AV19XMLReader ;
		private SdtGAMGeneralSettingSDT AV15GAMGeneralSettingSDT ;
	}
}
