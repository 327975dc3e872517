// Stand-in for the runtime library's data layer (GeneXus.Data.NTier), written from the module's callers.
// Every statement runs on SQLite after the SQL Server dialect it is written in is rewritten.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;
using GeneXus.Data.NTier.ADO;
using Microsoft.Data.Sqlite;

namespace GeneXus.Data.NTier
{
	public enum GXType { Char, NChar, VarChar, NVarChar, LongVarChar, Int16, Int32, Int64, Decimal, Boolean, Date, DateTime }

	[Flags]
	public enum GxErrorMask { GX_NOMASK = 0, GX_MASKNOTFOUND = 1, GX_MASKLOOPLOCK = 2, GX_MASKDUPKEY = 4 }

	public enum GxCacheFrequency { OFF, HARDLY_EVER, TIME_TO_TIME, ALMOST_NEVER }

	public class ParDef
	{
		public ParDef(string name, GXType type, int length, int decimals)
		{
			Name = name;
			Type = type;
			Length = length;
			Decimals = decimals;
		}

		public string Name { get; }
		public GXType Type { get; }
		public int Length { get; }
		public int Decimals { get; }
		public bool Nullable { get; set; }
	}

	public interface ICursor
	{
		CursorDef Definition { get; }
	}

	public interface IFieldGetter
	{
		short getShort(int col);
		int getInt(int col);
		long getLong(int col);
		decimal getDecimal(int col);
		bool getBool(int col);
		string getString(int col, int length);
		string getVarchar(int col);
		DateTime getGXDateTime(int col);
		bool wasNull(int col);
	}

	public interface IFieldSetter
	{
		void SetParameters(Object[] parms);
	}

	public interface IDataStoreHelper
	{
		ICursor[] getCursors();
		void getResults(int cursor, IFieldGetter rslt, Object[] buf);
		void setParameters(int cursor, IFieldSetter rslt, Object[] parms);
		string getDataStoreName();
	}

	public class DataStoreHelperBase
	{
		public DataStoreHelperBase()
		{
		}

		public virtual string getDataStoreName()
		{
			return "Default";
		}

		public void setParameters(int cursor, IFieldSetter rslt, Object[] parms)
		{
			rslt.SetParameters(parms);
		}
	}

	public interface IDataStoreProvider
	{
		void execute(int cursor);
		void execute(int cursor, Object[] parms);
		void readNext(int cursor);
		int getStatus(int cursor);
		void close(int cursor);
		SmartCacheProvider SmartCacheProvider { get; }
	}

	/// <summary>Where procedures note that a table was written; this stand-in caches no query
	/// results, so there is nothing to refresh.</summary>
	public class SmartCacheProvider
	{
		public void SetUpdated(string table) { }
	}

	public static class DataStoreUtil
	{
		public static void LoadDataStores(IGxContext context)
		{
			context.GetDataStore("Default");
		}
	}

	/// <summary>Runs a helper's cursors on the context's connection and fills the caller's buffers.</summary>
	public class DataStoreProvider : IDataStoreProvider
	{
		readonly IGxContext context;
		readonly IDataStoreHelper helper;
		readonly Object[][] buffers;
		readonly ICursor[] cursors;
		readonly SqliteDataReader[] readers;
		readonly int[] status;

		public DataStoreProvider(IGxContext context, IDataStoreHelper helper, Object[][] buffers)
		{
			this.context = context;
			this.helper = helper;
			this.buffers = buffers;
			cursors = helper.getCursors();
			readers = new SqliteDataReader[cursors.Length];
			status = new int[cursors.Length];
		}

		public SmartCacheProvider SmartCacheProvider { get; } = new SmartCacheProvider();

		public void execute(int cursor)
		{
			execute(cursor, new Object[0]);
		}

		public void execute(int cursor, Object[] parms)
		{
			close(cursor);
			CursorDef def = cursors[cursor].Definition;
			bool isSelect = cursors[cursor] is ForEachCursor;
			SqliteCommand command = context.CreateCommand(!isSelect);
			command.CommandText = Dialect.Rewrite(def.Sql);
			helper.setParameters(cursor, new FieldSetter(command, def.Parameters), parms ?? new Object[0]);
			if (isSelect)
			{
				readers[cursor] = command.ExecuteReader();
				readNext(cursor);
				return;
			}
			try
			{
				int rows = command.ExecuteNonQuery();
				status[cursor] = rows == 0 && !def.Sql.TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase) ? 101 : 0;
			}
			catch (SqliteException e) when (e.SqliteErrorCode == 19)
			{
				status[cursor] = 1;
			}
			finally
			{
				command.Dispose();
			}
		}

		public void readNext(int cursor)
		{
			SqliteDataReader reader = readers[cursor];
			if (reader != null && reader.Read())
			{
				status[cursor] = 0;
				helper.getResults(cursor, new FieldGetter(reader), buffers[cursor]);
			}
			else
				status[cursor] = 101;
		}

		public int getStatus(int cursor)
		{
			return status[cursor];
		}

		public void close(int cursor)
		{
			if (readers.Length > cursor && readers[cursor] != null)
			{
				readers[cursor].Dispose();
				readers[cursor] = null;
			}
		}
	}

	/// <summary>Rewrites what SQLite lacks of the SQL Server dialect the module's SQL is written in.</summary>
	public static class Dialect
	{
		static readonly Regex hints = new Regex(@"\s+WITH\s*\([^)]*\)", RegexOptions.IgnoreCase);
		static readonly Regex options = new Regex(@"\s*OPTION\s*\([^)]*\)", RegexOptions.IgnoreCase);
		static readonly Regex top = new Regex(@"\bSELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);
		static readonly Regex schema = new Regex(@"(\[gam\]|\bgam)\.(?=\[)", RegexOptions.IgnoreCase);

		public static string Rewrite(string sql)
		{
			sql = hints.Replace(sql, "");
			sql = options.Replace(sql, "");
			sql = schema.Replace(sql, "");
			// TOP becomes a trailing LIMIT, so "SELECT TOP 1 [A] FROM gam.[T] WITH (NOLOCK) ORDER
			// BY [A]" turns into "SELECT [A] FROM [T] ORDER BY [A] LIMIT 1", unlike the runtime,
			// which passes the statement to its database unchanged.
			Match m = top.Match(sql);
			if (m.Success)
				sql = sql.Substring(0, m.Index) + "SELECT " + sql.Substring(m.Index + m.Length).TrimEnd() + " LIMIT " + m.Groups[1].Value;
			return sql;
		}
	}

	class FieldSetter : IFieldSetter
	{
		readonly SqliteCommand command;
		readonly Object[] parDefs;

		public FieldSetter(SqliteCommand command, Object[] parDefs)
		{
			this.command = command;
			this.parDefs = parDefs ?? new Object[0];
		}

		public void SetParameters(Object[] parms)
		{
			int v = 0;
			foreach (ParDef p in parDefs)
			{
				bool isNull = false;
				if (p.Nullable)
					isNull = (bool)parms[v++];
				object value = parms[v++];
				command.Parameters.AddWithValue(p.Name, isNull ? DBNull.Value : Convert(p, value));
			}
		}

		static object Convert(ParDef p, object value)
		{
			switch (value)
			{
				case null:
					return DBNull.Value;
				case DateTime d:
					return d == DateTime.MinValue ? (object)DBNull.Value : d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
				case string s:
					return p.Type == GXType.Char || p.Type == GXType.NChar ? s.TrimEnd(' ') : s;
				case bool b:
					return b ? 1 : 0;
				default:
					return value;
			}
		}
	}

	class FieldGetter : IFieldGetter
	{
		readonly SqliteDataReader reader;

		public FieldGetter(SqliteDataReader reader)
		{
			this.reader = reader;
		}

		object Value(int col)
		{
			return reader.IsDBNull(col - 1) ? null : reader.GetValue(col - 1);
		}

		public short getShort(int col) { return System.Convert.ToInt16(Value(col) ?? 0, CultureInfo.InvariantCulture); }
		public int getInt(int col) { return System.Convert.ToInt32(Value(col) ?? 0, CultureInfo.InvariantCulture); }
		public long getLong(int col) { return System.Convert.ToInt64(Value(col) ?? 0, CultureInfo.InvariantCulture); }
		public decimal getDecimal(int col) { return System.Convert.ToDecimal(Value(col) ?? 0, CultureInfo.InvariantCulture); }
		public bool getBool(int col) { return System.Convert.ToInt64(Value(col) ?? 0, CultureInfo.InvariantCulture) != 0; }
		public string getString(int col, int length) { return getVarchar(col); }
		public string getVarchar(int col) { return System.Convert.ToString(Value(col) ?? "", CultureInfo.InvariantCulture); }
		public bool wasNull(int col) { return reader.IsDBNull(col - 1); }

		public DateTime getGXDateTime(int col)
		{
			object value = Value(col);
			return value == null || value is string s && s.Length == 0 ? DateTime.MinValue : DateTime.Parse(System.Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
	}
}

namespace GeneXus.Data.NTier.ADO
{
	public class CursorDef
	{
		/// <summary>A SELECT.</summary>
		public CursorDef(string name, string sql, bool hasNestedCursor, GxErrorMask errorMask, bool hasLockOnReads, IDataStoreHelper helper, Object[] parameters, int blockSize, GxCacheFrequency cacheFrequency, bool isForFirst, bool isForUpdate)
		{
			// Only the name, SQL and parameter definitions are kept here, and the error mask,
			// lock, block size, cache frequency and for-first/for-update arguments are dropped,
			// unlike the runtime's CursorDef, which keeps them for the provider.
			Name = name;
			Sql = sql;
			Parameters = parameters;
		}

		/// <summary>An INSERT, UPDATE or DELETE.</summary>
		public CursorDef(string name, string sql, GxErrorMask errorMask, Object[] parameters)
		{
			Name = name;
			Sql = sql;
			Parameters = parameters;
		}

		public string Name { get; }
		public string Sql { get; }
		public Object[] Parameters { get; }
	}

	public class Cursor : ICursor
	{
		public Cursor(CursorDef def)
		{
			Definition = def;
		}

		public CursorDef Definition { get; }
	}

	public class ForEachCursor : Cursor
	{
		public ForEachCursor(CursorDef def) : base(def) { }
	}

	public class UpdateCursor : Cursor
	{
		public UpdateCursor(CursorDef def) : base(def) { }
	}
}
