/*
 * Data types for a user session and the work around it: the session with its user, security
 * policy, roles and initial properties; parameters of session operations and pending logins;
 * extras kept as JSON; input, output and checks of a stored-session lookup; log entries; roles,
 * messages, and a record of which user data is present. Types that nest others build them in their
 * constructors with the same context, so nested members start non-null. SdtMessages_Message is the
 * element type of the message list SdtUserMemRole returns, where type 1 marks an error.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>A user session: tokens, state, client data, user, security policy and roles.</summary>
	public class SdtSessionSDT : GxUserType
	{
		public SdtSessionSDT( IGxContext context ) : base(context)
		{
			// User, policy, roles and initial properties are created here; roles starts empty,
			// with the same element registration as the version-10 authorization input.
			gxTpr_User = new SdtUserSDT(context);
			gxTpr_Securitypolicy = new SdtSecurityPolicySDT(context);
			gxTpr_Roles = new GXBaseCollection<SdtSessionRoleSDT>(context, "SessionRoleSDT", "genexus.security");
			gxTpr_Initialproperties = new SdtPropertiesSDT(context);
		}

		/// <summary>
		/// The token, permission, parent, refresh and SSO-REST tokens are separate strings, each
		/// empty until set; nothing in this type links them.
		/// </summary>
		public string gxTpr_Token { get; set; } = "";
		public string gxTpr_Permissiontoken { get; set; } = "";
		public string gxTpr_Parenttoken { get; set; } = "";
		public string gxTpr_Refreshtoken { get; set; } = "";
		/// <summary>
		/// SdtGAMSessionJSON_SDT holds an SSO-REST token of its own in gxTpr_Tokenssorest; this
		/// member is a separate copy, and nothing here keeps the two equal.
		/// </summary>
		public string gxTpr_Ssoresttoken { get; set; } = "";
		public string gxTpr_Scope { get; set; } = "";
		public short gxTpr_Type { get; set; }
		public string gxTpr_Status { get; set; } = "";
		/// <summary>
		/// Date and Lastaccess both read as DateTime.MinValue until set.
		/// </summary>
		public DateTime gxTpr_Date { get; set; }
		public DateTime gxTpr_Lastaccess { get; set; }
		public bool gxTpr_Isanonymous { get; set; }
		public bool gxTpr_Isended { get; set; }
		public bool gxTpr_Sessionindb { get; set; }
		/// <summary>
		/// A short, like SdtSecurityPolicySDT.gxTpr_Maxloginretries, so the two compare without
		/// conversion.
		/// </summary>
		public short gxTpr_Loginretrycount { get; set; }
		/// <summary>
		/// A long, matching SdtApplicationSDT.gxTpr_Id.
		/// </summary>
		public long gxTpr_Applicationid { get; set; }
		public string gxTpr_Authenticationtype { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public string gxTpr_Authenticatedlogin { get; set; } = "";
		public string gxTpr_Initialurl { get; set; } = "";
		public string gxTpr_Lasturl { get; set; } = "";
		public string gxTpr_Initialipaddress { get; set; } = "";
		public string gxTpr_Initialdeviceid { get; set; } = "";
		public short gxTpr_Browserid { get; set; }
		public short gxTpr_Operatingsystemid { get; set; }
		/// <summary>
		/// Held as strings, as in SdtAPISessionParSDT and SdtValidCreateGrantAccessParSDT, so
		/// values copy between these types without conversion.
		/// </summary>
		public string gxTpr_Externaltoken { get; set; } = "";
		public string gxTpr_Externalexpires { get; set; } = "";
		public string gxTpr_Externalrefreshtoken { get; set; } = "";
		public SdtUserSDT gxTpr_User { get; set; }
		public SdtSecurityPolicySDT gxTpr_Securitypolicy { get; set; }
		public GXBaseCollection<SdtSessionRoleSDT> gxTpr_Roles { get; set; }
		public SdtPropertiesSDT gxTpr_Initialproperties { get; set; }
	}

	/// <summary>A role held in a session.</summary>
	public class SdtSessionRoleSDT : GxUserType
	{
		public SdtSessionRoleSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Only the role id is held; SdtRoleSDT adds the name.
		/// </summary>
		public long gxTpr_Id { get; set; }
	}

	/// <summary>A user as seen by a session.</summary>
	public class SdtUserSDT : GxUserType
	{
		public SdtUserSDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Guid { get; set; } = "";
		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Namespace { get; set; } = "";
		public string gxTpr_Login { get; set; } = "";
		public string gxTpr_Email { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public string gxTpr_Externalid { get; set; } = "";
		public string gxTpr_Firstname { get; set; } = "";
		public string gxTpr_Lastname { get; set; } = "";
		/// <summary>
		/// Until set, this reads as DateTime.MinValue.
		/// </summary>
		public DateTime gxTpr_Birthday { get; set; }
		public string gxTpr_Gender { get; set; } = "";
		public bool gxTpr_Isautoregistereduser { get; set; }
		public bool gxTpr_Enabletwofactorauthentication { get; set; }
	}

	/// <summary>The security policy applied to a session.</summary>
	public class SdtSecurityPolicySDT : GxUserType
	{
		public SdtSecurityPolicySDT( IGxContext context ) : base(context)
		{
		}

		public int gxTpr_Id { get; set; }
		/// <summary>
		/// The two expiry values are ints, while the retry limit below is a short.
		/// </summary>
		public int gxTpr_Oauthtokenexpire { get; set; }
		public int gxTpr_Oauthaccesscodeexpire { get; set; }
		public short gxTpr_Maxloginretries { get; set; }
	}

	/// <summary>Initial properties carried from a login into its session.</summary>
	public class SdtPropertiesSDT : GxUserType
	{
		/// <summary>
		/// Declares no members of its own.
		/// </summary>
		public SdtPropertiesSDT( IGxContext context ) : base(context)
		{
		}
	}

	/// <summary>Parameters of a session operation (login, finish, OTP and the like).</summary>
	public class SdtAPISessionParSDT : GxUserType
	{
		public SdtAPISessionParSDT( IGxContext context ) : base(context)
		{
			// All four nested members exist on a new parameter object, and the session JSON object
			// builds its own initial properties as well.
			gxTpr_User = new SdtUserSDT(context);
			gxTpr_Twofactorauthentication = new SdtTwoFactorAuthenticationSDT(context);
			gxTpr_Onetimepassword = new SdtOneTimePasswordSDT(context);
			gxTpr_Sessionjson = new SdtGAMSessionJSON_SDT(context);
		}

		public string gxTpr_Mode { get; set; } = "";
		public short gxTpr_Type { get; set; }
		public SdtUserSDT gxTpr_User { get; set; }
		public short gxTpr_Rememberuser { get; set; }
		public long gxTpr_Applicationid { get; set; }
		public string gxTpr_Authenticationtype { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public SdtTwoFactorAuthenticationSDT gxTpr_Twofactorauthentication { get; set; }
		public SdtOneTimePasswordSDT gxTpr_Onetimepassword { get; set; }
		public string gxTpr_Userdatareqcompletekey { get; set; } = "";
		public bool gxTpr_Notusewebsession { get; set; }
		public string gxTpr_Scope { get; set; } = "";
		public SdtGAMSessionJSON_SDT gxTpr_Sessionjson { get; set; }
		public string gxTpr_Shareddata { get; set; } = "";
		public string gxTpr_Externaltoken { get; set; } = "";
		public string gxTpr_Externalexpires { get; set; } = "";
		public string gxTpr_Externalrefreshtoken { get; set; } = "";
		public string gxTpr_Deviceid { get; set; } = "";
		public bool gxTpr_Loginoauthonestep { get; set; }
		/// <summary>
		/// Both tokens are plain strings, empty until set.
		/// </summary>
		public string gxTpr_Oldaccesstoken { get; set; } = "";
		public string gxTpr_Parenttoken { get; set; } = "";
	}

	/// <summary>Data of a pending login attempt.</summary>
	public class SdtLoginTmpParSDT : GxUserType
	{
		public SdtLoginTmpParSDT( IGxContext context ) : base(context)
		{
			// Created here so a pending login's initial properties are never null on a new object.
			gxTpr_Initialproperties = new SdtPropertiesSDT(context);
		}

		public short gxTpr_Sessiontype { get; set; }
		public string gxTpr_Authenticationimpersonate { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public string gxTpr_Fromurl { get; set; } = "";
		public SdtPropertiesSDT gxTpr_Initialproperties { get; set; }
		public long gxTpr_Applicationid { get; set; }
		public string gxTpr_Deviceid { get; set; } = "";
	}

	/// <summary>Extra session data kept as JSON: initial properties and SSO-REST token.</summary>
	public class SdtGAMSessionJSON_SDT : GxUserType
	{
		public SdtGAMSessionJSON_SDT( IGxContext context ) : base(context)
		{
			// Each JSON-held extra gets its own initial properties object, separate from
			// SdtSessionSDT.gxTpr_Initialproperties.
			gxTpr_Initialproperties = new SdtPropertiesSDT(context);
		}

		public SdtPropertiesSDT gxTpr_Initialproperties { get; set; }
		public string gxTpr_Tokenssorest { get; set; } = "";
	}

	/// <summary>How to look up a stored session.</summary>
	public class SdtGAMGetSessionFromDBForeach_SDT : GxUserType
	{
		public SdtGAMGetSessionFromDBForeach_SDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// The lookup mode is a short; the token, parent token and user GUID are empty strings
		/// until set.
		/// </summary>
		public short gxTpr_Sessionfromdbmode { get; set; }
		public string gxTpr_Token { get; set; } = "";
		public string gxTpr_Parenttoken { get; set; } = "";
		/// <summary>
		/// These two are independent: nothing in this type makes one override the other, and they
		/// start as false and 0.
		/// </summary>
		public bool gxTpr_Usecurrentrepository { get; set; }
		public int gxTpr_Usethisrepositoryid { get; set; }
		public string gxTpr_Userguid { get; set; } = "";
	}

	/// <summary>What a stored-session lookup returns besides the session.</summary>
	public class SdtGAMGetSessionFromDBOutput_SDT : GxUserType
	{
		public SdtGAMGetSessionFromDBOutput_SDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// An int repository id, like SdtCacheRepository.gxTpr_Id.
		/// </summary>
		public int gxTpr_Repositoryid { get; set; }
		public string gxTpr_Applicationdata { get; set; } = "";
	}

	/// <summary>Checks and actions for a stored-session lookup.</summary>
	public class SdtGAMGetSessionFromDBValid_SDT : GxUserType
	{
		public SdtGAMGetSessionFromDBValid_SDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Seven independent flags, all false on a new object.
		/// </summary>
		public bool gxTpr_Sessionstatus { get; set; }
		public bool gxTpr_Sessionexpired { get; set; }
		public bool gxTpr_Updatesession { get; set; }
		public bool gxTpr_Savewebsession { get; set; }
		public bool gxTpr_Uservalid { get; set; }
		public bool gxTpr_Ignorevalidusernamespace { get; set; }
		public bool gxTpr_Loaduserroles { get; set; }
	}

	/// <summary>A session log entry: its type and JSON detail.</summary>
	public class SdtAddSessoinLogSDT : GxUserType
	{
		public SdtAddSessoinLogSDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Type { get; set; } = "";
		/// <summary>
		/// Free text here; nothing in this type parses or checks it.
		/// </summary>
		public string gxTpr_Detail { get; set; } = "";
	}

	/// <summary>Detail of a failed permission check.</summary>
	public class SdtSessionLogCheckPermissionFailSDT : GxUserType
	{
		public SdtSessionLogCheckPermissionFailSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// All five members are strings, empty until set.
		/// </summary>
		public string gxTpr_Checktype { get; set; } = "";
		public string gxTpr_Repositoryguid { get; set; } = "";
		public string gxTpr_Applicationguid { get; set; } = "";
		public string gxTpr_Permissionname { get; set; } = "";
		public string gxTpr_Userguid { get; set; } = "";
	}

	/// <summary>A role of a user.</summary>
	public class SdtRoleSDT : GxUserType
	{
		public SdtRoleSDT( IGxContext context ) : base(context)
		{
		}

		public long gxTpr_Id { get; set; }
		public string gxTpr_Name { get; set; } = "";
	}

	/// <summary>A message from a business component: type and text.</summary>
	public class SdtMessages_Message : GxUserType
	{
		public SdtMessages_Message( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// SdtUserMemRole.AddError sets this to 1, and SdtUserMemRole.Success treats any message of
		/// type 1 as a failure; other values are not acted on there.
		/// </summary>
		public short gxTpr_Type { get; set; }
		public string gxTpr_Description { get; set; } = "";
	}

	/// <summary>Which user data is present, and the type of the user's authentication type.</summary>
	public class SdtValidRequiredDataParSDT : GxUserType
	{
		public SdtValidRequiredDataParSDT( IGxContext context ) : base(context)
		{
		}

		public bool gxTpr_Hasemail { get; set; }
		public bool gxTpr_Hasfirstname { get; set; }
		public bool gxTpr_Haslastname { get; set; }
		public bool gxTpr_Hasbirthday { get; set; }
		public bool gxTpr_Hasgender { get; set; }
		public bool gxTpr_Hasphone { get; set; }
		public bool gxTpr_Hasaddress { get; set; }
		public bool gxTpr_Hascity { get; set; }
		public bool gxTpr_Hasstate { get; set; }
		public bool gxTpr_Haspostcode { get; set; }
		public bool gxTpr_Haslanguage { get; set; }
		public bool gxTpr_Hastimezone { get; set; }
		public bool gxTpr_Hasphoto { get; set; }
		/// <summary>
		/// The only non-boolean member; all Has* flags start false, so a fresh object reports no
		/// user data as present.
		/// </summary>
		public string gxTpr_Userauttypetype { get; set; } = "";
	}
}
