// Stand-in for the company's ERP web API: `dotnet run --project stubs/ErpServer -- --urls http://127.0.0.1:5080`.
// Loopback only; the demo database is made afresh at each start (--db names its file).
using System;
using System.Linq;

string url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
string db = args.SkipWhile(a => a != "--db").Skip(1).FirstOrDefault() ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "galviza-erp.db");
var app = ErpServer.Server.Build(url, db);
Console.WriteLine("ERP web API stand-in listening on " + url + " (database " + db + ")");
app.Run();
