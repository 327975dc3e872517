/*
 * Plain data types for an application, the target it delegates authorization to, event-raising
 * input, and the version-10 delegated-authorization request and response, each a GxUserType bound
 * to an IGxContext. Types that nest others create the nested instances in their constructors with
 * the same context, so a new object's nested members are never null until a caller replaces them.
 * Strings start as empty strings and value members at their type defaults, so an unset field reads
 * as empty, zero, false or DateTime.MinValue rather than null.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>An application of a repository: identity, client, SSO-REST/STS settings and authorization.</summary>
	public class SdtApplicationSDT : GxUserType
	{
		public SdtApplicationSDT( IGxContext context ) : base(context)
		{
			// Creating the nested delegate here lets callers set its fields on a fresh application
			// without a null check; it shares this object's context.
			gxTpr_Delegateauthorization = new SdtApplicationSDT_Delegateauthorization(context);
		}

		public long gxTpr_Id { get; set; }
		public string gxTpr_Guid { get; set; } = "";
		public string gxTpr_Name { get; set; } = "";
		public long gxTpr_Applicationbase { get; set; }
		public string gxTpr_Clientid { get; set; } = "";
		/// <summary>
		/// Until set, this reads as DateTime.MinValue, the language default.
		/// </summary>
		public DateTime gxTpr_Clientrevoked { get; set; }
		public bool gxTpr_Clientaccessuniquebyuser { get; set; }
		public bool gxTpr_Ssorestenable { get; set; }
		public string gxTpr_Ssorestmode { get; set; } = "";
		public bool gxTpr_Stsprotocolenable { get; set; }
		public string gxTpr_Stsmode { get; set; } = "";
		public string gxTpr_Stsauthorizationuserguid { get; set; } = "";
		public bool gxTpr_Accessrequirespermission { get; set; }
		/// <summary>
		/// Kept apart from gxTpr_Delegateauthorization: setting this flag does not fill the
		/// delegate's fields, and the delegate object exists whether the flag is true or false.
		/// </summary>
		public bool gxTpr_Isauthorizationdelegated { get; set; }
		/// <summary>
		/// The setter accepts any instance, null included, and replaces the one the constructor
		/// made.
		/// </summary>
		public SdtApplicationSDT_Delegateauthorization gxTpr_Delegateauthorization { get; set; }
	}

	/// <summary>The external object an application delegates authorization to.</summary>
	public class SdtApplicationSDT_Delegateauthorization : GxUserType
	{
		public SdtApplicationSDT_Delegateauthorization( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Version { get; set; } = "";
		public string gxTpr_Package { get; set; } = "";
		public string gxTpr_Classname { get; set; } = "";
		public string gxTpr_Filename { get; set; } = "";
		public string gxTpr_Method { get; set; } = "";
	}

	/// <summary>An event to raise to its subscribers, with its JSON input.</summary>
	public class SdtExecuteEventSubscriptions_IN : GxUserType
	{
		public SdtExecuteEventSubscriptions_IN( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Event { get; set; } = "";
		public bool gxTpr_Onlycheck { get; set; }
		/// <summary>
		/// Carried as a raw string; nothing in this type parses or checks the JSON, and an empty
		/// string is the unset value.
		/// </summary>
		public string gxTpr_Input_json { get; set; } = "";
	}

	/// <summary>User events to raise after an authentication.</summary>
	public class SdtGAMAuthenticationUserExecuteEventsSDT : GxUserType
	{
		public SdtGAMAuthenticationUserExecuteEventsSDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Userevent { get; set; } = "";
		/// <summary>
		/// The two flags are independent booleans and both start false.
		/// </summary>
		public bool gxTpr_Isupdateroles { get; set; }
		public bool gxTpr_Isusersavecustominfo { get; set; }
		public string gxTpr_Custominfo { get; set; } = "";
	}

	/// <summary>Input of a delegated authorization call (version 10).</summary>
	public class SdtGAMExternalAuthorization_v10InSDT : GxUserType
	{
		public SdtGAMExternalAuthorization_v10InSDT( IGxContext context ) : base(context)
		{
			gxTpr_User = new SdtGAMExternalAuthorization_v10InSDT_User(context);
			// The roles collection is registered with element name "SessionRoleSDT" and namespace
			// "genexus.security", the same registration SdtSessionSDT uses for its own roles.
			gxTpr_Roles = new GXBaseCollection<SdtSessionRoleSDT>(context, "SessionRoleSDT", "genexus.security");
			gxTpr_Application = new SdtGAMExternalAuthorization_v10InSDT_Application(context);
			gxTpr_Permission = new SdtGAMExternalAuthorization_v10InSDT_Permission(context);
		}

		public SdtGAMExternalAuthorization_v10InSDT_User gxTpr_User { get; set; }
		public GXBaseCollection<SdtSessionRoleSDT> gxTpr_Roles { get; set; }
		public SdtGAMExternalAuthorization_v10InSDT_Application gxTpr_Application { get; set; }
		public SdtGAMExternalAuthorization_v10InSDT_Permission gxTpr_Permission { get; set; }
	}

	/// <summary>The user in a delegated authorization input.</summary>
	public class SdtGAMExternalAuthorization_v10InSDT_User : GxUserType
	{
		public SdtGAMExternalAuthorization_v10InSDT_User( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Guid { get; set; } = "";
		public string gxTpr_Namespace { get; set; } = "";
		public string gxTpr_Authenticationtypename { get; set; } = "";
		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Login { get; set; } = "";
		public string gxTpr_Email { get; set; } = "";
		public string gxTpr_Externalid { get; set; } = "";
		public string gxTpr_Firstname { get; set; } = "";
		public string gxTpr_Lastname { get; set; } = "";
		/// <summary>
		/// Until set, this reads as DateTime.MinValue.
		/// </summary>
		public DateTime gxTpr_Birthday { get; set; }
		public string gxTpr_Gender { get; set; } = "";
	}

	/// <summary>The application in a delegated authorization input.</summary>
	public class SdtGAMExternalAuthorization_v10InSDT_Application : GxUserType
	{
		public SdtGAMExternalAuthorization_v10InSDT_Application( IGxContext context ) : base(context)
		{
		}

		public long gxTpr_Id { get; set; }
		public string gxTpr_Guid { get; set; } = "";
		public string gxTpr_Name { get; set; } = "";
	}

	/// <summary>The permission in a delegated authorization input.</summary>
	public class SdtGAMExternalAuthorization_v10InSDT_Permission : GxUserType
	{
		public SdtGAMExternalAuthorization_v10InSDT_Permission( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Name { get; set; } = "";
	}

	/// <summary>Output of a delegated authorization call (version 10).</summary>
	public class SdtGAMExternalAuthorization_v10OutSDT : GxUserType
	{
		public SdtGAMExternalAuthorization_v10OutSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Starts false, so an output object that is never filled reads as not authorized.
		/// </summary>
		public bool gxTpr_Authorized { get; set; }
	}

	/// <summary>Error returned by a failed external call.</summary>
	public class SdtGAMExternalErrorSDT : GxUserType
	{
		public SdtGAMExternalErrorSDT( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// An empty string is the unset value.
		/// </summary>
		public string gxTpr_Error { get; set; } = "";
	}
}
