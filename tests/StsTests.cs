/*
 * Checks gamstsvalidapppermissions on space-separated "application.permission" scopes against a
 * hand-built repository cache and a session without roles.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class StsTests
	{
		[Fact]
		public void ScopeNeedsKnownApplicationsWhosePermissionsTheSessionHolds()
		{
			GxContext context = TestDb.Fresh();
			TestDb.Exec("INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID],[AppAccessRequiresPermission]) VALUES(1,1,'Sales','g-1',0),(1,2,'Vault','g-2',1)");
			TestDb.Exec("INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,2,'p-1','open','R')");
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Id = 1;
			repository.gxTpr_Guid = "rep-1";
			SdtSessionSDT session = new SdtSessionSDT(context);
			session.gxTpr_User.gxTpr_Guid = "user-1";
			// Sales requires no permission, so "sales.read" passes; the application is found by
			// its name in lower case.
			new gamstsvalidapppermissions(context).execute(repository, session, "sales.read", out bool isOk);
			Assert.True(isOk);
			// One unknown application in the scope fails the whole scope.
			new gamstsvalidapppermissions(context).execute(repository, session, "sales.read other.read", out isOk);
			Assert.False(isOk);
			// Vault requires permission, and a session with no roles does not hold "open".
			new gamstsvalidapppermissions(context).execute(repository, session, "sales.read vault.open", out isOk);
			Assert.False(isOk);
		}
	}
}
