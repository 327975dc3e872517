/*
 * Decides whether a user already holds a usable active OAuth grant for an application in a
 * repository, and opens a session from it. It reads at most one active grant row. An unexpired,
 * unrevoked row is reused, while an expired or revoked one is set to status 'C' and a new grant is
 * made through gamcreateoauthgrantaccess. Once a grant is in hand, it picks a session mode, fills
 * an API session parameter and calls gamsessionapi, then writes the new tokens to the grant or
 * checks that the grant is still active. It commits only when no error was collected, and the two
 * helper classes supply the SQL cursors that pr_default runs by index.
 */
using System;
using GeneXus;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Mail;
using GeneXus.Mail.Model;
using GeneXus.Messaging;
using GeneXus.Messaging.Common;
using GeneXus.Procedure;
using GeneXus.Search;
using GeneXus.Storage;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Web.Security;
using GeneXus.XML;
using GeneXus.Programs;
using GeneXus.Programs.genexussecuritycommon;
using GeneXus.Security.API;
using GeneXus.WebControls;
namespace GeneXus.Security.API {
	/// <summary>
	/// An instance holds the state of one call: execute, executeUdp and executeSubmit all lead to
	/// executePrivate, which reads and writes the fields declared at the end of the class.
	/// </summary>
	public class gamvalidcreategrantaccess : GXProcedure
	{
		/// <summary>
		/// Standalone constructor that builds its own context and loads the data stores. IsMain
		/// true makes cleanup close the connections when the run ends. executeSubmit creates its
		/// worker instance with this constructor.
		/// </summary>
		public gamvalidcreategrantaccess( )
		{
			DisconnectAtCleanup = true;
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		/// <summary>
		/// Nested-call constructor that works on a clone of the caller's context and leaves IsMain
		/// false, so cleanup does not close the caller's connections.
		/// </summary>
		public gamvalidcreategrantaccess( IGxContext context )
		{
			DisconnectAtCleanup = true;
			this.context = context.UtlClone();
			IsMain = false;
			dsGAM = this.context.GetDataStore("GAM");
			dsDefault = this.context.GetDataStore("Gam");
		}

		/// <summary>
		/// Copies the inputs into fields, runs executePrivate and copies the results back. The ref
		/// parameters return the instance's current parameter and session objects, which
		/// executePrivate and gamsessionapi may have updated or replaced. isOK starts false.
		/// </summary>
		public void execute( GeneXus.Security.API.SdtCacheRepository aP0_CacheRepository ,
                           GeneXus.Security.API.SdtSecurityPolicySDT aP1_SecurityPolicy ,
                           ref GeneXus.Security.API.SdtValidCreateGrantAccessParSDT aP2_ValidCreateGrantAccessParSDT ,
                           ref GeneXus.Security.API.SdtSessionSDT aP3_Session ,
                           out bool aP4_isOK ,
                           out GeneXus.Utils.GXBaseCollection<GeneXus.Security.API.SdtErrorSDT> aP5_Errors )
		{
			this.AV11CacheRepository = aP0_CacheRepository;
			this.AV19SecurityPolicy = aP1_SecurityPolicy;
			this.AV24ValidCreateGrantAccessParSDT = aP2_ValidCreateGrantAccessParSDT;
			this.AV20Session = aP3_Session;
			this.AV15isOK = false ;
			this.AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			// initialize creates a new error collection after the one set above, so AV13Errors
			// starts empty either way. It also builds the cursor buffers that executePrivate reads
			// from.
			initialize();
			executePrivate();
			aP2_ValidCreateGrantAccessParSDT=this.AV24ValidCreateGrantAccessParSDT;
			aP3_Session=this.AV20Session;
			aP4_isOK=this.AV15isOK;
			aP5_Errors=this.AV13Errors;
		}

		/// <summary>
		/// Same as execute, but hands the error collection back as the return value; the aP5_Errors
		/// field only receives the out argument here.
		/// </summary>
		public GXBaseCollection<SdtErrorSDT> executeUdp( GeneXus.Security.API.SdtCacheRepository aP0_CacheRepository ,
                                                       GeneXus.Security.API.SdtSecurityPolicySDT aP1_SecurityPolicy ,
                                                       ref GeneXus.Security.API.SdtValidCreateGrantAccessParSDT aP2_ValidCreateGrantAccessParSDT ,
                                                       ref GeneXus.Security.API.SdtSessionSDT aP3_Session ,
                                                       out bool aP4_isOK )
		{
			execute(aP0_CacheRepository, aP1_SecurityPolicy, ref aP2_ValidCreateGrantAccessParSDT, ref aP3_Session, out aP4_isOK, out aP5_Errors);
			return AV13Errors ;
		}

		/// <summary>
		/// Prepares a separate instance with its own context, copies this context's initial submit
		/// settings into it, and passes it to Submit, which runs executePrivateCatch with that
		/// instance as the state object.
		/// </summary>
		public void executeSubmit( GeneXus.Security.API.SdtCacheRepository aP0_CacheRepository ,
                                 GeneXus.Security.API.SdtSecurityPolicySDT aP1_SecurityPolicy ,
                                 ref GeneXus.Security.API.SdtValidCreateGrantAccessParSDT aP2_ValidCreateGrantAccessParSDT ,
                                 ref GeneXus.Security.API.SdtSessionSDT aP3_Session ,
                                 out bool aP4_isOK ,
                                 out GeneXus.Utils.GXBaseCollection<GeneXus.Security.API.SdtErrorSDT> aP5_Errors )
		{
			gamvalidcreategrantaccess objgamvalidcreategrantaccess;
			objgamvalidcreategrantaccess = new gamvalidcreategrantaccess();
			objgamvalidcreategrantaccess.AV11CacheRepository = aP0_CacheRepository;
			objgamvalidcreategrantaccess.AV19SecurityPolicy = aP1_SecurityPolicy;
			objgamvalidcreategrantaccess.AV24ValidCreateGrantAccessParSDT = aP2_ValidCreateGrantAccessParSDT;
			objgamvalidcreategrantaccess.AV20Session = aP3_Session;
			objgamvalidcreategrantaccess.AV15isOK = false ;
			objgamvalidcreategrantaccess.AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objgamvalidcreategrantaccess.context.SetSubmitInitialConfig(context);
			objgamvalidcreategrantaccess.initialize();
			Submit( executePrivateCatch,objgamvalidcreategrantaccess);
			aP2_ValidCreateGrantAccessParSDT=this.AV24ValidCreateGrantAccessParSDT;
			aP3_Session=this.AV20Session;
			aP4_isOK=this.AV15isOK;
			aP5_Errors=this.AV13Errors;
		}

		/// <summary>
		/// Entry point for a submitted run: any exception from executePrivate is written to the
		/// event log and then rethrown unchanged.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamvalidcreategrantaccess)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
		// Tracing is on when Enabletracing is positive. Later trace lines show codes and tokens
		// only as '****' or empty text.
		if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
		{
			context.StatusMessage( "GAMTrace-==+++GAMValidCreateGrantAccess ====== START  ---");
			context.StatusMessage( "GAMTrace-Parm1:"+StringUtil.Str( (decimal)(AV11CacheRepository.gxTpr_Id), 9, 0));
			context.StatusMessage( "GAMTrace-Parm2:"+ AV19SecurityPolicy.ToJSonString(false, true));
			context.StatusMessage( "GAMTrace-Parm3:"+ AV24ValidCreateGrantAccessParSDT.ToJSonString(false, true));
			context.StatusMessage( "GAMTrace-Parm4:"+ AV20Session.ToJSonString(false, true));
		}
		// One timestamp is taken per run and used both to judge grant expiry and as the update
		// date written by cursor 2.
		AV17Now = DateTimeUtil.Now( context);
		// The reading loop never sets both AV16IsOKGrant and AV25SetCancel, since each of its
		// paths sets one flag and then breaks.
		AV15isOK = false;
		AV25SetCancel = false;
		AV16IsOKGrant = false;
		/* Using cursor P00C42 */
		pr_default.execute(0, new Object[] {AV11CacheRepository.gxTpr_Id, AV24ValidCreateGrantAccessParSDT.gxTpr_User.gxTpr_Guid, AV24ValidCreateGrantAccessParSDT.gxTpr_Applicationid});
		// P00C42 returns at most one active row, and every path through the body breaks, so the
		// loop runs at most once. With no row, both flags stay false and AV26OGUserAppCode stays
		// empty, which leads to creating a new grant.
		while ( (pr_default.getStatus(0) != 101) )
		{
			A1033OGUserAppStatus = P00C42_A1033OGUserAppStatus[0];
			A131AppId = P00C42_A131AppId[0];
			A286UserGUID = P00C42_A286UserGUID[0];
			A1RepId = P00C42_A1RepId[0];
			A901OGUserAppCode = P00C42_A901OGUserAppCode[0];
			A1032OGUserAppExpire = P00C42_A1032OGUserAppExpire[0];
			n1032OGUserAppExpire = P00C42_n1032OGUserAppExpire[0];
			A906OGUserAppRevokedDate = P00C42_A906OGUserAppRevokedDate[0];
			n906OGUserAppRevokedDate = P00C42_n906OGUserAppRevokedDate[0];
			A907OGUserAppSesToken = P00C42_A907OGUserAppSesToken[0];
			n907OGUserAppSesToken = P00C42_n907OGUserAppSesToken[0];
			// The code is kept even when the row is rejected, because the cancel update below
			// needs it.
			AV26OGUserAppCode = A901OGUserAppCode;
			// A grant counts as unexpired when its expiry is DateTime.MinValue, NULL in the
			// database, or not earlier than AV17Now. Example: an expiry one hour from now passes,
			// while an expiry one hour ago takes the else branch and marks the row for cancelling.
			if ( ((DateTime.MinValue==A1032OGUserAppExpire) || ( P00C42_n1032OGUserAppExpire[0] ) || (A1032OGUserAppExpire>=AV17Now)) )
			{
				// Only a revoked date equal to DateTime.MinValue counts as not revoked; any other
				// date sends the row to cancelling.
				if ( (DateTime.MinValue==A906OGUserAppRevokedDate) )
				{
					// When access is unique per user, the row's session token is kept so it can
					// reach gamsessionapi as Oldaccesstoken. Otherwise AV23AccessTokenOLD stays
					// empty.
					if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Appcliaccessuniquebyuser )
					{
						AV23AccessTokenOLD = A907OGUserAppSesToken;
					}
					AV16IsOKGrant = true;
					break;
				}
				else
				{
					AV25SetCancel = true;
					/* Exit For each command. Update data (if necessary), close cursors & exit. */
					if (true) break;
				}
			}
			else
			{
				AV25SetCancel = true;
				/* Exit For each command. Update data (if necessary), close cursors & exit. */
				if (true) break;
			}
		}
		// Cursor 0 is closed on every path out of the loop, whether it broke or found no row.
		pr_default.close(0);
		// AV26OGUserAppCode still holds the code of the rejected row here. Setting status 'C'
		// retires it before a replacement grant is created in the else branch below. That branch
		// calls gamcreateoauthgrantaccess on this context, and its commit also commits this update.
		if ( AV25SetCancel )
		{
			/* Using cursor P00C43 */
			pr_default.execute(1, new Object[] {AV11CacheRepository.gxTpr_Id, AV26OGUserAppCode});
			pr_default.close(1);
			// Marks the OauthGrantUserApp table as changed for the smart cache after writing to
			// it. The token update below does the same.
			pr_default.SmartCacheProvider.SetUpdated("OauthGrantUserApp") ;
		}
		// Reuse path: the existing code becomes the returned access code and no new grant is
		// created.
		if ( AV16IsOKGrant )
		{
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace- Exist AccessCode: "+(String.IsNullOrEmpty(StringUtil.Trim( AV26OGUserAppCode)) ? "" : "****"));
			}
			AV24ValidCreateGrantAccessParSDT.gxTpr_Accesscode = AV26OGUserAppCode;
		}
		else
		{
			// Creation path, taken after a cancel or when no active row exists. Only the user GUID
			// and application id are passed. The callee's access code and Isokgrant become this
			// run's code and grant flag, so the later update and check target the new grant's
			// code.
			AV27GAMCreateOauthGrantAccessSDT = new SdtGAMCreateOauthGrantAccessSDT(context);
			AV27GAMCreateOauthGrantAccessSDT.gxTpr_Userguid = AV24ValidCreateGrantAccessParSDT.gxTpr_User.gxTpr_Guid;
			AV27GAMCreateOauthGrantAccessSDT.gxTpr_Applicationid = AV24ValidCreateGrantAccessParSDT.gxTpr_Applicationid;
			new gamcreateoauthgrantaccess(context ).execute(  AV11CacheRepository, AV19SecurityPolicy, ref  AV27GAMCreateOauthGrantAccessSDT) ;
			AV24ValidCreateGrantAccessParSDT.gxTpr_Accesscode = AV27GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode;
			AV26OGUserAppCode = AV27GAMCreateOauthGrantAccessSDT.gxTpr_Accesscode;
			AV16IsOKGrant = AV27GAMCreateOauthGrantAccessSDT.gxTpr_Isokgrant;
		}
		// Without a grant the rest is skipped: isOK stays false and the error list stays empty,
		// since gamsessionapi is never called.
		if ( AV16IsOKGrant )
		{
			// The session mode is chosen by priority: two-step login, then an explicit
			// Sessionmode, then the two-factor settings, then the OTP authentication type, and
			// otherwise LOGIN. Example: with Login2steps false, a blank Sessionmode, and
			// two-factor enabled but neither forced nor enabled for the user, the mode is LOGIN
			// and the OTP branch is never checked.
			if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Login2steps )
			{
				AV21SessionPar.gxTpr_Mode = "LOGINTEMP";
			}
			else if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV24ValidCreateGrantAccessParSDT.gxTpr_Sessionmode)) )
			{
				AV21SessionPar.gxTpr_Mode = AV24ValidCreateGrantAccessParSDT.gxTpr_Sessionmode;
			}
			else if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Twofactorauthentication.gxTpr_Enable )
			{
				// Two-factor applies when it is forced for all users or enabled for this user.
				// Usetwofactorauthentication then chooses OTPVALID over OTPGENERATE.
				if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Twofactorauthentication.gxTpr_Forceforallusers || AV24ValidCreateGrantAccessParSDT.gxTpr_User.gxTpr_Enabletwofactorauthentication )
				{
					if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Usetwofactorauthentication )
					{
						AV21SessionPar.gxTpr_Mode = "OTPVALID";
					}
					else
					{
						AV21SessionPar.gxTpr_Mode = "OTPGENERATE";
					}
				}
				else
				{
					AV21SessionPar.gxTpr_Mode = "LOGIN";
				}
			}
			else if ( StringUtil.StrCmp(AV24ValidCreateGrantAccessParSDT.gxTpr_Authenticationtype, "OTP") == 0 )
			{
				// Step 1 gives OTPGENERATE; any other step value, including 0, gives OTPVALID.
				if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Onetimepassword.gxTpr_Step == 1 )
				{
					AV21SessionPar.gxTpr_Mode = "OTPGENERATE";
				}
				else
				{
					AV21SessionPar.gxTpr_Mode = "OTPVALID";
				}
			}
			else
			{
				AV21SessionPar.gxTpr_Mode = "LOGIN";
			}
			// The remaining session fields come straight from the input. Loginoauthonestep is
			// always true, and Oldaccesstoken carries the token kept from a reused grant, if there
			// is one.
			AV21SessionPar.gxTpr_Type = AV24ValidCreateGrantAccessParSDT.gxTpr_Sessiontype;
			AV21SessionPar.gxTpr_Applicationid = AV24ValidCreateGrantAccessParSDT.gxTpr_Applicationid;
			AV21SessionPar.gxTpr_Scope = AV24ValidCreateGrantAccessParSDT.gxTpr_Scope;
			AV21SessionPar.gxTpr_Authenticationtype = AV24ValidCreateGrantAccessParSDT.gxTpr_Authenticationtype;
			AV21SessionPar.gxTpr_Authenticationtypename = AV24ValidCreateGrantAccessParSDT.gxTpr_Authenticationtypename;
			AV21SessionPar.gxTpr_Twofactorauthentication = AV24ValidCreateGrantAccessParSDT.gxTpr_Twofactorauthentication;
			AV21SessionPar.gxTpr_Onetimepassword = AV24ValidCreateGrantAccessParSDT.gxTpr_Onetimepassword;
			AV21SessionPar.gxTpr_User = AV24ValidCreateGrantAccessParSDT.gxTpr_User;
			AV21SessionPar.gxTpr_Shareddata = AV24ValidCreateGrantAccessParSDT.gxTpr_Shareddata;
			AV21SessionPar.gxTpr_Externaltoken = AV24ValidCreateGrantAccessParSDT.gxTpr_Externaltoken;
			AV21SessionPar.gxTpr_Deviceid = AV24ValidCreateGrantAccessParSDT.gxTpr_Deviceid;
			AV21SessionPar.gxTpr_Notusewebsession = AV24ValidCreateGrantAccessParSDT.gxTpr_Notusewebsession;
			AV21SessionPar.gxTpr_Loginoauthonestep = true;
			AV21SessionPar.gxTpr_Oldaccesstoken = AV23AccessTokenOLD;
			AV21SessionPar.gxTpr_Sessionjson = AV24ValidCreateGrantAccessParSDT.gxTpr_Sessionjson;
			AV21SessionPar.gxTpr_Externaltoken = AV24ValidCreateGrantAccessParSDT.gxTpr_Externaltoken;
			AV21SessionPar.gxTpr_Externalexpires = AV24ValidCreateGrantAccessParSDT.gxTpr_Externalexpires;
			AV21SessionPar.gxTpr_Externalrefreshtoken = AV24ValidCreateGrantAccessParSDT.gxTpr_Externalrefreshtoken;
			// gamsessionapi fills or replaces AV20Session and returns its own error collection
			// through out, which replaces AV13Errors. Any error it reports skips both the grant
			// write and the commit.
			new gamsessionapi(context ).execute(  AV11CacheRepository, AV21SessionPar, ref  AV20Session, out  AV13Errors) ;
			if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace- GrantAccess - Generate Token: "+(String.IsNullOrEmpty(StringUtil.Trim( AV20Session.gxTpr_Token)) ? "" : "****"));
			}
			if ( AV13Errors.Count == 0 )
			{
				// With unique-per-user access, the new session token, refresh token, update date
				// and updating user's GUID are stored on the grant row.
				if ( AV24ValidCreateGrantAccessParSDT.gxTpr_Appcliaccessuniquebyuser )
				{
					if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
					{
						context.StatusMessage( "GAMTrace- GrantAccess - Update Grant Token");
					}
					AV32GXLvl124 = 0;
					// The four nullable columns are passed to cursor 2 as flag-value pairs in the
					// parameter array. Each flag is set false just before the call.
					n946OGUserAppUpdDate = false;
					n947OGUserAppUpdUser = false;
					n912OGUserAppRefreshToken = false;
					n907OGUserAppSesToken = false;
					/* Using cursor P00C44 */
					pr_default.execute(2, new Object[] {n946OGUserAppUpdDate, AV17Now, n947OGUserAppUpdUser, AV20Session.gxTpr_User.gxTpr_Guid, n912OGUserAppRefreshToken, AV20Session.gxTpr_Refreshtoken, n907OGUserAppSesToken, AV20Session.gxTpr_Token, AV11CacheRepository.gxTpr_Id, AV26OGUserAppCode});
					// A status other than 101 sets AV32GXLvl124 to 1. If it stays 0, error 106 is
					// added, which blocks the commit below.
					if ( (pr_default.getStatus(2) != 101) )
					{
						AV32GXLvl124 = 1;
					}
					pr_default.close(2);
					pr_default.SmartCacheProvider.SetUpdated("OauthGrantUserApp") ;
					if ( AV32GXLvl124 == 0 )
					{
						AV12Error = new SdtErrorSDT(context);
						AV12Error.gxTpr_Code = 106;
						// The message text for the code is looked up through
						// gxdomaingamerrormessages.
						AV12Error.gxTpr_Message = gxdomaingamerrormessages.getDescription(context,AV12Error.gxTpr_Code);
						AV13Errors.Add(AV12Error, 0);
					}
				}
				else
				{
					if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
					{
						context.StatusMessage( "GAMTrace- GrantAccess - Update Grant Token empty");
					}
					// Without unique-per-user access no token is stored. Instead, cursor 3 checks
					// that the grant under AV26OGUserAppCode still has status 'A'. isOK is cleared
					// first and set only on a hit.
					AV15isOK = false;
					AV33GXLvl143 = 0;
					/* Using cursor P00C45 */
					pr_default.execute(3, new Object[] {AV11CacheRepository.gxTpr_Id, AV26OGUserAppCode});
					// The break means at most one row is read, and a found row sets AV33GXLvl143
					// to 1.
					while ( (pr_default.getStatus(3) != 101) )
					{
						A1033OGUserAppStatus = P00C45_A1033OGUserAppStatus[0];
						A901OGUserAppCode = P00C45_A901OGUserAppCode[0];
						A1RepId = P00C45_A1RepId[0];
						AV33GXLvl143 = 1;
						AV15isOK = true;
						/* Exit For each command. Update data (if necessary), close cursors & exit. */
						if (true) break;
					}
					pr_default.close(3);
					// No active row under the code adds error 106, which also blocks the commit.
					if ( AV33GXLvl143 == 0 )
					{
						AV12Error = new SdtErrorSDT(context);
						AV12Error.gxTpr_Code = 106;
						AV12Error.gxTpr_Message = gxdomaingamerrormessages.getDescription(context,AV12Error.gxTpr_Code);
						AV13Errors.Add(AV12Error, 0);
					}
				}

				// Commit happens only when no error was recorded. It covers the token update (the
				// cancel update was committed with the new grant). isOK is set true here as well as
				// in the check above.
				if ( AV13Errors.Count == 0 )
				{
					context.CommitDataStores( "gamvalidcreategrantaccess",pr_default);
					AV15isOK = true;
				}
			}
		}
		// The closing trace masks the access code and lists the session JSON, isOK and the errors.
		if ( AV11CacheRepository.gxTpr_Enabletracing > 0 )
		{
			context.StatusMessage( "GAMTrace-&AccessCode:"+(String.IsNullOrEmpty(AV24ValidCreateGrantAccessParSDT.gxTpr_Accesscode) ? "" : "****"));
			context.StatusMessage( "GAMTrace-&Session:"+ AV20Session.ToJSonString(false, true));
			context.StatusMessage( "GAMTrace-&isOK:"+StringUtil.BoolToStr( AV15isOK));
			context.StatusMessage( "GAMTrace-&Errors:"+AV13Errors.ToJSonString(false));
			context.StatusMessage( "GAMTrace-==++-GAMValidCreateGrantAccess ====== END !!!");
		}
			// cleanup runs only after a normal run; an exception thrown earlier bypasses it.
			this.cleanup();
		}

		/// <summary>
		/// Closes connections only for a standalone instance (IsMain), then calls ExitApp.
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

		/// <summary>
		/// Has no body; executePrivate closes each cursor right after using it.
		/// </summary>
		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Sets every field to an empty or MinValue start and builds the cursor providers. Each
		/// cursor row is read into one-element arrays. The array of arrays handed to pr_default is
		/// indexed like the cursors, with slots 1 and 2 empty because those cursors are updates.
		/// The order of arrays in slots 0 and 3 must match the buf indices that getResults writes.
		/// </summary>
		public override void initialize( )
		{
			AV13Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV17Now = DateTime.MinValue;
			scmdbuf = "";
			P00C42_A1033OGUserAppStatus = new string[] {""} ;
			P00C42_A131AppId = new long[1] ;
			P00C42_A286UserGUID = new string[] {""} ;
			P00C42_A1RepId = new int[1] ;
			P00C42_A901OGUserAppCode = new string[] {""} ;
			P00C42_A1032OGUserAppExpire = new DateTime[] {DateTime.MinValue} ;
			P00C42_n1032OGUserAppExpire = new bool[] {false} ;
			P00C42_A906OGUserAppRevokedDate = new DateTime[] {DateTime.MinValue} ;
			P00C42_n906OGUserAppRevokedDate = new bool[] {false} ;
			P00C42_A907OGUserAppSesToken = new string[] {""} ;
			P00C42_n907OGUserAppSesToken = new bool[] {false} ;
			A1033OGUserAppStatus = "";
			A286UserGUID = "";
			A901OGUserAppCode = "";
			A1032OGUserAppExpire = DateTime.MinValue;
			A906OGUserAppRevokedDate = DateTime.MinValue;
			A907OGUserAppSesToken = "";
			AV26OGUserAppCode = "";
			AV23AccessTokenOLD = "";
			AV27GAMCreateOauthGrantAccessSDT = new SdtGAMCreateOauthGrantAccessSDT(context);
			AV21SessionPar = new SdtAPISessionParSDT(context);
			A946OGUserAppUpdDate = DateTime.MinValue;
			A947OGUserAppUpdUser = "";
			A912OGUserAppRefreshToken = "";
			AV12Error = new SdtErrorSDT(context);
			P00C45_A1033OGUserAppStatus = new string[] {""} ;
			P00C45_A901OGUserAppCode = new string[] {""} ;
			P00C45_A1RepId = new int[1] ;
			// The gam helper defines no cursors, so pr_gam gets no buffers.
			pr_gam = new DataStoreProvider(context, new gamvalidcreategrantaccess__gam(),
				new Object[][] {
				}
			);
			pr_default = new DataStoreProvider(context, new gamvalidcreategrantaccess__default(),
				new Object[][] {
					new Object[] {
					P00C42_A1033OGUserAppStatus, P00C42_A131AppId, P00C42_A286UserGUID, P00C42_A1RepId, P00C42_A901OGUserAppCode, P00C42_A1032OGUserAppExpire, P00C42_n1032OGUserAppExpire, P00C42_A906OGUserAppRevokedDate, P00C42_n906OGUserAppRevokedDate, P00C42_A907OGUserAppSesToken,
					P00C42_n907OGUserAppSesToken
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P00C45_A1033OGUserAppStatus, P00C45_A901OGUserAppCode, P00C45_A1RepId
					}
				}
			);
			context.Gx_err = 0;
		}

		/// <summary>
		/// AV32GXLvl124 and AV33GXLvl143 are 0/1 markers, set to 1 when cursor 2 or cursor 3
		/// respectively yields a status other than 101.
		/// </summary>
		private short AV32GXLvl124 ;
		private short AV33GXLvl143 ;
		private int A1RepId ;
		private long A131AppId ;
		private string A947OGUserAppUpdUser ;
		private string scmdbuf ;
		private string A1033OGUserAppStatus ;
		private string A286UserGUID ;
		private string A901OGUserAppCode ;
		private string A907OGUserAppSesToken ;
		/// <summary>
		/// The grant code the run works on: the read row's code, replaced by the new grant's code
		/// when one is created.
		/// </summary>
		private string AV26OGUserAppCode ;
		/// <summary>
		/// The session token of a reused grant, used only when access is unique per user.
		/// </summary>
		private string AV23AccessTokenOLD ;
		private string A912OGUserAppRefreshToken ;
		private DateTime AV17Now ;
		private DateTime A1032OGUserAppExpire ;
		private DateTime A906OGUserAppRevokedDate ;
		private DateTime A946OGUserAppUpdDate ;
		private bool AV15isOK ;
		/// <summary>
		/// AV25SetCancel requests the status 'C' update; AV16IsOKGrant says a grant is available,
		/// whether reused or newly created.
		/// </summary>
		private bool AV25SetCancel ;
		private bool AV16IsOKGrant ;
		/// <summary>
		/// The n-prefixed flags pair with nullable columns: cursor 0 fills them from wasNull, and
		/// cursor 2 receives them as null flags.
		/// </summary>
		private bool n1032OGUserAppExpire ;
		private bool n906OGUserAppRevokedDate ;
		private bool n907OGUserAppSesToken ;
		private bool n946OGUserAppUpdDate ;
		private bool n947OGUserAppUpdUser ;
		private bool n912OGUserAppRefreshToken ;
		/// <summary>
		/// Hold the stores fetched under the names "GAM" and "Gam" in the constructors.
		/// </summary>
		private IGxDataStore dsGAM ;
		private IGxDataStore dsDefault ;
		private GeneXus.Security.API.SdtValidCreateGrantAccessParSDT aP2_ValidCreateGrantAccessParSDT ;
		private GeneXus.Security.API.SdtSessionSDT aP3_Session ;
		/// <summary>
		/// Runs all four cursors by index 0 to 3, in the order of the default helper's def array.
		/// </summary>
		private IDataStoreProvider pr_default ;
		/// <summary>
		/// One-element buffers that getResults fills from the current cursor 0 row.
		/// </summary>
		private string[] P00C42_A1033OGUserAppStatus ;
		private long[] P00C42_A131AppId ;
		private string[] P00C42_A286UserGUID ;
		private int[] P00C42_A1RepId ;
		private string[] P00C42_A901OGUserAppCode ;
		private DateTime[] P00C42_A1032OGUserAppExpire ;
		private bool[] P00C42_n1032OGUserAppExpire ;
		private DateTime[] P00C42_A906OGUserAppRevokedDate ;
		private bool[] P00C42_n906OGUserAppRevokedDate ;
		private string[] P00C42_A907OGUserAppSesToken ;
		private bool[] P00C42_n907OGUserAppSesToken ;
		/// <summary>
		/// Buffers for the single row read by cursor 3.
		/// </summary>
		private string[] P00C45_A1033OGUserAppStatus ;
		private string[] P00C45_A901OGUserAppCode ;
		private int[] P00C45_A1RepId ;
		private bool aP4_isOK ;
		private GeneXus.Utils.GXBaseCollection<GeneXus.Security.API.SdtErrorSDT> aP5_Errors ;
		private IDataStoreProvider pr_gam ;
		/// <summary>
		/// Starts empty and is replaced by gamsessionapi's collection when that call is made; error
		/// 106 is added to it afterwards.
		/// </summary>
		private GXBaseCollection<SdtErrorSDT> AV13Errors ;
		private SdtCacheRepository AV11CacheRepository ;
		private SdtErrorSDT AV12Error ;
		private SdtGAMCreateOauthGrantAccessSDT AV27GAMCreateOauthGrantAccessSDT ;
		private SdtSecurityPolicySDT AV19SecurityPolicy ;
		private SdtSessionSDT AV20Session ;
		private SdtAPISessionParSDT AV21SessionPar ;
		private SdtValidCreateGrantAccessParSDT AV24ValidCreateGrantAccessParSDT ;
	}

	/// <summary>
	/// Helper for pr_gam with no cursors and an empty getResults; it only names the data store.
	/// </summary>
	public class gamvalidcreategrantaccess__gam : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 };
		}

		/// <summary>
		/// Shared by all instances and built once, on first use.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				def= new CursorDef[] {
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
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,
				IFieldSetter rslt ,
				Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}
	}

	/// <summary>
	/// Helper for pr_default supplying, by index, the active-grant read, the cancel update, the
	/// token update and the active check.
	/// </summary>
	public class gamvalidcreategrantaccess__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			 ,new UpdateCursor(def[1])
			 ,new UpdateCursor(def[2])
			 ,new ForEachCursor(def[3])
			 };
		}

		/// <summary>
		/// Static, so every instance reuses the cursor definitions built on the first call.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmP00C42;
				 // The execute calls in executePrivate supply their values in the order of these
				 // definitions; the user GUID is bound as Char of length 40 and the codes as
				 // NVarChar of length 120.
				 prmP00C42 = new Object[] {
				 new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				 new ParDef("@AV24Vali_2User_2Guid",GXType.Char,40,0) ,
				 new ParDef("@AV24Vali_1Applicationid",GXType.Int64,12,0)
				 };
				 Object[] prmP00C43;
				 prmP00C43 = new Object[] {
				 new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				 new ParDef("@AV26OGUserAppCode",GXType.NVarChar,120,0)
				 };
				 Object[] prmP00C44;
				 prmP00C44 = new Object[] {
				 new ParDef("@OGUserAppUpdDate",GXType.DateTime,10,5){Nullable=true} ,
				 new ParDef("@OGUserAppUpdUser",GXType.NChar,250,60){Nullable=true} ,
				 new ParDef("@OGUserAppRefreshToken",GXType.NVarChar,40,0){Nullable=true} ,
				 new ParDef("@OGUserAppSesToken",GXType.NVarChar,120,0){Nullable=true} ,
				 new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				 new ParDef("@AV26OGUserAppCode",GXType.NVarChar,120,0)
				 };
				 Object[] prmP00C45;
				 prmP00C45 = new Object[] {
				 new ParDef("@AV11CacheRepository__Id",GXType.Int32,9,0) ,
				 new ParDef("@AV26OGUserAppCode",GXType.NVarChar,120,0)
				 };
				 // P00C42 and P00C45 read WITH (NOLOCK), and P00C42 returns only the TOP 1 row
				 // with status 'A'. Both updates filter by repository and code, and P00C44 also
				 // requires status 'A', so it leaves rows that are no longer active untouched.
				 def = new CursorDef[] {
					  new CursorDef("P00C42", "SELECT TOP 1 [OGUserAppStatus], [AppId], [UserGUID], [RepId], [OGUserAppCode], [OGUserAppExpire], [OGUserAppRevokedDate], [OGUserAppSesToken] FROM gam.[OauthGrantUserApp] WITH (NOLOCK) WHERE [RepId] = @AV11CacheRepository__Id and [UserGUID] = @AV24Vali_2User_2Guid and [AppId] = @AV24Vali_1Applicationid and [OGUserAppStatus] = 'A' ORDER BY [RepId], [UserGUID], [AppId], [OGUserAppStatus] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00C42,1, GxCacheFrequency.OFF ,false,true )
					 ,new CursorDef("P00C43", "UPDATE gam.[OauthGrantUserApp] SET [OGUserAppStatus]='C'  WHERE [RepId] = @AV11CacheRepository__Id and [OGUserAppCode] = @AV26OGUserAppCode", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00C43)
					 ,new CursorDef("P00C44", "UPDATE gam.[OauthGrantUserApp] SET [OGUserAppUpdDate]=@OGUserAppUpdDate, [OGUserAppUpdUser]=@OGUserAppUpdUser, [OGUserAppRefreshToken]=@OGUserAppRefreshToken, [OGUserAppSesToken]=@OGUserAppSesToken  WHERE ([RepId] = @AV11CacheRepository__Id and [OGUserAppCode] = @AV26OGUserAppCode) AND ([OGUserAppStatus] = 'A')", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00C44)
					 ,new CursorDef("P00C45", "SELECT [OGUserAppStatus], [OGUserAppCode], [RepId] FROM gam.[OauthGrantUserApp] WITH (NOLOCK) WHERE ([RepId] = @AV11CacheRepository__Id and [OGUserAppCode] = @AV26OGUserAppCode) AND ([OGUserAppStatus] = 'A') ORDER BY [RepId], [OGUserAppCode] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00C45,1, GxCacheFrequency.OFF ,false,true )
				 };
			 }
		 }

		/// <summary>
		/// Copies the current row into the one-element buffers from initialize, chosen by cursor
		/// index. String columns are read with lengths of 1 for status, 40 for the GUID and 120 for
		/// code and token. The wasNull results for columns 6 to 8 fill the null flags. The update
		/// cursors have no case.
		/// </summary>
		public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
		{
			switch ( cursor )
			{
						case 0 :
							((string[]) buf[0])[0] = rslt.getString(1, 1);
							((long[]) buf[1])[0] = rslt.getLong(2);
							((string[]) buf[2])[0] = rslt.getString(3, 40);
							((int[]) buf[3])[0] = rslt.getInt(4);
							((string[]) buf[4])[0] = rslt.getString(5, 120);
							((DateTime[]) buf[5])[0] = rslt.getGXDateTime(6);
							((bool[]) buf[6])[0] = rslt.wasNull(6);
							((DateTime[]) buf[7])[0] = rslt.getGXDateTime(7);
							((bool[]) buf[8])[0] = rslt.wasNull(7);
							((string[]) buf[9])[0] = rslt.getString(8, 120);
							((bool[]) buf[10])[0] = rslt.wasNull(8);
							break;
						case 3 :
							((string[]) buf[0])[0] = rslt.getString(1, 1);
							((string[]) buf[1])[0] = rslt.getString(2, 120);
							((int[]) buf[2])[0] = rslt.getInt(3);
							break;
			}
		}

		public override string getDataStoreName( )
		{
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,
				IFieldSetter rslt ,
				Object[] parms )
		{
			base.setParameters(cursor, rslt, parms);
		}
	}

}
