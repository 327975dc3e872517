/*
 * Builds a refresh token from a new random token made by gamgeneratetoken, cut to its first 36
 * characters and prefixed with the refresh number. An instance either shares a caller's context
 * or, when built without one, owns its context and closes that context's connections at cleanup.
 */
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamgeneraterefreshtoken : GXProcedure
	{
		public gamgeneraterefreshtoken( )
		{
			// A standalone instance gets its own context with the data stores loaded, and IsMain
			// makes cleanup close its connections.
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamgeneraterefreshtoken( IGxContext context )
		{
			// Shares the caller's context, so cleanup leaves its connections open.
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 short aP1_RefreshNro ,
							 out string aP2_RefreshToken )
		{
			this.AV11CacheRepository = aP0_CacheRepository;
			this.AV8RefreshNro = aP1_RefreshNro;
			this.AV9RefreshToken = "" ;
			initialize();
			executePrivate();
			aP2_RefreshToken=this.AV9RefreshToken;
		}

		public string executeUdp( SdtCacheRepository aP0_CacheRepository ,
								  short aP1_RefreshNro )
		{
			// aP2_RefreshToken here is the private field, used only as the out target, and the
			// value returned is read from AV9RefreshToken.
			execute(aP0_CacheRepository, aP1_RefreshNro, out aP2_RefreshToken);
			return AV9RefreshToken ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   short aP1_RefreshNro ,
								   out string aP2_RefreshToken )
		{
			gamgeneraterefreshtoken objgamgeneraterefreshtoken;
			// A separate instance with its own context carries the inputs, and Submit runs
			// executePrivateCatch on it.
			objgamgeneraterefreshtoken = new gamgeneraterefreshtoken();
			objgamgeneraterefreshtoken.AV11CacheRepository = aP0_CacheRepository;
			objgamgeneraterefreshtoken.AV8RefreshNro = aP1_RefreshNro;
			objgamgeneraterefreshtoken.AV9RefreshToken = "" ;
			objgamgeneraterefreshtoken.context.SetSubmitInitialConfig(context);
			objgamgeneraterefreshtoken.initialize();
			Submit( executePrivateCatch,objgamgeneraterefreshtoken);
			aP2_RefreshToken=this.AV9RefreshToken;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamgeneraterefreshtoken)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				// The failure is written to the event log and then rethrown.
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			GXt_char1 = AV10Token;
			GXt_dtime2 = AV12Now;
			// AV12Now is MinValue from initialize, so gamgeneratetoken fills in the current time.
			// It raises the requested 32 to 36, giving a 36-character token of letters and digits.
			new gamgeneratetoken(context ).execute(  AV11CacheRepository,  32, ref  GXt_dtime2, out  GXt_char1) ;
			AV12Now = GXt_dtime2;
			AV10Token = GXt_char1;
			// Substring is 1-based, so characters 1 to 36 take the whole token. The prefix is the
			// number formatted by Str in a 4-wide numeric field, then passed to PadL with "0" and
			// a length of 3.
			AV9RefreshToken = StringUtil.PadL( StringUtil.Str( (decimal)(AV8RefreshNro), 4, 0), 3, "0") + StringUtil.Substring( AV10Token, 1, 36);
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
			AV9RefreshToken = "" ;
			AV10Token = "" ;
			GXt_char1 = "" ;
			AV12Now = DateTime.MinValue ;
			GXt_dtime2 = DateTime.MinValue ;
			context.Gx_err = 0;
		}

		private short AV8RefreshNro ;
		private string AV9RefreshToken ;
		private string AV10Token ;
		private string GXt_char1 ;
		private string aP2_RefreshToken ;
		private DateTime AV12Now ;
		private DateTime GXt_dtime2 ;
		private SdtCacheRepository AV11CacheRepository ;
	}

}
