namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class getuserguidloged : GXProcedure
	{
		public getuserguidloged( )
		{
			// This constructor builds its own context and marks the instance as main, so cleanup
			// will close the connections. The constructor that takes a context shares the caller's
			// context and leaves it open.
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

		public void execute( out string aP0_UserLogin )
		{
			this.AV8UserLogin = "" ;
			initialize();
			executePrivate();
			aP0_UserLogin=this.AV8UserLogin;
		}

		public string executeUdp( )
		{
			execute(out aP0_UserLogin);
			return AV8UserLogin ;
		}

		public void executeSubmit( out string aP0_UserLogin )
		{
			getuserguidloged objgetuserguidloged;
			objgetuserguidloged = new getuserguidloged();
			objgetuserguidloged.AV8UserLogin = "" ;
			objgetuserguidloged.context.SetSubmitInitialConfig(context);
			objgetuserguidloged.initialize();
			// The job runs on a fresh instance, while the out value is read from this instance and
			// is always the empty string. Callers cannot receive the result through this path.
			Submit( executePrivateCatch,objgetuserguidloged);
			aP0_UserLogin=this.AV8UserLogin;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((getuserguidloged)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				// Logs the failure and then rethrows, so the submitted job still fails.
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			AV8UserLogin = "" ;
			GXt_SdtSessionSDT1 = AV13Session;
			// Fills the temporary and copies it back, so a session object replaced by the callee
			// is still picked up.
			new gamreadwebsessionsession(context ).execute( out  GXt_SdtSessionSDT1) ;
			AV13Session = GXt_SdtSessionSDT1;
			// RTrim makes a token of only blanks count as empty. Without a token in the web
			// session the user id stays empty, and callers read an empty string as no signed-in
			// user.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV13Session.gxTpr_Token)) )
			{
				AV8UserLogin = AV13Session.gxTpr_User.gxTpr_Guid;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Connections are closed only when this instance created its own context. A context
			// passed in by a caller belongs to that caller and stays open.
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
			AV8UserLogin = "" ;
			AV13Session = new SdtSessionSDT(context);
			GXt_SdtSessionSDT1 = new SdtSessionSDT(context);
			context.Gx_err = 0;
		}

		private string AV8UserLogin ;
		private string aP0_UserLogin ;
		private SdtSessionSDT AV13Session ;
		private SdtSessionSDT GXt_SdtSessionSDT1 ;
	}

}
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data;
	using GeneXus.Data.ADO;
	using GeneXus.Data.NTier;
	using GeneXus.Data.NTier.ADO;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamvaliduserrepositoryaccess : GXProcedure
	{
		public gamvaliduserrepositoryaccess( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			// Both handles are looked up in case-different spellings. The cursor helper reports
			// "GAM" as its data store.
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamvaliduserrepositoryaccess( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_UserGUID ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV10CacheRepository = aP0_CacheRepository;
			this.AV11UserGUID = aP1_UserGUID;
			this.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP2_Errors=this.AV9Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 string aP1_UserGUID )
		{
			execute(aP0_CacheRepository, aP1_UserGUID, out aP2_Errors);
			return AV9Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   string aP1_UserGUID ,
								   out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			gamvaliduserrepositoryaccess objgamvaliduserrepositoryaccess;
			objgamvaliduserrepositoryaccess = new gamvaliduserrepositoryaccess();
			objgamvaliduserrepositoryaccess.AV10CacheRepository = aP0_CacheRepository;
			objgamvaliduserrepositoryaccess.AV11UserGUID = aP1_UserGUID;
			objgamvaliduserrepositoryaccess.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamvaliduserrepositoryaccess.context.SetSubmitInitialConfig(context);
			objgamvaliduserrepositoryaccess.initialize();
			Submit( executePrivateCatch,objgamvaliduserrepositoryaccess);
			aP2_Errors=this.AV9Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamvaliduserrepositoryaccess)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			// Any positive tracing level turns on the trace output. The trace includes the user
			// id.
			if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMValidUserRepositoryAccess ====== START ---");
				context.StatusMessage( "GAMTrace-&UserGUID:"+AV11UserGUID);
				context.StatusMessage( "GAMTrace-&RepositoryId:"+StringUtil.Str( (decimal)(AV10CacheRepository.gxTpr_Id), 9, 0));
			}
			AV14GXLvl7 = 0;
			/* Using cursor P00N32 */
			pr_default.execute(0, new Object[] {AV11UserGUID, AV10CacheRepository.gxTpr_Id});
			// The loop stops at the first row, so the check only asks whether any row matches.
			// Status 101 means the cursor returned no row. The flag below stays 0 only when no row
			// matched both the user and the repository.
			while ( (pr_default.getStatus(0) != 101) )
			{
				A1RepId = P00N32_A1RepId[0];
				A286UserGUID = P00N32_A286UserGUID[0];
				AV14GXLvl7 = 1;
				/* Exiting from a For First loop. */
				if (true) break;
			}
			pr_default.close(0);
			// Returns error code 7 when no link is found. An empty error collection is the only
			// signal that access is granted, so callers must test it for entries rather than for
			// null.
			if ( AV14GXLvl7 == 0 )
			{
				AV8Error = new SdtErrorSDT(context);
				AV8Error.gxTpr_Code = 7;
				AV8Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV8Error.gxTpr_Code));
				AV9Errors.Add(AV8Error, 0);
			}
			if ( AV10CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-&Errors:"+AV9Errors.ToJSonString(false));
				context.StatusMessage( "GAMTrace-==++-GAMValidUserRepositoryAccess ====== END !!!");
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
			AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			scmdbuf = "";
			P00N32_A1RepId = new int[1] ;
			P00N32_A286UserGUID = new string[] {""} ;
			A286UserGUID = "";
			AV8Error = new SdtErrorSDT(context);
			pr_default = new DataStoreProvider(context, new gamvaliduserrepositoryaccess__default(),
				new Object[][] {
					new Object[] {
					P00N32_A1RepId, P00N32_A286UserGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private short AV14GXLvl7 ;
		private int A1RepId ;
		private string AV11UserGUID ;
		private string scmdbuf ;
		private string A286UserGUID ;
		private IGxDataStore dsGAM ;
		private IGxDataStore dsDefault ;
		private IDataStoreProvider pr_default ;
		private int[] P00N32_A1RepId ;
		private string[] P00N32_A286UserGUID ;
		private GXBaseCollection<SdtErrorSDT> aP2_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV9Errors ;
		private SdtErrorSDT AV8Error ;
		private SdtCacheRepository AV10CacheRepository ;
	}

	public class gamvaliduserrepositoryaccess__default : DataStoreHelperBase, IDataStoreHelper
	{
		private void cursorDefinitions()
		{
			if ( def == null )
			{
				 Object[] prmP00N32;
				 prmP00N32 = new Object[] {
				new ParDef("@AV11UserGUID",GXType.Char,40,0) ,
				new ParDef("@AV10CacheRepository__Id",GXType.Int32,9,0)
				} ;
				def= new CursorDef[] {
					new CursorDef("P00N32", "SELECT [RepId], [UserGUID] FROM gam.[UserRepository] WITH (NOLOCK) WHERE [UserGUID] = @AV11UserGUID and [RepId] = @AV10CacheRepository__Id ORDER BY [UserGUID], [RepId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00N32,1, GxCacheFrequency.OFF ,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				case 0 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					((string[]) buf[1])[0] = rslt.getString(2, 40);
					break;
			}
		}

		public override string getDataStoreName( )
		{
			return "GAM";
		}

public gamvaliduserrepositoryaccess__default(
    ) : base()
    {
    }

 void IDataStoreHelper.setParameters( int cursor ,
                                         IFieldSetter rslt ,
                                         Object[] parms )
 {
  base.setParameters(cursor, rslt,parms);
 }

		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
		  };
		}

		private static CursorDef[] def;
}

}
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
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamgeneraterefreshtoken( IGxContext context )
		{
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
			execute(aP0_CacheRepository, aP1_RefreshNro, out aP2_RefreshToken);
			return AV9RefreshToken ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   short aP1_RefreshNro ,
								   out string aP2_RefreshToken )
		{
			gamgeneraterefreshtoken objgamgeneraterefreshtoken;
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
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			GXt_char1 = AV10Token;
			GXt_dtime2 = AV12Now;
			// Asks for a 32-character token and passes the current time by ref, so the callee may
			// fill it in. Only the first 36 characters of the result are kept below.
			new gamgeneratetoken(context ).execute(  AV11CacheRepository,  32, ref  GXt_dtime2, out  GXt_char1) ;
			AV12Now = GXt_dtime2;
			AV10Token = GXt_char1;
			// Worked example: RefreshNro 7 gives Str(7,4,0) = "   7", PadL to width 3 leaves it at
			// four characters, so the prefix is "   7" and the token is that prefix plus the first
			// 36 characters of the generated token. The result is usually 40 characters, but a
			// number of five or more digits no longer fits the width of 4 and changes the length,
			// so anything that parses the prefix by position depends on the number staying within
			// four digits.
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
			AV12Now = (DateTime)(DateTime.MinValue) ;
			GXt_dtime2 = (DateTime)(DateTime.MinValue) ;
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
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Http;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamsavewebsessionsession : GXProcedure
	{
		public gamsavewebsessionsession( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamsavewebsessionsession( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 bool aP1_isSaveWebSession ,
							 SdtSessionSDT aP2_Session ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV10isSaveWebSession = aP1_isSaveWebSession;
			this.AV13Session = aP2_Session;
			this.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP3_Errors=this.AV9Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 bool aP1_isSaveWebSession ,
														 SdtSessionSDT aP2_Session )
		{
			execute(aP0_CacheRepository, aP1_isSaveWebSession, aP2_Session, out aP3_Errors);
			return AV9Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   bool aP1_isSaveWebSession ,
								   SdtSessionSDT aP2_Session ,
								   out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			gamsavewebsessionsession objgamsavewebsessionsession;
			objgamsavewebsessionsession = new gamsavewebsessionsession();
			objgamsavewebsessionsession.AV8CacheRepository = aP0_CacheRepository;
			objgamsavewebsessionsession.AV10isSaveWebSession = aP1_isSaveWebSession;
			objgamsavewebsessionsession.AV13Session = aP2_Session;
			objgamsavewebsessionsession.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamsavewebsessionsession.context.SetSubmitInitialConfig(context);
			objgamsavewebsessionsession.initialize();
			Submit( executePrivateCatch,objgamsavewebsessionsession);
			aP3_Errors=this.AV9Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamsavewebsessionsession)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMSaveWebSessionSession ====== START ---");
				context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0)));
				context.StatusMessage( "GAMTrace-Parm2:"+StringUtil.BoolToStr( AV10isSaveWebSession));
				// When tracing is on, the full session JSON goes to the status output, including
				// the token.
				context.StatusMessage( "GAMTrace-Parm3:"+AV13Session.ToJSonString(false, true));
			}
			if ( AV10isSaveWebSession )
			{
				// The whole session is stored as JSON under the key "GAMSession", replacing any
				// earlier value. When isSaveWebSession is false nothing is written, and the error
				// collection is always empty here.
				AV11WebSession.Set("GAMSession", AV13Session.ToJSonString(false, true));
				if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
				{
					AV12String = AV11WebSession.Get("GAMSession");
					context.StatusMessage( "GAMTrace-&WebSession:"+AV12String);
				}
			}
			else
			{
				if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
				{
					context.StatusMessage( "GAMTrace-&WebSession: Do not use websession");
				}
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
			AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV11WebSession = context.GetSession();
			AV12String = "" ;
			context.Gx_err = 0;
		}

		private string AV12String ;
		private bool AV10isSaveWebSession ;
		private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
		private IGxSession AV11WebSession ;
		private GXBaseCollection<SdtErrorSDT> AV9Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtSessionSDT AV13Session ;
	}

}
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamchangerepositoryinexternaltokenssorest : GXProcedure
	{
		public gamchangerepositoryinexternaltokenssorest( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamchangerepositoryinexternaltokenssorest( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_TokenSSORestFull ,
							 string aP2_RepositoryGUID ,
							 out string aP3_TokenSSORest ,
							 out bool aP4_isOK )
		{
			this.AV10CacheRepository = aP0_CacheRepository;
			this.AV16TokenSSORestFull = aP1_TokenSSORestFull;
			this.AV13RepositoryGUID = aP2_RepositoryGUID;
			this.AV15TokenSSORest = "" ;
			this.AV12isOK = false ;
			initialize();
			executePrivate();
			aP3_TokenSSORest=this.AV15TokenSSORest;
			aP4_isOK=this.AV12isOK;
		}

		public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
								string aP1_TokenSSORestFull ,
								string aP2_RepositoryGUID ,
								out string aP3_TokenSSORest )
		{
			execute(aP0_CacheRepository, aP1_TokenSSORestFull, aP2_RepositoryGUID, out aP3_TokenSSORest, out aP4_isOK);
			return AV12isOK ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   string aP1_TokenSSORestFull ,
								   string aP2_RepositoryGUID ,
								   out string aP3_TokenSSORest ,
								   out bool aP4_isOK )
		{
			gamchangerepositoryinexternaltokenssorest objgamchangerepositoryinexternaltokenssorest;
			objgamchangerepositoryinexternaltokenssorest = new gamchangerepositoryinexternaltokenssorest();
			objgamchangerepositoryinexternaltokenssorest.AV10CacheRepository = aP0_CacheRepository;
			objgamchangerepositoryinexternaltokenssorest.AV16TokenSSORestFull = aP1_TokenSSORestFull;
			objgamchangerepositoryinexternaltokenssorest.AV13RepositoryGUID = aP2_RepositoryGUID;
			objgamchangerepositoryinexternaltokenssorest.AV15TokenSSORest = "" ;
			objgamchangerepositoryinexternaltokenssorest.AV12isOK = false ;
			objgamchangerepositoryinexternaltokenssorest.context.SetSubmitInitialConfig(context);
			objgamchangerepositoryinexternaltokenssorest.initialize();
			Submit( executePrivateCatch,objgamchangerepositoryinexternaltokenssorest);
			aP3_TokenSSORest=this.AV15TokenSSORest;
			aP4_isOK=this.AV12isOK;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamchangerepositoryinexternaltokenssorest)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			GXt_objcol_char1 = AV9aTokenSplit;
			new gamspecialtokengetparts(context ).execute( AV16TokenSSORestFull, out  GXt_objcol_char1) ;
			AV9aTokenSplit = GXt_objcol_char1;
			// The && short-circuits, so the identify call runs only when the split produced at
			// least two parts. When either test fails, isOK stays false and the output token stays
			// empty, so callers must check isOK before using the token.
			if ( ( AV9aTokenSplit.Count > 1 ) && new gamspecialtokenidentifyssorest(context).executeUdp(  AV9aTokenSplit, out  AV18GAMArraySpecialToken) )
			{
				AV12isOK = true;
				// Index 1 is the first element of this one-based collection. The new token reuses
				// that part, retargeted at the requested repository.
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Token = AV9aTokenSplit.GetString(1);
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Repositoryssorest = AV13RepositoryGUID;
				// Reads position 3 of the parts returned by the identify step. The cast assumes
				// that position exists and holds a string whenever identification succeeded.
				AV11GAMGenerateSSORestToken_SDT.gxTpr_Clientidssorest = (string)AV18GAMArraySpecialToken.Item(3);
				GXt_char2 = AV15TokenSSORest;
				new gamgenerateexternaltokenssorest(context ).execute(  AV10CacheRepository,  AV11GAMGenerateSSORestToken_SDT, out  GXt_char2) ;
				AV15TokenSSORest = GXt_char2;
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
			AV15TokenSSORest = "" ;
			AV9aTokenSplit = new GxSimpleCollection<string>();
			GXt_objcol_char1 = new GxSimpleCollection<string>();
			AV18GAMArraySpecialToken = new GxSimpleCollection<string>();
			AV11GAMGenerateSSORestToken_SDT = new SdtGAMGenerateSSORestToken_SDT(context);
			GXt_char2 = "" ;
			context.Gx_err = 0;
		}

		private string AV13RepositoryGUID ;
		private string GXt_char2 ;
		private bool AV12isOK ;
		private string AV16TokenSSORestFull ;
		private string AV15TokenSSORest ;
		private string aP3_TokenSSORest ;
		private bool aP4_isOK ;
		private GxSimpleCollection<string> AV9aTokenSplit ;
		private GxSimpleCollection<string> GXt_objcol_char1 ;
		private GxSimpleCollection<string> AV18GAMArraySpecialToken ;
		private SdtCacheRepository AV10CacheRepository ;
		private SdtGAMGenerateSSORestToken_SDT AV11GAMGenerateSSORestToken_SDT ;
	}

}
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class getenvironmentconnectionkey : GXProcedure
	{
		public getenvironmentconnectionkey( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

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
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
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
namespace GeneXus.Security.API
{
	using System;
	using GeneXus.Application;
	using GeneXus.Data.NTier;
	using GeneXus.Procedure;
	using GeneXus.Utils;
	public class gamgetapplicationbyclientid : GXProcedure
	{
		public gamgetapplicationbyclientid( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamgetapplicationbyclientid( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 string aP1_AppCliId ,
							 out SdtApplicationSDT aP2_Application ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV11AppCliId = aP1_AppCliId;
			this.AV12Application = new SdtApplicationSDT(context) ;
			this.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP2_Application=this.AV12Application;
			aP3_Errors=this.AV10Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														 string aP1_AppCliId ,
														 out SdtApplicationSDT aP2_Application )
		{
			execute(aP0_CacheRepository, aP1_AppCliId, out aP2_Application, out aP3_Errors);
			return AV10Errors ;
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   string aP1_AppCliId ,
								   out SdtApplicationSDT aP2_Application ,
								   out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			gamgetapplicationbyclientid objgamgetapplicationbyclientid;
			objgamgetapplicationbyclientid = new gamgetapplicationbyclientid();
			objgamgetapplicationbyclientid.AV8CacheRepository = aP0_CacheRepository;
			objgamgetapplicationbyclientid.AV11AppCliId = aP1_AppCliId;
			objgamgetapplicationbyclientid.AV12Application = new SdtApplicationSDT(context) ;
			objgamgetapplicationbyclientid.AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamgetapplicationbyclientid.context.SetSubmitInitialConfig(context);
			objgamgetapplicationbyclientid.initialize();
			Submit( executePrivateCatch,objgamgetapplicationbyclientid);
			aP2_Application=this.AV12Application;
			aP3_Errors=this.AV10Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamgetapplicationbyclientid)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", (Exception)(e));
				throw;
			}
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMGetApplicationByClientID ====== START ---");
				context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0));
				context.StatusMessage( "GAMTrace-Parm2:"+AV11AppCliId);
			}
			GXt_SdtApplicationSDT1 = AV12Application;
			new gamgetcacheapplicationdata(context ).execute( AV8CacheRepository,  0, "",  AV11AppCliId, ref  GXt_SdtApplicationSDT1) ;
			AV12Application = GXt_SdtApplicationSDT1;
			// An empty application GUID after the cache lookup means no application has this
			// client id, so error 236 is raised with the client id formatted into its message. The
			// repository id 0 and the empty string passed to the lookup select the search by
			// client id alone.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV12Application.gxTpr_Guid)) )
			{
				// Any date other than MinValue marks the client as revoked and raises error 111.
				// The application object is still returned, so callers must check the errors
				// before they use it.
				if ( !( AV12Application.gxTpr_Clientrevoked == DateTime.MinValue ) )
				{
					AV9Error = new SdtErrorSDT(context);
					AV9Error.gxTpr_Code = 111;
					AV9Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV9Error.gxTpr_Code));
					AV10Errors.Add(AV9Error, 0);
				}
			}
			else
			{
				AV9Error = new SdtErrorSDT(context);
				AV9Error.gxTpr_Code = 236;
				AV9Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription(context,(long)(AV9Error.gxTpr_Code)), AV11AppCliId, "", "", "", "", "", "", "", "");
				AV10Errors.Add(AV9Error, 0);
			}
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-&Application:"+AV12Application.ToJSonString(false, true));
				context.StatusMessage( "GAMTrace-&Errors:"+AV10Errors.ToJSonString(false));
				context.StatusMessage( "GAMTrace-==++-GAMGetApplicationByClientID ====== END !!!");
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
			AV12Application = new SdtApplicationSDT(context);
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			GXt_SdtApplicationSDT1 = new SdtApplicationSDT(context);
			AV9Error = new SdtErrorSDT(context);
			context.Gx_err = 0;
		}

		private string AV11AppCliId ;
		private SdtApplicationSDT aP2_Application ;
		private GXBaseCollection<SdtErrorSDT> aP3_Errors ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtErrorSDT AV9Error ;
		private SdtApplicationSDT AV12Application ;
		private SdtApplicationSDT GXt_SdtApplicationSDT1 ;
	}

}
