/*
 * Writes a "GAMRememberUser" cookie that remembers either the user's login or the session token,
 * depending on the session's remember choice and the repository's allowed mode. The value is
 * "<choice>;<login or token>", encrypted with the repository key and preceded by the connection
 * client name read as JSON from the web session entry "GAMConCli". The cookie's expiry date is
 * today plus the repository's remember-me timeout. When the choice and the mode do not match, no
 * cookie is set.
 */
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Http;
using GeneXus.Http.Client;
using GeneXus.Http.Server;
using GeneXus.Mime;
using GeneXus.Notifications;
using GeneXus.Procedure;
using GeneXus.Search;
using GeneXus.Security.API;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Web.Notifications;
using GeneXus.Web.Security;
using System;
using System.Xml.Serialization;
namespace GeneXus.Security.API
{
	public class gamsaverememberuser : GXProcedure
	{
		public gamsaverememberuser( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public gamsaverememberuser( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtAPISessionParSDT aP1_SessionPar ,
							 SdtSessionSDT aP2_Session )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV16SessionPar = aP1_SessionPar;
			this.AV12Session = aP2_Session;
			initialize();
			executePrivate();
		}

		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   SdtAPISessionParSDT aP1_SessionPar ,
								   SdtSessionSDT aP2_Session )
		{
			gamsaverememberuser objgamsaverememberuser;
			objgamsaverememberuser = new gamsaverememberuser();
			objgamsaverememberuser.AV8CacheRepository = aP0_CacheRepository;
			objgamsaverememberuser.AV16SessionPar = aP1_SessionPar;
			objgamsaverememberuser.AV12Session = aP2_Session;
			objgamsaverememberuser.context.SetSubmitInitialConfig(context);
			objgamsaverememberuser.initialize();
			Submit( executePrivateCatch,objgamsaverememberuser);
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamsaverememberuser)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
			{
				context.StatusMessage( "GAMTrace-==+++GAMSaveRememberUser ====== START  ---");
				context.StatusMessage( "GAMTrace-Parm1:"+AV8CacheRepository.gxTpr_Userremembermetype);
				context.StatusMessage( "GAMTrace-Parm1:"+AV16SessionPar.gxTpr_Rememberuser.ToString());
			}
			AV14Text = "";
			// Gx_date is today's date, set in initialize. The timeout is added to it, so a timeout
			// of 30 gives a date 30 later.
			AV11ExpDate = DateTimeUtil.DAdd(Gx_date,(int)(AV8CacheRepository.gxTpr_Userremembermetimeout));
			// Choice 2 stores the login when the mode is "Login" or "Both". Choice 3 stores the
			// session token when the mode is "Auth" or "Both". For example, choice 2 with login
			// "admin" gives "2;admin". Any other choice leaves the text empty.
			if ( AV16SessionPar.gxTpr_Rememberuser == 2 )
			{
				if ( ( StringUtil.StrCmp(AV8CacheRepository.gxTpr_Userremembermetype, "Login") == 0 ) || ( StringUtil.StrCmp(AV8CacheRepository.gxTpr_Userremembermetype, "Both") == 0 ) )
				{
					AV14Text = StringUtil.Trim( StringUtil.Str( (decimal)(AV16SessionPar.gxTpr_Rememberuser), 2, 0))+";"+StringUtil.Trim( AV12Session.gxTpr_User.gxTpr_Login);
				}
			}
			else if ( AV16SessionPar.gxTpr_Rememberuser == 3 )
			{
				if ( ( StringUtil.StrCmp(AV8CacheRepository.gxTpr_Userremembermetype, "Auth") == 0 ) || ( StringUtil.StrCmp(AV8CacheRepository.gxTpr_Userremembermetype, "Both") == 0 ) )
				{
					AV14Text = StringUtil.Trim( StringUtil.Str( (decimal)(AV16SessionPar.gxTpr_Rememberuser), 2, 0))+";"+StringUtil.Trim( AV12Session.gxTpr_Token);
				}
			}
			// Empty text means nothing is to be remembered, so no cookie is written.
			if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV14Text)) )
			{
				AV13String = AV15WebSession.Get("GAMConCli");
				// When "GAMConCli" is missing or blank, the connection client stays the fresh
				// object created in initialize.
				if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV13String)) )
				{
					AV9ConnectionCli.FromJSonString(AV13String, null);
				}
				// Only the "<choice>;<value>" part is encrypted. The client name stays readable
				// before the first ';' of the cookie value.
				AV14Text = StringUtil.Trim( AV9ConnectionCli.gxTpr_Name)+";"+Encrypt64( AV14Text, AV8CacheRepository.gxTpr_Key);
				// The cookie is written in "set" mode with the computed expiry date. The value is
				// passed by ref and any errors are collected in AV10Errors.
				new gamcookieapi(context ).execute( "set", "GAMRememberUser", ref  AV14Text, AV11ExpDate, ref  AV10Errors) ;
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Connections are closed only when this instance created its own context.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV14Text = "";
			AV11ExpDate = DateTime.MinValue;
			Gx_date = DateTime.MinValue;
			AV13String = "";
			AV15WebSession = context.GetSession();
			AV9ConnectionCli = new SdtCacheConnectionCli(context);
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			// Gx_date is reset above and then set to today here, so executePrivate always computes
			// the expiry from the current date.
			Gx_date = DateTimeUtil.Today( context);
			context.Gx_err = 0;
		}

		private string AV14Text ;
		private string AV13String ;
		private DateTime AV11ExpDate ;
		private DateTime Gx_date ;
		private GeneXus.Http.IGxSession AV15WebSession ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtCacheConnectionCli AV9ConnectionCli ;
		private SdtSessionSDT AV12Session ;
		private SdtAPISessionParSDT AV16SessionPar ;
	}

}
