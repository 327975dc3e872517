/*
 * Data types for a repository as held in a cache, with its authentication types, SAML and
 * two-factor settings and server connections, plus the client connection, general settings, the
 * XML form of the connection file and cached permission results. SdtCacheRepository and
 * SdtCacheRepository_Authentication build their collections and nested settings in the
 * constructors, so a fresh repository has empty, non-null lists and settings objects to fill.
 * SdtConnection_GAM is the one type here with XmlSerializer attributes, and
 * SdtAuthenticationTypeGenericSDT is the one type that can also be built without a context.
 */
using System;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>A repository as cached: identity, settings, required user data, authentication types and connections.</summary>
	public class SdtCacheRepository : GxUserType
	{
		public SdtCacheRepository( IGxContext context ) : base(context)
		{
			// Each collection is created with its element type name and the "genexus.security"
			// namespace, and both start empty.
			gxTpr_Authentications = new GXBaseCollection<SdtCacheRepository_Authentication>(context, "CacheRepository_Authentication", "genexus.security");
			gxTpr_Connections = new GXBaseCollection<SdtCacheConnectionSrv>(context, "CacheConnectionSrv", "genexus.security");
		}

		/// <summary>
		/// The repository id is an int here, as in SdtGAMGetSessionFromDBOutput_SDT and
		/// SdtUserMemRole.gxTpr_Repid, while application ids elsewhere are long.
		/// </summary>
		public int gxTpr_Id { get; set; }
		public string gxTpr_Guid { get; set; } = "";
		public string gxTpr_Namespace { get; set; } = "";
		public string gxTpr_Key { get; set; } = "";
		/// <summary>
		/// A short here and in SdtGAMGeneralSettingSDT, unlike the boolean flags around it.
		/// </summary>
		public short gxTpr_Enabletracing { get; set; }
		public string gxTpr_Anonymoususerguid { get; set; } = "";
		public bool gxTpr_Giveanonymoussession { get; set; }
		public string gxTpr_Generatesessionstatistics { get; set; } = "";
		public string gxTpr_Defaultauthenticationtypename { get; set; } = "";
		public bool gxTpr_Useexternaltokeninmobileapps { get; set; }
		public bool gxTpr_Allowoauthaccess { get; set; }
		public long gxTpr_Defaultroleid { get; set; }
		public string gxTpr_Userremembermetype { get; set; } = "";
		public short gxTpr_Userremembermetimeout { get; set; }
		/// <summary>
		/// The thirteen Required* flags pair one to one by name with the Has* flags of
		/// SdtValidRequiredDataParSDT; all start false, so a fresh repository requires none of
		/// them.
		/// </summary>
		public bool gxTpr_Requiredemail { get; set; }
		public bool gxTpr_Requiredfirstname { get; set; }
		public bool gxTpr_Requiredlastname { get; set; }
		public bool gxTpr_Requiredbirthday { get; set; }
		public bool gxTpr_Requiredgender { get; set; }
		public bool gxTpr_Requiredphone { get; set; }
		public bool gxTpr_Requiredaddress { get; set; }
		public bool gxTpr_Requiredcity { get; set; }
		public bool gxTpr_Requiredstate { get; set; }
		public bool gxTpr_Requiredpostcode { get; set; }
		public bool gxTpr_Requiredlanguage { get; set; }
		public bool gxTpr_Requiredtimezone { get; set; }
		public bool gxTpr_Requiredphoto { get; set; }
		public GXBaseCollection<SdtCacheRepository_Authentication> gxTpr_Authentications { get; set; }
		public GXBaseCollection<SdtCacheConnectionSrv> gxTpr_Connections { get; set; }
	}

	/// <summary>One authentication type of a cached repository.</summary>
	public class SdtCacheRepository_Authentication : GxUserType
	{
		public SdtCacheRepository_Authentication( IGxContext context ) : base(context)
		{
			// Every entry built through this constructor gets its own two-factor and SAML objects
			// rather than shared ones, so changing one entry's settings does not touch another's.
			gxTpr_Twofactorauthentication = new SdtTwoFactorAuthenticationSDT(context);
			gxTpr_Saml = new SdtCacheRepository_Authentication_Saml(context);
		}

		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Type { get; set; } = "";
		public string gxTpr_Impersonate { get; set; } = "";
		public bool gxTpr_Redirtoauthenticate { get; set; }
		public SdtTwoFactorAuthenticationSDT gxTpr_Twofactorauthentication { get; set; }
		public SdtCacheRepository_Authentication_Saml gxTpr_Saml { get; set; }
	}

	/// <summary>SAML 2.0 settings of an authentication type.</summary>
	public class SdtCacheRepository_Authentication_Saml : GxUserType
	{
		public SdtCacheRepository_Authentication_Saml( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Localsiteurl { get; set; } = "";
		public string gxTpr_Singlelogoutendpoint { get; set; } = "";
	}

	/// <summary>Two-factor authentication settings of an authentication type.</summary>
	public class SdtTwoFactorAuthenticationSDT : GxUserType
	{
		public SdtTwoFactorAuthenticationSDT( IGxContext context ) : base(context)
		{
		}

		public bool gxTpr_Enable { get; set; }
		/// <summary>
		/// Both flags start false; this type does not make Forceforallusers depend on Enable.
		/// </summary>
		public bool gxTpr_Forceforallusers { get; set; }
	}

	/// <summary>A connection defined on the server side of a repository.</summary>
	public class SdtCacheConnectionSrv : GxUserType
	{
		public SdtCacheConnectionSrv( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Name { get; set; } = "";
	}

	/// <summary>The client connection in use: connection name and repository GUID.</summary>
	public class SdtCacheConnectionCli : GxUserType
	{
		public SdtCacheConnectionCli( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Name { get; set; } = "";
		public string gxTpr_Repository { get; set; } = "";
	}

	/// <summary>General settings: tracing level and default repository GUID.</summary>
	public class SdtGAMGeneralSettingSDT : GxUserType
	{
		public SdtGAMGeneralSettingSDT( IGxContext context ) : base(context)
		{
		}

		public short gxTpr_Enabletracing { get; set; }
		public string gxTpr_Defaultrepository { get; set; } = "";
	}

	/// <summary>Content of the connection file: the connection key.</summary>
	[System.Xml.Serialization.XmlRoot("Connection")]
	public class SdtConnection_GAM : GxUserType
	{
		public SdtConnection_GAM( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// With XmlSerializer, this member maps to a child element named key under the Connection
		/// root set by the class attribute, not to the property name.
		/// </summary>
		[System.Xml.Serialization.XmlElement("key")]
		public string gxTpr_Key { get; set; } = "";
	}

	/// <summary>Logout data of an authentication type.</summary>
	public class SdtAuthenticationTypeGenericSDT : GxUserType
	{
		/// <summary>
		/// The only constructor here without a context; it goes through the parameterless base
		/// constructor.
		/// </summary>
		public SdtAuthenticationTypeGenericSDT( ) : base()
		{
		}

		public SdtAuthenticationTypeGenericSDT( IGxContext context ) : base(context)
		{
		}

		public string gxTpr_Type { get; set; } = "";
		public string gxTpr_Logouturl { get; set; } = "";
		public string gxTpr_Logoutendpoint { get; set; } = "";
	}

	/// <summary>Cached default value of an application permission.</summary>
	public class SdtCacheAppPrm : GxUserType
	{
		public SdtCacheAppPrm( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Isok is the only result flag, and the other members carry the permission's data; all
		/// start false or empty.
		/// </summary>
		public bool gxTpr_Isok { get; set; }
		public string gxTpr_Appprmguid { get; set; } = "";
		public string gxTpr_Appprmpgmname { get; set; } = "";
		public string gxTpr_Appprmpgmpar { get; set; } = "";
		public string gxTpr_Appprmdeftype { get; set; } = "";
		public string gxTpr_Appprmtokentypeguid { get; set; } = "";
	}

	/// <summary>Cached result of a role permission check.</summary>
	public class SdtCacheRolePrm : GxUserType
	{
		public SdtCacheRolePrm( IGxContext context ) : base(context)
		{
		}

		public bool gxTpr_Isok { get; set; }
	}

	/// <summary>Cached result of a user permission check.</summary>
	public class SdtCacheUserPrm : GxUserType
	{
		public SdtCacheUserPrm( IGxContext context ) : base(context)
		{
		}

		/// <summary>
		/// Same single-flag shape as SdtCacheRolePrm.
		/// </summary>
		public bool gxTpr_Isok { get; set; }
	}
}
