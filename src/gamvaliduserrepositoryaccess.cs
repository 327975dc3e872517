/*
 * Checks that a user GUID is linked to the cached repository by looking for a gam.[UserRepository]
 * row that holds both the GUID and the repository id. The outcome is reported only through the
 * returned error collection. execute and executeUdp run the check on the current instance, while
 * executeSubmit prepares a separate instance with its own context and hands it to Submit. The
 * __default helper supplies the single cursor, its parameters and the column reads that fill the
 * buffers that initialize registers.
 */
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
		/// <summary>
		/// Standalone entry: builds and owns its own context and data stores, and IsMain makes
		/// cleanup close those connections afterwards.
		/// </summary>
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

		/// <summary>
		/// Called from another procedure: shares the caller's context, and with IsMain false
		/// cleanup leaves the caller's connections open.
		/// </summary>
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
			// initialize, called next, assigns a new collection again, so each run starts with an
			// empty list.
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
			// Copies the caller's request and session into the new instance's context before its
			// initialize runs.
			objgamvaliduserrepositoryaccess.context.SetSubmitInitialConfig(context);
			objgamvaliduserrepositoryaccess.initialize();
			Submit( executePrivateCatch,objgamvaliduserrepositoryaccess);
			aP2_Errors=this.AV9Errors;
		}

		/// <summary>
		/// Runs the submitted instance, and writes any exception to the event log before rethrowing
		/// it so the failure is not swallowed.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamvaliduserrepositoryaccess)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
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
			// Reset before the cursor runs; the loop sets it to 1 on the first row read.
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
				// Fills the message from the code through gxdomaingamerrormessages, where 7 is the
				// text saying the user may not access this repository.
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
				// Only an instance that created its own context closes the connections; a shared
				// context stays open for the caller.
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
			// The buffer arrays are listed in the order of the buf indices used by getResults:
			// repository id at 0 and user GUID at 1. Swapping either side would put a value into
			// the wrong array.
			pr_default = new DataStoreProvider(context, new gamvaliduserrepositoryaccess__default(),
				new Object[][] {
					new Object[] {
					P00N32_A1RepId, P00N32_A286UserGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		/// <summary>
		/// 0 until a matching row is read, then 1.
		/// </summary>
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
			// def is static, so the cursor definitions are built once on first use and shared by
			// all helper instances.
			if ( def == null )
			{
				 Object[] prmP00N32;
				 // Must match the order of the values passed to pr_default.execute; the GUID is a
				 // 40-character Char and the repository id a 9-digit Int32.
				 prmP00N32 = new Object[] {
				new ParDef("@AV11UserGUID",GXType.Char,40,0) ,
				new ParDef("@AV10CacheRepository__Id",GXType.Int32,9,0)
				} ;
				// WITH (NOLOCK) reads without taking shared locks, so a link still being written
				// by another transaction may already be seen.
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

		/// <summary>
		/// Index 0 in this array is the cursor number that executePrivate passes to execute,
		/// getStatus and close.
		/// </summary>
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
