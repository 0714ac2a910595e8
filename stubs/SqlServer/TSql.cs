// Stand-in for Microsoft SQL Server: turns the T-SQL forms that the product's code sends into MariaDB's,
// and maps MariaDB's column types onto SQL Server's. Generic rewriting rules only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
	public static class TSql
	{
		static readonly Regex Exec = new Regex(@"^\s*exec(?:ute)?\s+(?<name>[\w.\[\]`#]+)(?<rest>.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		static readonly Regex Arg = new Regex(@"^\s*(?:(?<name>@\w+)\s*=\s*)?(?<value>.*?)(?:\s+out(?:put)?)?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		// `exec[ute] proc @a = 1, @b = 'x'` (or positional values) as the whole batch.
		public static bool ParseExec(string sql, out string proc, out List<KeyValuePair<string, string>> args)
		{
			args = new List<KeyValuePair<string, string>>();
			Match m = Exec.Match(sql);
			proc = m.Groups["name"].Value;
			if (!m.Success) return false;
			string rest = m.Groups["rest"].Value;
			if (rest.Trim() == "") return true;
			if (!char.IsWhiteSpace(rest[0])) return false;
			foreach (string a in SplitOutside(rest, ','))
			{
				Match am = Arg.Match(a);
				args.Add(new KeyValuePair<string, string>(am.Groups["name"].Value, Translate(am.Groups["value"].Value)));
			}
			return true;
		}

		// Splits on a character that stands outside quotes.
		static List<string> SplitOutside(string s, char sep)
		{
			List<string> l = new List<string>();
			int start = 0;
			bool q = false;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\'') q = !q;
				else if (s[i] == sep && !q) { l.Add(s.Substring(start, i - start)); start = i + 1; }
			}
			l.Add(s.Substring(start));
			return l;
		}

		static readonly Regex[] Rules = {
			new Regex(@"\[([^\]]*)\]"),									// [name] -> `name`
			new Regex(@"(?<=[\w`])\.\.(?=[\w`])"),						// db..name -> db.name
			new Regex(@"\.(?:dbo|`dbo`)\.", RegexOptions.IgnoreCase),	// db.dbo.name -> db.name
			new Regex(@"(?<![\w.`])(?:dbo|`dbo`)\.", RegexOptions.IgnoreCase),	// dbo.name -> name
		};
		static readonly string[] To = { "`$1`", ".", ".", "" };

		// Rewrites the parts of a batch outside string literals and comments.
		public static string Translate(string sql)
		{
			StringBuilder r = new StringBuilder();
			int i = 0;
			while (i < sql.Length)
			{
				int j = i;
				while (j < sql.Length && sql[j] != '\'' && !(j + 1 < sql.Length && (sql[j] == '-' && sql[j + 1] == '-' || sql[j] == '/' && sql[j + 1] == '*'))) j++;
				string code = sql.Substring(i, j - i);
				for (int k = 0; k < Rules.Length; k++) code = Rules[k].Replace(code, To[k]);
				r.Append(code);
				if (j >= sql.Length) break;
				int e;
				if (sql[j] == '\'')
				{
					e = j + 1;
					while (e < sql.Length && (sql[e] != '\'' || e + 1 < sql.Length && sql[e + 1] == '\'')) e += sql[e] == '\'' ? 2 : 1;
					e++;
				}
				else if (sql[j] == '-') { e = sql.IndexOf('\n', j); if (e < 0) e = sql.Length; }
				else { e = sql.IndexOf("*/", j + 2); e = e < 0 ? sql.Length : e + 2; }
				e = Math.Min(e, sql.Length);
				// MariaDB by default reads a backslash in a string literal as an escape, so
				// doubling it keeps the value the literal has in T-SQL.
				r.Append(sql[j] == '\'' ? sql.Substring(j, e - j).Replace("\\", "\\\\") : sql.Substring(j, e - j));	// no escapes in T-SQL literals
				i = e;
			}
			return r.ToString();
		}

		public static string Bare(string name) { return name.Replace("[", "").Replace("]", "").Replace("`", ""); }

		// [db].[dbo].[proc], db..proc, dbo.proc, proc -> database (or "") and procedure.
		public static void SplitName(string name, out string schema, out string proc)
		{
			string[] parts = Bare(name).Split('.');
			proc = parts[parts.Length - 1];
			schema = parts.Length >= 3 ? parts[parts.Length - 3] : "";
			if (parts.Length == 2 && parts[0].ToLower() != "dbo") schema = parts[0];
		}

		public static string Quote(string name) { return "`" + name.Replace("`", "``") + "`"; }

		// The SqlDbType a MariaDB procedure parameter is derived as (DATA_TYPE, DTD_IDENTIFIER, CHARACTER_MAXIMUM_LENGTH).
		public static SqlDbType MapParameter(string type, string dtd, string maxLength, out int size)
		{
			size = maxLength == null ? 0 : (int)Math.Min(int.MaxValue, long.Parse(maxLength));
			if (size > 4000) size = -1;
			dtd = dtd.ToLower();
			switch (type.ToLower())
			{
				case "int": case "mediumint": return dtd.Contains("unsigned") ? SqlDbType.BigInt : SqlDbType.Int;
				case "smallint": return dtd.Contains("unsigned") ? SqlDbType.Int : SqlDbType.SmallInt;
				case "tinyint": return dtd.StartsWith("tinyint(1)") ? SqlDbType.Bit : dtd.Contains("unsigned") ? SqlDbType.TinyInt : SqlDbType.SmallInt;
				case "bigint": return SqlDbType.BigInt;
				case "bit": case "boolean": return SqlDbType.Bit;
				case "decimal": return SqlDbType.Decimal;
				case "float": return SqlDbType.Real;
				case "double": return SqlDbType.Float;
				case "datetime": case "timestamp": case "date": return SqlDbType.DateTime;
				case "uuid": return SqlDbType.UniqueIdentifier;
				case "binary": case "varbinary": case "tinyblob": case "blob": case "mediumblob": case "longblob": return SqlDbType.VarBinary;
			}
			if (size == 0) size = -1;
			return SqlDbType.NVarChar;
		}

		// The SQL Server type a MariaDB result column is sent as.
		public static TdsType MapColumn(Type t, string typeName, DataRow schema)
		{
			bool computed = schema["BaseTableName"] is DBNull || (string)schema["BaseTableName"] == "";
			long size = schema["ColumnSize"] is DBNull ? 0 : Convert.ToInt64(schema["ColumnSize"]);
			if (t == typeof(bool) || t == typeof(ulong) && typeName.ToUpper().StartsWith("BIT") && size == 1) return new TdsType(0x68, 1);
			if (t == typeof(byte)) return new TdsType(0x26, 1);
			if (t == typeof(sbyte) || t == typeof(short)) return new TdsType(0x26, 2);
			if (t == typeof(ushort) || t == typeof(int)) return new TdsType(0x26, 4);
			if (t == typeof(uint)) return new TdsType(0x26, 8);
			if (t == typeof(long) || t == typeof(ulong)) return new TdsType(0x26, computed && size == 21 ? 4 : 8);	// COUNT(*), CAST(x AS INT): int
			if (t == typeof(float)) return new TdsType(0x6D, 4);
			if (t == typeof(double)) return new TdsType(0x6D, 8);
			if (t == typeof(DateTime)) return new TdsType(0x6F, 8);
			if (t == typeof(Guid)) return new TdsType(0x24, 16);
			// A binary column of up to 8000 bytes is announced as varbinary(8000) here, not with
			// its own declared size as SQL Server would give it; longer or unknown sizes become
			// varbinary(max).
			if (t == typeof(byte[])) return new TdsType(0xA5, size > 0 && size <= 8000 ? 8000 : -1);
			if (t == typeof(decimal))
			{
				TdsType d = new TdsType(0x6A, 17);
				// MariaDB allows a precision of up to 65, SQL Server only 38, so wider columns are
				// announced here as precision 38.
				d.Prec = (byte)Math.Min(38, Math.Max(1, Convert.ToInt32(schema["NumericPrecision"])));
				d.Scale = (byte)Math.Min(d.Prec, Convert.ToInt32(schema["NumericScale"]));
				return d;
			}
			// Any other column becomes nvarchar: 8000 bytes means nvarchar(4000), whatever the
			// column's own length up to 4000, unlike SQL Server, which gives the declared length;
			// anything longer or unknown is nvarchar(max).
			return new TdsType(0xE7, size > 0 && size <= 4000 ? 8000 : -1);
		}
	}
}
