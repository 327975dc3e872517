/*
 * Returns the GUID of the user of the current GAM session, or "" when the session holds no token.
 * The session is read through gamreadwebsessionsession, which gives an empty session when none is
 * stored, so a request without a stored session also yields "". The class runs either in a
 * caller's context, for example as a function through executeUdp, or standalone with its own
 * context, and in the standalone case cleanup also closes the database connections.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class getuserguidloged : GXProcedure
	{
		/// <summary>
		/// Standalone entry: it builds its own context and data stores, and IsMain set to true
		/// makes cleanup close that context's connections.
		/// </summary>
		public getuserguidloged( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public getuserguidloged( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_UserGUID )
		{
			this.AV8UserGUID = "" ;
			initialize();
			executePrivate();
			aP0_UserGUID=this.AV8UserGUID;
		}

		public string executeUdp( )
		{
			execute(out aP0_UserGUID);
			return AV8UserGUID ;
		}

		public void executeSubmit( out string aP0_UserGUID )
		{
			getuserguidloged objgetuserguidloged;
			objgetuserguidloged = new getuserguidloged();
			objgetuserguidloged.AV8UserGUID = "" ;
			objgetuserguidloged.context.SetSubmitInitialConfig(context);
			objgetuserguidloged.initialize();
			// The job runs on a fresh instance, while the out value is read from this instance, which
			// this call does not set. Callers cannot receive the result through this path.
			Submit( executePrivateCatch,objgetuserguidloged);
			aP0_UserGUID=this.AV8UserGUID;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((getuserguidloged)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			AV8UserGUID = "" ;
			GXt_SdtSessionSDT1 = AV13Session;
			new gamreadwebsessionsession(context ).execute( out  GXt_SdtSessionSDT1) ;
			AV13Session = GXt_SdtSessionSDT1;
			// RTrim makes a token of only blanks count as absent, and the user GUID is read only
			// when a token is present, so a session that carries user data but no token still
			// gives "".
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV13Session.gxTpr_Token)) )
			{
				AV8UserGUID = AV13Session.gxTpr_User.gxTpr_Guid;
			}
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

		public override void initialize( )
		{
			AV8UserGUID = "" ;
			AV13Session = new SdtSessionSDT(context);
			GXt_SdtSessionSDT1 = new SdtSessionSDT(context);
			context.Gx_err = 0;
		}

		private string AV8UserGUID ;
		private string aP0_UserGUID ;
		private SdtSessionSDT AV13Session ;
		private SdtSessionSDT GXt_SdtSessionSDT1 ;
	}

}
