// Stand-in for the company's ERP web API. DBContext posts a QueryContext (the SQL and, for new
// SQL, its parameters) to api/PopulateDT, api/ExecQry and api/ExecQrySclr and reads back a
// QueryResult: the table as JSON, the affected count, or the first value. The SQL runs for real on
// SQLite after SqlServerDialect turns the T-SQL that the app sends into SQLite's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace ErpServer
{
    /// <summary>
    /// Rebuilds the SQLite file from schema.sql and demo.sql at each Build and accepts only a
    /// loopback host. Each request opens its own unpooled connection with a ToProperCase function
    /// added, binds the dictionary's parameters (a null value as DBNull), and hands the command to
    /// the endpoint's delegate. A SqliteException is logged and answered with status 500 and its
    /// message.
    /// </summary>
    public class QueryContext
    {
        public string sqlString { get; set; } = "";
        public Dictionary<string, string> Parameters { get; set; }
    }

    public class QueryResult
    {
        public string Result { get; set; } = "";
    }

    public static class Server
    {
        /// <summary>
        /// The server on the given loopback address, with a demo database made afresh in dbPath.
        /// </summary>
        public static WebApplication Build(string url, string dbPath)
        {
            if (!IPAddress.IsLoopback(Dns.GetHostAddresses(new Uri(url).Host).First()))
                throw new ArgumentException("The ERP stand-in listens on loopback only: " + url);
            string home = AppContext.BaseDirectory;
            CreateDatabase(dbPath, home);
            string connection = new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString();

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = home, WebRootPath = Path.Combine(home, "wwwroot") });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            app.UseStaticFiles();
            app.MapPost("/api/PopulateDT", context => Answer(context, connection, command =>
            {
                var rows = new List<Dictionary<string, object>>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            row[reader.GetName(i)] = Value(reader, i);
                        rows.Add(row);
                    }
                }
                return JsonConvert.SerializeObject(rows);
            }));
            app.MapPost("/api/ExecQry", context => Answer(context, connection, command => command.ExecuteNonQuery().ToString(CultureInfo.InvariantCulture)));
            app.MapPost("/api/ExecQrySclr", context => Answer(context, connection, command =>
            {
                using (var reader = command.ExecuteReader())
                {
                    return reader.Read() && reader.FieldCount > 0 ? Convert.ToString(Value(reader, 0), CultureInfo.InvariantCulture) : "";
                }
            }));
            return app;
        }

        static void CreateDatabase(string dbPath, string home)
        {
            if (File.Exists(dbPath))
                File.Delete(dbPath);
            using (var connection = Open(new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString()))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(Path.Combine(home, "schema.sql")) + File.ReadAllText(Path.Combine(home, "demo.sql"));
                command.ExecuteNonQuery();
            }
        }

        static SqliteConnection Open(string connectionString)
        {
            var connection = new SqliteConnection(connectionString);
            connection.Open();
            connection.CreateFunction("ToProperCase", (string text) => text == null ? null : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant()));
            return connection;
        }

        static async Task Answer(HttpContext context, string connectionString, Func<SqliteCommand, string> run)
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            var query = JsonConvert.DeserializeObject<QueryContext>(body);
            try
            {
                string result;
                using (var connection = Open(connectionString))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = SqlServerDialect.ToSqlite(query.sqlString);
                    foreach (var parameter in query.Parameters ?? new Dictionary<string, string>())
                        command.Parameters.AddWithValue(parameter.Key, (object)parameter.Value ?? DBNull.Value);
                    result = run(command);
                }
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(new QueryResult { Result = result }));
            }
            catch (SqliteException ex)
            {
                Console.Error.WriteLine("SQL failed: " + ex.Message + Environment.NewLine + "  " + query.sqlString);
                context.Response.StatusCode = 500;
                await context.Response.WriteAsync(ex.Message);
            }
        }

        /// <summary>
        /// A column's value as SQL Server gives it: BIT columns as booleans.
        /// </summary>
        static object Value(SqliteDataReader reader, int i)
        {
            if (reader.IsDBNull(i))
                return null;
            if (string.Equals(reader.GetDataTypeName(i), "BIT", StringComparison.OrdinalIgnoreCase))
                return reader.GetInt64(i) != 0;
            return reader.GetValue(i);
        }
    }
}
