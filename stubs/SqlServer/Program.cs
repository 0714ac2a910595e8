// Stand-in for Microsoft SQL Server: listens for TDS on 127.0.0.1:1433 (and [::1]:1433) and hands every
// login, SQL batch and procedure call to MariaDB through MySqlConnector. MariaDB does the work; this
// program only translates the protocol and the T-SQL forms the product's code sends (see TSql.cs).
// MariaDB is reached at SQLSERVER_MYSQL (default Server=127.0.0.1;Port=3307) with the login's user and password
// (a Windows login, integrated security, as its account's user and password: see Sspi.cs). Port: SQLSERVER_PORT.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace SqlServer
{
	public class Program
	{
		public static string MySql;

		public static void Main(string[] args)
		{
			MySql = Environment.GetEnvironmentVariable("SQLSERVER_MYSQL") ?? "Server=127.0.0.1;Port=3307";
			int port = int.Parse(Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
			TcpListener l4 = new TcpListener(IPAddress.Loopback, port);
			l4.Start();
			try
			{
				TcpListener l6 = new TcpListener(IPAddress.IPv6Loopback, port);
				l6.Start();
				new Thread(delegate() { Accept(l6); }) { IsBackground = true }.Start();
			}
			catch (Exception) { }
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", MariaDB at " + MySql);
			Accept(l4);
		}

		static void Accept(TcpListener l)
		{
			while (true)
			{
				TcpClient c = l.AcceptTcpClient();
				c.NoDelay = true;
				new Thread(delegate() { new Session(c).Run(); }) { IsBackground = true }.Start();
			}
		}
	}

	public class Param
	{
		public string Name;		// as the client sent it, with the @
		public bool Output;
		public TdsType Type;
		public object Value;
	}

	public class Session
	{
		TcpClient client;
		Stream s;
		int packetSize = 4096;
		MySqlConnection db;
		string database = "";
		public Buf o = new Buf();		// the reply being built
		bool more;				// a DONE is pending: the next result must set its MORE bit

		public Session(TcpClient c) { client = c; s = c.GetStream(); }

		// One request at a time. (Mono 6.8's SqlClient sends an attention only after the reply has come,
		// and drops the connection on a command timeout, so a running query is never cancelled.)
		public void Run()
		{
			try
			{
				while (true)
				{
					byte type, status;
					byte[] msg = Receive(out type, out status);
					if (msg == null) break;
					o = new Buf();
					// Request types other than prelogin, login, SQL batch and RPC are not carried
					// out and are only answered with a DONE token, while SQL Server acts on them.
					if (type == 0x12) Prelogin();
					else if (type == 0x10) { if (!Login(msg)) { Send(); break; } }
					else
					{
						if ((status & 0x18) != 0) Reset();
						BinaryReader r = new BinaryReader(new MemoryStream(msg), Encoding.Unicode);
						if (type == 0x01 || type == 0x03 || type == 0x0E) r.ReadBytes(r.ReadInt32() - 4);	// ALL_HEADERS
						if (type == 0x01) Batch(Encoding.Unicode.GetString(msg, (int)r.BaseStream.Position, msg.Length - (int)r.BaseStream.Position));
						else if (type == 0x03) Rpc(r);
						else Done(0xFD, type == 0x06 ? 0x20 : 0, 0, false);
					}
					Send();
				}
			}
			catch (Exception e) { Console.WriteLine("connection ended: " + e.Message); }
			if (db != null) db.Dispose();
			client.Close();
		}

		public byte[] Receive(out byte type, out byte status)
		{
			MemoryStream m = new MemoryStream();
			type = 0; status = 0;
			byte[] h = new byte[8];
			bool first = true;
			while (true)
			{
				if (!ReadFull(h, 8)) return null;
				if (first) { type = h[0]; status = h[1]; first = false; }
				int len = (h[2] << 8 | h[3]) - 8;
				byte[] d = new byte[len];
				if (!ReadFull(d, len)) return null;
				m.Write(d, 0, len);
				if ((h[1] & 1) != 0) return m.ToArray();
			}
		}

		bool ReadFull(byte[] b, int n)
		{
			for (int p = 0; p < n; )
			{
				int k = s.Read(b, p, n - p);
				if (k <= 0) return false;
				p += k;
			}
			return true;
		}

		public void Send()
		{
			byte[] d = o.M.ToArray();
			int max = packetSize - 8, id = 1;
			for (int p = 0; p < d.Length || p == 0; p += max)
			{
				int n = Math.Min(max, d.Length - p);
				bool last = p + n >= d.Length;
				byte[] h = { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, (byte)id++, 0 };
				s.Write(h, 0, 8);
				s.Write(d, p, n);
				if (last) break;
			}
			s.Flush();
			o = new Buf();
		}

		void Prelogin()
		{
			// The client's prelogin message is never read: the same fixed reply goes back whatever
			// options the client asked for, while SQL Server answers the client's own requests,
			// such as for encryption.
			byte[][] opts = { new byte[] { 11, 0, 0x0B, 0xB8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			int off = opts.Length * 5 + 1;
			for (int i = 0; i < opts.Length; i++)
			{
				o.B((byte)i); o.B((byte)(off >> 8)); o.B((byte)off); o.B(0); o.B((byte)opts[i].Length);
				off += opts[i].Length;
			}
			o.B(0xFF);
			foreach (byte[] v in opts) o.Raw(v);
		}

		static string Field(byte[] m, int at, bool password)
		{
			int off = BitConverter.ToUInt16(m, at), len = BitConverter.ToUInt16(m, at + 2) * 2;
			byte[] b = new byte[len];
			Array.Copy(m, off, b, 0, len);
			if (password)
				for (int i = 0; i < len; i++) { int x = b[i] ^ 0xA5; b[i] = (byte)((x << 4 | x >> 4) & 0xFF); }
			return Encoding.Unicode.GetString(b);
		}

		bool Login(byte[] m)
		{
			packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));
			string user = Field(m, 40, false), password = Field(m, 44, true);
			database = Field(m, 68, false);
			if ((m[25] & 0x80) != 0 && !Sspi.Login(m, this, out user, out password))
			{
				Error(18452, "Login failed. The login is from an untrusted domain and cannot be used with Windows authentication.", 14, "");
				Done(0xFD, 2, 0, false);
				return false;
			}
			try
			{
				MySqlConnectionStringBuilder b = new MySqlConnectionStringBuilder(Program.MySql);
				b.UserID = user; b.Password = password; b.Database = database;
				b.AllowUserVariables = true; b.GuidFormat = MySqlGuidFormat.Char36; b.ConvertZeroDateTime = true;
				b.Pooling = false; b.DefaultCommandTimeout = 0;
				db = new MySqlConnection(b.ConnectionString);
				db.Open();
			}
			catch (Exception e)
			{
				Console.WriteLine("login failed: " + e.Message);
				// Every cause of failure gets number 18456, with MariaDB's error text appended,
				// while SQL Server uses other numbers for some causes, such as a database that
				// cannot be opened.
				Error(18456, "Login failed for user '" + user + "'. " + e.Message, 14, "");
				Done(0xFD, 2, 0, false);
				return false;
			}
			Buf t = new Buf(); t.B(1); t.BVarChar(database); t.BVarChar("master"); o.Token(0xE3, t);
			t = new Buf(); t.B(7); t.B(5); t.Raw(TdsType.DefaultCollation); t.B(0); o.Token(0xE3, t);
			t = new Buf(); t.B(2); t.BVarChar("us_english"); t.BVarChar(""); o.Token(0xE3, t);
			t = new Buf(); t.B(4); t.BVarChar(packetSize.ToString()); t.BVarChar("4096"); o.Token(0xE3, t);
			t = new Buf(); t.B(1); t.Raw(new byte[] { 0x74, 0, 0, 4 }); t.BVarChar("Microsoft SQL Server"); t.Raw(new byte[] { 11, 0, 0x0B, 0xB8 }); o.Token(0xAD, t);
			Done(0xFD, 0, 0, false);
			return true;
		}

		void Reset()
		{
			db.ResetConnectionAsync().GetAwaiter().GetResult();
			if (database != "") db.ChangeDatabase(database);
		}

		// ERROR (0xAA) or INFO (0xAB) token.
		void Error(int number, string message, int cls, string proc)
		{
			Buf t = new Buf();
			// The server name is always PLUS and the state and line number always 1, while SQL
			// Server reports its own instance name and the line that failed.
			t.I32(number); t.B(1); t.B((byte)cls); t.UsVarChar(message); t.BVarChar("PLUS"); t.BVarChar(proc); t.I32(1);
			o.Token(cls > 10 ? (byte)0xAA : (byte)0xAB, t);
		}

		void Done(byte token, int status, long count, bool countValid, bool select = false)
		{
			o.B(token); o.U16(status | (countValid ? 0x10 : 0)); o.U16(select ? 0xC1 : 0xC3); o.I64(count);
		}

		void Batch(string sql)
		{
			try
			{
				string proc; List<KeyValuePair<string, string>> args;
				if (TSql.ParseExec(sql, out proc, out args))
				{
					List<Param> ps = new List<Param>();
					foreach (KeyValuePair<string, string> a in args)
						ps.Add(new Param { Name = a.Key, Value = a.Value });
					Call(proc, ps, true);
					Done(0xFD, 0, 0, false);
					return;
				}
				MySqlCommand c = new MySqlCommand(TSql.Translate(sql), db);
				Results(c, 0xFD, true);
			}
			catch (Exception e) { SqlError(e, 0xFD, ""); }
		}

		// MariaDB's error (a SIGNAL '45000' counts as RAISERROR's 50000) as an ERROR token.
		void SqlError(Exception e, byte done, string proc)
		{
			MySqlException m = e as MySqlException;
			ProcException p = e as ProcException;
			if (m == null && p == null) Console.WriteLine(e);
			// Every error goes out with class 16, whatever its cause, while SQL Server's severity
			// depends on the error; MariaDB error numbers other than 1644 pass through unchanged.
			Error(m != null ? (m.Number == 1644 ? 50000 : m.Number) : p != null ? p.Number : 50000, e.Message, 16, proc);
			Done(done, 2, 0, false);
		}

		// Runs a command and writes its result sets, each closed by a DONE/DONEINPROC token.
		void Results(MySqlCommand c, byte done, bool last)
		{
			using (MySqlDataReader r = c.ExecuteReader())
			{
				bool any = false;
				long count = 0;
				do
				{
					if (r.FieldCount == 0) continue;
					if (any) Done(done, 1, count, true, true);
					any = true;
					count = Rows(r);
				}
				while (r.NextResult());
				if (any) Done(done, last ? 0 : 1, count, true, true);
				else Done(done, last ? 0 : 1, Math.Max(0, r.RecordsAffected), r.RecordsAffected >= 0);
			}
		}

		// Writes COLMETADATA and ROW tokens for the current result set; returns the row count.
		long Rows(MySqlDataReader r)
		{
			long start = o.Length, n = 0;
			try
			{
				TdsType[] types = new TdsType[r.FieldCount];
				DataTable schema = r.GetSchemaTable();
				o.B(0x81); o.U16(types.Length);
				for (int i = 0; i < types.Length; i++)
				{
					types[i] = TSql.MapColumn(r.GetFieldType(i), r.GetDataTypeName(i), schema.Rows[i]);
					o.I32(0); o.U16(0x0009);
					types[i].Write(o);
					o.BVarChar(r.GetName(i));
				}
				while (r.Read())
				{
					o.B(0xD1);
					for (int i = 0; i < types.Length; i++)
						types[i].WriteValue(o, r.IsDBNull(i) ? null : r.GetValue(i));
					n++;
				}
			}
			catch (Exception)
			{
				o.M.SetLength(start);	// the error token replaces the unfinished result set
				throw;
			}
			return n;
		}

		void Rpc(BinaryReader r)
		{
			while (r.BaseStream.Position < r.BaseStream.Length)
			{
				int nl = r.ReadUInt16();
				// Procedure IDs other than the one for sp_executesql become the name "?", while
				// SQL Server also runs its other built-in procedures sent by ID, such as
				// sp_prepexec.
				string name = nl == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : new string(r.ReadChars(nl));
				r.ReadUInt16();
				List<Param> ps = new List<Param>();
				while (r.BaseStream.Position < r.BaseStream.Length)
				{
					int len = r.ReadByte();
					if (len == 0x80 || len == 0xFF) break;
					Param p = new Param();
					p.Name = new string(r.ReadChars(len));
					p.Output = (r.ReadByte() & 1) != 0;
					p.Type = TdsType.Read(r);
					p.Value = p.Type.ReadValue(r);
					ps.Add(p);
				}
				try
				{
					if (TSql.Bare(name).ToLower() == "sp_executesql") ExecuteSql(ps);
					else Call(name, ps, false);
				}
				catch (Exception e) { SqlError(e, 0xFE, name); }
			}
		}

		void ExecuteSql(List<Param> ps)
		{
			MySqlCommand c = new MySqlCommand(TSql.Translate((string)ps[0].Value), db);
			// The declaration string in the second parameter is skipped and values are bound by
			// name with MariaDB's own typing, while SQL Server types each parameter from that
			// declaration.
			for (int i = 2; i < ps.Count; i++) c.Parameters.AddWithValue(ps[i].Name, Arg(ps[i].Value));
			Results(c, 0xFF, false);
			o.B(0x79); o.I32(0);
			Done(0xFE, 0, 0, false);
		}

		static object Arg(object v)
		{
			if (v is Guid) return v.ToString();
			return v ?? DBNull.Value;
		}

		// Calls a MariaDB procedure: the caller's @parameters are matched by name (case-insensitively) to
		// the procedure's declared parameters; OUT/INOUT ones come back as RETURNVALUE tokens, and an OUT
		// parameter named RETURN_VALUE as the return status. fromText: values are T-SQL literals (EXEC).
		void Call(string name, List<Param> ps, bool fromText)
		{
			string schema, proc;
			TSql.SplitName(name, out schema, out proc);
			if (!fromText && proc.ToLower() == "sp_procedure_params_100_managed") { DeriveParameters(schema, ps); return; }
			List<string[]> decl = Declared(schema, proc);
			if (decl.Count == 0 && !Exists(schema, proc))
				throw new ProcException(2812, "Could not find stored procedure '" + proc + "'.");
			Param[] bound = new Param[decl.Count];
			for (int i = 0; i < ps.Count; i++)
			{
				int at = -1;
				string pn = (ps[i].Name ?? "").TrimStart('@');
				if (pn == "") at = i;
				else
					for (int k = 0; k < decl.Count; k++)
						if (string.Equals(decl[k][0], pn, StringComparison.OrdinalIgnoreCase)) at = k;
				if (at < 0 || at >= decl.Count)
					throw new ProcException(8145, ps[i].Name + " is not a parameter for procedure " + proc + ".");
				bound[at] = ps[i];
			}
			MySqlCommand c = new MySqlCommand("", db);
			StringBuilder pre = new StringBuilder(), call = new StringBuilder(), post = new StringBuilder();
			int ret = -1;
			for (int k = 0; k < decl.Count; k++)
			{
				string v;
				object val = bound[k] == null ? null : bound[k].Value;
				if (fromText) v = val == null ? "NULL" : (string)val;
				else { v = "@_a" + k; c.Parameters.AddWithValue(v, Arg(val)); }
				if (decl[k][1] == "IN") call.Append(k > 0 ? ", " : "").Append(v);
				else
				{
					pre.Append("SET @_o" + k + " = " + (decl[k][1] == "INOUT" ? v : "NULL") + "; ");
					call.Append(k > 0 ? ", " : "").Append("@_o" + k);
					post.Append(post.Length > 0 ? ", " : "SELECT ").Append("@_o" + k);
					if (decl[k][0].ToUpper() == "RETURN_VALUE") ret = k;
				}
			}
			c.CommandText = pre + "CALL " + (schema != "" ? TSql.Quote(schema) + "." : "") + TSql.Quote(proc) + "(" + call + ")";
			Results(c, 0xFF, false);
			object[] outs = new object[decl.Count];
			if (post.Length > 0)
				using (MySqlDataReader r = new MySqlCommand(post.ToString(), db).ExecuteReader())
				{
					r.Read();
					int j = 0;
					for (int k = 0; k < decl.Count; k++)
						if (decl[k][1] != "IN") { outs[k] = r.IsDBNull(j) ? null : r.GetValue(j); j++; }
				}
			o.B(0x79); o.I32(ret >= 0 && outs[ret] != null ? Convert.ToInt32(outs[ret]) : 0);
			// An EXEC batch gets only the return status: OUTPUT arguments are not written back,
			// while SQL Server assigns them to the batch's variables.
			if (fromText) return;
			for (int i = 0; i < ps.Count; i++)
			{
				if (!ps[i].Output) continue;
				int k = Array.IndexOf(bound, ps[i]);
				object v = decl[k][1] == "IN" ? ps[i].Value : outs[k];
				o.B(0xAC); o.U16(i); o.BVarChar(ps[i].Name); o.B(1); o.I32(0); o.U16(0);
				ps[i].Type.Write(o);
				ps[i].Type.WriteValue(o, v);
			}
			Done(0xFE, 0, 0, false);
		}

		// The procedure's parameters in declared order: name, mode (IN/OUT/INOUT), data type, and the rest
		// of the information_schema row.
		List<string[]> Declared(string schema, string proc)
		{
			MySqlCommand c = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE, DATA_TYPE, DTD_IDENTIFIER, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE " +
				"FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = IFNULL(@s, DATABASE()) AND SPECIFIC_NAME = @p AND ROUTINE_TYPE = 'PROCEDURE' AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION", db);
			c.Parameters.AddWithValue("@s", schema == "" ? null : schema);
			c.Parameters.AddWithValue("@p", proc);
			List<string[]> l = new List<string[]>();
			using (MySqlDataReader r = c.ExecuteReader())
				while (r.Read())
				{
					string[] row = new string[r.FieldCount];
					for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : Convert.ToString(r.GetValue(i));
					l.Add(row);
				}
			return l;
		}

		bool Exists(string schema, string proc)
		{
			MySqlCommand c = new MySqlCommand("SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = IFNULL(@s, DATABASE()) AND ROUTINE_NAME = @p AND ROUTINE_TYPE = 'PROCEDURE'", db);
			c.Parameters.AddWithValue("@s", schema == "" ? null : schema);
			c.Parameters.AddWithValue("@p", proc);
			return Convert.ToInt32(c.ExecuteScalar()) > 0;
		}

		static readonly string[] ParamColumns = { "PARAMETER_NAME", "PARAMETER_TYPE", "MANAGED_DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH",
			"NUMERIC_PRECISION", "NUMERIC_SCALE", "TYPE_CATALOG_NAME", "TYPE_SCHEMA_NAME", "TYPE_NAME", "XML_CATALOGNAME",
			"XML_SCHEMANAME", "XML_SCHEMACOLLECTIONNAME", "SS_DATETIME_PRECISION" };

		// SqlCommandBuilder.DeriveParameters calls [db].[sys].[sp_procedure_params_100_managed] @procedure_name:
		// one row per parameter, @RETURN_VALUE first, then the declared parameters in their order.
		void DeriveParameters(string schema, List<Param> ps)
		{
			string proc = (string)ps[0].Value;
			List<object[]> rows = new List<object[]>();
			if (Exists(schema, proc))
			{
				rows.Add(new object[] { "@RETURN_VALUE", (short)4, (short)SqlDbType.Int, null, (short)10, (short)0 });
				foreach (string[] d in Declared(schema, proc))
				{
					if (d[0].ToUpper() == "RETURN_VALUE") continue;
					int size;
					SqlDbType t = TSql.MapParameter(d[2], d[3], d[4], out size);
					rows.Add(new object[] { "@" + d[0], (short)(d[1] == "IN" ? 1 : d[1] == "INOUT" ? 2 : 3), (short)t, t == SqlDbType.NVarChar || t == SqlDbType.VarBinary ? (object)size : null,
						(short)(d[5] == null ? 0 : int.Parse(d[5])), (short)(d[6] == null ? 0 : int.Parse(d[6])) });
				}
			}
			TdsType str = new TdsType(0xE7, 256), sh = new TdsType(0x26, 2), i4 = new TdsType(0x26, 4);
			TdsType[] types = { str, sh, sh, i4, sh, sh, str, str, str, str, str, str, i4 };
			o.B(0x81); o.U16(types.Length);
			for (int i = 0; i < types.Length; i++) { o.I32(0); o.U16(0x0009); types[i].Write(o); o.BVarChar(ParamColumns[i]); }
			foreach (object[] row in rows)
			{
				o.B(0xD1);
				for (int i = 0; i < types.Length; i++) types[i].WriteValue(o, i < row.Length ? row[i] : null);
			}
			Done(0xFF, 1, rows.Count, true, true);
			o.B(0x79); o.I32(0);
			Done(0xFE, 0, 0, false);
		}
	}

	public class ProcException : Exception
	{
		public int Number;
		public ProcException(int number, string message) : base(message) { Number = number; }
	}
}
