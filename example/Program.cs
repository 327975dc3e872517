// The start: creates the database from Schema.sql when the GAM_DATABASE file (default gam.db) is
// missing, then serves the token endpoint on the address given with --urls.
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Security.API;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;

if (!File.Exists(GxContext.DatabasePath))
{
	using SqliteConnection connection = new SqliteConnection("Data Source=" + GxContext.DatabasePath);
	connection.Open();
	using SqliteCommand command = connection.CreateCommand();
	command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"));
	command.ExecuteNonQuery();
}
WebApplication app = WebApplication.CreateBuilder(args).Build();
// TODO(lead): agamstsauthappgetaccesstoken is not in the build yet; once it is, replace the
// placeholder below with this line:
// app.MapPost("/agamstsauthappgetaccesstoken", (HttpContext http) => GXWebProcedure.Run<agamstsauthappgetaccesstoken>(http));
app.MapPost("/agamstsauthappgetaccesstoken", () => Results.StatusCode(501));
app.Run();
