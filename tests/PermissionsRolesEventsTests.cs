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
		public static int Calls;

		public string Authorize(string input)
		{
			Calls++;
			return "{\"Authorized\":" + (input.Contains("\"Name\":\"edit\"") ? "true" : "false") + "}";
		}
	}

	public class PermissionsRolesEventsTests
	{
		static SdtCacheRepository Repository(GxContext context)
		{
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = 1;
			repository.gxTpr_Guid = "rep-1";
			repository.gxTpr_Namespace = "ns";
			repository.gxTpr_Anonymoususerguid = "anon";
			return repository;
		}

		static SdtApplicationSDT Application(GxContext context, long id, long baseId)
		{
			SdtApplicationSDT application = new SdtApplicationSDT(context);
			application.gxTpr_Id = id;
			application.gxTpr_Applicationbase = baseId;
			return application;
		}

		static GXBaseCollection<SdtSessionRoleSDT> Roles(GxContext context, params long[] ids)
		{
			GXBaseCollection<SdtSessionRoleSDT> roles = new GXBaseCollection<SdtSessionRoleSDT>(context, "SessionRoleSDT", "genexus.security");
			foreach (long id in ids)
				roles.Add(new SdtSessionRoleSDT(context) { gxTpr_Id = id }, 0);
			return roles;
		}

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
			TestDb.Exec("INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,2,'g1','edit','A'),(1,3,'g2','edit','R'),(1,2,'g3','view','A')");
			SdtApplicationSDT application = Application(context, 3, 2);
			bool isOK = true;
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "edit", ref isOK);
			Assert.False(isOK);
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "view", ref isOK);
			Assert.True(isOK);
			new gamgetdefaultapppermissionvalue(context).execute(Repository(context), application, "print", ref isOK);
			Assert.False(isOK);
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
			TestDb.Exec("INSERT INTO [RoleAppPrm]([RepId],[RoleId],[AppId],[AppPrmGUID],[AppPrmName],[RoleAppPrmToken],[RoleAppPrmType]) VALUES(1,1,3,'g','edit','*','D'),(1,2,3,'g','edit','*','A'),(1,1,3,'g','view','*','A'),(1,2,3,'g','view','*','R'),(1,1,3,'g','print','*','R')");
			SdtApplicationSDT application = Application(context, 3, 0);
			GXBaseCollection<SdtSessionRoleSDT> roles = Roles(context, 1, 2);
			bool isOK = true;
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "edit", "*", ref isOK);
			Assert.False(isOK);
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "view", "*", ref isOK);
			Assert.True(isOK);
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "print", "*", ref isOK);
			Assert.False(isOK);
			TestDb.Exec("DELETE FROM [RoleAppPrm]");
			new gamcheckrolespermission(context).execute(Repository(context), roles, application, "view", "*", ref isOK);
			Assert.True(isOK);
		}

		[Fact]
		public void UserRuleDecidesOnlyForAUserWithPermissionsInTheApplication()
		{
			GxContext context = TestDb.Fresh();
			TestDb.Exec("INSERT INTO [UserAppPrm]([RepId],[UserGUID],[AppId],[AppPrmGUID],[AppPrmName],[UserAppPrmToken],[UserAppPrmType]) VALUES(1,'u1',3,'g','edit','*','A'),(1,'u1',3,'g','view','*','D')");
			SdtApplicationSDT application = Application(context, 3, 0);
			bool isOK = false;
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "edit", ref isOK);
			Assert.True(isOK);
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "view", ref isOK);
			Assert.False(isOK);
			isOK = true;
			new gamcheckuserpermission(context).execute(Repository(context), "u2", application, "view", ref isOK);
			Assert.True(isOK);
			TestDb.Exec("UPDATE [UserAppPrm] SET [UserAppPrmType]='A'");
			new gamcheckuserpermission(context).execute(Repository(context), "u1", application, "view", ref isOK);
			Assert.False(isOK);
		}
	}
}
