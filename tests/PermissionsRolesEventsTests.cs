/*
 * Tests permission checks, role lookup, the role membership business component and repository
 * event delivery. The default-value, roles and user permission procedures each set an isOK flag
 * passed by ref. gamgxcheckpermissioninternal combines them for an application id, and on denial
 * it writes a session log row and sends an event. Events reach subscribers through
 * EventSubscription rows that name the test assembly, TestSubscriber and a method, so
 * TestSubscriber's static fields record what was sent and set what comes back. Because those
 * fields are static, Subscribe resets them.
 */
using System;
using System.Collections.Generic;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	/// <summary>A subscriber of repository events: keeps what it receives and answers a set text.</summary>
	public class TestSubscriber
	{
		/// <summary>
		/// Static, because the instance that receives events is built from the subscription row and
		/// the tests never get a reference to it.
		/// </summary>
		public static List<string> Received = new List<string>();
		public static string Answer = "";

		public string Receive(string input)
		{
			Received.Add(input);
			return Answer;
		}
	}

	/// <summary>An external authorization object (version 10): authorizes only the permission "edit".</summary>
	public class TestAuthorizer
	{
		/// <summary>
		/// Counts calls, so a test can show which delegated checks reached this object.
		/// </summary>
		public static int Calls;

		public string Authorize(string input)
		{
			Calls++;
			// The answer depends only on whether the input JSON contains a Name field equal to
			// edit.
			return "{\"Authorized\":" + (input.Contains("\"Name\":\"edit\"") ? "true" : "false") + "}";
		}
	}

	public class PermissionsRolesEventsTests
	{
		/// <summary>
		/// The namespace ns shows up in the authenticated login sent for failed logins. anon is the
		/// anonymous user whose roles go to auto-registered users.
		/// </summary>
		static SdtCacheRepository Repository(GxContext context)
		{
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = 1;
			repository.gxTpr_Guid = "rep-1";
			repository.gxTpr_Namespace = "ns";
			repository.gxTpr_Anonymoususerguid = "anon";
			return repository;
		}

		/// <summary>
		/// baseId is the application whose permissions apply when this application has none of its
		/// own for a name.
		/// </summary>
		static SdtApplicationSDT Application(GxContext context, long id, long baseId)
		{
			SdtApplicationSDT application = new SdtApplicationSDT(context);
			application.gxTpr_Id = id;
			application.gxTpr_Applicationbase = baseId;
			return application;
		}

		/// <summary>
		/// Builds a session role collection that holds only role ids.
		/// </summary>
		static GXBaseCollection<SdtSessionRoleSDT> Roles(GxContext context, params long[] ids)
		{
			GXBaseCollection<SdtSessionRoleSDT> roles = new GXBaseCollection<SdtSessionRoleSDT>(context, "SessionRoleSDT", "genexus.security");
			foreach (long id in ids)
				roles.Add(new SdtSessionRoleSDT(context) { gxTpr_Id = id }, 0);
			return roles;
		}

		/// <summary>
		/// Each call clears the received list and the answer. Subscribing several events in a row
		/// therefore keeps all the rows but no earlier messages.
		/// </summary>
		static void Subscribe(string eventName, string method = "Receive")
		{
			TestDb.Exec("INSERT INTO [EventSubscription]([RepId],[EvtSubEvent],[EvtSubFileName],[EvtSubClassName],[EvtSubMethod]) VALUES(1,@p0,'Tests.dll','GeneXus.Security.API.Tests.TestSubscriber',@p1)", eventName, method);
			TestSubscriber.Received.Clear();
			TestSubscriber.Answer = "";
		}

		[Fact]
		public void DefaultValueOwnApplicationOverBaseCachedWhenFound()
		{
			GxContext context = TestDb.Fresh();
			// Application 2 is the base of application 3. edit is A in 2 but R in 3, and view
			// exists only in 2.
			TestDb.Exec("INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,2,'g1','edit','A'),(1,3,'g2','edit','R'),(1,2,'g3','view','A')");
			SdtApplicationSDT application = Application(context, 3, 2);
			bool isOK = true;
			// The application's own R beats the base A, so edit is false. view falls back to the
			// base A and is true, and print exists nowhere and gives false.
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "edit", ref isOK);
			Assert.False(isOK);
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "view", ref isOK);
			Assert.True(isOK);
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "print", ref isOK);
			Assert.False(isOK);
			// After the rows change, edit keeps its earlier answer but the new print row is seen.
			// An answer that was found is cached, while a name that was not found is looked up
			// again.
			TestDb.Exec("UPDATE [AppPrm] SET [AppPrmDefType]='A' WHERE [AppId]=3; INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,3,'g4','print','A')");
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "edit", ref isOK);
			Assert.False(isOK);
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "print", ref isOK);
			Assert.True(isOK);
		}

		[Fact]
		public void RolesRuleDenyStopsAllowOutlastsRevokeCached()
		{
			GxContext context = TestDb.Fresh();
			// Rows for roles 1 and 2: edit D and A in app 3; view A and R; print R only; share A
			// under app 4 and R under app 3.
			TestDb.Exec("INSERT INTO [RoleAppPrm]([RepId],[RoleId],[AppId],[AppPrmGUID],[AppPrmName],[RoleAppPrmToken],[RoleAppPrmType]) VALUES(1,1,3,'g','edit','*','D'),(1,2,3,'g','edit','*','A'),(1,1,3,'g','view','*','A'),(1,2,3,'g','view','*','R'),(1,1,3,'g','print','*','R'),(1,1,4,'g','share','*','A'),(1,2,3,'g','share','*','R')");
			SdtApplicationSDT application = Application(context, 3, 0);
			GXBaseCollection<SdtSessionRoleSDT> roles = Roles(context, 1, 2);
			bool isOK = true;
			// A D in any role denies even when another role allows. An A outweighs an R in another
			// role, so view is true, and an R alone makes print false.
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "edit", "*", ref isOK);
			Assert.False(isOK);
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "view", "*", ref isOK);
			Assert.True(isOK);
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "print", "*", ref isOK);
			Assert.False(isOK);
			// share is asked for application 4, whose base is 3. Role 1 allows it in 4, role 2
			// revokes it in 3, and the result is true.
			new gamcheckrolespermission(context).execute(Repository(context), roles, Application(context, 4, 3), "share", "*", ref isOK);
			Assert.True(isOK);
			TestDb.Exec("DELETE FROM [RoleAppPrm]");
			// With every row deleted, view for the same roles is still true, which is the cached
			// answer. Asking with role 2 alone gives false.
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "view", "*", ref isOK);
			Assert.True(isOK);
			isOK = false;
			new gamcheckrolespermission(context).execute(Repository(context), Roles(context, 2), application, "view", "*", ref isOK);
			Assert.False(isOK);
		}

		[Fact]
		public void UserRuleDecidesOnlyForAUserWithPermissionsInTheApplication()
		{
			GxContext context = TestDb.Fresh();
			// u1 has edit A and view D in app 3.
			TestDb.Exec("INSERT INTO [UserAppPrm]([RepId],[UserGUID],[AppId],[AppPrmGUID],[AppPrmName],[UserAppPrmToken],[UserAppPrmType]) VALUES(1,'u1',3,'g','edit','*','A'),(1,'u1',3,'g','view','*','D')");
			SdtApplicationSDT application = Application(context, 3, 0);
			bool isOK = false;
			// For u1 the user rows decide: edit is true and view is false.
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "edit", ref isOK);
			Assert.True(isOK);
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "view", ref isOK);
			Assert.False(isOK);
			isOK = true;
			// u2 has no permission rows in the application, so isOK keeps its incoming true.
			new gamcheckuserpermission(context).execute(Repository(context), "u2", application, "view", ref isOK);
			Assert.True(isOK);
			// After view is changed to A, u1 still gets false, because the user's answer was
			// cached.
			TestDb.Exec("UPDATE [UserAppPrm] SET [UserAppPrmType]='A'");
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "view", ref isOK);
			Assert.False(isOK);
		}

		[Fact]
		public void CheckPermissionDefaultThenRolesThenUserAndDenialIsLoggedAndRaised()
		{
			GxContext context = TestDb.Fresh();
			// App 3 requires permission and app 4 does not, so edit on 4 passes without any rows.
			TestDb.Exec("INSERT INTO [Application]([RepId],[AppId],[AppGUID],[AppAccessRequiresPermission]) VALUES(1,3,'app-3',1),(1,4,'app-4',0)");
			TestDb.Exec("INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,3,'g','edit','A'),(1,3,'g','view','A')");
			// For view in app 3, the default A is overridden by role 1's D and then by u1's A, so
			// it passes. edit has no user row, so role 1's D denies it.
			TestDb.Exec("INSERT INTO [RoleAppPrm]([RepId],[RoleId],[AppId],[AppPrmGUID],[AppPrmName],[RoleAppPrmToken],[RoleAppPrmType]) VALUES(1,1,3,'g','edit','*','D'),(1,1,3,'g','view','*','D')");
			TestDb.Exec("INSERT INTO [UserAppPrm]([RepId],[UserGUID],[AppId],[AppPrmGUID],[AppPrmName],[UserAppPrmToken],[UserAppPrmType]) VALUES(1,'u1',3,'g','view','*','A')");
			Subscribe("application-checkprmfail");
			SdtCacheRepository repository = Repository(context);
			// Full session statistics make a denial write a CheckPermissionFail row for the
			// session token, with the permission name in its JSON detail.
			repository.gxTpr_Generatesessionstatistics = "Full";
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_Token = "tok-1";
			session.gxTpr_User.gxTpr_Guid = "u1";
			GXBaseCollection<SdtSessionRoleSDT> roles = Roles(context, 1);
			Assert.True(new gamgxcheckpermissioninternal(context).executeUdp(repository, session, roles, 4, "edit", "API"));
			Assert.True(new gamgxcheckpermissioninternal(context).executeUdp(repository, session, roles, 3, "view", "API"));
			// Passed checks send no event. Only the failed edit sends one message, and it carries
			// the application GUID.
			Assert.Empty(TestSubscriber.Received);
			Assert.False(new gamgxcheckpermissioninternal(context).executeUdp(repository, session, roles, 3, "edit", "API"));
			Assert.Equal("CheckPermissionFail", TestDb.Scalar("SELECT [SesLogType] FROM [SessionLog] WHERE [RepId]=1 AND [SesToken]='tok-1'"));
			Assert.Contains("\"Permissionname\":\"edit\"", (string)TestDb.Scalar("SELECT [SesLogDetail] FROM [SessionLog]"));
			Assert.Single(TestSubscriber.Received);
			Assert.Contains("\"Applicationguid\":\"app-3\"", TestSubscriber.Received[0]);
		}

		[Fact]
		public void DelegatedAuthorizationAsksTheExternalObjectOfVersion10()
		{
			GxContext context = TestDb.Fresh();
			// App 3 delegates to TestAuthorizer by package and class with version 10. App 4 has
			// version 9, and app 5 names a method the class lacks.
			TestDb.Exec("INSERT INTO [Application]([RepId],[AppId],[AppGUID],[AppAccessRequiresPermission],[AppIsAuthorizationDelegated],[AppDelegateAuthVersion],[AppDelegateAuthPackage],[AppDelegateAuthClassName],[AppDelegateAuthMethod]) VALUES(1,3,'app-3',1,1,'10','GeneXus.Security.API.Tests','TestAuthorizer','Authorize'),(1,4,'app-4',1,1,'9','','TestAuthorizer','Authorize'),(1,5,'app-5',1,1,'10','','TestAuthorizer','Missing')");
			SdtSessionSDT session = new SdtSessionSDT(context);
			GXBaseCollection<SdtSessionRoleSDT> roles = Roles(context);
			TestAuthorizer.Calls = 0;
			// App 3 returns the authorizer's answer, true for edit and false for view, in two
			// calls. Apps 4 and 5 are denied with no further call, as the unchanged count of 2
			// shows.
			Assert.True(new gamgxcheckpermissioninternal(context).executeUdp(Repository(context), session, roles, 3, "edit", "API"));
			Assert.False(new gamgxcheckpermissioninternal(context).executeUdp(Repository(context), session, roles, 3, "view", "API"));
			Assert.Equal(2, TestAuthorizer.Calls);
			Assert.False(new gamgxcheckpermissioninternal(context).executeUdp(Repository(context), session, roles, 4, "edit", "API"));
			Assert.False(new gamgxcheckpermissioninternal(context).executeUdp(Repository(context), session, roles, 5, "edit", "API"));
			Assert.Equal(2, TestAuthorizer.Calls);
		}

		[Fact]
		public void UserRolesAnonymousForAutoRegisteredElseRepositoryDefault()
		{
			GxContext context = TestDb.Fresh();
			// u1 is in role 1 (admin), the anonymous user is in role 3 (visitor), and the
			// repository default is role 2 (guest).
			TestDb.Exec("INSERT INTO [Role]([RepId],[RoleId],[RoleName]) VALUES(1,1,'admin'),(1,2,'guest'),(1,3,'visitor')");
			TestDb.Exec("INSERT INTO [UserMemRole]([UserGUID],[RepId],[RoleId]) VALUES('u1',1,1),('anon',1,3)");
			SdtCacheRepository repository = Repository(context);
			repository.gxTpr_Defaultroleid = 2;
			SdtUserSDT user = new SdtUserSDT(context) { gxTpr_Guid = "u1" };
			// A user with memberships gets those roles. Once marked auto-registered, u1 gets the
			// anonymous user's role 3 instead. u2 has no memberships and gets the repository
			// default, and with a default of 0 gets no roles at all.
			Assert.Equal("admin", new gamgetuserroles(context).executeUdp(repository, user).Item(1).gxTpr_Name);
			user.gxTpr_Isautoregistereduser = true;
			Assert.Equal(3, new gamgetuserroles(context).executeUdp(repository, user).Item(1).gxTpr_Id);
			user = new SdtUserSDT(context) { gxTpr_Guid = "u2" };
			Assert.Equal("guest", new gamgetuserroles(context).executeUdp(repository, user).Item(1).gxTpr_Name);
			repository.gxTpr_Defaultroleid = 0;
			Assert.Equal(0, new gamgetuserroles(context).executeUdp(repository, user).Count);
		}

		[Fact]
		public void UserMemRoleBusinessComponentModes()
		{
			GxContext context = TestDb.Fresh();
			GXBaseCollection<SdtMessages_Message> messages = new GXBaseCollection<SdtMessages_Message>(context, "Message", "GeneXus");
			// Insert adds the membership. Inserting the same three keys again fails with a message
			// of type 1.
			SdtUserMemRole membership = new SdtUserMemRole(context) { gxTpr_Userguid = "u1", gxTpr_Repid = 1, gxTpr_Usermemroleroleid = 5 };
			string mode = "Insert";
			Assert.True(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM [UserMemRole] WHERE [UserGUID]='u1' AND [RepId]=1 AND [RoleId]=5"));
			SdtUserMemRole duplicate = new SdtUserMemRole(context) { gxTpr_Userguid = "u1", gxTpr_Repid = 1, gxTpr_Usermemroleroleid = 5 };
			Assert.False(new usermemrolebc(context).executeUdp(ref duplicate, ref mode, ref messages));
			Assert.Equal(1, messages.Item(1).gxTpr_Type);
			mode = "Display";
			// Display and Update both succeed on the existing row.
			Assert.True(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			mode = "Update";
			Assert.True(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			mode = "Clone";
			// Clone, run on a parameterless instance, succeeds and zeroes the role id in the
			// object. Two rows then exist for u1, so a second membership was stored with role 0.
			Assert.True(new usermemrolebc().executeUdp(ref membership, ref mode, ref messages));
			Assert.Equal(0L, membership.gxTpr_Usermemroleroleid);
			Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM [UserMemRole] WHERE [UserGUID]='u1'"));
			mode = "Delete";
			// Delete removes the cloned row. Deleting it again fails, and one row remains.
			Assert.True(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			Assert.False(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM [UserMemRole]"));
			mode = "Copy";
			// A fresh message list makes the unsupported-mode message its first item.
			messages = new GXBaseCollection<SdtMessages_Message>(context, "Message", "GeneXus");
			Assert.False(new usermemrolebc(context).executeUdp(ref membership, ref mode, ref messages));
			Assert.Equal("Action not supported.", messages.Item(1).gxTpr_Description);
		}

		[Fact]
		public void UserEventsGoToTheRepositorySubscribers()
		{
			GxContext context = TestDb.Fresh();
			// Three subscriptions, all calling Receive. Events arrive in the order login, role
			// update, custom info.
			Subscribe("user-login");
			Subscribe("user-updateroles");
			Subscribe("user-savecustominfo");
			SdtUserSDT user = new SdtUserSDT(context) { gxTpr_Guid = "u1", gxTpr_Name = "Jane" };
			SdtGAMAuthenticationUserExecuteEventsSDT events = new SdtGAMAuthenticationUserExecuteEventsSDT(context);
			events.gxTpr_Userevent = "user-login";
			events.gxTpr_Isupdateroles = true;
			events.gxTpr_Isusersavecustominfo = true;
			events.gxTpr_Custominfo = "{\"color\":\"blue\"}";
			// The login event gets the user JSON, the role update gets a JSON array of the user
			// GUID, and the custom info is passed through unchanged.
			new gamauthenticationuserexecuteevents(context).execute(Repository(context), user, events);
			Assert.Equal(3, TestSubscriber.Received.Count);
			Assert.Contains("\"Name\":\"Jane\"", TestSubscriber.Received[0]);
			Assert.Equal("[\"u1\"]", TestSubscriber.Received[1]);
			Assert.Equal("{\"color\":\"blue\"}", TestSubscriber.Received[2]);
		}

		[Fact]
		public void FailedLoginIsSentAndTheSubscribersErrorReturned()
		{
			GxContext context = TestDb.Fresh();
			// The stored login lets the procedure find u1 for the session it sends.
			TestDb.Exec("INSERT INTO [User]([UserGUID],[UserLogin],[UserAutTypeName],[UserName]) VALUES('u1','jane','local','Jane')");
			Subscribe("repository-loginfailed");
			TestSubscriber.Answer = "{\"Code\":99,\"Message\":\"Refused by the subscriber.\"}";
			SdtCacheRepository repository = Repository(context);
			repository.gxTpr_Authentications.Add(new SdtCacheRepository_Authentication(context) { gxTpr_Name = "local", gxTpr_Type = "GAMLocal" }, 0);
			SdtLoginTmpParSDT login = new SdtLoginTmpParSDT(context);
			// The type name is given in upper case, yet the sent session holds the repository's
			// local and GAMLocal, so the name is matched case-insensitively.
			login.gxTpr_Authenticationtypename = "LOCAL";
			GXBaseCollection<SdtErrorSDT> last = new GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
			// With only error 12 in the last errors, nothing is sent and no error is returned.
			// After error 11 is added, the event is sent and the subscriber's JSON answer becomes
			// error 99.
			last.Add(new SdtErrorSDT(context) { gxTpr_Code = 12 }, 0);
			Assert.Equal(0, new gamexecuteeventrepositoryloginfailed(context).executeUdp(repository, "jane", login, new SdtSessionSDT(context), last).Count);
			Assert.Empty(TestSubscriber.Received);
			last.Add(new SdtErrorSDT(context) { gxTpr_Code = 11 }, 0);
			GXBaseCollection<SdtErrorSDT> errors = new gamexecuteeventrepositoryloginfailed(context).executeUdp(repository, "jane", login, new SdtSessionSDT(context), last);
			Assert.Equal(99, errors.Item(1).gxTpr_Code);
			SdtSessionSDT failed = new SdtSessionSDT(context);
			// The sent message is a session JSON. Its authenticated login is the namespace, type
			// name and login joined by colons, with user GUID u1 and status R.
			failed.FromJSonString(TestSubscriber.Received[0], null);
			Assert.Equal("local", failed.gxTpr_Authenticationtypename);
			Assert.Equal("GAMLocal", failed.gxTpr_Authenticationtype);
			Assert.Equal("ns:local:jane", failed.gxTpr_Authenticatedlogin);
			Assert.Equal("u1", failed.gxTpr_User.gxTpr_Guid);
			Assert.Equal("R", failed.gxTpr_Status);
		}
	}
}
