using System;
using System.Text.RegularExpressions;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Splits an OAuth scope into its space-separated entries. Each entry must have the form
	/// "application.permission" (printable scope characters, both parts non-empty); the result is
	/// false, with an empty collection, when the scope is blank or any entry is not of that form.
	/// </summary>
	public class gamstsgivescopesgetcollection : GXProcedure
	{
		public gamstsgivescopesgetcollection( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Scope ,
							 out GxSimpleCollection<string> aP1_Scopes ,
							 out bool aP2_isOK )
		{
			this.AV8Scope = aP0_Scope;
			initialize();
			executePrivate();
			aP1_Scopes=this.AV9Scopes;
			aP2_isOK=this.AV10isOK;
		}

		public bool executeUdp( string aP0_Scope ,
								out GxSimpleCollection<string> aP1_Scopes )
		{
			execute(aP0_Scope, out aP1_Scopes, out aP2_isOK);
			return AV10isOK ;
		}

		void executePrivate( )
		{
			foreach ( string AV11Entry in StringUtil.Trim( AV8Scope).Split(' ', StringSplitOptions.RemoveEmptyEntries) )
			{
				if ( ! Regex.IsMatch( AV11Entry, "^[\\x21\\x23-\\x2D\\x2F-\\x5B\\x5D-\\x7E]+\\.[\\x21\\x23-\\x5B\\x5D-\\x7E]+$") )
				{
					AV9Scopes.Clear();
					cleanup();
					return;
				}
				AV9Scopes.Add(AV11Entry, 0);
			}
			AV10isOK = ( AV9Scopes.Count > 0 );
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV9Scopes = new GxSimpleCollection<string>();
			AV10isOK = false;
			context.Gx_err = 0;
		}

		private bool AV10isOK ;
		private bool aP2_isOK ;
		private string AV8Scope ;
		private GxSimpleCollection<string> AV9Scopes ;
	}

}
