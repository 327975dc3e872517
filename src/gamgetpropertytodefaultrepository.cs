/*
 * Wraps gamgetgamgeneralsetting to test whether a default repository is configured. The answer is
 * exposed both as an out flag and as executeUdp's return value.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Returns true and the GUID of the default repository when the general settings name one
	/// (GAM_DEFAULTREPOSITORY); false and "" otherwise.
	/// </summary>
	public class gamgetpropertytodefaultrepository : GXProcedure
	{
		public gamgetpropertytodefaultrepository( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_GUIDRepServer ,
							 out bool aP1_isOK )
		{
			initialize();
			executePrivate();
			aP0_GUIDRepServer=this.AV8GUIDRepServer;
			aP1_isOK=this.AV9isOK;
		}

		/// <summary>
		/// Returns the flag and passes the GUID through; the GUID is "" whenever the flag is false.
		/// </summary>
		public bool executeUdp( out string aP0_GUIDRepServer )
		{
			execute(out aP0_GUIDRepServer, out aP1_isOK);
			return AV9isOK ;
		}

		void executePrivate( )
		{
			new gamgetgamgeneralsetting(context ).execute( out  AV10GAMGeneralSettingSDT) ;
			// The value is trimmed again, so a value of only spaces counts as absent: "  " gives
			// "" and false.
			AV8GUIDRepServer = StringUtil.Trim( AV10GAMGeneralSettingSDT.gxTpr_Defaultrepository);
			AV9isOK = ( StringUtil.Len( AV8GUIDRepServer) > 0 );
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV8GUIDRepServer = "";
			context.Gx_err = 0;
		}

		private string AV8GUIDRepServer ;
		private bool AV9isOK ;
		private bool aP1_isOK ;
		private SdtGAMGeneralSettingSDT AV10GAMGeneralSettingSDT ;
	}

}
