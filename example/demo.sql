INSERT INTO [Repository]([RepId],[RepGUID],[RepName],[RepNamespace],[RepKey],[RepAllowOauthAccess],[RepDefaultAutTypeName],[RepDefaultSecPolId])
  VALUES(1,'0c5f8f2e-7f1a-4a8e-9d3c-2b8f6a1e4d10','Demo','demo','7d2f4c1a9b8e6d3c5a4f2e1d0c9b8a7f',1,'local',1);
INSERT INTO [AuthenticationType]([RepId],[AutTypeName],[AutTypeType]) VALUES(1,'local','GAMLocal');
INSERT INTO [RepositoryConnection]([ConName],[RepId]) VALUES('demo',1);
INSERT INTO [SecurityPolicy]([RepId],[SecPolId],[SecPolOauthTokenExpire]) VALUES(1,1,60);
INSERT INTO [Application]([RepId],[AppId],[AppName],[AppGUID],[AppClientId],[AppStsProtocolEnable],[AppStsMode],[AppStsAuthorizationUserGUID])
  VALUES(1,1,'demoapp','5e1b3c9a-2d4f-4b6e-8a1c-3f5d7e9b1a2c','demo-client',1,'server','a3c1e5f7-9b2d-4e6f-8a0c-1b3d5f7a9c2e');
-- The user's password is "secret": PBKDF2-HMAC-SHA256, 10000 rounds, 32 bytes, of the password with this salt, in hex.
INSERT INTO [User]([UserGUID],[UserName],[UserAutTypeName],[UserPasswordSalt],[UserPasswordHash])
  VALUES('a3c1e5f7-9b2d-4e6f-8a0c-1b3d5f7a9c2e','sts-user','local','00112233445566778899aabbccddeeff','59171411b5aeefff64a9d8b33b2b4fee2d5ba877e0d31e8e9466b67850a35d51');
INSERT INTO [UserRepository]([UserGUID],[RepId]) VALUES('a3c1e5f7-9b2d-4e6f-8a0c-1b3d5f7a9c2e',1);
