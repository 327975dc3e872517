// Example host: creates the database from Schema.sql when the GAM_DATABASE file (default gam.db) is
// missing, then serves the token endpoint on the address given with --urls.
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Security.API;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;

ExampleHost.Build(args).Run();

/// <summary>The host's part for the module's HTTP procedure, and nothing more.</summary>
public static class ExampleHost
{
	public static WebApplication Build(string[] args)
	{
		if (!File.Exists(GxContext.DatabasePath))
		{
			using SqliteConnection connection = new SqliteConnection("Data Source=" + GxContext.DatabasePath);
			connection.Open();
			using SqliteCommand command = connection.CreateCommand();
			command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
			command.ExecuteNonQuery();
		}
		WebApplication app = WebApplication.CreateBuilder(args).Build();
		app.MapPost("/agamstsauthappgetaccesstoken", (HttpContext http) => GXWebProcedure.Run<agamstsauthappgetaccesstoken>(http));
		return app;
	}
}
