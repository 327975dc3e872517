// Stand-in for the runtime library's context (GeneXus.Application), written from the module's callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;

namespace GeneXus.Data
{
	/// <summary>A named data store; every name is served by the one SQLite database.</summary>
	public interface IGxDataStore
	{
		string Name { get; }
	}

	class GxDataStore : IGxDataStore
	{
		public GxDataStore(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace GeneXus.Application
{
	public interface IGxContext
	{
		int Gx_err { get; set; }
		LocalUtil localUtil { get; }
		string wjLoc { get; set; }
		HttpContext HttpContext { get; set; }
		IGxDataStore GetDataStore(string name);
		void SetDefaultTheme(string theme, bool isDefault);
		void SetDefaultTheme(string theme);
		void SetSubmitInitialConfig(IGxContext context);
		void CloseConnections();
		void CommitDataStores(string callerName, IDataStoreProvider provider);
		void RollbackDataStores(string callerName, IDataStoreProvider provider);
		void StatusMessage(string message);
		string GetMessage(string id, string language);
		IGxSession GetSession();
		IGxContext UtlClone();
		string GetRemoteAddress();
		string GetPhysicalPath();
		string GetCookie(string name);
		short SetCookie(string name, string value, string path, DateTime expires, string domain, int secure);
		short GetHttpSecure();
		bool isAjaxRequest();
		bool WillRedirect();
		void Redirect(string url);
		SqliteCommand CreateCommand(bool write);
	}

	public class LocalUtil
	{
		/// <summary>
		/// Returns the value unchanged and ignores the picture in this stub, unlike GeneXus, where
		/// Format applies the picture to the value.
		/// </summary>
		public string Format(string value, string picture)
		{
			return value ?? "";
		}
	}

	/// <summary>
	/// A unit of work: one connection to the database, a transaction opened by its first write,
	/// the web session and the request being served, if any.
	/// </summary>
	public class GxContext : IGxContext
	{
		static readonly ConcurrentDictionary<string, GxWebSession> sessions = new ConcurrentDictionary<string, GxWebSession>();
		SqliteConnection connection;
		SqliteTransaction transaction;
		GxWebSession session;
		Dictionary<string, string> cookies;
		string redirectUrl = "";

		public GxContext()
		{
		}

		public int Gx_err { get; set; }
		public LocalUtil localUtil { get; } = new LocalUtil();
		public string wjLoc { get; set; } = "";
		public HttpContext HttpContext { get; set; }

		public static string DatabasePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAM_DATABASE");
				return string.IsNullOrEmpty(path) ? "gam.db" : path;
			}
		}

		/// <summary>
		/// Every name gives a new object served by the one SQLite database in this stub, unlike
		/// GeneXus, where each name resolves to its own configured data store.
		/// </summary>
		public IGxDataStore GetDataStore(string name)
		{
			return new GxDataStore(name);
		}

		/// <summary>
		/// Both overloads do nothing in this stub, unlike GeneXus, where they set the theme used to
		/// render pages.
		/// </summary>
		public void SetDefaultTheme(string theme, bool isDefault) { }
		public void SetDefaultTheme(string theme) { }

		public void SetSubmitInitialConfig(IGxContext context)
		{
			HttpContext = context.HttpContext;
			if (context is GxContext parent)
			{
				session = parent.SessionObject();
				cookies = parent.Cookies();
			}
		}

		public SqliteCommand CreateCommand(bool write)
		{
			if (connection == null)
			{
				connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabasePath, DefaultTimeout = 30 }.ToString());
				connection.Open();
				using (SqliteCommand cmd = connection.CreateCommand())
				{
					cmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=30000;";
					cmd.ExecuteNonQuery();
				}
			}
			if (write && transaction == null)
				transaction = connection.BeginTransaction(false);
			SqliteCommand command = connection.CreateCommand();
			command.Transaction = transaction;
			return command;
		}

		public void CommitDataStores(string callerName, IDataStoreProvider provider)
		{
			if (transaction != null)
			{
				transaction.Commit();
				transaction.Dispose();
				transaction = null;
			}
		}

		public void RollbackDataStores(string callerName, IDataStoreProvider provider)
		{
			if (transaction != null)
			{
				transaction.Rollback();
				transaction.Dispose();
				transaction = null;
			}
		}

		public void CloseConnections()
		{
			RollbackDataStores("", null);
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		public void StatusMessage(string message)
		{
			Console.Error.WriteLine(message);
		}

		/// <summary>
		/// Returns the id itself in this stub, unlike GeneXus, which looks up the message text for
		/// the language.
		/// </summary>
		public string GetMessage(string id, string language)
		{
			return id;
		}

		GxWebSession SessionObject()
		{
			if (session == null)
			{
				if (HttpContext != null)
				{
					string id = GetCookie("GX_SESSION_ID");
					if (string.IsNullOrEmpty(id))
					{
						id = Guid.NewGuid().ToString();
						SetCookie("GX_SESSION_ID", id, "", DateTime.MinValue, "", 0);
					}
					session = sessions.GetOrAdd(id, _ => new GxWebSession());
				}
				else
					session = new GxWebSession();
			}
			return session;
		}

		public IGxSession GetSession()
		{
			return SessionObject();
		}

		public IGxContext UtlClone()
		{
			GxContext clone = new GxContext();
			clone.SetSubmitInitialConfig(this);
			return clone;
		}

		public string GetRemoteAddress()
		{
			return HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
		}

		public string GetPhysicalPath()
		{
			return AppContext.BaseDirectory;
		}

		Dictionary<string, string> Cookies()
		{
			if (cookies == null)
			{
				cookies = new Dictionary<string, string>();
				if (HttpContext != null)
					foreach (KeyValuePair<string, string> c in HttpContext.Request.Cookies)
						cookies[c.Key] = c.Value;
			}
			return cookies;
		}

		public string GetCookie(string name)
		{
			return Cookies().TryGetValue(name, out string value) ? value : "";
		}

		public short SetCookie(string name, string value, string path, DateTime expires, string domain, int secure)
		{
			Cookies()[name] = value;
			if (HttpContext != null && !HttpContext.Response.HasStarted)
			{
				CookieOptions options = new CookieOptions { Path = string.IsNullOrEmpty(path) ? "/" : path, Secure = secure != 0, HttpOnly = true };
				if (expires != DateTime.MinValue)
					options.Expires = expires;
				if (!string.IsNullOrEmpty(domain))
					options.Domain = domain;
				HttpContext.Response.Cookies.Append(name, value, options);
			}
			return 0;
		}

		public short GetHttpSecure()
		{
			return (short)(HttpContext != null && HttpContext.Request.IsHttps ? 1 : 0);
		}

		public bool isAjaxRequest()
		{
			return HttpContext != null && HttpContext.Request.Headers["X-Requested-With"] == "XMLHttpRequest";
		}

		public bool WillRedirect()
		{
			return !string.IsNullOrEmpty(redirectUrl) || !string.IsNullOrEmpty(wjLoc);
		}

		public void Redirect(string url)
		{
			redirectUrl = url ?? "";
			if (HttpContext != null && !string.IsNullOrEmpty(redirectUrl) && !HttpContext.Response.HasStarted)
				HttpContext.Response.Redirect(redirectUrl);
		}
	}
}

namespace GeneXus.Http
{
	public interface IGxSession
	{
		string Get(string key);
		void Set(string key, string value);
		void Remove(string key);
	}

	/// <summary>A web session held in process memory.</summary>
	public class GxWebSession : IGxSession
	{
		readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

		public string Get(string key)
		{
			return values.TryGetValue(key, out string value) ? value : "";
		}

		public void Set(string key, string value)
		{
			values[key] = value ?? "";
		}

		public void Remove(string key)
		{
			values.TryRemove(key, out _);
		}
	}
}
