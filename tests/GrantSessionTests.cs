/*
 * Drives gamvalidcreategrantaccess and gamvalidwebsessionindb against a fresh SQLite database,
 * then checks the Session and OauthGrantUserApp rows they leave behind. Db seeds repository 2
 * ('rep-b'), its default security policy and an active user 'u1', then loads the repository cache
 * that the procedures read. Grant builds the same request every time, for user u1 and application
 * 5, asserts that it succeeded, and hands back the access code and the new session. The tests then
 * read session status by token through Sts and read grant rows directly. Each test calls Db first,
 * so no rows carry over from one test to another.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class GrantSessionTests
	{
		static GxContext Db(out SdtCacheRepository repository)
		{
			GxContext context = TestDb.Fresh();
			// RepGiveAnonymousSession=1 and the anonymous user 'anon' are what the web-session
			// test expects to see in a generated session. The default policy id 1 matches the
			// policy row inserted next.
			TestDb.Exec("INSERT INTO [Repository]([RepId],[RepGUID],[RepAnonymousUserGUID],[RepGiveAnonymousSession],[RepDefaultSecPolId]) VALUES(2,'rep-b','anon',1,1)");
			TestDb.Exec("INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire]) VALUES(2,1,30)");
			TestDb.Exec("INSERT INTO [User]([UserGUID],[UserName],[UserIsActive]) VALUES('u1','Ann',1)");
			// The cache has to be loaded after the inserts, or the repository object would not
			// reflect the seeded rows.
			new gamloadrepositorycache(context).execute("rep-b", true, out repository, out _);
			return context;
		}

		static SdtSessionSDT Grant(GxContext context, SdtCacheRepository repository, bool uniqueByUser, out string code, bool twoSteps = false)
		{
			SdtSecurityPolicySDT policy = new SdtSecurityPolicySDT(context);
			// 300 seconds is the grant's lifetime. The first test reads it back as the gap between
			// the row's expiry and creation dates.
			policy.gxTpr_Oauthaccesscodeexpire = 300;
			SdtValidCreateGrantAccessParSDT par = new SdtValidCreateGrantAccessParSDT(context);
			par.gxTpr_User.gxTpr_Guid = "u1";
			par.gxTpr_Applicationid = 5;
			par.gxTpr_Sessiontype = 1;
			par.gxTpr_Appcliaccessuniquebyuser = uniqueByUser;
			par.gxTpr_Login2steps = twoSteps;
			par.gxTpr_Notusewebsession = true;
			SdtSessionSDT session = new SdtSessionSDT(context);
			new gamvalidcreategrantaccess(context).execute(repository, policy, ref par, ref session, out bool isOK, out GXBaseCollection<SdtErrorSDT> errors);
			// Comparing a tuple reports the success flag and the error count together in one
			// failure message.
			Assert.Equal((true, 0), (isOK, errors.Count));
			code = par.gxTpr_Accesscode;
			return session;
		}

		static object Sts(string token) => TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]=@p0", token);

		[Fact]
		public void GrantIsCreatedThenReusedWithTheNewSession()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			SdtSessionSDT first = Grant(context, repository, true, out string code);
			// The access code is 64 characters long and the session token 100.
			Assert.Equal(64, code.Length);
			Assert.Equal(("A", 100), (Sts(first.gxTpr_Token), first.gxTpr_Token.Length));
			// julianday gives the difference between the two dates in days. Multiplying by 86400
			// and rounding gives seconds: 300 days' fraction × 86400 = 300, matching the policy
			// set in Grant.
			Assert.Equal("A|u1|5|300|" + first.gxTpr_Token, TestDb.Scalar("SELECT [OGUserAppStatus]||'|'||[UserGUID]||'|'||[AppId]||'|'||CAST(ROUND((julianday([OGUserAppExpire])-julianday([OGUserAppCreDate]))*86400) AS INT)||'|'||[OGUserAppSesToken] FROM [OauthGrantUserApp] WHERE [OGUserAppCode]=@p0", code));

			// With uniqueByUser set, the second request reuses the existing grant and its code
			// rather than adding a row. The first session ends with status 'F', and the grant row
			// now points at the second session's token and refresh token.
			SdtSessionSDT second = Grant(context, repository, true, out string again);
			Assert.Equal(code, again);
			Assert.Equal(("F", "A"), (Sts(first.gxTpr_Token), Sts(second.gxTpr_Token)));
			Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM [OauthGrantUserApp]"));
			Assert.Equal(second.gxTpr_Token + "|" + second.gxTpr_Refreshtoken, TestDb.Scalar("SELECT [OGUserAppSesToken]||'|'||[OGUserAppRefreshToken] FROM [OauthGrantUserApp]"));
		}

		[Fact]
		public void GrantNotUniqueByUserKeepsEverySession()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			SdtSessionSDT first = Grant(context, repository, false, out string code);
			// Without uniqueByUser, the first session stays 'A'. The two-step login makes the new
			// session 'T', and the grant row keeps no session token.
			SdtSessionSDT second = Grant(context, repository, false, out string again, twoSteps: true);
			Assert.Equal(code, again);
			Assert.Equal(("A", "T"), (Sts(first.gxTpr_Token), Sts(second.gxTpr_Token)));
			Assert.Equal("", TestDb.Scalar("SELECT [OGUserAppSesToken] FROM [OauthGrantUserApp]"));
		}

		[Fact]
		public void ExpiredOrRevokedGrantIsCancelledAndReplaced()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			// A time one minute ago, written as text in the same pattern the stub's FieldSetter
			// uses for DateTime parameters, so the seeded column compares with dates the
			// procedures write.
			string past = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss.fff");
			foreach (string column in new[] { "OGUserAppExpire", "OGUserAppRevokedDate" })
			{
				// The loop fills one column per pass, so the grant is in the past either by its
				// expiry or by its revocation date.
				TestDb.Exec("INSERT INTO [OauthGrantUserApp]([RepId],[OGUserAppCode],[AppId],[UserGUID],[OGUserAppStatus],[" + column + "]) VALUES(2,'old',5,'u1','A',@p0)", past);
				Grant(context, repository, true, out string code);
				Assert.NotEqual("old", code);
				// The old grant is not reused. Its status becomes 'C', and the request gets a new
				// code.
				Assert.Equal("C", TestDb.Scalar("SELECT [OGUserAppStatus] FROM [OauthGrantUserApp] WHERE [OGUserAppCode]='old'"));
				// Clearing the table lets the second pass start again with a single stale grant.
				TestDb.Exec("DELETE FROM [OauthGrantUserApp]");
			}
		}

		[Fact]
		public void WebSessionInDbStaysOrTurnsAnonymous()
		{
			GxContext context = Db(out SdtCacheRepository repository);
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts]) VALUES(2,'live','A'),(2,'ended','F')");
			SdtCacheRepository_Authentication authentication = new SdtCacheRepository_Authentication(context);
			authentication.gxTpr_Name = "local";
			SdtApplicationSDT application = new SdtApplicationSDT(context);
			application.gxTpr_Id = 5;
			// Check returns null when the ref session comes back as the same object that was
			// passed in, meaning no new session was built. Otherwise it returns the replacement.
			SdtSessionSDT Check(string token, bool generate)
			{
				SdtSessionSDT session = new SdtSessionSDT(context);
				session.gxTpr_Token = token;
				SdtSessionSDT given = session;
				Assert.Equal(0, new gamvalidwebsessionindb(context).executeUdp(repository, authentication, application, generate, ref session).Count);
				return session == given ? null : session;
			}
			// A token whose session row is 'A' keeps the caller's session.
			Assert.Null(Check("live", true));
			// With generate off, an unknown token is left alone, and nothing is stored in the web
			// session under 'GAMSession'.
			Assert.Null(Check("unknown", false));
			Assert.Equal("", context.GetSession().Get("GAMSession"));
			// A finished session ('F') and a token with no row are both replaced when generate is
			// on.
			foreach (string token in new[] { "ended", "unknown" })
			{
				SdtSessionSDT session = Check(token, true);
				// The replacement is an active anonymous session for the repository's anonymous
				// user 'anon', for application 5 and authentication 'local'. It has a
				// 100-character token and is not marked as stored in the database.
				Assert.Equal(("A", true, false, 100, "anon", 5L, "local"), (session.gxTpr_Status, session.gxTpr_Isanonymous, session.gxTpr_Sessionindb, session.gxTpr_Token.Length, session.gxTpr_User.gxTpr_Guid, session.gxTpr_Applicationid, session.gxTpr_Authenticationtypename));
				new gamreadwebsessionsession(context).execute(out SdtSessionSDT web);
				// Reading the web session back gives the new token, so the replacement was saved
				// to the web session.
				Assert.Equal(session.gxTpr_Token, web.gxTpr_Token);
			}
		}
	}
}
