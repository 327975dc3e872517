// Stand-in for the runtime library's procedure base classes (GeneXus.Procedure), written from the module's callers.
using System;
using System.Threading.Tasks;
using GeneXus.Application;
using GeneXus.Encryption;
using GeneXus.Http.Server;
using Microsoft.AspNetCore.Http;

namespace GeneXus.Procedure
{
	public class GXProcedure
	{
		public IGxContext context;
		public bool IsMain;
		public bool DisconnectAtCleanup;

		public virtual void initialize()
		{
		}

		public virtual void cleanup()
		{
		}

		/// <summary>Runs the procedure's body in the background.</summary>
		protected void Submit(Action<object> callback, object state)
		{
			Task.Run(() => callback(state));
		}

		/// <summary>Ends the run: a procedure that owns a cloned context closes its connections.</summary>
		protected void ExitApp()
		{
			if (DisconnectAtCleanup && !IsMain)
				context.CloseConnections();
		}

		public string Encrypt64(string text, string key)
		{
			return Crypto.Encrypt64(text, key);
		}

		public string Decrypt64(string text, string key)
		{
			return Crypto.Decrypt64(text, key);
		}
	}

	/// <summary>A procedure called over HTTP; the host hands each request to <see cref="Run"/>.</summary>
	public class GXWebProcedure : GXProcedure
	{
		public virtual void webExecute()
		{
		}

		protected string GetNextPar()
		{
			return "";
		}

		protected bool isJsOutputEnabled()
		{
			return false;
		}

		/// <summary>Serves one request: a new context carries it, and the buffered response is written at the end.</summary>
		public static async Task Run<T>(HttpContext http) where T : GXWebProcedure, new()
		{
			T procedure = new T();
			procedure.context.HttpContext = http;
			if (http.Request.HasFormContentType)
				await http.Request.ReadFormAsync();
			GxHttpResponse.Begin(http);
			procedure.webExecute();
			await GxHttpResponse.End(http);
		}
	}
}
