/*
 * Joins a namespace, an authentication type name and a user name into one colon-separated key:
 * execute stores the inputs in fields, initialize clears the result, executePrivate builds it, and
 * execute copies it to the out parameter.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Composes the authenticated-login key of a user: "namespace:authentication type name:user
	/// name", each part trimmed and the type name in lower case.
	/// </summary>
	public class composeuserlogin : GXProcedure
	{
		public composeuserlogin( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Namespace ,
							 string aP1_AuthenticationTypeName ,
							 string aP2_UserName ,
							 out string aP3_UserLogin )
		{
			this.AV8Namespace = aP0_Namespace;
			this.AV9AuthenticationTypeName = aP1_AuthenticationTypeName;
			this.AV10UserName = aP2_UserName;
			initialize();
			executePrivate();
			aP3_UserLogin=this.AV11UserLogin;
		}

		void executePrivate( )
		{
			// Only the middle part is lower-cased, so the user name keeps its case: " NS ", "
			// Local ", " Ann " gives "NS:local:Ann". Blank parts still keep their colons, so three
			// blank inputs give "::".
			AV11UserLogin = StringUtil.Trim( AV8Namespace)+":"+StringUtil.Lower( StringUtil.Trim( AV9AuthenticationTypeName))+":"+StringUtil.Trim( AV10UserName);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV11UserLogin = "";
			context.Gx_err = 0;
		}

		private string AV8Namespace ;
		private string AV9AuthenticationTypeName ;
		private string AV10UserName ;
		private string AV11UserLogin ;
	}

}
