/*
 * Inserts one OAuth grant row into gam.OauthGrantUserApp for a repository, user and application,
 * and generates an access code when the caller supplies none. The caller's SDT comes in through
 * execute. executePrivate then computes the expiry from the security policy, copies SDT values
 * into column fields and runs the single insert cursor defined by the __default helper. It
 * finishes by committing and setting Isokgrant on the SDT. initialize builds the data store
 * providers from the helper classes, so it must run before executePrivate.
 */
using System;
using GeneXus;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamcreateoauthgrantaccess : GXProcedure
	{
		/// <summary>
		/// Standalone use builds its own context and loads the data stores. IsMain true makes
		/// cleanup close the connections at the end.
		/// </summary>
		public gamcreateoauthgrantaccess( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsGAM = this.context.GetDataStore("GAM");
			dsDefault = this.context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Nested use runs inside the caller's context. IsMain false leaves the shared connections
		/// open for the caller when cleanup runs.
		/// </summary>
		public gamcreateoauthgrantaccess( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsGAM = this.context.GetDataStore("GAM");
			dsDefault = this.context.GetDataStore("Gam");
		}

		/// <summary>
		/// Copies the inputs into fields, runs initialize and then executePrivate, and hands the
		/// same SDT back through the ref argument. executePrivate writes the access code and
		/// Isokgrant into that SDT.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtSecurityPolicySDT aP1_SecurityPolicy ,
							 ref SdtGAMCreateOauthGrantAccessSDT aP2_GAMCreateOauthGrantAccessSDT )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV12SecurityPolicy = aP1_SecurityPolicy;
			this.AV9GAMCreateOauthGrantAccessSDT = aP2_GAMCreateOauthGrantAccessSDT;
			initialize();
			executePrivate();
			aP2_GAMCreateOauthGrantAccessSDT=this.AV9GAMCreateOauthGrantAccessSDT;
		}

		public SdtGAMCreateOauthGrantAccessSDT executeUdp( SdtCacheRepository aP0_CacheRepository ,
														   SdtSecurityPolicySDT aP1_SecurityPolicy )
		{
			// The ref argument is the private field: null on the first call, afterwards the SDT that
			// the previous call wrote back into it.
			execute(aP0_CacheRepository, aP1_SecurityPolicy, ref aP2_GAMCreateOauthGrantAccessSDT);
			return AV9GAMCreateOauthGrantAccessSDT ;
		}

		/// <summary>
		/// Prepares a fresh instance with its own context, copies the caller's submit configuration
		/// into it, and passes it to Submit with executePrivateCatch as the callback.
		/// </summary>
		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   SdtSecurityPolicySDT aP1_SecurityPolicy ,
								   ref SdtGAMCreateOauthGrantAccessSDT aP2_GAMCreateOauthGrantAccessSDT )
		{
			gamcreateoauthgrantaccess objgamcreateoauthgrantaccess;
			objgamcreateoauthgrantaccess = new gamcreateoauthgrantaccess();
			objgamcreateoauthgrantaccess.AV8CacheRepository = aP0_CacheRepository;
			objgamcreateoauthgrantaccess.AV12SecurityPolicy = aP1_SecurityPolicy;
			objgamcreateoauthgrantaccess.AV9GAMCreateOauthGrantAccessSDT = aP2_GAMCreateOauthGrantAccessSDT;
			objgamcreateoauthgrantaccess.context.SetSubmitInitialConfig(context);
			objgamcreateoauthgrantaccess.initialize();
			Submit( executePrivateCatch, objgamcreateoauthgrantaccess);
			aP2_GAMCreateOauthGrantAccessSDT=this.AV9GAMCreateOauthGrantAccessSDT;
		}

		/// <summary>
		/// Writes any exception from executePrivate to the event log and rethrows it unchanged.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamcreateoauthgrantaccess)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Any positive tracing level emits status messages: a start marker, the repository id
			// formatted 9 wide with no decimals, and the policy and input SDT as JSON.
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMCreateOauthGrantAccess ====== START  ---" );
				context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Str( (decimal)(AV8CacheRepository.gxTpr_Id), 9, 0));
				context.StatusMessage( "GAMTrace-Parm2:"+AV12SecurityPolicy.ToJSonString(false, true) );
				context.StatusMessage( "GAMTrace-Parm3:"+AV9GAMCreateOauthGrantAccessSDT.ToJSonString(false, true) );
			}
			AV10Now = DateTimeUtil.Now( context);
			// A zero or negative policy value means no expiry, which is stored as
			// DateTime.MinValue. For example, 300 with Now at 10:00:00 gives 10:05:00 (TAdd adds
			// seconds).
			if ( AV12SecurityPolicy.gxTpr_Oauthaccesscodeexpire > 0 )
			{
				AV11OGUserAppExpire = DateTimeUtil.TAdd( AV10Now, AV12SecurityPolicy.gxTpr_Oauthaccesscodeexpire);
			}
			else
			{
				AV11OGUserAppExpire = DateTime.MinValue;
			}
			// RTrim makes a code of only spaces count as missing, so a new code is generated for
			// it as well.
			if ( StringUtil.StrCmp(StringUtil.RTrim( AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode), "") == 0 )
			{
				GXt_char1 = "";
				// Now is passed by reference and copied back, so the grant, creation and update
				// dates use whatever value the token call leaves in it. The expiry above was
				// already computed from the earlier value.
				GXt_dtime2 = AV10Now;
				new gamgeneratetoken(context ).execute( AV8CacheRepository, 64, ref  GXt_dtime2, out  GXt_char1) ;
				AV10Now = GXt_dtime2;
				AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode = GXt_char1;
			}
			// Trims both ends of the code, whether it was generated or supplied, so " abc " is
			// stored and returned as "abc".
			AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode = StringUtil.Trim( AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode);
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace- New AccessCode: "+AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode );
			}
			// These fields are the values of the inserted row. The execute call passes them in the
			// same order as the parameter definitions in the __default helper, with each nullable
			// column's n flag placed just before its value.
			A1RepId = AV8CacheRepository.gxTpr_Id;
			A901OGUserAppCode = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode;
			A286UserGUID = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Userguid;
			A131AppId = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Applicationid;
			A1033OGUserAppStatus = "A";
			A596AppPrmGUID = "";
			A907OGUserAppSesToken = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Token;
			// Setting an n flag to false sends the value rather than NULL for its nullable column,
			// so every nullable column receives a value here, including the revoked date set to
			// DateTime.MinValue.
			n907OGUserAppSesToken = false;
			A912OGUserAppRefreshToken = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Refreshtoken;
			n912OGUserAppRefreshToken = false;
			A933OGUserAppGrantDate = AV10Now;
			n933OGUserAppGrantDate = false;
			A906OGUserAppRevokedDate = DateTime.MinValue;
			n906OGUserAppRevokedDate = false;
			A1032OGUserAppExpire = AV11OGUserAppExpire;
			n1032OGUserAppExpire = false;
			// The user GUID from the SDT is recorded as both the creating and the updating user.
			A945OGUserAppCreUser = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Userguid;
			n945OGUserAppCreUser = false;
			A944OGUserAppCreDate = AV10Now;
			n944OGUserAppCreDate = false;
			A947OGUserAppUpdUser = AV9GAMCreateOauthGrantAccessSDT.gxTpr_Userguid;
			n947OGUserAppUpdUser = false;
			A946OGUserAppUpdDate = AV10Now;
			n946OGUserAppUpdDate = false;
			/* Using cursor P00LW2 */
			pr_default.execute(0, new Object[] {A1RepId, A901OGUserAppCode, A131AppId, A286UserGUID, n907OGUserAppSesToken, A907OGUserAppSesToken, n912OGUserAppRefreshToken, A912OGUserAppRefreshToken, n933OGUserAppGrantDate, A933OGUserAppGrantDate, n906OGUserAppRevokedDate, A906OGUserAppRevokedDate, n944OGUserAppCreDate, A944OGUserAppCreDate, n945OGUserAppCreUser, A945OGUserAppCreUser, n946OGUserAppUpdDate, A946OGUserAppUpdDate, n947OGUserAppUpdUser, A947OGUserAppUpdUser, A596AppPrmGUID, n1032OGUserAppExpire, A1032OGUserAppExpire, A1033OGUserAppStatus});
			pr_default.close(0);
			// Marks the OauthGrantUserApp table as updated in the smart cache provider after the
			// insert.
			pr_default.SmartCacheProvider.SetUpdated("OauthGrantUserApp");
			// A status of 1 from the insert cursor sets Gx_err to 1 and loads the GXM_noupdate
			// message. Any other status resets both.
			if ( (pr_default.getStatus(0) == 1) )
			{
				context.Gx_err = 1;
				Gx_emsg = context.GetMessage( "GXM_noupdate", "");
			}
			else
			{
				context.Gx_err = 0;
				Gx_emsg = "";
			}
			// The commit runs on both branches of the status check above.
			context.CommitDataStores( "gamcreateoauthgrantaccess", pr_default);
			AV9GAMCreateOauthGrantAccessSDT.gxTpr_Isokgrant = true;
			cleanup();
		}

		/// <summary>
		/// Closes connections only for a standalone instance, then calls ExitApp.
		/// </summary>
		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections() ;
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Resets the working fields and builds the two providers from the helper classes. pr_gam
		/// gets no cursor buffers, and pr_default gets one empty buffer because the insert returns
		/// no columns.
		/// </summary>
		public override void initialize( )
		{
			AV10Now = DateTime.MinValue;
			AV11OGUserAppExpire = DateTime.MinValue;
			A1032OGUserAppExpire = DateTime.MinValue;
			GXt_char1 = "";
			GXt_dtime2 = DateTime.MinValue;
			A901OGUserAppCode = "";
			A286UserGUID = "";
			A1033OGUserAppStatus = "";
			A596AppPrmGUID = "";
			A907OGUserAppSesToken = "";
			A912OGUserAppRefreshToken = "";
			A933OGUserAppGrantDate = DateTime.MinValue;
			A906OGUserAppRevokedDate = DateTime.MinValue;
			A945OGUserAppCreUser = "";
			A944OGUserAppCreDate = DateTime.MinValue;
			A947OGUserAppUpdUser = "";
			A946OGUserAppUpdDate = DateTime.MinValue;
			Gx_emsg = "";
			pr_gam = new DataStoreProvider(context, new gamcreateoauthgrantaccess__gam(),
				new Object[][] {
				}
			);
			pr_default = new DataStoreProvider(context, new gamcreateoauthgrantaccess__default(),
				new Object[][] {
					new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private int GX_INS177 ;
		private int A1RepId ;
		private long A131AppId ;
		private String GXt_char1 ;
		private String A901OGUserAppCode ;
		private String A286UserGUID ;
		private String A1033OGUserAppStatus ;
		private String A596AppPrmGUID ;
		private String A907OGUserAppSesToken ;
		private String A912OGUserAppRefreshToken ;
		private String Gx_emsg ;
		private DateTime AV10Now ;
		private DateTime AV11OGUserAppExpire ;
		private DateTime A1032OGUserAppExpire ;
		private DateTime GXt_dtime2 ;
		private DateTime A933OGUserAppGrantDate ;
		private DateTime A906OGUserAppRevokedDate ;
		private DateTime A944OGUserAppCreDate ;
		private DateTime A946OGUserAppUpdDate ;
		private bool n907OGUserAppSesToken ;
		private bool n912OGUserAppRefreshToken ;
		private bool n933OGUserAppGrantDate ;
		private bool n906OGUserAppRevokedDate ;
		private bool n1032OGUserAppExpire ;
		private bool n945OGUserAppCreUser ;
		private bool n944OGUserAppCreDate ;
		private bool n947OGUserAppUpdUser ;
		private bool n946OGUserAppUpdDate ;
		private String A945OGUserAppCreUser ;
		private String A947OGUserAppUpdUser ;
		private IGxDataStore dsGAM;
		private IGxDataStore dsDefault;
		private SdtGAMCreateOauthGrantAccessSDT aP2_GAMCreateOauthGrantAccessSDT ;
		private IDataStoreProvider pr_default ;
		private IDataStoreProvider pr_gam ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtGAMCreateOauthGrantAccessSDT AV9GAMCreateOauthGrantAccessSDT ;
		private SdtSecurityPolicySDT AV12SecurityPolicy ;
	}

	/// <summary>
	/// Helper for the GAM data store that has no cursors: getCursors returns an empty array and
	/// getResults reads nothing.
	/// </summary>
	public class gamcreateoauthgrantaccess__gam : DataStoreHelperBase, IDataStoreHelper
	{
		private static CursorDef[] def;
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			};
		}

		private void cursorDefinitions( )
		{
			// def is static, so the empty definition array is built once and shared by all
			// instances.
			if ( def == null )
			{
				 def = new CursorDef[] {
				 };
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
		}

		public override string getDataStoreName( )
		{
			return "GAM" ;
		}

		public gamcreateoauthgrantaccess__gam( )
		{
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}

	}

	/// <summary>
	/// Helper for pr_default that exposes a single UpdateCursor over the P00LW2 insert definition.
	/// Index 0 here is cursor 0 as used in executePrivate.
	/// </summary>
	public class gamcreateoauthgrantaccess__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
				new UpdateCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// The static def is built on the first getCursors call and reused by every instance
			// after that.
			if ( def == null )
			{
				 Object[] prmP00LW2;
				 // Fifteen parameters in column order. The nine marked Nullable each take a null
				 // flag before their value, which is why the array executePrivate passes has 24
				 // entries.
				 prmP00LW2 = new Object[] {
				 new ParDef("@RepId",GXType.Int32,9,0) ,
				 new ParDef("@OGUserAppCode",GXType.NChar,120,0) ,
				 new ParDef("@AppId",GXType.Decimal,12,0) ,
				 new ParDef("@UserGUID",GXType.NChar,40,0) ,
				 new ParDef("@OGUserAppSesToken",GXType.NChar,120,0){Nullable=true} ,
				 new ParDef("@OGUserAppRefreshToken",GXType.NChar,40,0){Nullable=true} ,
				 new ParDef("@OGUserAppGrantDate",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppRevokedDate",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppCreDate",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppCreUser",GXType.NVarChar,250,60){Nullable=true} ,
				 new ParDef("@OGUserAppUpdDate",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppUpdUser",GXType.NVarChar,250,60){Nullable=true} ,
				 new ParDef("@AppPrmGUID",GXType.NChar,40,0) ,
				 new ParDef("@OGUserAppExpire",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppStatus",GXType.NChar,1,0)
				 };
				 // A plain single-row INSERT that returns no result set.
				 def = new CursorDef[] {
					 new CursorDef("P00LW2", "INSERT INTO gam.[OauthGrantUserApp]([RepId], [OGUserAppCode], [AppId], [UserGUID], [OGUserAppSesToken], [OGUserAppRefreshToken], [OGUserAppGrantDate], [OGUserAppRevokedDate], [OGUserAppCreDate], [OGUserAppCreUser], [OGUserAppUpdDate], [OGUserAppUpdUser], [AppPrmGUID], [OGUserAppExpire], [OGUserAppStatus]) VALUES(@RepId, @OGUserAppCode, @AppId, @UserGUID, @OGUserAppSesToken, @OGUserAppRefreshToken, @OGUserAppGrantDate, @OGUserAppRevokedDate, @OGUserAppCreDate, @OGUserAppCreUser, @OGUserAppUpdDate, @OGUserAppUpdUser, @AppPrmGUID, @OGUserAppExpire, @OGUserAppStatus)", GxErrorMask.GX_NOMASK,prmP00LW2)
			};
			}
		}

		/// <summary>
		/// Empty because the insert cursor returns no rows to read.
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
		}

		/// <summary>
		/// Names the GAM store, the same as the other helper.
		/// </summary>
		public override string getDataStoreName( )
		{
			return "GAM" ;
		}

		public gamcreateoauthgrantaccess__default( )
		{
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}

	}

}
