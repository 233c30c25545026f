// Part of the ERP web API stand-in: turns the T-SQL that the app sends into SQLite's.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace ErpServer
{
    /// <summary>
    /// Rewrites T-SQL piece by piece: quoted literals pass through, except that dd-MMM-yyyy dates
    /// become yyyy-MM-dd. The code between them loses dbo., has TOP turned into a LIMIT at the very
    /// end, and has isnull, getdate, CONVERT and + swapped for SQLite forms.
    /// </summary>
    public static class SqlServerDialect
    {
        static readonly Regex DateLiteral = new Regex(@"^(\d{1,2})-([A-Za-z]{3})-(\d{4})$");
        static readonly Regex Top = new Regex(@"\bselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
        static readonly Regex ConvertStyle110 = new Regex(@"\bconvert\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,\s*([\w.]+\s*\(\s*\)|[\w.]+)\s*,\s*110\s*\)", RegexOptions.IgnoreCase);
        static readonly Regex ConvertText = new Regex(@"\bconvert\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,\s*([^,()]+?)\s*\)", RegexOptions.IgnoreCase);

        public static string ToSqlite(string sql)
        {
            var sb = new StringBuilder();
            int limit = -1;
            foreach (var (text, quoted) in Split(sql))
            {
                if (quoted)
                {
                    sb.Append(Literal(text));
                    continue;
                }
                string code = text.Replace("dbo.", "");
                code = Top.Replace(code, m =>
                {
                    limit = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                    return m.Value.Substring(0, 6) + " ";
                });
                code = Regex.Replace(code, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
                // Style 110 (mm-dd-yyyy) text only meets date columns, which SQL Server then compares
                // as dates: here dates are kept as yyyy-MM-dd, so the date itself stands in.
                code = ConvertStyle110.Replace(code, m => "date(" + m.Groups[2].Value + ")");
                code = Regex.Replace(code, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
                code = ConvertText.Replace(code, m => "CAST(" + m.Groups[2].Value + " AS TEXT)");
                // Every + outside quotes becomes ||, so numbers joined by + are concatenated as
                // text here, whereas SQL Server adds them.
                code = code.Replace("+", "||");
                sb.Append(code);
            }
            string result = sb.ToString();
            return limit < 0 ? result : result.TrimEnd().TrimEnd(';') + " LIMIT " + limit;
        }

        /// <summary>
        /// Dates written as dd-MMM-yyyy are kept as yyyy-MM-dd.
        /// </summary>
        static string Literal(string text)
        {
            var m = DateLiteral.Match(text.Substring(1, text.Length - 2));
            if (m.Success && DateTime.TryParseExact(m.Value, "d-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return "'" + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
            return text;
        }

        /// <summary>
        /// The SQL in pieces: code, and quoted literals with their quotes.
        /// </summary>
        static System.Collections.Generic.IEnumerable<(string, bool)> Split(string sql)
        {
            int start = 0;
            int i = 0;
            while (i < sql.Length)
            {
                if (sql[i] != '\'')
                {
                    i++;
                    continue;
                }
                if (i > start)
                    yield return (sql.Substring(start, i - start), false);
                int end = i + 1;
                while (end < sql.Length && !(sql[end] == '\'' && (end + 1 >= sql.Length || sql[end + 1] != '\'')))
                    end += sql[end] == '\'' ? 2 : 1;
                end = Math.Min(end, sql.Length - 1);
                yield return (sql.Substring(i, end - i + 1), true);
                start = i = end + 1;
            }
            if (start < sql.Length)
                yield return (sql.Substring(start), false);
        }
    }
}
