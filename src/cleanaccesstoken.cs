/*
 * Strips an "OAuth " or "Bearer " scheme prefix, in any letter case, from an access token and
 * reports error code 114 when nothing is left. execute copies the token in, runs initialize and
 * then executePrivate, and copies the possibly shortened token and the error collection back out.
 * executeUdp returns only the errors.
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
	public class cleanaccesstoken : GXProcedure
	{
		public cleanaccesstoken( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public cleanaccesstoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( ref string aP0_AccessToken ,
							 out GXBaseCollection<SdtErrorSDT> aP1_Errors )
		{
			this.AV10AccessToken = aP0_AccessToken;
			this.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			initialize();
			executePrivate();
			aP0_AccessToken=this.AV10AccessToken;
			aP1_Errors=this.AV9Errors;
		}

		public GXBaseCollection<SdtErrorSDT> executeUdp( ref string aP0_AccessToken )
		{
			this.execute(ref aP0_AccessToken, out aP1_Errors);
			return AV9Errors ;
		}

		public void executeSubmit( ref string aP0_AccessToken ,
								   out GXBaseCollection<SdtErrorSDT> aP1_Errors )
		{
			cleanaccesstoken objcleanaccesstoken;
			objcleanaccesstoken = new cleanaccesstoken();
			objcleanaccesstoken.AV10AccessToken = aP0_AccessToken;
			objcleanaccesstoken.AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security") ;
			objcleanaccesstoken.context.SetSubmitInitialConfig(context);
			objcleanaccesstoken.initialize();
			Submit( executePrivateCatch,objcleanaccesstoken);
			aP0_AccessToken=this.AV10AccessToken;
			aP1_Errors=this.AV9Errors;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((cleanaccesstoken)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Substring is 1-based, so positions 1 to 6 hold "oauth " with its space and the bare
			// token starts at 7. For example, "Bearer abc" fails this test, matches the next one
			// and becomes "abc". Only the first prefix that matches is removed.
			if ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Substring( AV10AccessToken, 1, 6)), "oauth ") == 0 )
			{
				AV10AccessToken = StringUtil.Substring( AV10AccessToken, 7, StringUtil.Len( AV10AccessToken));
			}
			else if ( StringUtil.StrCmp(StringUtil.Lower( StringUtil.Substring( AV10AccessToken, 1, 7)), "bearer ") == 0 )
			{
				AV10AccessToken = StringUtil.Substring( AV10AccessToken, 8, StringUtil.Len( AV10AccessToken));
			}
			// This check runs after stripping, so "Bearer " alone or an all-blank token adds error
			// 114. The token is still returned either way.
			if ( String.IsNullOrEmpty(StringUtil.RTrim( AV10AccessToken)) )
			{
				AV8Error = new SdtErrorSDT(context);
				AV8Error.gxTpr_Code = 114;
				// The message text is looked up from the error code rather than written here.
				AV8Error.gxTpr_Message = GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV8Error.gxTpr_Code);
				AV9Errors.Add(AV8Error, 0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Connections are closed only when the parameterless constructor built this instance's
			// own context, never when it shares a caller's context.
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
			// initialize replaces the collection that execute has just created, so every run
			// starts with no errors.
			AV9Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV8Error = new SdtErrorSDT(context);
			context.Gx_err = 0;
		}

		private string AV10AccessToken ;
		private GXBaseCollection<SdtErrorSDT> aP1_Errors ;
		private string aP0_AccessToken ;
		private GXBaseCollection<SdtErrorSDT> AV9Errors ;
		private SdtErrorSDT AV8Error ;
	}

}
