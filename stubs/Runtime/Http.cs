// Stand-in for the runtime library's HTTP request and response (GeneXus.Http.Server), written from the module's callers.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using GeneXus.Application;
using Microsoft.AspNetCore.Http;

namespace GeneXus.Http.Server
{
	/// <summary>The request being served; a context with no request sees an empty one.</summary>
	public class GxHttpRequest
	{
		readonly HttpContext http;

		public GxHttpRequest(IGxContext context)
		{
			http = context.HttpContext;
		}

		public string Method => http?.Request.Method ?? "";

		public string GetHeader(string name)
		{
			return http == null ? "" : http.Request.Headers[name].ToString();
		}

		/// <summary>A form field, else a query-string value.</summary>
		public string GetValue(string name)
		{
			if (http == null)
				return "";
			if (http.Request.HasFormContentType)
			{
				string value = http.Request.Form[name].ToString();
				if (value.Length > 0)
					return value;
			}
			return http.Request.Query[name].ToString();
		}
	}

	public class GxHttpResponseStatus
	{
		public int StatusCode { get; set; } = 200;
	}

	/// <summary>The response, buffered so that headers may still be added after the body.</summary>
	public class GxHttpResponse
	{
		class Buffer
		{
			public readonly GxHttpResponseStatus Status = new GxHttpResponseStatus();
			public readonly StringBuilder Body = new StringBuilder();
			public readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		}

		const string Key = "GxHttpResponse";
		readonly Buffer buffer;

		public GxHttpResponse(IGxContext context)
		{
			HttpContext http = context.HttpContext;
			buffer = http != null && http.Items[Key] is Buffer b ? b : new Buffer();
		}

		public GxHttpResponseStatus Response => buffer.Status;

		public void AddString(string text)
		{
			buffer.Body.Append(text);
		}

		public void AppendHeader(string name, string value)
		{
			buffer.Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		internal static void Begin(HttpContext http)
		{
			http.Items[Key] = new Buffer();
		}

		internal static async Task End(HttpContext http)
		{
			Buffer b = (Buffer)http.Items[Key];
			http.Response.StatusCode = b.Status.StatusCode;
			foreach (KeyValuePair<string, string> h in b.Headers)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					http.Response.ContentType = h.Value;
				else
					http.Response.Headers.Append(h.Key, h.Value);
			}
			await http.Response.WriteAsync(b.Body.ToString());
		}
	}
}
