/*
 * Decides whether an application permission is granted by default and returns the answer in isOK.
 * executePrivate first asks the repository cache, using a key built from the application id and
 * the permission name. On a hit it takes isOK from the cached JSON. On a miss it reads the
 * permission row of the base application, if there is one, and then the row of the application
 * itself, which overrides the base row; it caches the result when either row exists. execute,
 * executeUdp and executeSubmit differ only in how the caller receives isOK, and each runs
 * initialize before executePrivate, which ends with cleanup.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamgetdefaultapppermissionvalue : GXProcedure
	{
		/// <summary>
		/// Stand-alone use: creates and loads its own context, and IsMain true makes cleanup close
		/// that context's connections.
		/// </summary>
		public gamgetdefaultapppermissionvalue( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Nested use: runs in the caller's context, and IsMain false leaves the shared connections
		/// open after cleanup.
		/// </summary>
		public gamgetdefaultapppermissionvalue( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
		}

		/// <summary>
		/// Inputs are stored before initialize, which does not touch them. isOK is copied back
		/// after executePrivate, which overwrites it, so the incoming value only shows up in the
		/// trace.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
                             SdtApplicationSDT aP1_Application ,
                             string aP2_ApplicationPermissionName ,
                             ref bool aP3_isOK )
		{
			this.AV11CacheRepository = aP0_CacheRepository;
			this.AV17Application = aP1_Application;
			this.AV14ApplicationPermissionName = aP2_ApplicationPermissionName;
			this.AV16isOK = aP3_isOK;
			initialize();
			executePrivate();
			aP3_isOK=this.AV16isOK;
		}

		/// <summary>
		/// Passes the private aP3_isOK field as the ref argument and hands the result back as the
		/// return value.
		/// </summary>
		public bool executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                SdtApplicationSDT aP1_Application ,
                                string aP2_ApplicationPermissionName )
		{
			execute(aP0_CacheRepository, aP1_Application, aP2_ApplicationPermissionName, ref aP3_isOK);
			return AV16isOK ;
		}

		/// <summary>
		/// Runs the work on a separate instance that has its own context and carries this context's
		/// submit settings, and passes that instance to Submit.
		/// </summary>
		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                   SdtApplicationSDT aP1_Application ,
                                   string aP2_ApplicationPermissionName ,
                                   ref bool aP3_isOK )
		{
			gamgetdefaultapppermissionvalue objgamgetdefaultapppermissionvalue;
			objgamgetdefaultapppermissionvalue = new gamgetdefaultapppermissionvalue();
			objgamgetdefaultapppermissionvalue.AV11CacheRepository = aP0_CacheRepository;
			objgamgetdefaultapppermissionvalue.AV17Application = aP1_Application;
			objgamgetdefaultapppermissionvalue.AV14ApplicationPermissionName = aP2_ApplicationPermissionName;
			objgamgetdefaultapppermissionvalue.AV16isOK = aP3_isOK;
			objgamgetdefaultapppermissionvalue.context.SetSubmitInitialConfig(context);
			objgamgetdefaultapppermissionvalue.initialize();
			Submit( executePrivateCatch,objgamgetdefaultapppermissionvalue);
			aP3_isOK=this.AV16isOK;
		}

		/// <summary>
		/// Submit entry point: stateInfo is the instance built by executeSubmit. Any exception is
		/// written to the event log and then rethrown unchanged.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamgetdefaultapppermissionvalue)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Tracing runs only when the repository's Enabletracing is above zero. The repository
			// and the application are logged as JSON.
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"==+GAMGetDefaultAppPermissionValue ====== START ---");
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"Parm1:"+AV11CacheRepository.ToJSonString(false, true));
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"Parm2:"+AV17Application.ToJSonString(false, true));
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"Parm3:"+StringUtil.Trim( AV14ApplicationPermissionName));
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"Parm4:"+StringUtil.Trim( StringUtil.BoolToStr( AV16isOK)));
			}
			// Starts from denied, so a permission with no row in either application yields false.
			AV16isOK = false ;
			// For application id 42 and permission name "Edit  ", the key is "AppId:42-Prm:Edit".
			// The id is formatted with up to 12 digits and no decimals, and both parts are trimmed
			// so that padding does not create separate entries.
			AV20GAMCacheKey = "AppId:"+StringUtil.Trim( StringUtil.Str( (decimal)(AV17Application.gxTpr_Id), 12, 0))+"-Prm:"+StringUtil.Trim( AV14ApplicationPermissionName);
			GXt_char1 = AV21GAMCacheValue;
			// Looks the key up in the permission cache category with the empty additional name set
			// by initialize. The handle returned in AV19Cache is reused by gamsetcache on a miss.
			new gamgetcache(context ).execute( AV11CacheRepository, "com.genexus.gam.apppermission", AV22GAMChacheAdditionalName, ref AV20GAMCacheKey, out  AV19Cache, out  GXt_char1) ;
			AV21GAMCacheValue = GXt_char1;
			// A non-blank value is a hit: the JSON holds the whole SdtCacheAppPrm, but only its
			// Isok is used, and the database is not read.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV21GAMCacheValue)) )
			{
				AV15CacheAppPrm.FromJSonString(AV21GAMCacheValue, null);
				AV16isOK = AV15CacheAppPrm.gxTpr_Isok;
			}
			else
			{
				// Miss: starts from an empty entry. AV18SaveOK records whether any row was found,
				// because only then is the entry cached.
				AV15CacheAppPrm = new SdtCacheAppPrm(context);
				AV18SaveOK = false ;
				// A base application id of 0 means there is no base application, so only the
				// application's own row is read.
				if ( AV17Application.gxTpr_Applicationbase != 0 )
				{
					/* Using cursor P00DF2 */
					pr_default.execute(0, new Object[] {AV11CacheRepository.gxTpr_Id, AV17Application.gxTpr_Applicationbase, AV14ApplicationPermissionName});
					// Status 101 means the cursor has no row. With no match the body never runs,
					// and the break keeps only the first match.
					while ( (pr_default.getStatus(0) != 101) )
					{
						A599AppPrmName = P00DF2_A599AppPrmName[0];
						A131AppId = P00DF2_A131AppId[0];
						A1RepId = P00DF2_A1RepId[0];
						A877AppPrmDefType = P00DF2_A877AppPrmDefType[0];
						A596AppPrmGUID = P00DF2_A596AppPrmGUID[0];
						A875AppPrmPgmName = P00DF2_A875AppPrmPgmName[0];
						n875AppPrmPgmName = P00DF2_n875AppPrmPgmName[0];
						A896AppPrmPgmPar = P00DF2_A896AppPrmPgmPar[0];
						n896AppPrmPgmPar = P00DF2_n896AppPrmPgmPar[0];
						A880AppPrmTokenTypeGUID = P00DF2_A880AppPrmTokenTypeGUID[0];
						n880AppPrmTokenTypeGUID = P00DF2_n880AppPrmTokenTypeGUID[0];
						AV18SaveOK = true ;
						// Type R sets isOK to false and type A to true; any other type leaves isOK
						// unchanged.
						if ( StringUtil.StrCmp(A877AppPrmDefType, "R") == 0 )
						{
							AV16isOK = false ;
						}
						else if ( StringUtil.StrCmp(A877AppPrmDefType, "A") == 0 )
						{
							AV16isOK = true ;
						}
						AV15CacheAppPrm.gxTpr_Appprmguid = StringUtil.Trim( A596AppPrmGUID);
						AV15CacheAppPrm.gxTpr_Appprmpgmname = StringUtil.Trim( A875AppPrmPgmName);
						AV15CacheAppPrm.gxTpr_Appprmpgmpar = StringUtil.Trim( A896AppPrmPgmPar);
						AV15CacheAppPrm.gxTpr_Appprmdeftype = A877AppPrmDefType;
						AV15CacheAppPrm.gxTpr_Appprmtokentypeguid = StringUtil.Trim( A880AppPrmTokenTypeGUID);
						AV15CacheAppPrm.gxTpr_Isok = AV16isOK;
						/* Exit For each command. Update data (if necessary), close cursors & exit. */
						if (true) break;
						/* Exiting cursor loop recording first record */
					}
					if (true) pr_default.close(0);
				}
				/* Using cursor P00DF3 */
				pr_default.execute(1, new Object[] {AV11CacheRepository.gxTpr_Id, AV17Application.gxTpr_Id, AV14ApplicationPermissionName});
				while ( (pr_default.getStatus(1) != 101) )
				{
					A599AppPrmName = P00DF3_A599AppPrmName[0];
					A131AppId = P00DF3_A131AppId[0];
					A1RepId = P00DF3_A1RepId[0];
					A877AppPrmDefType = P00DF3_A877AppPrmDefType[0];
					A596AppPrmGUID = P00DF3_A596AppPrmGUID[0];
					A875AppPrmPgmName = P00DF3_A875AppPrmPgmName[0];
					n875AppPrmPgmName = P00DF3_n875AppPrmPgmName[0];
					A896AppPrmPgmPar = P00DF3_A896AppPrmPgmPar[0];
					n896AppPrmPgmPar = P00DF3_n896AppPrmPgmPar[0];
					A880AppPrmTokenTypeGUID = P00DF3_A880AppPrmTokenTypeGUID[0];
					n880AppPrmTokenTypeGUID = P00DF3_n880AppPrmTokenTypeGUID[0];
					AV18SaveOK = true ;
					if ( StringUtil.StrCmp(A877AppPrmDefType, "R") == 0 )
					{
						AV16isOK = false ;
					}
					else if ( StringUtil.StrCmp(A877AppPrmDefType, "A") == 0 )
					{
						AV16isOK = true ;
					}
					AV15CacheAppPrm.gxTpr_Appprmguid = StringUtil.Trim( A596AppPrmGUID);
					AV15CacheAppPrm.gxTpr_Appprmpgmname = StringUtil.Trim( A875AppPrmPgmName);
					AV15CacheAppPrm.gxTpr_Appprmpgmpar = StringUtil.Trim( A896AppPrmPgmPar);
					AV15CacheAppPrm.gxTpr_Appprmdeftype = A877AppPrmDefType;
					AV15CacheAppPrm.gxTpr_Appprmtokentypeguid = StringUtil.Trim( A880AppPrmTokenTypeGUID);
					AV15CacheAppPrm.gxTpr_Isok = AV16isOK;
					/* Exit For each command. Update data (if necessary), close cursors & exit. */
					if (true) break;
					/* Exiting cursor loop recording first record */
				}
				if (true) pr_default.close(1);
				// When neither query matched, nothing is stored and the next call queries the
				// database again.
				if ( AV18SaveOK )
				{
					AV21GAMCacheValue = AV15CacheAppPrm.ToJSonString(false, true);
					new gamsetcache(context ).execute( AV11CacheRepository, ref  AV19Cache, AV20GAMCacheKey, AV21GAMCacheValue) ;
				}
			}
			// The traced value is the cached JSON on a hit, the newly stored JSON, or blank when
			// nothing matched.
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"&GAMCacheValue:"+AV21GAMCacheValue);
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"&isOK:"+StringUtil.BoolToStr( AV16isOK));
			}
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-"+"==-GAMGetDefaultAppPermissionValue ====== END !!!");
			}
			cleanup();
		}

		/// <summary>
		/// Runs at the end of executePrivate. It closes connections only for an instance that
		/// created its own context, then calls ExitApp.
		/// </summary>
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
		/// Resets the working fields and registers the cursor output buffers. Each P00DF2 and
		/// P00DF3 array has one slot that the provider overwrites with each fetched row, and the
		/// order within each group matches the columns of cursor 0 and cursor 1.
		/// </summary>
		public override void initialize( )
		{
			AV20GAMCacheKey = "";
			AV21GAMCacheValue = "";
			GXt_char1 = "";
			AV22GAMChacheAdditionalName = "";
			AV19Cache = new GeneXus.Utils.CacheAPI();
			AV15CacheAppPrm = new SdtCacheAppPrm(context);
			scmdbuf = "";
			P00DF2_A599AppPrmName = new string[] {""} ;
			P00DF2_A131AppId = new long[1] ;
			P00DF2_A1RepId = new int[1] ;
			P00DF2_A877AppPrmDefType = new string[] {""} ;
			P00DF2_A596AppPrmGUID = new string[] {""} ;
			P00DF2_A875AppPrmPgmName = new string[] {""} ;
			P00DF2_n875AppPrmPgmName = new bool[] {false} ;
			P00DF2_A896AppPrmPgmPar = new string[] {""} ;
			P00DF2_n896AppPrmPgmPar = new bool[] {false} ;
			P00DF2_A880AppPrmTokenTypeGUID = new string[] {""} ;
			P00DF2_n880AppPrmTokenTypeGUID = new bool[] {false} ;
			A599AppPrmName = "";
			A877AppPrmDefType = "";
			A596AppPrmGUID = "";
			A875AppPrmPgmName = "";
			A896AppPrmPgmPar = "";
			A880AppPrmTokenTypeGUID = "";
			P00DF3_A599AppPrmName = new string[] {""} ;
			P00DF3_A131AppId = new long[1] ;
			P00DF3_A1RepId = new int[1] ;
			P00DF3_A877AppPrmDefType = new string[] {""} ;
			P00DF3_A596AppPrmGUID = new string[] {""} ;
			P00DF3_A875AppPrmPgmName = new string[] {""} ;
			P00DF3_n875AppPrmPgmName = new bool[] {false} ;
			P00DF3_A896AppPrmPgmPar = new string[] {""} ;
			P00DF3_n896AppPrmPgmPar = new bool[] {false} ;
			P00DF3_A880AppPrmTokenTypeGUID = new string[] {""} ;
			P00DF3_n880AppPrmTokenTypeGUID = new bool[] {false} ;
			pr_default = new DataStoreProvider(context, new gamgetdefaultapppermissionvalue__default(),
				new Object[][] {
					new Object[] {
					P00DF2_A599AppPrmName, P00DF2_A131AppId, P00DF2_A1RepId, P00DF2_A877AppPrmDefType, P00DF2_A596AppPrmGUID, P00DF2_A875AppPrmPgmName, P00DF2_n875AppPrmPgmName, P00DF2_A896AppPrmPgmPar, P00DF2_n896AppPrmPgmPar, P00DF2_A880AppPrmTokenTypeGUID,
					P00DF2_n880AppPrmTokenTypeGUID
					}
					,
					new Object[] {
					P00DF3_A599AppPrmName, P00DF3_A131AppId, P00DF3_A1RepId, P00DF3_A877AppPrmDefType, P00DF3_A596AppPrmGUID, P00DF3_A875AppPrmPgmName, P00DF3_n875AppPrmPgmName, P00DF3_A896AppPrmPgmPar, P00DF3_n896AppPrmPgmPar, P00DF3_A880AppPrmTokenTypeGUID,
					P00DF3_n880AppPrmTokenTypeGUID
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV20GAMCacheKey ;
		private string GXt_char1 ;
		private string scmdbuf ;
		private string A599AppPrmName ;
		private string A877AppPrmDefType ;
		private string A596AppPrmGUID ;
		private string A875AppPrmPgmName ;
		private string A896AppPrmPgmPar ;
		private string A880AppPrmTokenTypeGUID ;
		/// <summary>
		/// Result returned to the caller, and also the Isok written into the cache entry.
		/// </summary>
		private bool AV16isOK ;
		private bool AV18SaveOK ;
		private bool n875AppPrmPgmName ;
		private bool n896AppPrmPgmPar ;
		private bool n880AppPrmTokenTypeGUID ;
		private string AV21GAMCacheValue ;
		private string AV22GAMChacheAdditionalName ;
		private IGxDataStore dsGAM ;
		private IGxDataStore dsDefault ;
		/// <summary>
		/// Used only as the ref target when executeUdp calls execute.
		/// </summary>
		private bool aP3_isOK ;
		private IDataStoreProvider pr_default ;
		private string[] P00DF2_A599AppPrmName ;
		private long[] P00DF2_A131AppId ;
		private int[] P00DF2_A1RepId ;
		private string[] P00DF2_A877AppPrmDefType ;
		private string[] P00DF2_A596AppPrmGUID ;
		private string[] P00DF2_A875AppPrmPgmName ;
		private bool[] P00DF2_n875AppPrmPgmName ;
		private string[] P00DF2_A896AppPrmPgmPar ;
		private bool[] P00DF2_n896AppPrmPgmPar ;
		private string[] P00DF2_A880AppPrmTokenTypeGUID ;
		private bool[] P00DF2_n880AppPrmTokenTypeGUID ;
		private string[] P00DF3_A599AppPrmName ;
		private long[] P00DF3_A131AppId ;
		private int[] P00DF3_A1RepId ;
		private string[] P00DF3_A877AppPrmDefType ;
		private string[] P00DF3_A596AppPrmGUID ;
		private string[] P00DF3_A875AppPrmPgmName ;
		private bool[] P00DF3_n875AppPrmPgmName ;
		private string[] P00DF3_A896AppPrmPgmPar ;
		private bool[] P00DF3_n896AppPrmPgmPar ;
		private string[] P00DF3_A880AppPrmTokenTypeGUID ;
		private bool[] P00DF3_n880AppPrmTokenTypeGUID ;
		private int A1RepId ;
		private long A131AppId ;
		private string AV14ApplicationPermissionName ;
		private GeneXus.Utils.CacheAPI AV19Cache ;
		private SdtApplicationSDT AV17Application ;
		/// <summary>
		/// Built from the rows on a miss, or filled from the cached JSON on a hit.
		/// </summary>
		private SdtCacheAppPrm AV15CacheAppPrm ;
		private SdtCacheRepository AV11CacheRepository ;
	}

}
