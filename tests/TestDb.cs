/*
 * Gives each test its own SQLite database file. Fresh points GAM_DATABASE at a new temp file,
 * clears CacheAPI so cached data from an earlier database cannot leak in, and runs Schema.sql.
 * Exec and Scalar open a new connection per call, so Fresh must run first. Parallelization is
 * disabled because the environment variable is process-wide.
 */
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Utils;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GeneXus.Security.API.Tests
{
	/// <summary>A fresh database built from src/Schema.sql, with rows a test inserts.</summary>
	public static class TestDb
	{
		public static GxContext Fresh()
		{
			string path = Path.Combine(Path.GetTempPath(), "gam-test-" + Guid.NewGuid().ToString("N") + ".db");
			Environment.SetEnvironmentVariable("GAM_DATABASE", path);
			CacheAPI.ClearAll();
			Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql")));
			return new GxContext();
		}

		public static void Exec(string sql, params object[] values)
		{
			Scalar(sql, values);
		}

		public static object Scalar(string sql, params object[] values)
		{
			using SqliteConnection connection = new SqliteConnection("Data Source=" + GxContext.DatabasePath);
			connection.Open();
			using SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			// Values bind positionally as @p0, @p1 and so on; null is sent as DBNull.
			for (int i = 0; i < values.Length; i++)
				command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
			using SqliteDataReader reader = command.ExecuteReader();
			object first = reader.Read() ? reader.GetValue(0) : null;
			// Drains the remaining result sets so every statement of a multi-statement script
			// runs.
			while (reader.NextResult()) { }
			return first;
		}
	}
}
