/*
 * Tests the web-session and token helpers, mostly without a database, using SdtCacheRepository
 * objects that carry only an id and a GUID. Only the user-link and client-id tests build a
 * database through TestDb.Fresh.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class WebSessionTokensTests
	{
		static SdtCacheRepository Repository(GxContext context, int id, string guid)
		{
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = id;
			repository.gxTpr_Guid = guid;
			return repository;
		}

		[Fact]
		public void SavedWebSessionGivesTheLoggedUserBack()
		{
			GxContext context = new GxContext();
			SdtCacheRepository repository = Repository(context, 1, "rep-1");
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "tok";
			session.gxTpr_User.gxTpr_Guid = "user-1";
			// With false nothing is recorded as the logged user.
			new gamsavewebsessionsession(context).executeUdp(repository, false, session);
			Assert.Equal("", new getuserguidloged(context).executeUdp());
			new gamsavewebsessionsession(context).executeUdp(repository, true, session);
			Assert.Equal("user-1", new getuserguidloged(context).executeUdp());
			session.gxTpr_Token = " ";
			// A blank token clears the logged user again.
			new gamsavewebsessionsession(context).executeUdp(repository, true, session);
			Assert.Equal("", new getuserguidloged(context).executeUdp());
		}

		[Fact]
		public void UserRepositoryAccessNeedsTheLink()
		{
			GxContext context = TestDb.Fresh();
			TestDb.Exec("INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('user-1',1)");
			Assert.Equal(0, new gamvaliduserrepositoryaccess(context).executeUdp(Repository(context, 1, "rep-1"), "user-1").Count);
			// user-1 has no link to repository 2, which gives error code 7.
			Assert.Equal(7, new gamvaliduserrepositoryaccess(context).executeUdp(Repository(context, 2, "rep-2"), "user-1").Item(1).gxTpr_Code);
		}

		[Fact]
		public void RefreshTokenIsNumberAndFreshToken()
		{
			GxContext context = new GxContext();
			// Refresh tokens are 40 characters long and start with the number space-padded to four
			// characters, here "   7". The rest differs on each call.
			string first = new gamgeneraterefreshtoken(context).executeUdp(Repository(context, 1, "rep-1"), 7);
			string second = new gamgeneraterefreshtoken(context).executeUdp(Repository(context, 1, "rep-1"), 7);
			Assert.Equal(40, first.Length);
			Assert.StartsWith("   7", first);
			Assert.NotEqual(first, second);
		}

		[Fact]
		public void SsoRestTokenMovesToAnotherRepository()
		{
			GxContext context = new GxContext();
			SdtCacheRepository repository = Repository(context, 1, "rep-1");
			SdtGAMGenerateSSORestToken_SDT request = new SdtGAMGenerateSSORestToken_SDT(context);
			request.gxTpr_Token = "sessiontoken";
			request.gxTpr_Repositoryssorest = "rep-1";
			request.gxTpr_Clientidssorest = "client-9";
			new gamgenerateexternaltokenssorest(context).execute(repository, request, out string token);
			// The client form returns a valid SSO rest token unchanged and returns empty for
			// "plain!token".
			Assert.Equal(token, new gamgenerateexternaltokenssorestclient(context).executeUdp(repository, token));
			Assert.Equal("", new gamgenerateexternaltokenssorestclient(context).executeUdp(repository, "plain!token"));

			// Moving changes the repository part at index 2 to rep-2 and keeps the server token
			// and the client id at index 3.
			new gamchangerepositoryinexternaltokenssorest(context).execute(repository, token, "rep-2", out string moved, out bool isOK);
			Assert.True(isOK);
			new gamspecialtokenisssorest(context).execute(moved, out string serverToken, out _, out GxSimpleCollection<string> parts, out bool isSSORest);
			Assert.True(isSSORest);
			Assert.Equal("sessiontoken", serverToken);
			Assert.Equal("rep-2", parts.GetString(2));
			Assert.Equal("client-9", parts.GetString(3));

			// A plain session token is not an SSO rest token, so isOK is false and moved is empty.
			new gamchangerepositoryinexternaltokenssorest(context).execute(repository, "sessiontoken", "rep-2", out moved, out isOK);
			Assert.False(isOK);
			Assert.Equal("", moved);
		}

		[Fact]
		public void EnvironmentConnectionKeyIsTheVariable()
		{
			// The key is read straight from GX_GAMCONNECTIONKEY, which is cleared afterwards.
			Environment.SetEnvironmentVariable("GX_GAMCONNECTIONKEY", "env-key");
			Assert.Equal("env-key", new getenvironmentconnectionkey().executeUdp());
			Environment.SetEnvironmentVariable("GX_GAMCONNECTIONKEY", null);
		}

		[Fact]
		public void ApplicationByClientId()
		{
			GxContext context = TestDb.Fresh();
			// cli-6 has a revocation time set; cli-5 does not.
			TestDb.Exec("INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID],[AppClientId],[AppClientRevoked]) VALUES(1,5,'App','app-guid','cli-5',NULL),(1,6,'Old','old-guid','cli-6','2020-01-01 00:00:00.000')");
			SdtCacheRepository repository = Repository(context, 1, "rep-1");
			new gamgetapplicationbyclientid(context).execute(repository, "cli-5", out SdtApplicationSDT application, out GXBaseCollection<SdtErrorSDT> errors);
			Assert.Equal(0, errors.Count);
			Assert.Equal(5, application.gxTpr_Id);
			// A revoked client still returns its application but adds error 111.
			new gamgetapplicationbyclientid(context).execute(repository, "cli-6", out application, out errors);
			Assert.Equal("old-guid", application.gxTpr_Guid);
			Assert.Equal(111, errors.Item(1).gxTpr_Code);
			// An unknown client gives code 236, with the client id in the message.
			new gamgetapplicationbyclientid(context).execute(repository, "nobody", out application, out errors);
			Assert.Equal(236, errors.Item(1).gxTpr_Code);
			Assert.Contains("nobody", errors.Item(1).gxTpr_Message);
		}
	}
}
