/*
 * Exercises three repository procedures: temporary login storage keyed by state and child, the
 * per-repository identifier counter, and the remember-user cookie. Each database test starts from
 * TestDb.Fresh() and checks its results with direct SQL through TestDb.Scalar, so an assertion
 * reads what the procedure stored, not only what it returned. The cookie tests use no database.
 * They build a plain GxContext with a DefaultHttpContext and put a serialized connection in its
 * session, because the cookie's first field comes from that connection's name.
 */
using System;
using System.Globalization;
using GeneXus.Application;
using GeneXus.Encryption;
using GeneXus.Utils;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class IdentifiersLoginTmpTests
	{
		/// <summary>
		/// Builds the repository shared by the login-tmp and cookie tests. The cookie payload is
		/// encrypted with gxTpr_Key, and a remember-me timeout of 15 becomes the day count in the
		/// cookie expiry.
		/// </summary>
		static SdtCacheRepository Repository(GxContext context)
		{
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = 1;
			repository.gxTpr_Guid = "rep-1";
			repository.gxTpr_Key = "rep-key";
			repository.gxTpr_Userremembermetimeout = 15;
			return repository;
		}

		/// <summary>
		/// Wraps the identifier procedure. now is passed by ref because the procedure writes into
		/// it the time it recorded, and the tests compare that time with the stored date.
		/// </summary>
		static long NextId(GxContext context, int repId, string key, ref DateTime now)
		{
			return new gamreturnidentificator(context).executeUdp(repId, key, ref now);
		}

		[Fact]
		public void LoginTmpGetReturnsTheValueOnce()
		{
			GxContext context = TestDb.Fresh();
			SdtCacheRepository repository = Repository(context);
			string value = "payload";
			// The state is set with a trailing space but read without it, and the row is stored
			// under state1-child. So the key is the trimmed state joined to the child by a hyphen.
			Assert.Equal(0, new gamlogintmpapichild(context).executeUdp("set", repository, "state1 ", "child", ref value).Count);
			Assert.Equal("payload", TestDb.Scalar("SELECT [LoginTmpData] FROM [LoginTmp] WHERE [LoginTmpTokenState]='state1-child'"));

			value = "";
			// A successful get returns the stored data through the ref value and deletes the row,
			// which leaves the table empty.
			Assert.Equal(0, new gamlogintmpapichild(context).executeUdp("get", repository, "state1", "child", ref value).Count);
			Assert.Equal("payload", value);
			Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM [LoginTmp]"));

			value = "kept";
			// A second get finds no row. It returns error 13 and leaves the ref value as it was,
			// as the kept text shows.
			GXBaseCollection<SdtErrorSDT> errors = new gamlogintmpapichild(context).executeUdp("get", repository, "state1", "child", ref value);
			Assert.Equal(13, errors.Item(1).gxTpr_Code);
			Assert.Equal("kept", value);
		}

		[Fact]
		public void LoginTmpSetOfAnExistingKeyGivesError122()
		{
			GxContext context = TestDb.Fresh();
			SdtCacheRepository repository = Repository(context);
			string value = "first";
			new gamlogintmpapichild(context).executeUdp("set", repository, "state2", "child", ref value);
			value = "second";
			// Setting a key that already exists does not overwrite it. The first data stays in the
			// table, and error 122 comes back with a non-empty message.
			GXBaseCollection<SdtErrorSDT> errors = new gamlogintmpapichild(context).executeUdp("set", repository, "state2", "child", ref value);
			Assert.Equal(122, errors.Item(1).gxTpr_Code);
			Assert.NotEqual("", errors.Item(1).gxTpr_Message);
			Assert.Equal("first", TestDb.Scalar("SELECT [LoginTmpData] FROM [LoginTmp] WHERE [LoginTmpTokenState]='state2-child'"));
		}

		[Fact]
		public void IdentificatorCountsPerKeyAndCommits()
		{
			GxContext context = TestDb.Fresh();
			// Starting from MinValue shows that a successful call writes the current time into
			// now.
			DateTime now = DateTime.MinValue;
			Assert.Equal(1, NextId(context, 1, "Repository", ref now));
			Assert.NotEqual(DateTime.MinValue, now);
			// For the Repository key the counter is shared across repository ids. Repository 2
			// gets 2 after repository 1 got 1, and the last value is kept as text in SysPar under
			// LastRepId.
			Assert.Equal(2, NextId(context, 2, "Repository", ref now));
			Assert.Equal("2", TestDb.Scalar("SELECT [SysParVal] FROM [SysPar] WHERE [SysParId]='LastRepId'"));

			// Other keys count per repository and key. SecurityPolicy gives 1 then 2 for
			// repository 1 but starts again at 1 for repository 2, and Role and AppType keep their
			// own sequences.
			Assert.Equal(1, NextId(context, 1, "SecurityPolicy", ref now));
			Assert.Equal(2, NextId(context, 1, "SecurityPolicy", ref now));
			Assert.Equal(1, NextId(context, 2, "SecurityPolicy", ref now));
			Assert.Equal(1, NextId(context, 1, "Role", ref now));
			Assert.Equal(1, NextId(context, 1, "AppType", ref now));
			// A preset RepositoryNum row holding 41 shows that the next value is last plus one: 42
			// is returned and written back. The same time returned in now is stored, formatted to
			// milliseconds.
			TestDb.Exec("INSERT INTO [RepositoryNum]([RepId],[RepNumId],[RepNumLast]) VALUES(1,'Application',41)");
			Assert.Equal(42, NextId(context, 1, "Application", ref now));
			Assert.Equal(42L, TestDb.Scalar("SELECT [RepNumLast] FROM [RepositoryNum] WHERE [RepId]=1 AND [RepNumId]='Application'"));
			Assert.Equal(now.ToString("yyyy-MM-dd HH:mm:ss.fff"), TestDb.Scalar("SELECT [RepNumDate] FROM [RepositoryNum] WHERE [RepId]=1 AND [RepNumId]='Application'"));
		}

		[Fact]
		public void IdentificatorOfAnUnknownKeyIsZeroAndWritesNothing()
		{
			GxContext context = TestDb.Fresh();
			DateTime now = new DateTime(2024, 5, 1, 10, 0, 0);
			// A key outside the handled set, here User, returns 0, leaves the set time in now
			// unchanged, and inserts into neither RepositoryNum nor SysPar.
			Assert.Equal(0, NextId(context, 1, "User", ref now));
			Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), now);
			Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM [RepositoryNum]"));
			Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM [SysPar]"));
		}

		/// <summary>
		/// Runs the remember-user procedure with a given repository remember-me type and session
		/// rememberUser value. It returns what the context holds for the GAMRememberUser cookie,
		/// which is empty when none was written, and hands out the HTTP context so tests can read
		/// the Set-Cookie header.
		/// </summary>
		static string SaveRememberUser(string rememberMeType, short rememberUser, out HttpContext http, out SdtCacheRepository repository)
		{
			GxContext context = new GxContext();
			http = new DefaultHttpContext();
			context.HttpContext = http;
			SdtCacheConnectionCli connection = new SdtCacheConnectionCli(context);
			connection.gxTpr_Name = "conn-1";
			context.GetSession().Set("GAMConCli", connection.ToJSonString());
			repository = Repository(context);
			repository.gxTpr_Userremembermetype = rememberMeType;
			SdtAPISessionParSDT sessionPar = new SdtAPISessionParSDT(context);
			sessionPar.gxTpr_Rememberuser = rememberUser;
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "tok-9";
			session.gxTpr_User.gxTpr_Login = "jsmith";
			new gamsaverememberuser(context).execute(repository, sessionPar, session);
			return context.GetCookie("GAMRememberUser");
		}

		[Fact]
		public void RememberUserCookieHoldsConnectionAndEncryptedLogin()
		{
			string cookie = SaveRememberUser("Login", 2, out HttpContext http, out SdtCacheRepository repository);
			// The cookie value is the connection name, a semicolon, then the encrypted payload. A
			// split count of 2 keeps any later semicolons inside the payload.
			string[] parts = cookie.Split(';', 2);
			Assert.Equal("conn-1", parts[0]);
			// With type Login and rememberUser 2, the payload is the rememberUser value and the
			// user login. The expiry is today plus the repository timeout of 15 days, in UTC RFC
			// 1123 form.
			Assert.Equal("2;jsmith", Crypto.Decrypt64(parts[1], repository.gxTpr_Key));
			string header = http.Response.Headers["Set-Cookie"].ToString();
			Assert.Contains("GAMRememberUser=", header);
			Assert.Contains("expires=" + new DateTimeOffset(DateTime.Today.AddDays(15)).UtcDateTime.ToString("R", CultureInfo.InvariantCulture), header);

			// With type Both and rememberUser 3, the payload carries the session token instead of
			// the login.
			cookie = SaveRememberUser("Both", 3, out _, out repository);
			Assert.Equal("3;tok-9", Crypto.Decrypt64(cookie.Split(';', 2)[1], repository.gxTpr_Key));
		}

		[Fact]
		public void RememberUserNotAllowedByTheRepositorySetsNoCookie()
		{
			// Combinations the repository type does not allow write nothing: Login with 3 and Auth
			// with 2 both give an empty cookie. The first call's response has no GAMRememberUser
			// in Set-Cookie.
			Assert.Equal("", SaveRememberUser("Login", 3, out HttpContext http, out _));
			Assert.Equal("", SaveRememberUser("Auth", 2, out _, out _));
			Assert.DoesNotContain("GAMRememberUser", http.Response.Headers["Set-Cookie"].ToString());
		}
	}
}
