-- Repositories: setconnectioninternal (join for RepGUID), gamloadrepositorycache, gamapirepositorycache, gamgetrepositoryconnection, gamgetrepositoryguidgiventoken, gamgetwebapplicationguid, gamgetsecuritypolicy (default policy).
CREATE TABLE [Repository] (
  [RepId] INT NOT NULL PRIMARY KEY,
  [RepGUID] NCHAR(40) NOT NULL,
  [RepName] NVARCHAR(254),
  [RepNamespace] NVARCHAR(60),
  [RepKey] NVARCHAR(64),
  [RepAllowOauthAccess] BIT DEFAULT 1,
  [RepDefaultAutTypeName] NVARCHAR(60) DEFAULT 'local',
  [RepAnonymousUserGUID] NCHAR(40),
  [RepGiveAnonymousSession] BIT DEFAULT 0,
  [RepGenerateSessionStatistics] NVARCHAR(20) DEFAULT 'None',
  [RepDefaultRoleId] BIGINT DEFAULT 0,
  [RepDefaultSecPolId] INT DEFAULT 0,
  [RepWebAppGUID] NCHAR(40),
  [RepUserRememberMeType] NVARCHAR(10) DEFAULT 'None',
  [RepUserRememberMeTimeout] INT DEFAULT 0,
  [RepUseExternalTokenInMobileApps] BIT DEFAULT 0,
  [RepEnableTracing] SMALLINT DEFAULT 0,
  [RepRequiredEmail] BIT DEFAULT 0,
  [RepRequiredFirstName] BIT DEFAULT 0,
  [RepRequiredLastName] BIT DEFAULT 0,
  [RepRequiredBirthday] BIT DEFAULT 0,
  [RepRequiredGender] BIT DEFAULT 0,
  [RepRequiredPhone] BIT DEFAULT 0,
  [RepRequiredAddress] BIT DEFAULT 0,
  [RepRequiredCity] BIT DEFAULT 0,
  [RepRequiredState] BIT DEFAULT 0,
  [RepRequiredPostCode] BIT DEFAULT 0,
  [RepRequiredLanguage] BIT DEFAULT 0,
  [RepRequiredTimeZone] BIT DEFAULT 0,
  [RepRequiredPhoto] BIT DEFAULT 0
);

-- Authentication types of a repository (SdtCacheRepository.Authentications): gamloadrepositorycache.
CREATE TABLE [AuthenticationType] (
  [RepId] INT NOT NULL,
  [AutTypeName] NVARCHAR(60) NOT NULL,
  [AutTypeType] NVARCHAR(20),
  [AutTypeImpersonate] NVARCHAR(60),
  [AutTypeRedirToAuthenticate] BIT DEFAULT 0,
  [AutTypeTwoFactorEnable] BIT DEFAULT 0,
  [AutTypeTwoFactorForceAllUsers] BIT DEFAULT 0,
  [AutTypeSamlLocalSiteUrl] NVARCHAR(2048),
  [AutTypeSamlSingleLogoutEndpoint] NVARCHAR(2048),
  PRIMARY KEY ([RepId], [AutTypeName])
);

-- Connections of a repository (SdtCacheRepository.Connections, SdtCacheConnectionCli): gamgetconnectiongam, gamgetconnectionnamebyrepositoryguid, gamgetrepositoryconnection, gamrepconn.
CREATE TABLE [RepositoryConnection] (
  [ConName] NVARCHAR(254) NOT NULL PRIMARY KEY,
  [RepId] INT NOT NULL
);

-- Numbering per repository: gamreturnidentificator (RepNumId 'SecurityPolicy', 'Role', 'AppType', 'Application').
CREATE TABLE [RepositoryNum] (
  [RepId] INT NOT NULL,
  [RepNumId] NCHAR(40) NOT NULL,
  [RepNumLast] BIGINT,
  [RepNumDate] DATETIME,
  PRIMARY KEY ([RepId], [RepNumId])
);

-- System parameters (row 'LastRepId'): gamreturnidentificator.
CREATE TABLE [SysPar] (
  [SysParId] NCHAR(60) NOT NULL PRIMARY KEY,
  [SysParVal] NVARCHAR(254)
);

-- Applications: gamstsvalidapppermissions (P00KZ2), setconnectioninternal (P00L64), gamgetcacheapplicationdata, gamgetwebapplicationguid.
CREATE TABLE [Application] (
  [RepId] INT NOT NULL,
  [AppId] BIGINT NOT NULL,
  [AppName] NVARCHAR(254),
  [AppGUID] NCHAR(40),
  [AppClientId] NVARCHAR(100),
  [AppClientRevoked] DATETIME,
  [AppBaseId] BIGINT DEFAULT 0,
  [AppAccessRequiresPermission] BIT DEFAULT 0,
  [AppClientAccessUniqueByUser] BIT DEFAULT 0,
  [AppSsoRestEnable] BIT DEFAULT 0,
  [AppSsoRestMode] NVARCHAR(20),
  [AppStsProtocolEnable] BIT DEFAULT 0,
  [AppStsMode] NVARCHAR(20),
  [AppStsAuthorizationUserGUID] NCHAR(40),
  [AppIsAuthorizationDelegated] BIT DEFAULT 0,
  [AppDelegateAuthVersion] NVARCHAR(10),
  [AppDelegateAuthPackage] NVARCHAR(254),
  [AppDelegateAuthClassName] NVARCHAR(254),
  [AppDelegateAuthFileName] NVARCHAR(254),
  [AppDelegateAuthMethod] NVARCHAR(254),
  PRIMARY KEY ([RepId], [AppId])
);

-- Permission definitions of an application (default value): gamgetdefaultapppermissionvalue (P00DF2, P00DF3).
CREATE TABLE [AppPrm] (
  [RepId] INT NOT NULL,
  [AppId] BIGINT NOT NULL,
  [AppPrmGUID] NCHAR(40) NOT NULL,
  [AppPrmName] NVARCHAR(254),
  [AppPrmDefType] NCHAR(1),
  [AppPrmPgmName] NVARCHAR(254),
  [AppPrmPgmPar] NVARCHAR(254),
  [AppPrmTokenTypeGUID] NCHAR(40)
);

-- Permissions granted or denied to roles: gamcheckrolespermission (P00DH2, P00DH3).
CREATE TABLE [RoleAppPrm] (
  [RepId] INT NOT NULL,
  [RoleId] BIGINT NOT NULL,
  [AppId] BIGINT NOT NULL,
  [AppPrmGUID] NCHAR(40) NOT NULL,
  [AppPrmName] NVARCHAR(254),
  [RoleAppPrmToken] NVARCHAR(254),
  [RoleAppPrmType] NCHAR(1)
);

-- Permissions granted or denied to users: gamcheckuserpermission (P00DG2-P00DG4).
CREATE TABLE [UserAppPrm] (
  [RepId] INT NOT NULL,
  [UserGUID] NCHAR(40) NOT NULL,
  [AppId] BIGINT NOT NULL,
  [AppPrmGUID] NCHAR(40) NOT NULL,
  [AppPrmName] NVARCHAR(254),
  [UserAppPrmToken] NVARCHAR(254),
  [UserAppPrmType] NCHAR(1)
);

-- Security policies per repository: gamgetsecuritypolicy, gamauthenticationloginnewluw, gamsessionapi.
CREATE TABLE [SecurityPolicy] (
  [RepId] INT NOT NULL,
  [SecPolId] INT NOT NULL,
  [SecPolOauthTokenExpire] INT DEFAULT 60,
  [SecPolOauthAccessCodeExpire] INT DEFAULT 0,
  [SecPolMaxLoginRetries] SMALLINT DEFAULT 0,
  PRIMARY KEY ([RepId], [SecPolId])
);

-- Users (SdtUserSDT plus password hash/salt and retry count): userapi, usergetbylogin, gamauthenticationloginnewluw, gamgetsessionfromdbandcompletews, gamgetsecuritypolicy.
CREATE TABLE [User] (
  [UserGUID] NCHAR(40) NOT NULL PRIMARY KEY,
  [UserName] NVARCHAR(100),
  [UserLogin] NVARCHAR(250),
  [UserNamespace] NVARCHAR(60),
  [UserAutTypeName] NVARCHAR(60),
  [UserEmail] NVARCHAR(100),
  [UserFirstName] NVARCHAR(60),
  [UserLastName] NVARCHAR(60),
  [UserBirthday] DATETIME,
  [UserGender] NCHAR(1),
  [UserExternalId] NVARCHAR(256),
  [UserIsAutoRegistered] BIT DEFAULT 0,
  [UserEnableTwoFactor] BIT DEFAULT 0,
  [UserIsActive] BIT DEFAULT 1,
  [UserPasswordHash] NVARCHAR(128),
  [UserPasswordSalt] NVARCHAR(64),
  [SecPolId] INT DEFAULT 0,
  [UserLoginRetries] INT DEFAULT 0
);

-- Users linked to a repository: gamvaliduserrepositoryaccess (P00N32), setconnectioninternal (P00L62), gamauthenticationloginnewluw.
CREATE TABLE [UserRepository] (
  [UserGUID] NCHAR(40) NOT NULL,
  [RepId] INT NOT NULL,
  PRIMARY KEY ([UserGUID], [RepId])
);

-- Roles per repository: gamusergivenidgetroles, gamreturndefaultrepositoryroles.
CREATE TABLE [Role] (
  [RepId] INT NOT NULL,
  [RoleId] BIGINT NOT NULL,
  [RoleGUID] NCHAR(40),
  [RoleName] NVARCHAR(254),
  PRIMARY KEY ([RepId], [RoleId])
);

-- User-role membership (SdtUserMemRole): usermemrolebc, usermemroleloader, gamusergivenidgetroles.
CREATE TABLE [UserMemRole] (
  [UserGUID] NCHAR(40) NOT NULL,
  [RepId] INT NOT NULL,
  [RoleId] BIGINT NOT NULL,
  PRIMARY KEY ([UserGUID], [RepId], [RoleId])
);

-- Sessions (SdtSessionSDT): gamvalidwebsessionindb (P00OY2), setconnectioninternal (P00L63), gamendsessionsbytoken, gamsessionapi, gamgetsessionfromdbandcompletews, gamupdateexternaltoken, gamgetrepositoryguidgiventoken.
CREATE TABLE [Session] (
  [RepId] INT NOT NULL,
  [SesToken] NCHAR(120) NOT NULL,
  [SesSts] NCHAR(1),
  [SesType] SMALLINT DEFAULT 0,
  [UserGUID] NCHAR(40),
  [AppId] BIGINT DEFAULT 0,
  [SecPolId] INT DEFAULT 0,
  [SesParentToken] NCHAR(120),
  [SesRefreshToken] NCHAR(40),
  [SesPermissionToken] NVARCHAR(254),
  [SesSsoRestToken] NVARCHAR(1024),
  [SesExtToken] NCHAR(120),
  [SesExtExpires] NVARCHAR(254),
  [SesExtRefreshToken] NVARCHAR(1024),
  [SesScope] NVARCHAR(2000),
  [SesIsAnonymous] BIT DEFAULT 0,
  [SesStartDate] DATETIME,
  [SesLastAccess] DATETIME,
  [SesEndDate] DATETIME,
  [SesInitialUrl] NVARCHAR(2048),
  [SesLastUrl] NVARCHAR(2048),
  [SesInitialIP] NVARCHAR(45),
  [SesInitialDeviceId] NVARCHAR(128),
  [SesBrowserId] SMALLINT DEFAULT 0,
  [SesOperatingSystemId] SMALLINT DEFAULT 0,
  [SesAutType] NVARCHAR(20),
  [SesAutTypeName] NVARCHAR(60),
  [SesAuthenticatedLogin] NVARCHAR(250),
  [SesLoginRetries] INT DEFAULT 0,
  [SesInitialProperties] NVARCHAR(4000),
  [SesAppData] NVARCHAR(4000),
  PRIMARY KEY ([RepId], [SesToken])
);

-- Session log (Type 'CheckPermissionFail', Detail JSON): gamaddsessoinlog.
CREATE TABLE [SessionLog] (
  [RepId] INT NOT NULL,
  [SesToken] NCHAR(120),
  [SesLogType] NVARCHAR(40),
  [SesLogDetail] NVARCHAR(4000),
  [SesLogDate] DATETIME
);

-- OAuth grants of a user to an application: gamcreateoauthgrantaccess (P00LW2), gamvalidcreategrantaccess (P00C42-P00C45).
CREATE TABLE [OauthGrantUserApp] (
  [RepId] INT NOT NULL,
  [OGUserAppCode] NCHAR(120) NOT NULL,
  [AppId] BIGINT,
  [UserGUID] NCHAR(40),
  [OGUserAppSesToken] NCHAR(120),
  [OGUserAppRefreshToken] NCHAR(40),
  [OGUserAppGrantDate] DATETIME,
  [OGUserAppRevokedDate] DATETIME,
  [OGUserAppCreDate] DATETIME,
  [OGUserAppCreUser] NVARCHAR(250),
  [OGUserAppUpdDate] DATETIME,
  [OGUserAppUpdUser] NVARCHAR(250),
  [AppPrmGUID] NCHAR(40),
  [OGUserAppExpire] DATETIME,
  [OGUserAppStatus] NCHAR(1),
  PRIMARY KEY ([RepId], [OGUserAppCode])
);

-- Temporary login data (key State-ChildName): gamlogintmpapichild (P00KJ2-P00KJ4).
CREATE TABLE [LoginTmp] (
  [LoginTmpTokenState] NCHAR(60) NOT NULL PRIMARY KEY,
  [LoginTmpDateTime] DATETIME,
  [LoginTmpData] VARCHAR(4000)
);

-- Event subscribers of a repository (event name, file/class/method to call): executeeventsubscriptions.
CREATE TABLE [EventSubscription] (
  [RepId] INT NOT NULL,
  [EvtSubEvent] NVARCHAR(60) NOT NULL,
  [EvtSubFileName] NVARCHAR(254),
  [EvtSubClassName] NVARCHAR(254),
  [EvtSubMethod] NVARCHAR(254)
);

-- Countries: gamgetcountryname (P00QL2).
CREATE TABLE [Country] ([CountryId] NCHAR(9) NOT NULL PRIMARY KEY, [CountryName] NCHAR(120) NOT NULL);
