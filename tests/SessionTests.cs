/*
 * Runs gamsessionapi through its modes against a seeded rep-b and checks both the returned
 * SdtSessionSDT and the matching Session row. Db seeds repository 2 with default security policy
 * 1, whose OAuth token expiry is 30, an active user u1 and an inactive user u3. It then loads the
 * repository cache once. Par builds the request every call shares (type 1, application 5, user
 * u1), with only the mode changing. Call runs the API, asserts the expected error count and
 * returns the session passed by ref, so a test can chain calls on one session.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class SessionTests
	{
		static GxContext Db(out SdtCacheRepository repository)
		{
			GxContext context = TestDb.Fresh();
			TestDb.Exec("INSERT INTO [Repository]([RepId],[RepGUID],[RepAnonymousUserGUID],[RepDefaultSecPolId]) VALUES(2,'rep-b','anon',1)");
			TestDb.Exec("INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire]) VALUES(2,1,30)");
			TestDb.Exec("INSERT INTO [User]([UserGUID],[UserName],[UserIsActive]) VALUES('u1','Ann',1),('u3','Old',0)");
			// Errors from the cache load are discarded here; a failed load shows up in the tests'
			// own assertions.
			new gamloadrepositorycache(context).execute("rep-b", true, out repository, out _);
			return context;
		}

		static SdtAPISessionParSDT Par(GxContext context, string mode)
		{
			SdtAPISessionParSDT par = new SdtAPISessionParSDT(context);
			par.gxTpr_Mode = mode;
			par.gxTpr_Type = 1;
			par.gxTpr_Applicationid = 5;
			par.gxTpr_User.gxTpr_Guid = "u1";
			return par;
		}

		static SdtSessionSDT Call(GxContext context, SdtCacheRepository repository, SdtAPISessionParSDT par, SdtSessionSDT session, int errors = 0)
		{
			new gamsessionapi(context).execute(repository, par, ref session, out GXBaseCollection<SdtErrorSDT> list);
			Assert.Equal(errors, list.Count);
			return session;
		}

		[Fact]
		public void LoginModesGiveTheirStatus()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			// Each mode maps to the status it must leave: the login and OTP-valid modes give 'A',
			// the temporary ones 'T', MUSTCHANGEPWD 'P' and DATACOMPLETE 'D'.
			foreach ((string mode, string status) in new[] { ("LOGIN", "A"), ("LOGINFROMADMIN", "A"), ("OTPVALID", "A"), ("LOGINTEMP", "T"), ("OTPGENERATE", "T"), ("MUSTCHANGEPWD", "P"), ("DATACOMPLETE", "D") })
			{
				SdtAPISessionParSDT par = Par(context, mode);
				// Keeps the web session untouched, which the check on "GAMSession" after the loop
				// confirms.
				par.gxTpr_Notusewebsession = true;
				SdtSessionSDT session = Call(context, repository, par, new SdtSessionSDT(context));
				Assert.Equal(status, session.gxTpr_Status);
				// The status is also stored in the Session row under the generated token.
				Assert.Equal(status, TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]=@p0", session.gxTpr_Token));
			}
			Assert.Equal("", context.GetSession().Get("GAMSession"));
		}

		[Fact]
		public void LoginReplacesThePendingAndThePreviousGrantSession()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			// An existing active session of u1, later passed as the old access token.
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts],[SesType],[UserGUID]) VALUES(2,'old-1','A',1,'u1')");
			SdtAPISessionParSDT par = Par(context, "LOGINTEMP");
			par.gxTpr_Sessionjson.gxTpr_Tokenssorest = "sso-1";
			par.gxTpr_Scope = "gam_user_data";
			SdtSessionSDT pending = Call(context, repository, par, new SdtSessionSDT(context));
			// LOGINTEMP creates a pending session with a 100-character token and status 'T'.
			Assert.Equal((100, "T"), (pending.gxTpr_Token.Length, pending.gxTpr_Status));

			par = Par(context, "LOGIN");
			par.gxTpr_Oldaccesstoken = "old-1";
			par.gxTpr_Sessionjson.gxTpr_Tokenssorest = "sso-1";
			// LOGIN on the pending session makes it active and keeps the SSO rest token. It takes
			// the policy expiry of 30 and marks the session as not anonymous.
			SdtSessionSDT session = Call(context, repository, par, pending);
			Assert.Equal(("A", "sso-1", 30, false), (session.gxTpr_Status, session.gxTpr_Ssoresttoken, session.gxTpr_Securitypolicy.gxTpr_Oauthtokenexpire, session.gxTpr_Isanonymous));
			// The refresh token begins with the space-padded number "   1".
			Assert.StartsWith("   1", session.gxTpr_Refreshtoken);
			Assert.NotEqual(DateTime.MinValue, session.gxTpr_Date);
			// Both the pending session and old-1 are finished ('F') once the new login completes.
			Assert.Equal("F", TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]=@p0", pending.gxTpr_Token));
			Assert.Equal("F", TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]='old-1'"));
			// Notusewebsession is not set here, so the web session now holds the new token and u1.
			new gamreadwebsessionsession(context).execute(out SdtSessionSDT web);
			Assert.Equal((session.gxTpr_Token, "u1"), (web.gxTpr_Token, web.gxTpr_User.gxTpr_Guid));
		}

		[Fact]
		public void FailedLoginCountsOnTheStoredSession()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts]) VALUES(2,'tok-1','A')");
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "tok-1";
			// LOGINFAILED and OTPFAILED each add one retry, both on the object and in the row: 0
			// becomes 1, then 2.
			session = Call(context, repository, Par(context, "LOGINFAILED"), session);
			session = Call(context, repository, Par(context, "OTPFAILED"), session);
			Assert.Equal(2, session.gxTpr_Loginretrycount);
			Assert.Equal(2L, TestDb.Scalar("SELECT [SesLoginRetries] FROM [Session] WHERE [SesToken]='tok-1'"));
		}

		[Fact]
		public void FinishEndsTheSessionAndItsParent()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			// parent lives in repository 1, child (type 3) in repository 2, and other is an
			// unrelated session of the same user.
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts],[SesType],[UserGUID],[SesRefreshToken]) VALUES(1,'parent','A',1,'u1','r1'),(2,'child','A',3,'u1','r2'),(2,'other','A',1,'u1','r3')");
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "child";
			session.gxTpr_Parenttoken = "parent";
			session.gxTpr_User.gxTpr_Guid = "u1";
			session = Call(context, repository, Par(context, "FINISH"), session);
			Assert.True(session.gxTpr_Isended);
			// Ordered by token the rows are child, other, parent, giving "F r2|A r3|F ". child is
			// finished but keeps its refresh token, other is untouched, and parent is finished
			// with its refresh token cleared.
			Assert.Equal("F r2|A r3|F ", TestDb.Scalar("SELECT GROUP_CONCAT([SesSts]||' '||COALESCE([SesRefreshToken],''),'|') FROM (SELECT * FROM [Session] ORDER BY [SesToken])"));
			// FINISH on an empty session yields exactly one error.
			Call(context, repository, Par(context, "FINISH"), new SdtSessionSDT(context), 1);
		}

		[Fact]
		public void StoredSessionIsCheckedAndCompleted()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			// Formatted like the stored timestamps; past is two hours old.
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), past = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss.fff");
			// live is recent and has parent master and app data; idle has the old access time;
			// gone belongs to the inactive user u3.
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts],[SesType],[UserGUID],[SecPolId],[SesLastAccess],[SesParentToken],[SesAppData]) VALUES(2,'live','A',1,'u1',1,@p0,'master','data'),(2,'idle','A',1,'u1',1,@p1,'',''),(2,'gone','A',1,'u3',1,@p0,'','')", now, past);
			TestDb.Exec("INSERT INTO [UserMemRole]([UserGUID],[RepId],[RoleId]) VALUES('u1',2,9)");
			SdtGAMGetSessionFromDBValid_SDT valid = new SdtGAMGetSessionFromDBValid_SDT(context);
			// Turns on every check: session status, expiry and user validity, plus loading the
			// user's roles.
			valid.gxTpr_Sessionstatus = valid.gxTpr_Sessionexpired = valid.gxTpr_Uservalid = valid.gxTpr_Loaduserroles = true;
			SdtGAMGetSessionFromDBForeach_SDT find = new SdtGAMGetSessionFromDBForeach_SDT(context);
			// Mode 2 looks a session up by parent token within the current repository; mode 1,
			// used further down, looks it up by token.
			find.gxTpr_Sessionfromdbmode = 2;
			find.gxTpr_Parenttoken = "master";
			find.gxTpr_Usecurrentrepository = true;
			SdtUserSDT user = new SdtUserSDT(context);
			SdtSessionSDT session = new SdtSessionSDT(context);
			new gamgetsessionfromdbandcompletews(context).execute(repository, find, valid, ref user, ref session, out SdtGAMGetSessionFromDBOutput_SDT output, out GXBaseCollection<SdtErrorSDT> errors);
			Assert.Equal(0, errors.Count);
			// Role 9 from UserMemRole yields one role and the permission token "9;".
			Assert.Equal(("live", "Ann", 2, "data", 1, "9;"), (session.gxTpr_Token, user.gxTpr_Name, output.gxTpr_Repositoryid, output.gxTpr_Applicationdata, session.gxTpr_Roles.Count, session.gxTpr_Permissiontoken));
			find.gxTpr_Sessionfromdbmode = 1;
			// The aged session and a missing token both give code 6, while the inactive user's
			// session gives 12.
			foreach ((string token, int code) in new[] { ("idle", 6), ("gone", 12), ("none", 6) })
			{
				find.gxTpr_Token = token;
				new gamgetsessionfromdbandcompletews(context).execute(repository, find, valid, ref user, ref session, out output, out errors);
				Assert.Equal(code, errors.Item(1).gxTpr_Code);
			}
		}
	}
}
