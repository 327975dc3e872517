/*
 * Runs single-purpose procedures through executeUdp and checks what they return: a country lookup,
 * the shape and prefix rules for tokens, the caller's IP address, the connection-file key round
 * trip, and two repository checks. The repository checks return lists of SdtErrorSDT, where an
 * empty list means the input passed and Item(1) is the first error, since these collections are
 * read from 1. Each test builds its own context and input, so the tests share state only through
 * the GAM_FILES_PATH environment variable, which the file test sets and then clears.
 */
using System;
using System.IO;
using System.Net;
using GeneXus.Application;
using GeneXus.Utils;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class BasicJobsTests
	{
		[Fact]
		public void CountryNameByIdFromTheCountryTable()
		{
			GxContext context = TestDb.Fresh();
			// The row is added before any lookup, so the expected name for 'UY' comes from the
			// table rather than from a default.
			TestDb.Exec("INSERT INTO [Country]([CountryId],[CountryName]) VALUES('UY','Uruguay')");
			// The id 'UY ' carries a trailing blank and still finds the 'UY' row, so the lookup
			// must not count trailing blanks.
			Assert.Equal("Uruguay", new gamgetcountryname(context).executeUdp("UY "));
			// An id with no row and an all-blank id both give an empty string rather than an
			// error.
			Assert.Equal("", new gamgetcountryname(context).executeUdp("AR"));
			Assert.Equal("", new gamgetcountryname(context).executeUdp("  "));
		}

		[Fact]
		public void StandardTokenHasOneBangAndAtMost120Characters()
		{
			Assert.True(new isgamstandartoken().executeUdp("abc!def"));
			Assert.False(new isgamstandartoken().executeUdp("abcdef"));
			Assert.False(new isgamstandartoken().executeUdp("a!b!c"));
			// 120 letters plus the bang make 121 characters, one over the limit, so this is
			// rejected even though it has exactly one '!'.
			Assert.False(new isgamstandartoken().executeUdp(new string('a', 120) + "!"));
		}

		[Fact]
		public void CleanAccessTokenStripsPrefixAndRejectsBlank()
		{
			string token = "BEARER tok";
			// The token is passed by ref, and the stripped token is written back into it. An empty
			// error list means it was accepted.
			Assert.Equal(0, new cleanaccesstoken().executeUdp(ref token).Count);
			Assert.Equal("tok", token);
			// The prefix is matched in either case: 'BEARER' and 'oauth' are both removed.
			token = "oauth tok2";
			new cleanaccesstoken().executeUdp(ref token);
			Assert.Equal("tok2", token);
			token = "OAuth ";
			// Nothing is left after the prefix, so the token is rejected with error 114, which has
			// a non-empty message.
			GXBaseCollection<SdtErrorSDT> errors = new cleanaccesstoken().executeUdp(ref token);
			Assert.Equal(114, errors.Item(1).gxTpr_Code);
			Assert.NotEqual("", errors.Item(1).gxTpr_Message);
		}

		[Fact]
		public void CurrentIpAddressComesFromTheRequest()
		{
			GxContext context = new GxContext();
			// A context with no HttpContext gives an empty address rather than throwing.
			Assert.Equal("", new gamreturncurrentipaddress(context).executeUdp());
			DefaultHttpContext http = new DefaultHttpContext();
			http.Connection.RemoteIpAddress = IPAddress.Parse("127.0.0.7");
			context.HttpContext = http;
			Assert.Equal("127.0.0.7", new gamreturncurrentipaddress(context).executeUdp());
		}

		[Fact]
		public void ConnectionFileWrittenForAKeyGivesTheKeyBack()
		{
			// A Guid in the folder name gives each run its own directory, so an earlier run's
			// connection.gam cannot be read back.
			string dir = Path.Combine(Path.GetTempPath(), "gam-files-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("GAM_FILES_PATH", dir);
			try
			{
				// The key goes in with surrounding blanks and comes back trimmed, which shows that
				// the blanks are dropped somewhere between writing and reading.
				File.WriteAllText(Path.Combine(dir, "connection.gam"), new generateconnectiongamxml().executeUdp(" secret-key "));
				Assert.Equal("secret-key", new getfileconnectionkey().executeUdp());
			}
			finally
			{
				// Clearing the variable in finally keeps later tests from reading files from this
				// temp folder, even when the assertion fails.
				Environment.SetEnvironmentVariable("GAM_FILES_PATH", null);
			}
		}

		[Fact]
		public void OAuthSessionNeedsARepositoryThatAllowsOAuth()
		{
			GxContext context = new GxContext();
			SdtCacheRepository repository = new SdtCacheRepository(context);
			// A new repository does not allow OAuth access, so session type 3 gets error 100. Type
			// 1 is not checked against that flag.
			Assert.Equal(100, new gamvalidrepositoryoauthprotocolenable(context).executeUdp(repository, 3).Item(1).gxTpr_Code);
			Assert.Equal(0, new gamvalidrepositoryoauthprotocolenable(context).executeUdp(repository, 1).Count);
			repository.gxTpr_Allowoauthaccess = true;
			Assert.Equal(0, new gamvalidrepositoryoauthprotocolenable(context).executeUdp(repository, 3).Count);
		}

		[Fact]
		public void ConnectionNameMustBelongToTheRepository()
		{
			GxContext context = new GxContext();
			SdtCacheRepository repository = new SdtCacheRepository(context);
			repository.gxTpr_Guid = "rep-guid";
			SdtCacheConnectionSrv server = new SdtCacheConnectionSrv(context);
			server.gxTpr_Name = "Main";
			// Position 0 appends the server, which makes it the repository's only connection.
			repository.gxTpr_Connections.Add(server, 0);
			SdtCacheConnectionCli client = new SdtCacheConnectionCli(context);
			client.gxTpr_Repository = "other-guid";
			client.gxTpr_Name = "main";
			// The client names 'main' while the server is 'Main', and the repository GUIDs differ.
			// The GUID mismatch is reported first, as code 2, with the repository's GUID in the
			// message.
			SdtErrorSDT error = new gamvalidconnecionnameinrepository(context).executeUdp(repository, client).Item(1);
			Assert.Equal(2, error.gxTpr_Code);
			Assert.Contains("rep-guid", error.gxTpr_Message);
			client.gxTpr_Repository = "rep-guid";
			// Once the GUIDs match, 'main' is accepted against 'Main', so names are compared
			// without regard to case.
			Assert.Equal(0, new gamvalidconnecionnameinrepository(context).executeUdp(repository, client).Count);
			client.gxTpr_Name = "Other";
			// A name that no connection in the repository has gives code 30.
			Assert.Equal(30, new gamvalidconnecionnameinrepository(context).executeUdp(repository, client).Item(1).gxTpr_Code);
		}
	}
}
