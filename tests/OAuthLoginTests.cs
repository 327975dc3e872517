/*
 * Runs the OAuth access-token flow for a local user against a seeded repository. It checks the
 * issued token, the stored session and grant rows, and the errors for a wrong password and for a
 * repository that does not allow OAuth access.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
using Xunit;

namespace GeneXus.Security.API.Tests
{
	public class OAuthLoginTests
	{
		/// <summary>
		/// Sets RepAllowOauthAccess first and then reloads the repository cache from the database,
		/// so each call sees the new flag. It also asserts that isOK is true exactly when the error
		/// list is empty.
		/// </summary>
		static SdtOauth20AccessTokenSDT Login(GxContext context, bool allowOAuth, string password, out string accessCode, out GXBaseCollection<SdtErrorSDT> errors)
		{
			TestDb.Exec("UPDATE [Repository] SET [RepAllowOauthAccess]=@p0", allowOAuth ? 1 : 0);
			new gamloadrepositorycache(context).execute("rep-1", true, out SdtCacheRepository repository, out _);
			SdtApplicationSDT application = new SdtApplicationSDT(context);
			application.gxTpr_Id = 1;
			SdtGAMOauthAuthentication_in authentication = new SdtGAMOauthAuthentication_in(context);
			authentication.gxTpr_Authenticationtypename = "local";
			SdtGAMGetOauthAccessToken_IN request = new SdtGAMGetOauthAccessToken_IN(context);
			request.gxTpr_Authenticationtype = "GAMLocal";
			request.gxTpr_Username = "ann";
			request.gxTpr_Userpassword = password;
			request.gxTpr_Scope = "app.read";
			request.gxTpr_Sessiontype = 3;
			request.gxTpr_Notusewebsession = true;
			new gamgetoauthaccesstoken(context).execute(repository, application, authentication, request, out _, out accessCode, out _, out SdtOauth20AccessTokenSDT token, out bool isOK, out errors);
			Assert.Equal(errors.Count == 0, isOK);
			return token;
		}

		[Fact]
		public void LocalLoginGivesABearerTokenAndTheGrantCode()
		{
			GxContext context = TestDb.Fresh();
			// The user gets the same salt and hash as in the login tests, so secret is the valid
			// password. The default policy sets a token lifetime of 30.
			TestDb.Exec(@"INSERT INTO [Repository]([RepId],[RepGUID],[RepDefaultAutTypeName],[RepDefaultSecPolId]) VALUES(1,'rep-1','local',1);
				INSERT INTO [AuthenticationType]([RepId],[AutTypeName],[AutTypeType]) VALUES(1,'local','GAMLocal');
				INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire]) VALUES(1,1,30);
				INSERT INTO [User]([UserGUID],[UserName],[UserAutTypeName],[UserPasswordSalt],[UserPasswordHash]) VALUES('user-1','ann','local','00112233445566778899aabbccddeeff','59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51');
				INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('user-1',1);");

			SdtOauth20AccessTokenSDT token = Login(context, true, "secret", out string accessCode, out GXBaseCollection<SdtErrorSDT> errors);
			Assert.Equal(0, errors.Count);
			// Expires_in is 1800, which is the policy's 30 multiplied by 60. Scope and user GUID
			// are taken from the request and the stored user.
			Assert.Equal(("Bearer", 1800, "app.read", "user-1"), (token.gxTpr_Token_type, token.gxTpr_Expires_in, token.gxTpr_Scope, token.gxTpr_User_guid));
			// The session row is found by both tokens, with the stored refresh token compared
			// after LTRIM, and has status A. The grant row for the returned code also has status
			// A.
			Assert.Equal("A", TestDb.Scalar("SELECT [SesSts] FROM [Session] WHERE [SesToken]=@p0 AND LTRIM([SesRefreshToken])=@p1", token.gxTpr_Access_token, token.gxTpr_Refresh_token));
			Assert.Equal("A", TestDb.Scalar("SELECT [OGUserAppStatus] FROM [OauthGrantUserApp] WHERE [OGUserAppCode]=@p0", accessCode));

			token = Login(context, true, "wrong", out accessCode, out errors);
			// A wrong password gives 11, with an empty access token and an empty grant code.
			Assert.Equal((11, "", ""), (errors.Item(1).gxTpr_Code, token.gxTpr_Access_token, accessCode));

			// With OAuth access disabled, even the right password fails with 100.
			Login(context, false, "secret", out _, out errors);
			Assert.Equal(100, errors.Item(1).gxTpr_Code);
		}
	}
}
