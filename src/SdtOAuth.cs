/*
 * Data types for OAuth 2.0 token exchanges and the login, grant and SSO-REST steps that produce or
 * consume tokens. The two token responses and the error response map their members to the
 * snake_case JSON names of the OAuth 2.0 token response through System.Text.Json attributes, so
 * System.Text.Json reads and writes those names instead of the gxTpr_ names. The other types carry
 * login parameters, one-time-password state and grant data between steps; members that hold other
 * types are created in the constructors, so they are non-null on a new object.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>An OAuth 2.0 access-token response.</summary>
	public class SdtOauth20AccessTokenSDT : GxUserType
	{
		public SdtOauth20AccessTokenSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// System.Text.Json uses this name in place of the property name: renaming the property
		/// leaves the JSON name unchanged, while changing the attribute changes what is read and
		/// written.
		/// </summary>
		[System.Text.Json.Serialization.JsonPropertyName("access_token")]
		public string gxTpr_Access_token { get; set; } = "";
		[System.Text.Json.Serialization.JsonPropertyName("token_type")]
		public string gxTpr_Token_type { get; set; } = "";
		/// <summary>
		/// Typed as int here, while SdtGAMExternalAuthenticationOutputSDT keeps expires_in as a
		/// string, so moving the value between the two needs a conversion.
		/// </summary>
		[System.Text.Json.Serialization.JsonPropertyName("expires_in")]
		public int gxTpr_Expires_in { get; set; }
		[System.Text.Json.Serialization.JsonPropertyName("refresh_token")]
		public string gxTpr_Refresh_token { get; set; } = "";
		[System.Text.Json.Serialization.JsonPropertyName("scope")]
		public string gxTpr_Scope { get; set; } = "";
		/// <summary>
		/// user_guid is not one of the standard OAuth 2.0 token response members; it is mapped the
		/// same way as the others.
		/// </summary>
		[System.Text.Json.Serialization.JsonPropertyName("user_guid")]
		public string gxTpr_User_guid { get; set; } = "";
	}

	/// <summary>The STS token endpoint's OAuth 2.0 access-token response.</summary>
	public class SdtSTSAuthorizationTokenSDT : GxUserType
	{
		/// <summary>
		/// Same shape as SdtOauth20AccessTokenSDT without refresh_token and user_guid, so those two
		/// members have no place in this type.
		/// </summary>
		public SdtSTSAuthorizationTokenSDT( IGxContext context ) : base(context)
		{
		}

		[System.Text.Json.Serialization.JsonPropertyName("access_token")]
		public string gxTpr_Access_token { get; set; } = "";
		[System.Text.Json.Serialization.JsonPropertyName("token_type")]
		public string gxTpr_Token_type { get; set; } = "";
		[System.Text.Json.Serialization.JsonPropertyName("expires_in")]
		public int gxTpr_Expires_in { get; set; }
		[System.Text.Json.Serialization.JsonPropertyName("scope")]
		public string gxTpr_Scope { get; set; } = "";
	}

	/// <summary>The STS token endpoint's OAuth 2.0 error response.</summary>
	public class SdtSTSErrorSDT : GxUserType
	{
		public SdtSTSErrorSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Only the error member is mapped; other members of an error response are not kept, since
		/// System.Text.Json skips unmatched properties by default.
		/// </summary>
		[System.Text.Json.Serialization.JsonPropertyName("error")]
		public string gxTpr_Error { get; set; } = "";
	}

	/// <summary>Authentication input of an OAuth login.</summary>
	public class SdtGAMOauthAuthentication_in : GxUserType
	{
		public SdtGAMOauthAuthentication_in( IGxContext context ) : base(context)
		{
			// Created here so Properties can be used on a new object without a null check.
			gxTpr_Properties = new SdtPropertiesSDT(context);
		}

		public string gxTpr_Authenticationtypename { get; set; } = "";
		public string gxTpr_Repository { get; set; } = "";
		public bool gxTpr_Usetwofactorauthentication { get; set; }
		/// <summary>
		/// A short step value beside the two-factor flag; nothing in this type ties the two
		/// together, and it starts at 0.
		/// </summary>
		public short gxTpr_Otpstep { get; set; }
		public SdtPropertiesSDT gxTpr_Properties { get; set; }
	}

	/// <summary>Credentials and options of an OAuth access-token request.</summary>
	public class SdtGAMGetOauthAccessToken_IN : GxUserType
	{
		public SdtGAMGetOauthAccessToken_IN( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Authenticationtype { get; set; } = "";
		public string gxTpr_Username { get; set; } = "";
		public string gxTpr_Userpassword { get; set; } = "";
		public string gxTpr_Scope { get; set; } = "";
		public short gxTpr_Sessiontype { get; set; }
		public bool gxTpr_Notusewebsession { get; set; }
		public bool gxTpr_Login2steps { get; set; }
		public string gxTpr_Repositoryssorest { get; set; } = "";
	}

	/// <summary>Parameters of an authentication login.</summary>
	public class SdtGAMAuthenticationLoginParSDT : GxUserType
	{
		public SdtGAMAuthenticationLoginParSDT( IGxContext context ) : base(context)
		{
			// Both nested objects take this object's context; the application builds its own
			// delegate object in turn, so a new parameter set has a complete non-null tree.
			gxTpr_Application = new SdtApplicationSDT(context);
			gxTpr_Initialproperties = new SdtPropertiesSDT(context);
		}

		public short gxTpr_Sessiontype { get; set; }
		public SdtApplicationSDT gxTpr_Application { get; set; }
		public string gxTpr_Userauthtype { get; set; } = "";
		public string gxTpr_Userauthtypename { get; set; } = "";
		public string gxTpr_Username { get; set; } = "";
		public string gxTpr_Userpassword { get; set; } = "";
		public bool gxTpr_Usetwofactorauthentication { get; set; }
		public short gxTpr_Otpstep { get; set; }
		public short gxTpr_Rememberusertype { get; set; }
		public SdtPropertiesSDT gxTpr_Initialproperties { get; set; }
		public string gxTpr_Repositoryssorest { get; set; } = "";
		public string gxTpr_Userdatareqcompletekey { get; set; } = "";
	}

	/// <summary>What an authentication returns besides the user: OTP state, external token and application data.</summary>
	public class SdtGAMExternalAuthenticationOutputSDT : GxUserType
	{
		public SdtGAMExternalAuthenticationOutputSDT( IGxContext context ) : base(context)
		{
			// Created here so Onetimepassword.gxTpr_Step can be read on a fresh output, giving 0.
			gxTpr_Onetimepassword = new SdtOneTimePasswordSDT(context);
		}

		public SdtOneTimePasswordSDT gxTpr_Onetimepassword { get; set; }
		public string gxTpr_Application_data { get; set; } = "";
		public string gxTpr_Access_token { get; set; } = "";
		/// <summary>
		/// Unlike the int expires_in of the token response types, this is a string, so its unset
		/// value is an empty string, not zero.
		/// </summary>
		public string gxTpr_Expires_in { get; set; } = "";
		public string gxTpr_Refresh_token { get; set; } = "";
	}

	/// <summary>One-time-password state of a login.</summary>
	public class SdtOneTimePasswordSDT : GxUserType
	{
		public SdtOneTimePasswordSDT( IGxContext context ) : base(context)
		{
		}

		public short gxTpr_Step { get; set; }
	}

	/// <summary>Parameters for validating or creating a user's OAuth grant and its session.</summary>
	public class SdtValidCreateGrantAccessParSDT : GxUserType
	{
		/// <summary>
		/// All four nested members are created up front; the session JSON object also builds its
		/// own initial properties, so that path is non-null as well.
		/// </summary>
		public SdtValidCreateGrantAccessParSDT( IGxContext context ) : base(context)
		{
			gxTpr_Twofactorauthentication = new SdtTwoFactorAuthenticationSDT(context);
			gxTpr_Onetimepassword = new SdtOneTimePasswordSDT(context);
			gxTpr_User = new SdtUserSDT(context);
			gxTpr_Sessionjson = new SdtGAMSessionJSON_SDT(context);
		}

		public string gxTpr_Sessionmode { get; set; } = "";
		public short gxTpr_Sessiontype { get; set; }
		public string gxTpr_Authenticationtype { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public SdtTwoFactorAuthenticationSDT gxTpr_Twofactorauthentication { get; set; }
		public bool gxTpr_Usetwofactorauthentication { get; set; }
		public SdtOneTimePasswordSDT gxTpr_Onetimepassword { get; set; }
		/// <summary>
		/// A long, the same type as SdtApplicationSDT.gxTpr_Id.
		/// </summary>
		public long gxTpr_Applicationid { get; set; }
		public bool gxTpr_Appcliaccessuniquebyuser { get; set; }
		public SdtUserSDT gxTpr_User { get; set; }
		public string gxTpr_Shareddata { get; set; } = "";
		public bool gxTpr_Notusewebsession { get; set; }
		public string gxTpr_Scope { get; set; } = "";
		public bool gxTpr_Login2steps { get; set; }
		public SdtGAMSessionJSON_SDT gxTpr_Sessionjson { get; set; }
		/// <summary>
		/// These three external-token strings match by name the access_token, expires_in and
		/// refresh_token strings of SdtGAMExternalAuthenticationOutputSDT and the external-token
		/// members of SdtSessionSDT and SdtAPISessionParSDT, all typed as string.
		/// </summary>
		public string gxTpr_Externaltoken { get; set; } = "";
		public string gxTpr_Externalexpires { get; set; } = "";
		public string gxTpr_Externalrefreshtoken { get; set; } = "";
		public string gxTpr_Accesscode { get; set; } = "";
		public string gxTpr_Deviceid { get; set; } = "";
	}

	/// <summary>An OAuth grant to create: user, application, access code and tokens.</summary>
	public class SdtGAMCreateOauthGrantAccessSDT : GxUserType
	{
		public SdtGAMCreateOauthGrantAccessSDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Userguid { get; set; } = "";
		public long gxTpr_Applicationid { get; set; }
		public string gxTpr_Accesscode { get; set; } = "";
		/// <summary>
		/// Starts false and stays false until set.
		/// </summary>
		public bool gxTpr_Isokgrant { get; set; }
		public string gxTpr_Token { get; set; } = "";
		public string gxTpr_Refreshtoken { get; set; } = "";
	}

	/// <summary>Parts of an SSO-REST token: token, repository and client id.</summary>
	public class SdtGAMGenerateSSORestToken_SDT : GxUserType
	{
		public SdtGAMGenerateSSORestToken_SDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Token { get; set; } = "";
		public string gxTpr_Repositoryssorest { get; set; } = "";
		public string gxTpr_Clientidssorest { get; set; } = "";
	}
}
