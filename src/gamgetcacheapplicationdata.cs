/*
 * Loads one application row from gam.[Application] for a repository and copies its columns into an
 * SdtApplicationSDT, trimming the text fields. The procedure owns single-slot buffer arrays that
 * the data-store provider fills through the __default helper's getResults. The cursor's column
 * order, the buffer order passed to DataStoreProvider and the getResults indexes must therefore
 * stay aligned. The caller passes the application by ref, but initialize builds a new one on every
 * call, so the caller's object is replaced rather than updated.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Finds an application of the repository by whichever key is given: id, GUID or client id.
	/// The application comes back empty (blank GUID) when none matches.
	/// </summary>
	public class gamgetcacheapplicationdata : GXProcedure
	{
		public gamgetcacheapplicationdata( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 long aP1_AppId ,
							 string aP2_AppGUID ,
							 string aP3_ClientId ,
							 ref SdtApplicationSDT aP4_Application )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9AppId = aP1_AppId;
			this.AV10AppGUID = aP2_AppGUID;
			this.AV11ClientId = aP3_ClientId;
			initialize();
			executePrivate();
			aP4_Application=this.AV12Application;
		}

		/// <summary>
		/// The GUID and client id are trimmed before binding, so padded input still matches. The
		/// repository id limits the search to one repository.
		/// </summary>
		void executePrivate( )
		{
			/* Using cursor P00AD2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, AV9AppId, StringUtil.Trim( AV10AppGUID), StringUtil.Trim( AV11ClientId)});
			// Status 101 means the cursor returned no row. The application then keeps its
			// defaults, including the blank GUID that callers test to detect "not found".
			if ( pr_default.getStatus(0) != 101 )
			{
				// Each buffer holds the one row read, at index 0.
				AV12Application.gxTpr_Id = P00AD2_A131AppId[0];
				AV12Application.gxTpr_Name = StringUtil.Trim( P00AD2_A310AppName[0]);
				AV12Application.gxTpr_Guid = StringUtil.Trim( P00AD2_A133AppGUID[0]);
				AV12Application.gxTpr_Clientid = StringUtil.Trim( P00AD2_A134AppClientId[0]);
				// Callers treat DateTime.MinValue here as "never revoked", which is also the
				// initial buffer value.
				AV12Application.gxTpr_Clientrevoked = P00AD2_A135AppClientRevoked[0];
				AV12Application.gxTpr_Applicationbase = P00AD2_A136AppBaseId[0];
				AV12Application.gxTpr_Accessrequirespermission = P00AD2_A137AppAccessRequiresPermission[0];
				AV12Application.gxTpr_Clientaccessuniquebyuser = P00AD2_A138AppClientAccessUniqueByUser[0];
				AV12Application.gxTpr_Ssorestenable = P00AD2_A139AppSsoRestEnable[0];
				AV12Application.gxTpr_Ssorestmode = StringUtil.Trim( P00AD2_A140AppSsoRestMode[0]);
				AV12Application.gxTpr_Stsprotocolenable = P00AD2_A141AppStsProtocolEnable[0];
				AV12Application.gxTpr_Stsmode = StringUtil.Trim( P00AD2_A142AppStsMode[0]);
				AV12Application.gxTpr_Stsauthorizationuserguid = StringUtil.Trim( P00AD2_A143AppStsAuthorizationUserGUID[0]);
				AV12Application.gxTpr_Isauthorizationdelegated = P00AD2_A144AppIsAuthorizationDelegated[0];
				// The five delegate-authorization columns fill the nested Delegateauthorization
				// object rather than top-level fields.
				AV12Application.gxTpr_Delegateauthorization.gxTpr_Version = StringUtil.Trim( P00AD2_A145AppDelegateAuthVersion[0]);
				AV12Application.gxTpr_Delegateauthorization.gxTpr_Package = StringUtil.Trim( P00AD2_A146AppDelegateAuthPackage[0]);
				AV12Application.gxTpr_Delegateauthorization.gxTpr_Classname = StringUtil.Trim( P00AD2_A147AppDelegateAuthClassName[0]);
				AV12Application.gxTpr_Delegateauthorization.gxTpr_Filename = StringUtil.Trim( P00AD2_A148AppDelegateAuthFileName[0]);
				AV12Application.gxTpr_Delegateauthorization.gxTpr_Method = StringUtil.Trim( P00AD2_A149AppDelegateAuthMethod[0]);
			}
			// The cursor is closed whether or not a row was found, before tracing and cleanup.
			pr_default.close(0);
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-GAMGetCacheApplicationData &Application:"+AV12Application.ToJSonString(false, true));
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// A new application on every call keeps values from an earlier call out of the result.
			AV12Application = new SdtApplicationSDT(context);
			// Each buffer has one slot because the cursor returns at most one row. The defaults
			// are "", 0, false and DateTime.MinValue.
			P00AD2_A131AppId = new long[1] ;
			P00AD2_A310AppName = new string[] {""} ;
			P00AD2_A133AppGUID = new string[] {""} ;
			P00AD2_A134AppClientId = new string[] {""} ;
			P00AD2_A135AppClientRevoked = new DateTime[] {DateTime.MinValue} ;
			P00AD2_A136AppBaseId = new long[1] ;
			P00AD2_A137AppAccessRequiresPermission = new bool[1] ;
			P00AD2_A138AppClientAccessUniqueByUser = new bool[1] ;
			P00AD2_A139AppSsoRestEnable = new bool[1] ;
			P00AD2_A140AppSsoRestMode = new string[] {""} ;
			P00AD2_A141AppStsProtocolEnable = new bool[1] ;
			P00AD2_A142AppStsMode = new string[] {""} ;
			P00AD2_A143AppStsAuthorizationUserGUID = new string[] {""} ;
			P00AD2_A144AppIsAuthorizationDelegated = new bool[1] ;
			P00AD2_A145AppDelegateAuthVersion = new string[] {""} ;
			P00AD2_A146AppDelegateAuthPackage = new string[] {""} ;
			P00AD2_A147AppDelegateAuthClassName = new string[] {""} ;
			P00AD2_A148AppDelegateAuthFileName = new string[] {""} ;
			P00AD2_A149AppDelegateAuthMethod = new string[] {""} ;
			// The order of this buffer array is the index order getResults writes to: buf[0] is
			// AppId and buf[18] is AppDelegateAuthMethod.
			pr_default = new DataStoreProvider(context, new gamgetcacheapplicationdata__default(),
				new Object[][] {
					new Object[] {
					P00AD2_A131AppId, P00AD2_A310AppName, P00AD2_A133AppGUID, P00AD2_A134AppClientId, P00AD2_A135AppClientRevoked, P00AD2_A136AppBaseId, P00AD2_A137AppAccessRequiresPermission, P00AD2_A138AppClientAccessUniqueByUser, P00AD2_A139AppSsoRestEnable, P00AD2_A140AppSsoRestMode,
					P00AD2_A141AppStsProtocolEnable, P00AD2_A142AppStsMode, P00AD2_A143AppStsAuthorizationUserGUID, P00AD2_A144AppIsAuthorizationDelegated, P00AD2_A145AppDelegateAuthVersion, P00AD2_A146AppDelegateAuthPackage, P00AD2_A147AppDelegateAuthClassName, P00AD2_A148AppDelegateAuthFileName, P00AD2_A149AppDelegateAuthMethod
					}
				}
			);
			context.Gx_err = 0;
		}

		private long AV9AppId ;
		private string AV10AppGUID ;
		private string AV11ClientId ;
		private IDataStoreProvider pr_default ;
		private long[] P00AD2_A131AppId ;
		private string[] P00AD2_A310AppName ;
		private string[] P00AD2_A133AppGUID ;
		private string[] P00AD2_A134AppClientId ;
		private DateTime[] P00AD2_A135AppClientRevoked ;
		private long[] P00AD2_A136AppBaseId ;
		private bool[] P00AD2_A137AppAccessRequiresPermission ;
		private bool[] P00AD2_A138AppClientAccessUniqueByUser ;
		private bool[] P00AD2_A139AppSsoRestEnable ;
		private string[] P00AD2_A140AppSsoRestMode ;
		private bool[] P00AD2_A141AppStsProtocolEnable ;
		private string[] P00AD2_A142AppStsMode ;
		private string[] P00AD2_A143AppStsAuthorizationUserGUID ;
		private bool[] P00AD2_A144AppIsAuthorizationDelegated ;
		private string[] P00AD2_A145AppDelegateAuthVersion ;
		private string[] P00AD2_A146AppDelegateAuthPackage ;
		private string[] P00AD2_A147AppDelegateAuthClassName ;
		private string[] P00AD2_A148AppDelegateAuthFileName ;
		private string[] P00AD2_A149AppDelegateAuthMethod ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtApplicationSDT AV12Application ;
	}

	/// <summary>
	/// Describes the single cursor P00AD2 to the data-store layer and copies its result columns
	/// into the procedure's buffers.
	/// </summary>
	public class gamgetcacheapplicationdata__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
		  };
		}

		/// <summary>
		/// Static, so the definition is built once on the first getCursors call and shared by every
		/// instance.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// When several keys are given and they match different rows, TOP 1 with ORDER BY AppId
			// returns the lowest AppId. For example, id 7 together with a client id that belongs
			// to application 3 yields application 3.
			if ( def == null )
			{
				Object[] prmP00AD2;
				// The repository id is bound as a 9-digit Int32, the application id as a 12-digit
				// Int64, the GUID as a 40-character NChar and the client id as up to 100
				// characters.
				prmP00AD2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV9AppId",GXType.Int64,12,0) ,
				new ParDef("@AV10AppGUID",GXType.NChar,40,0) ,
				new ParDef("@AV11ClientId",GXType.NVarChar,100,0)
				};
				// Only the keys given take part: an id of 0 and blank texts match nothing.
				def = new CursorDef[] {
					new CursorDef("P00AD2", "SELECT TOP 1 [AppId], [AppName], [AppGUID], [AppClientId], [AppClientRevoked], [AppBaseId], [AppAccessRequiresPermission], [AppClientAccessUniqueByUser], [AppSsoRestEnable], [AppSsoRestMode], [AppStsProtocolEnable], [AppStsMode], [AppStsAuthorizationUserGUID], [AppIsAuthorizationDelegated], [AppDelegateAuthVersion], [AppDelegateAuthPackage], [AppDelegateAuthClassName], [AppDelegateAuthFileName], [AppDelegateAuthMethod] FROM gam.[Application] WITH (NOLOCK) WHERE [RepId] = @AV8CacheRepository__Id AND ((@AV9AppId <> 0 AND [AppId] = @AV9AppId) OR (@AV10AppGUID <> '' AND [AppGUID] = @AV10AppGUID) OR (@AV11ClientId <> '' AND [AppClientId] = @AV11ClientId)) ORDER BY [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00AD2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		/// <summary>
		/// Copies the current row into the buffers by 1-based column number: column n of the SELECT
		/// goes to buf[n-1].
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// AppName and the two GUID columns are read as fixed-width strings (254 and 40),
				// which can carry trailing spaces; the procedure trims them.
				case 0 :
					((long[]) buf[0])[0] = rslt.getLong(1);
					((string[]) buf[1])[0] = rslt.getString(2, 254);
					((string[]) buf[2])[0] = rslt.getString(3, 40);
					((string[]) buf[3])[0] = rslt.getVarchar(4);
					((DateTime[]) buf[4])[0] = rslt.getGXDateTime(5);
					((long[]) buf[5])[0] = rslt.getLong(6);
					((bool[]) buf[6])[0] = rslt.getBool(7);
					((bool[]) buf[7])[0] = rslt.getBool(8);
					((bool[]) buf[8])[0] = rslt.getBool(9);
					((string[]) buf[9])[0] = rslt.getVarchar(10);
					((bool[]) buf[10])[0] = rslt.getBool(11);
					((string[]) buf[11])[0] = rslt.getVarchar(12);
					((string[]) buf[12])[0] = rslt.getString(13, 40);
					((bool[]) buf[13])[0] = rslt.getBool(14);
					((string[]) buf[14])[0] = rslt.getVarchar(15);
					((string[]) buf[15])[0] = rslt.getVarchar(16);
					((string[]) buf[16])[0] = rslt.getVarchar(17);
					((string[]) buf[17])[0] = rslt.getVarchar(18);
					((string[]) buf[18])[0] = rslt.getVarchar(19);
					return;
			}
		}

		/// <summary>
		/// Routes these cursors to the data store named GAM.
		/// </summary>
		public override string getDataStoreName( )
		{
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			// Binding is left to the base class, which uses the cursor's ParDef list.
			base.setParameters(cursor, rslt, parms);
		}
	}

}
