/*
 * Tests how a repository is chosen and how the client connection is switched. Each test gets a
 * fresh SQLite database from Db, then loads or selects a repository through the GAM procedures. It
 * then checks what ends up in the web session under "GAMConCli" and in the Session table. Db
 * clears GAM_DEFAULTREPOSITORY before seeding because the variable is process-wide and one test
 * sets it. SignIn writes the same session both as a Session row and as serialized JSON under
 * "GAMSession", so tests that pass true to setconnectioninternal start from a signed-in state in
 * both stores.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class RepositoryConnectionTests
	{
		// Repositories rep-a (1) and rep-b (2) with one connection each; user u1 belongs to both, u2 to rep-a only.
		static GxContext Db()
		{
			// Reset before anything else so that a value left by an earlier test cannot choose the
			// default repository in this one.
			Environment.SetEnvironmentVariable("GAM_DEFAULTREPOSITORY", null);
			GxContext context = TestDb.Fresh();
			// rep-a has no web application GUID and requires neither email nor phone. rep-b points
			// at web-b and requires both, which the required-data and web-application tests depend
			// on.
			TestDb.Exec("INSERT INTO [Repository]([RepId],[RepGUID],[RepNamespace],[RepGenerateSessionStatistics],[RepWebAppGUID],[RepRequiredEmail],[RepRequiredPhone]) VALUES(1,'rep-a','ns-a','Minimum',NULL,0,0),(2,'rep-b','ns-b','Minimum','web-b',1,1)");
			TestDb.Exec("INSERT INTO [RepositoryConnection]([ConName],[RepId]) VALUES('conA',1),('conB',2)");
			TestDb.Exec("INSERT INTO [User]([UserGUID],[UserName],[UserIsActive]) VALUES('u1','Ann',1),('u2','Bob',1)");
			TestDb.Exec("INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('u1',1),('u1',2),('u2',1)");
			return context;
		}

		static SdtCacheRepository Load(GxContext context, string guid)
		{
			// Asserting zero errors here makes a failed cache load stop the test at the load
			// rather than later.
			new gamloadrepositorycache(context).execute(guid, true, out SdtCacheRepository repository, out GXBaseCollection<SdtErrorSDT> errors);
			Assert.Equal(0, errors.Count);
			return repository;
		}

		static void SignIn(GxContext context, string token, string user)
		{
			// The row is created in repository 1 with status 'A'. The web session below gets the
			// same token, status and user, so the database and the session agree.
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts],[SesType],[UserGUID]) VALUES(1,@p0,'A',1,@p1)", token, user);
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = token;
			session.gxTpr_Status = "A";
			session.gxTpr_User.gxTpr_Guid = user;
			context.GetSession().Set("GAMSession", session.ToJSonString(false, true));
		}

		[Fact]
		public void RepositoryByGuidDefaultOrCurrentConnection()
		{
			GxContext context = Db();
			string guid = "";
			Environment.SetEnvironmentVariable("GAM_DEFAULTREPOSITORY", "rep-a");
			// guid is empty and passed by ref, so the repository comes from GAM_DEFAULTREPOSITORY
			// and its GUID is written back into guid. Its connection conA is also stored in
			// GAMConCli.
			new gamgetrepositoryandsetconnection(context).execute(false, ref guid, out SdtCacheRepository repository, out GXBaseCollection<SdtErrorSDT> errors);
			// Cleared straight after the call so the later calls in this test cannot be steered by
			// it.
			Environment.SetEnvironmentVariable("GAM_DEFAULTREPOSITORY", null);
			Assert.Equal(0, errors.Count);
			Assert.Equal(("rep-a", 1), (guid, repository.gxTpr_Id));
			Assert.Contains("conA", context.GetSession().Get("GAMConCli"));

			guid = "rep-b";
			// An explicit GUID overrides whatever connection is already in the session and
			// replaces GAMConCli with conB.
			new gamgetrepositoryandsetconnection(context).execute(false, ref guid, out repository, out errors);
			Assert.Equal(0, errors.Count);
			Assert.Equal("ns-b", repository.gxTpr_Namespace);
			Assert.Contains("conB", context.GetSession().Get("GAMConCli"));

			// With no GUID and no variable, the result is rep-b, the repository of the connection
			// already held in GAMConCli.
			guid = "";
			new gamgetrepositoryandsetconnection(context).execute(false, ref guid, out repository, out errors);
			Assert.Equal(("rep-b", 2), (guid, repository.gxTpr_Id));

			// An unknown GUID yields error code 1 instead of a repository.
			guid = "nowhere";
			new gamgetrepositoryandsetconnection(context).execute(false, ref guid, out repository, out errors);
			Assert.Equal(1, errors.Item(1).gxTpr_Code);
		}

		[Fact]
		public void LogoutDataOfALoginTypeByName()
		{
			GxContext context = Db();
			TestDb.Exec("INSERT INTO [AuthenticationType]([RepId],[AutTypeName],[AutTypeType],[AutTypeSamlLocalSiteUrl],[AutTypeSamlSingleLogoutEndpoint]) VALUES(1,'local','GAMLocal',NULL,NULL),(1,'idp','Saml20','https://site','https://idp/logout')");
			SdtCacheRepository repository = Load(context, "rep-a");
			SdtAuthenticationTypeGenericSDT type = new gamgetauthtypelogouturlgivenauthtypename(context).executeUdp(repository, " IDP ");
			Assert.Equal(("Saml20", "https://site/saml/gam/signout", "https://idp/logout"), (type.gxTpr_Type, type.gxTpr_Logouturl, type.gxTpr_Logoutendpoint));
			type = new gamgetauthtypelogouturlgivenauthtypename(context).executeUdp(repository, "local");
			// A GAMLocal type has no logout URL, so it comes back empty.
			Assert.Equal(("GAMLocal", ""), (type.gxTpr_Type, type.gxTpr_Logouturl));
			// A blank name still returns an object, whose type is empty.
			Assert.Equal("", new gamgetauthtypelogouturlgivenauthtypename(context).executeUdp(repository, " ").gxTpr_Type);
		}

		[Fact]
		public void RequiredUserDataOfTheRepository()
		{
			GxContext context = Db();
			SdtCacheRepository repository = Load(context, "rep-b");
			SdtValidRequiredDataParSDT data = new SdtValidRequiredDataParSDT(context);
			data.gxTpr_Hasfirstname = true;
			// rep-b requires email and phone, so data carrying only a first name fails with two
			// code-60 errors, email first, then phone.
			Assert.False(new gamuservalidrequireddatarepository(context).executeUdp(repository, data, out GXBaseCollection<SdtErrorSDT> errors));
			Assert.Equal(2, errors.Count);
			Assert.Equal((60, 60), (errors.Item(1).gxTpr_Code, errors.Item(2).gxTpr_Code));
			Assert.Contains("Email", errors.Item(1).gxTpr_Message);
			Assert.Contains("Phone", errors.Item(2).gxTpr_Message);
			data.gxTpr_Hasemail = true;
			data.gxTpr_Hasphone = true;
			// Once both flags are set the same repository passes with an empty error list.
			Assert.True(new gamuservalidrequireddatarepository(context).executeUdp(repository, data, out errors));
			Assert.Equal(0, errors.Count);
		}

		[Fact]
		public void UnknownConnectionIsNotSet()
		{
			GxContext context = Db();
			// "conX" has no RepositoryConnection row, so isOK is false, the error code is 3 and
			// GAMConCli stays empty.
			GXBaseCollection<SdtErrorSDT> errors = new setconnectioninternal(context).executeUdp(false, "conX", out bool isOK);
			Assert.False(isOK);
			Assert.Equal(3, errors.Item(1).gxTpr_Code);
			Assert.Equal("", context.GetSession().Get("GAMConCli"));
			// Even with a connection already in the session, an empty name still gives code 3; the
			// stored connection is not used as a fallback.
			context.GetSession().Set("GAMConCli", "{\"Name\":\"conA\",\"Repository\":\"rep-a\"}");
			Assert.Equal(3, new setconnectioninternal(context).executeUdp(false, "", out isOK).Item(1).gxTpr_Code);
			Assert.False(isOK);
		}

		[Fact]
		public void SignedInMemberGetsASessionInTheNewRepository()
		{
			GxContext context = Db();
			SignIn(context, "tok-a1", "u1");
			// u1 is a member of rep-b, so switching with true succeeds, stores conB and creates a
			// rep-b session. That session's parent token is the old token, and it copies the old
			// status and user.
			Assert.Equal(0, new setconnectioninternal(context).executeUdp(true, "conB", out bool isOK).Count);
			Assert.True(isOK);
			Assert.Contains("conB", context.GetSession().Get("GAMConCli"));
			new gamreadwebsessionsession(context).execute(out SdtSessionSDT session);
			Assert.Equal(("tok-a1", "A", "u1"), (session.gxTpr_Parenttoken, session.gxTpr_Status, session.gxTpr_User.gxTpr_Guid));
			// The new session's token resolves to rep-b, proving it was created in the new
			// repository.
			Assert.Equal("rep-b", new gamgetrepositoryguidgiventoken(context).executeUdp(session.gxTpr_Token));
			Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM [Session] WHERE [RepId]=2 AND [SesParentToken]='tok-a1' AND [SesSts]='A'"));
		}

		[Fact]
		public void SignedInNonMemberHasTheOldSessionFinished()
		{
			GxContext context = Db();
			string guid = "rep-a";
			// Selecting rep-a first makes conA the current connection before u2 signs in.
			new gamgetrepositoryandsetconnection(context).execute(false, ref guid, out _, out _);
			SignIn(context, "tok-a2", "u2");
			// u2 is not a member of rep-b. The switch still reports success, but the old session
			// is finished ('F') and no session is created in repository 2.
			Assert.Equal(0, new setconnectioninternal(context).executeUdp(true, "conB", out bool isOK).Count);
			Assert.True(isOK);
			Assert.Equal("F", TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]='tok-a2'"));
			Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM [Session] WHERE [RepId]=2"));
		}

		[Fact]
		public void CurrentClientConnectionFromSessionForcedRepositoryOrCookie()
		{
			GxContext context = Db();
			// With nothing in GAMConCli and no forced repository, the connection comes from this
			// cookie, whose value starts with the connection name before ';'.
			context.SetCookie("GAMRememberUser", "conA;secret", "", DateTime.MinValue, "", 0);
			Assert.Equal(0, new gamgetconnectioncli(context).executeUdp("", out SdtCacheConnectionCli connection).Count);
			Assert.Equal(("conA", "rep-a"), (connection.gxTpr_Name, connection.gxTpr_Repository));
			// A forced repository gives that repository's connection, conB.
			new gamgetconnectioncli(context).execute("rep-b", out connection, out _);
			Assert.Equal("conB", connection.gxTpr_Name);
			// Once GAMConCli holds a connection it is returned as-is. This holds even when it
			// differs from the forced repository and even when conZ and rep-z have no rows.
			context.GetSession().Set("GAMConCli", "{\"Name\":\"conZ\",\"Repository\":\"rep-z\"}");
			new gamgetconnectioncli(context).execute("rep-b", out connection, out _);
			Assert.Equal(("conZ", "rep-z"), (connection.gxTpr_Name, connection.gxTpr_Repository));
		}

		[Fact]
		public void ClientConnectionBuiltFromAServerConnection()
		{
			GxContext context = Db();
			SdtCacheRepository repository = Load(context, "rep-b");
			SdtCacheConnectionSrv server = new SdtCacheConnectionSrv(context);
			server.gxTpr_Name = "conB2";
			SdtCacheConnectionCli client = new SdtCacheConnectionCli(context);
			// Creates a RepositoryConnection row for conB2 under the repository's id 2. It fills
			// the client with the connection name and the repository GUID.
			Assert.Equal(0, new gamrepconnnewluw(context).executeUdp(repository, server, ref client).Count);
			Assert.Equal(("conB2", "rep-b"), (client.gxTpr_Name, client.gxTpr_Repository));
			Assert.Equal(2L, TestDb.Scalar("SELECT [RepId] FROM [RepositoryConnection] WHERE [ConName]='conB2'"));
			server.gxTpr_Name = "conA";
			// conA already exists under rep-a, so the second call fails with error code 2.
			Assert.Equal(2, new gamrepconnnewluw(context).executeUdp(repository, server, ref client).Item(1).gxTpr_Code);
		}

		[Fact]
		public void WebApplicationOfTheRepository()
		{
			GxContext context = Db();
			TestDb.Exec("INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID]) VALUES(2,7,'Web','web-b'),(1,3,'Main','8d9934db-05db-4d64-adba-5e0466c3a56f')");
			// rep-b's RepWebAppGUID is web-b, which matches application 7.
			new gamgetwebapplication(context).execute(Load(context, "rep-b"), out SdtApplicationSDT application, out GXBaseCollection<SdtErrorSDT> errors);
			Assert.Equal((7L, 0), (application.gxTpr_Id, errors.Count));
			// rep-a's RepWebAppGUID is NULL, yet this still resolves to application 3.
			new gamgetwebapplication(context).execute(Load(context, "rep-a"), out application, out errors);
			Assert.Equal(3L, application.gxTpr_Id);
			TestDb.Exec("DELETE FROM [Application]");
			new gamgetwebapplication(context).execute(Load(context, "rep-b"), out application, out errors);
			// With no Application rows, the error is code 174, its message names the repository id
			// and the GUID looked for, and the application GUID is left empty.
			Assert.Equal((174, ""), (errors.Item(1).gxTpr_Code, application.gxTpr_Guid));
			Assert.Contains("RepId:2 - AppGUID:web-b", errors.Item(1).gxTpr_Message);
		}

		[Fact]
		public void ExternalTokenStoredInItsOwnUnitOfWork()
		{
			GxContext context = Db();
			TestDb.Exec("INSERT INTO [Session]([RepId],[SesToken],[SesSts]) VALUES(2,'tok-b','A')");
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "tok-b";
			session.gxTpr_Externaltoken = "ext-1";
			session.gxTpr_Externalexpires = "3600";
			session.gxTpr_Externalrefreshtoken = "ref-1";
			// TestDb reads through its own SQLite connection, so the assertion below sees the
			// external token, expiry and refresh token only once they have been written to the
			// database.
			new gamupdateexternaltokennewluw(context).execute(Load(context, "rep-b"), ref session);
			// SQLite joins the three columns with || into one string so a single scalar can be
			// compared.
			Assert.Equal("ext-1|3600|ref-1", TestDb.Scalar("SELECT [SesExtToken]||'|'||[SesExtExpires]||'|'||[SesExtRefreshToken] FROM [Session] WHERE [SesToken]='tok-b'"));
		}
	}
}
