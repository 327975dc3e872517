/*
 * Tests the local login procedure and the validation of OAuth client-credentials token requests.
 * The login tests seed a repository, a default security policy with a chosen maximum of retries,
 * and two users linked to repository 1. The users share one salt and hash, and only the first is
 * active. Every login goes through Login, which fills a local-type login parameter and returns the
 * error list. The request tests need no database: they build a DefaultHttpContext with a method,
 * content type, form fields and an optional Authorization header, then read back the scope,
 * credentials or OAuth error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GeneXus.Application;
using GeneXus.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class LoginTests
	{
		// python3: hashlib.pbkdf2_hmac('sha256', b'secret', bytes.fromhex(Salt), 10000).hex()
		const string Salt = "00112233445566778899aabbccddeeff";
		/// <summary>
		/// All password checks below are judged against this salt and hash. secret succeeds, while
		/// Secret and nope fail, so the comparison is case-sensitive.
		/// </summary>
		const string Hash = "59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51";

		/// <summary>
		/// The repository has one authentication entry named local of type GAMLocal, which matches
		/// the UserAutTypeName of the seeded users.
		/// </summary>
		static SdtCacheRepository Repository(GxContext context)
		{
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = 1;
			repository.gxTpr_Guid = "rep-1";
			SdtCacheRepository_Authentication local = new SdtCacheRepository_Authentication(context);
			local.gxTpr_Name = "local";
			local.gxTpr_Type = "GAMLocal";
			repository.gxTpr_Authentications.Add(local, 0);
			return repository;
		}

		/// <summary>
		/// maxRetries becomes SecPolMaxLoginRetries of policy 1, the repository default. Of the two
		/// users, the first is inserted active and the second with UserIsActive 0.
		/// </summary>
		static GxContext Users(int maxRetries)
		{
			GxContext context = TestDb.Fresh();
			TestDb.Exec("INSERT INTO [Repository]([RepId],[RepGUID],[RepDefaultSecPolId]) VALUES(1,'rep-1',1)");
			TestDb.Exec("INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire],[SecPolMaxLoginRetries]) VALUES(1,1,60,@p0)", maxRetries);
			foreach (string name in new[] { "alice", "bob" })
			{
				TestDb.Exec("INSERT INTO [User]([UserGUID],[UserName],[UserAutTypeName],[UserIsActive],[UserPasswordSalt],[UserPasswordHash],[UserLoginRetries]) VALUES(@p0,@p1,'local',@p2,@p3,@p4,0)", name + "-guid", name, name == "alice" ? 1 : 0, Salt, Hash);
				TestDb.Exec("INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES(@p0,1)", name + "-guid");
			}
			return context;
		}

		/// <summary>
		/// Runs the login with an empty second argument and discards the outputs no test checks.
		/// found, policy and type are returned beside the error list.
		/// </summary>
		static GXBaseCollection<SdtErrorSDT> Login(GxContext context, string user, string password, out SdtUserSDT found, out SdtSecurityPolicySDT policy, out SdtCacheRepository_Authentication type)
		{
			SdtGAMAuthenticationLoginParSDT par = new SdtGAMAuthenticationLoginParSDT(context);
			par.gxTpr_Userauthtype = "GAMLocal";
			par.gxTpr_Userauthtypename = "local";
			par.gxTpr_Username = user;
			par.gxTpr_Userpassword = password;
			new gamauthenticationloginnewluw(context).execute(Repository(context), "", ref par, out type, out _, out found, out policy, out _, out _, out _, out GXBaseCollection<SdtErrorSDT> errors);
			return errors;
		}

		static short Code(GxContext context, string user, string password)
		{
			GXBaseCollection<SdtErrorSDT> errors = Login(context, user, password, out _, out _, out _);
			// Reduces a login to its first error code, or 0 when the list is empty. Item(1) is the
			// first entry, as throughout these tests.
			return errors.Count == 0 ? (short)0 : errors.Item(1).gxTpr_Code;
		}

		[Fact]
		public void RightPasswordGivesUserPolicyAndTypeAndResetsTheCount()
		{
			GxContext context = Users(3);
			// Starting at two earlier failed retries shows that a right password resets
			// UserLoginRetries to 0 and loads the stored email.
			TestDb.Exec("UPDATE [User] SET [UserLoginRetries]=2, [UserEmail]='a@x' WHERE [UserName]='alice'");
			GXBaseCollection<SdtErrorSDT> errors = Login(context, "alice", "secret", out SdtUserSDT user, out SdtSecurityPolicySDT policy, out SdtCacheRepository_Authentication type);
			Assert.Equal(0, errors.Count);
			Assert.Equal("alice-guid", user.gxTpr_Guid);
			Assert.Equal("alice", user.gxTpr_Name);
			Assert.Equal("a@x", user.gxTpr_Email);
			// The policy values 60 and 3 come straight from the seeded SecurityPolicy row.
			Assert.Equal(60, policy.gxTpr_Oauthtokenexpire);
			Assert.Equal(3, policy.gxTpr_Maxloginretries);
			Assert.Equal("GAMLocal", type.gxTpr_Type);
			Assert.Equal(0L, TestDb.Scalar("SELECT [UserLoginRetries] FROM [User] WHERE [UserName]='alice'"));
		}

		[Fact]
		public void WrongPasswordsAreCountedUntilTheUserIsBlocked()
		{
			GxContext context = Users(3);
			// With a maximum of 3, the first two wrong passwords give 11 and raise the count to 2.
			// The third attempt gives 18, the count stops at 3, and from then on even the right
			// password gives 18.
			Assert.Equal(11, Code(context, "alice", "nope"));
			Assert.Equal(11, Code(context, "alice", "Secret"));
			Assert.Equal(2L, TestDb.Scalar("SELECT [UserLoginRetries] FROM [User] WHERE [UserName]='alice'"));
			Assert.Equal(18, Code(context, "alice", "nope"));
			Assert.Equal(18, Code(context, "alice", "secret"));
			Assert.Equal(3L, TestDb.Scalar("SELECT [UserLoginRetries] FROM [User] WHERE [UserName]='alice'"));
		}

		[Fact]
		public void NoMaximumNeverBlocks()
		{
			// A maximum of 0 means no limit: five wrong passwords all give 11, and the right one
			// still succeeds.
			GxContext context = Users(0);
			for (int i = 0; i < 5; i++)
				Assert.Equal(11, Code(context, "alice", "nope"));
			Assert.Equal(0, Code(context, "alice", "secret"));
		}

		[Fact]
		public void InactiveUnknownOrUnlinkedUserCannotLogIn()
		{
			GxContext context = Users(3);
			// The inactive user gives 12 even with the right password. An unknown user gives 11,
			// the same code as a wrong password.
			Assert.Equal(12, Code(context, "bob", "secret"));
			Assert.Equal(11, Code(context, "carol", "secret"));
			// Removing the user's link to repository 1 also gives 11, and the returned user has an
			// empty GUID.
			TestDb.Exec("DELETE FROM [UserRepository] WHERE [UserGUID]='alice-guid'");
			GXBaseCollection<SdtErrorSDT> errors = Login(context, "alice", "secret", out SdtUserSDT user, out _, out _);
			Assert.Equal(11, errors.Item(1).gxTpr_Code);
			Assert.Equal("", user.gxTpr_Guid);
		}

		/// <summary>
		/// The form always carries grant_type and scope. A null authorization leaves the header out
		/// entirely, which differs from a malformed value.
		/// </summary>
		static GxContext Request(string method, string contentType, string grantType, string authorization, string scope)
		{
			DefaultHttpContext http = new DefaultHttpContext();
			http.Request.Method = method;
			http.Request.ContentType = contentType;
			http.Request.Form = new FormCollection(new Dictionary<string, StringValues> { ["grant_type"] = grantType, ["scope"] = scope });
			if (authorization != null)
				http.Request.Headers["Authorization"] = authorization;
			GxContext context = new GxContext();
			context.HttpContext = http;
			return context;
		}

		/// <summary>
		/// Builds a Basic header from user:password text, UTF-8 encoded and then base64.
		/// </summary>
		static string Basic(string text)
		{
			return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		const string Form = "application/x-www-form-urlencoded";

		[Fact]
		public void ClientCredentialsRequestIsAccepted()
		{
			// A grant_type padded with spaces is still accepted. A secret that contains a colon is
			// split only at the first colon, giving client-1 and pa:ss.
			GxContext context = Request("POST", Form, " client_credentials ", Basic("client-1:pa:ss"), "app1.read app2.write");
			new gamstsvalidaccesstokenrequest(context).execute(new SdtCacheRepository(context), out string scope, out string clientId, out string password, out SdtSTSErrorSDT error, out bool ok);
			Assert.True(ok);
			Assert.Equal("app1.read app2.write", scope);
			Assert.Equal("client-1", clientId);
			Assert.Equal("pa:ss", password);
			Assert.Equal("", error.gxTpr_Error);
		}

		/// <summary>
		/// Each case breaks one rule: a non-POST method, a non-form content type, a grant type
		/// other than client_credentials, a missing header, a lowercase scheme, a blank scope, or a
		/// scope item without a dot. Only the wrong grant type gives unsupported_grant_type; the
		/// rest give invalid_request.
		/// </summary>
		[Theory]
		[InlineData("GET", Form, "client_credentials", "Basic Yzpw", "a.b", "invalid_request")]
		[InlineData("POST", "application/json", "client_credentials", "Basic Yzpw", "a.b", "invalid_request")]
		[InlineData("POST", Form, "password", "Basic Yzpw", "a.b", "unsupported_grant_type")]
		[InlineData("POST", Form, "client_credentials", null, "a.b", "invalid_request")]
		[InlineData("POST", Form, "client_credentials", "basic Yzpw", "a.b", "invalid_request")]
		[InlineData("POST", Form, "client_credentials", "Basic Yzpw", "  ", "invalid_request")]
		[InlineData("POST", Form, "client_credentials", "Basic Yzpw", "a.b nodot", "invalid_request")]
		public void OtherRequestsGetTheirOAuthError(string method, string contentType, string grantType, string authorization, string scope, string expected)
		{
			GxContext context = Request(method, contentType, grantType, authorization, scope);
			// executeUdp returns the ok flag that execute hands back as its last out parameter.
			Assert.False(new gamstsvalidaccesstokenrequest(context).executeUdp(new SdtCacheRepository(context), out _, out _, out _, out SdtSTSErrorSDT error));
			Assert.Equal(expected, error.gxTpr_Error);
		}

		[Fact]
		public void BasicHeaderThatDoesNotDecodeGivesNoCredentials()
		{
			// A Basic value that isn't valid base64 still passes validation, but the client id and
			// password come back empty.
			GxContext context = Request("POST", Form, "client_credentials", "Basic %%%", "a.b");
			new gamstsvalidaccesstokenrequest(context).execute(new SdtCacheRepository(context), out _, out string clientId, out string password, out _, out bool ok);
			Assert.True(ok);
			Assert.Equal("", clientId);
			Assert.Equal("", password);
		}
	}
}
