/*
 * Decides whether an access token has the shape of a standard token: at most 120 characters and
 * exactly two parts when split on '!'. execute resets the result and initialize prepares an empty
 * split collection. executePrivate then sets the flag, which execute returns through the out
 * argument.
 */
using System;
using GeneXus;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class isgamstandartoken : GXProcedure
	{
		public isgamstandartoken( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public isgamstandartoken( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_AccessToken ,
							 out bool aP1_isGAMStandarToken )
		{
			this.AV8AccessToken = aP0_AccessToken;
			this.AV10isGAMStandarToken = false ;
			initialize();
			executePrivate();
			aP1_isGAMStandarToken=this.AV10isGAMStandarToken;
		}

		/// <summary>
		/// Passes a private field as the out argument and returns the computed flag.
		/// </summary>
		public bool executeUdp( string aP0_AccessToken )
		{
			execute(aP0_AccessToken, out aP1_isGAMStandarToken);
			return AV10isGAMStandarToken ;
		}

		public void executeSubmit( string aP0_AccessToken ,
								   out bool aP1_isGAMStandarToken )
		{
			isgamstandartoken objisgamstandartoken;
			objisgamstandartoken = new isgamstandartoken();
			objisgamstandartoken.AV8AccessToken = aP0_AccessToken;
			objisgamstandartoken.AV10isGAMStandarToken = false ;
			objisgamstandartoken.context.SetSubmitInitialConfig(context);
			objisgamstandartoken.initialize();
			Submit( executePrivateCatch, objisgamstandartoken);
			aP1_isGAMStandarToken=this.AV10isGAMStandarToken;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((isgamstandartoken)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			AV10isGAMStandarToken = false;
			// A token longer than 120 characters returns false without being split.
			if ( ( StringUtil.Len( AV8AccessToken) <= 120 ) )
			{
				// The pattern \! is a regex for a literal '!'. So "abc!def" splits into two parts
				// and gives true, while "abc" (one part) or "a!b!c" (three parts) gives false.
				AV11SplitString = "\\!";
				AV9aTokenSplit = GxRegex.Split(AV8AccessToken, StringUtil.Trim( AV11SplitString));
				if ( AV9aTokenSplit.Count == 2 )
				{
					AV10isGAMStandarToken = true;
				}
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections() ;
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV11SplitString = "";
			AV9aTokenSplit = new GxSimpleCollection<string>();
			context.Gx_err = 0;
		}

		private String AV11SplitString ;
		private String AV8AccessToken ;
		private bool AV10isGAMStandarToken ;
		private bool aP1_isGAMStandarToken ;
		private GxSimpleCollection<string> AV9aTokenSplit ;
	}

}
