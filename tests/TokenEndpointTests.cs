/*
 * Tests the token endpoint over real HTTP. Each test seeds one repository with Repository1 and
 * starts the example host on a free loopback port through Serve. It then posts form requests with
 * Basic credentials, checking the status code and the JSON body. Serve always stops the host, so
 * every test gets a clean server on its fresh database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	/// <summary>The token endpoint through the example host's HTTP pipeline on 127.0.0.1.</summary>
	public class TokenEndpointTests
	{
		/// <summary>
		/// The fixed repository GUID, used both when seeding and as the default form value.
		/// </summary>
		const string Repository = "0c5f8f2e-7f1a-4a8e-9d3c-2b8f6a1e4d10";

		static async Task<(HttpStatusCode, JsonElement)> Post(HttpClient client, string credentials, string grantType, string scope, string repository = Repository)
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "/agamstsauthappgetaccesstoken");
			// Credentials have the form "clientId:secret" and are Base64-encoded as the Basic
			// scheme requires.
			request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
			request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["repository"] = repository, ["grant_type"] = grantType, ["scope"] = scope });
			HttpResponseMessage response = await client.SendAsync(request);
			// The body is parsed as JSON for errors too, so a non-JSON reply fails the test here.
			return (response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement);
		}

		/// <summary>A fresh database with the repository, its login type, connection and policy.</summary>
		static void Repository1()
		{
			TestDb.Fresh();
			// The repository allows OAuth access and uses 'local' as its default login type. Its
			// default policy 1 has a token expiry of 1440.
			TestDb.Exec(@"INSERT INTO [Repository]([RepId],[RepGUID],[RepName],[RepNamespace],[RepKey],[RepAllowOauthAccess],[RepDefaultAutTypeName],[RepDefaultSecPolId]) VALUES(1,@p0,'Demo','demo','7d2f4c1a9b8e6d3c',1,'local',1);
				INSERT INTO [AuthenticationType]([RepId],[AutTypeName],[AutTypeType]) VALUES(1,'local','GAMLocal');
				INSERT INTO [RepositoryConnection]([ConName],[RepId]) VALUES('demo',1);
				INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire]) VALUES(1,1,1440);", Repository);
		}

		/// <summary>Starts the example host on 127.0.0.1 and runs the calls against it.</summary>
		static async Task Serve(Func<HttpClient, Task> calls)
		{
			// Port 0 lets the operating system pick a free port; the real address is read back
			// after StartAsync.
			WebApplication app = ExampleHost.Build(new[] { "--urls", "http://127.0.0.1:0" });
			await app.StartAsync();
			try
			{
				string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
				using HttpClient client = new HttpClient { BaseAddress = new Uri(address) };
				await calls(client);
			}
			finally
			{
				// Runs even when an assertion throws, so the port is released.
				await app.StopAsync();
			}
		}

		[Fact]
		public async Task ClientCredentialsGiveATokenAndEachBadRequestItsError()
		{
			Repository1();
			// demo-client has STS enabled in server mode, authorizing as user-1; other-client has
			// STS disabled.
			TestDb.Exec(@"INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID],[AppClientId],[AppStsProtocolEnable],[AppStsMode],[AppStsAuthorizationUserGUID]) VALUES(1,1,'demoapp','app-1','demo-client',1,'server','user-1'),(1,2,'otherapp','app-2','other-client',0,'','user-1');
				INSERT INTO [User]([UserGUID],[UserName],[UserAutTypeName],[UserPasswordSalt],[UserPasswordHash]) VALUES('user-1','sts-user','local','00112233445566778899aabbccddeeff','59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51');
				INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('user-1',1);");
			await Serve(async client =>
			{
				(HttpStatusCode status, JsonElement body) = await Post(client, "demo-client:secret", "client_credentials", "demoapp.read");
				Assert.Equal(HttpStatusCode.OK, status);
				Assert.Equal("Bearer", body.GetProperty("token_type").GetString());
				// 86400 equals the policy's 1440 times 60.
				Assert.Equal(86400, body.GetProperty("expires_in").GetInt32());
				Assert.Equal("demoapp.read", body.GetProperty("scope").GetString());
				string token = body.GetProperty("access_token").GetString();
				// The access token is the token of an active Session row.
				Assert.Equal("A", TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]=@p0", token));

				(status, body) = await Post(client, "demo-client:secret", "password", "demoapp.read");
				// Only the client_credentials grant is accepted.
				Assert.Equal((HttpStatusCode.BadRequest, "unsupported_grant_type"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "demo-client:secret", "client_credentials", "demoapp");
				// A scope without an ".permission" part is an invalid_request.
				Assert.Equal((HttpStatusCode.BadRequest, "invalid_request"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "demo-client:wrong", "client_credentials", "demoapp.read");
				// A wrong secret, an unknown client and a client with STS disabled all give the
				// same invalid_client error.
				Assert.Equal((HttpStatusCode.BadRequest, "invalid_client"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "nobody:secret", "client_credentials", "demoapp.read");
				Assert.Equal((HttpStatusCode.BadRequest, "invalid_client"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "other-client:secret", "client_credentials", "demoapp.read");
				Assert.Equal((HttpStatusCode.BadRequest, "invalid_client"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "demo-client:secret", "client_credentials", "unknownapp.read");
				// An application name the repository lacks gives unauthorized_client.
				Assert.Equal((HttpStatusCode.BadRequest, "unauthorized_client"), (status, body.GetProperty("error").GetString()));
				(status, body) = await Post(client, "demo-client:secret", "client_credentials", "demoapp.read", "no-such-repository");
				// An unknown repository fails with status 500 but still returns a non-empty error.
				Assert.Equal(HttpStatusCode.InternalServerError, status);
				Assert.NotEqual("", body.GetProperty("error").GetString());
			});
		}

		[Fact]
		public async Task AScopeAllowedToTheStsUsersRoleOnlyInEitherOrder()
		{
			Repository1();
			// billing requires permission. Role 5 (exporter) holds "exports" on it and belongs to
			// user-5, while user-6 has only role 6. client-5 and client-6 authorize as those
			// users.
			TestDb.Exec(@"INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID],[AppClientId],[AppStsProtocolEnable],[AppStsMode],[AppStsAuthorizationUserGUID],[AppAccessRequiresPermission]) VALUES(1,1,'one','app-1','client-5',1,'server','user-5',0),(1,2,'two','app-2','client-6',1,'server','user-6',0),(1,3,'billing','app-3','',0,'','',1);
				INSERT INTO [User]([UserGUID],[UserName],[UserAutTypeName],[UserPasswordSalt],[UserPasswordHash]) VALUES('user-5','u5','local','00112233445566778899aabbccddeeff','59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51'),('user-6','u6','local','00112233445566778899aabbccddeeff','59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51');
				INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('user-5',1),('user-6',1);
				INSERT INTO [Role]([RepId],[RoleId],[RoleName]) VALUES(1,5,'exporter'),(1,6,'clerk');
				INSERT INTO [UserMemRole]([UserGUID],[RepId],[RoleId]) VALUES('user-5',1,5),('user-6',1,6);
				INSERT INTO [AppPrm]([RepId],[AppId],[AppPrmGUID],[AppPrmName],[AppPrmDefType]) VALUES(1,3,'p-1','exports','R');
				INSERT INTO [RoleAppPrm]([RepId],[RoleId],[AppId],[AppPrmGUID],[AppPrmName],[RoleAppPrmToken],[RoleAppPrmType]) VALUES(1,5,3,'p-1','exports','*','A');");
			await Serve(async client =>
			{
				// Calling in the order 6, 5, 6 shows that client-5's grant is not reused for
				// client-6 afterwards.
				foreach (string credentials in new[] { "client-6:secret", "client-5:secret", "client-6:secret" })
				{
					(HttpStatusCode status, JsonElement body) = await Post(client, credentials, "client_credentials", "billing.exports");
					if (credentials == "client-5:secret")
						Assert.Equal((HttpStatusCode.OK, "billing.exports"), (status, body.GetProperty("scope").GetString()));
					else
						Assert.Equal((HttpStatusCode.BadRequest, "unauthorized_client"), (status, body.GetProperty("error").GetString()));
				}
			});
		}
	}
}
