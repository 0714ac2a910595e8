// Stand-in for Microsoft SQL Server: the TDS 7.4 wire format (packets, tokens, typed values) that
// System.Data.SqlClient speaks, as far as the parts of this product use it.
using System;
using System.IO;
using System.Text;

namespace SqlServer
{
	// A TDS type as given by TYPE_INFO (a column, a parameter or a return value).
	public class TdsType
	{
		public byte Code;		// TDS type token
		public int Len;			// INTN/FLTN/... length; max byte length of char/binary types; -1 = (max)
		public byte Prec, Scale;
		public byte[] Collation;

		public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };	// SQL_Latin1_General_CP1_CI_AS
		public static readonly Encoding Ansi = GetAnsi();

		static Encoding GetAnsi()
		{
			// All non-Unicode text is read and written in this one code page, whatever the
			// collation says, unlike SQL Server. Where code page 1252 is not registered,
			// ISO-8859-1 is used instead, and it differs in bytes 0x80 to 0x9F.
			try { return Encoding.GetEncoding(1252); } catch { return Encoding.GetEncoding("iso-8859-1"); }
		}

		public TdsType(byte code, int len) { Code = code; Len = len; }

		public bool IsChar { get { return Code == 0xA7 || Code == 0xAF || Code == 0x23 || IsUnicode; } }
		public bool IsUnicode { get { return Code == 0xE7 || Code == 0xEF || Code == 0x63; } }
		bool IsBinary { get { return Code == 0xA5 || Code == 0xAD || Code == 0x22; } }
		bool IsLong { get { return Code == 0x23 || Code == 0x63 || Code == 0x22; } }

		public static TdsType Read(BinaryReader r)
		{
			TdsType t = new TdsType(r.ReadByte(), 0);
			switch (t.Code)
			{
				case 0x30: t.Len = 1; t.Code = 0x26; t.Fixed = true; break;		// fixed INT1/2/4/8, BIT, FLT8, DATETIME
				case 0x34: t.Len = 2; t.Code = 0x26; t.Fixed = true; break;
				case 0x38: t.Len = 4; t.Code = 0x26; t.Fixed = true; break;
				case 0x7F: t.Len = 8; t.Code = 0x26; t.Fixed = true; break;
				case 0x32: t.Len = 1; t.Code = 0x68; t.Fixed = true; break;
				case 0x3E: t.Len = 8; t.Code = 0x6D; t.Fixed = true; break;
				case 0x3D: t.Len = 8; t.Code = 0x6F; t.Fixed = true; break;
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: t.Len = r.ReadByte(); break;
				case 0x6A: case 0x6C: t.Len = r.ReadByte(); t.Prec = r.ReadByte(); t.Scale = r.ReadByte(); break;
				case 0x28: break;
				case 0x29: case 0x2A: case 0x2B: t.Scale = r.ReadByte(); break;
				case 0x23: case 0x63: case 0x22:
					t.Len = r.ReadInt32();
					if (t.Code != 0x22) t.Collation = r.ReadBytes(5);
					break;
				default:
					if (!(t.IsChar || t.IsBinary)) throw new NotSupportedException("TDS type 0x" + t.Code.ToString("X2"));
					t.Len = r.ReadUInt16();
					if (t.Len == 0xFFFF) t.Len = -1;
					if (t.IsChar) t.Collation = r.ReadBytes(5);
					break;
			}
			return t;
		}
		public bool Fixed;

		public void Write(Buf b)
		{
			b.B(Code);
			switch (Code)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: b.B((byte)Len); break;
				case 0x6A: case 0x6C: b.B(17); b.B(Prec); b.B(Scale); break;
				case 0x28: break;
				case 0x29: case 0x2A: case 0x2B: b.B(Scale); break;
				default:
					b.U16(Len < 0 ? 0xFFFF : Len);
					if (IsChar) b.Raw(Collation ?? DefaultCollation);
					break;
			}
		}

		static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

		public object ReadValue(BinaryReader r)
		{
			if (IsLong)
			{
				int n = r.ReadInt32();
				if (n == -1) return null;
				return Decode(r.ReadBytes(n));
			}
			if (IsChar || IsBinary)
			{
				if (Len < 0) return ReadPlp(r);
				int n = r.ReadUInt16();
				return n == 0xFFFF ? null : Decode(r.ReadBytes(n));
			}
			int len = Fixed ? Len : r.ReadByte();
			if (len == 0) return null;
			byte[] v = r.ReadBytes(len);
			switch (Code)
			{
				case 0x26: return len == 1 ? (object)v[0] : len == 2 ? (object)BitConverter.ToInt16(v, 0) : len == 4 ? (object)BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
				case 0x68: return v[0] != 0;
				case 0x6D: return len == 4 ? (object)BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
				case 0x6E: return len == 4 ? BitConverter.ToInt32(v, 0) / 10000m : (((long)BitConverter.ToInt32(v, 0) << 32) | BitConverter.ToUInt32(v, 4)) / 10000m;
				case 0x6F:
					if (len == 4) return Base1900.AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
					return Base1900.AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0));
				case 0x24: return new Guid(v);
				case 0x6A: case 0x6C:
					{
						int[] bits = new int[4];
						for (int i = 0; i < 4 && 1 + i * 4 < len; i++) bits[i] = BitConverter.ToInt32(v, 1 + i * 4);
						return new decimal(bits[0], bits[1], bits[2], v[0] == 0, Scale);
					}
				case 0x28: return new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16);
				case 0x2A: case 0x29:
					{
						int tl = Code == 0x29 ? len : len - 3;
						long t = 0;
						for (int i = tl - 1; i >= 0; i--) t = t << 8 | v[i];
						for (int i = Scale; i < 7; i++) t *= 10;
						if (Code == 0x29) return new TimeSpan(t);
						return new DateTime(1, 1, 1).AddDays(v[tl] | v[tl + 1] << 8 | v[tl + 2] << 16).AddTicks(t);
					}
			}
			// Datetimeoffset (0x2B) values end up here and throw, though SQL Server supports them.
			throw new NotSupportedException("TDS type 0x" + Code.ToString("X2"));
		}

		object ReadPlp(BinaryReader r)
		{
			ulong total = r.ReadUInt64();
			if (total == ulong.MaxValue) return null;
			MemoryStream m = new MemoryStream();
			for (int n = r.ReadInt32(); n > 0; n = r.ReadInt32()) m.Write(r.ReadBytes(n), 0, n);
			return Decode(m.ToArray());
		}

		object Decode(byte[] v)
		{
			if (IsBinary) return v;
			return IsUnicode ? Encoding.Unicode.GetString(v) : Ansi.GetString(v);
		}

		// Writes a value (null for NULL) in this type, converting it as SQL Server would.
		public void WriteValue(Buf b, object v)
		{
			if (v is DBNull) v = null;
			if (IsChar || IsBinary)
			{
				byte[] d = null;
				if (v != null)
				{
					if (IsBinary) d = v is byte[] ? (byte[])v : v is Guid ? ((Guid)v).ToByteArray() : Encoding.UTF8.GetBytes(Str(v));
					else d = IsUnicode ? Encoding.Unicode.GetBytes(Str(v)) : Ansi.GetBytes(Str(v));
				}
				if (Len < 0)
				{
					if (d == null) { b.I64(-1); return; }
					b.I64(d.Length);
					if (d.Length > 0) { b.I32(d.Length); b.Raw(d); }
					b.I32(0);
					return;
				}
				if (d == null) { b.U16(0xFFFF); return; }
				if (d.Length > Len && Len > 0) Array.Resize(ref d, Len);
				b.U16(d.Length); b.Raw(d);
				return;
			}
			if (v == null) { b.B(0); return; }
			switch (Code)
			{
				case 0x26:
					{
						long n = v is bool ? ((bool)v ? 1 : 0) : Convert.ToInt64(v, System.Globalization.CultureInfo.InvariantCulture);
						if (Len == 1 ? n < 0 || n > 255 : Len == 2 ? n != (short)n : Len == 4 && n != (int)n)
							throw new OverflowException("Arithmetic overflow error converting expression to data type " + (Len == 1 ? "tinyint." : Len == 2 ? "smallint." : "int."));
						b.B((byte)Len);
						for (int i = 0; i < Len; i++) b.B((byte)(n >> (8 * i)));
						return;
					}
				// Any string other than "0" or "false" (in any case) becomes 1 here, where SQL
				// Server rejects a non-numeric string that is not TRUE or FALSE.
				case 0x68: b.B(1); b.B((byte)(v is string ? ((string)v != "0" && ((string)v).ToLower() != "false" ? 1 : 0) : Convert.ToBoolean(v) ? 1 : 0)); return;
				case 0x6D:
					if (Len == 4) { b.B(4); b.Raw(BitConverter.GetBytes(Convert.ToSingle(v))); }
					else { b.B(8); b.Raw(BitConverter.GetBytes(Convert.ToDouble(v))); }
					return;
				case 0x6E:
					{
						long m = (long)Math.Round(Convert.ToDecimal(v) * 10000m);
						if (Len == 4) { b.B(4); b.I32((int)m); }
						else { b.B(8); b.I32((int)(m >> 32)); b.I32((int)m); }
						return;
					}
				case 0x6F:
					{
						DateTime d = Convert.ToDateTime(v);
						// Minutes are cut off, not rounded as SQL Server's smalldatetime does:
						// 10:00:45 is sent as 10:00 here, not 10:01.
						if (Len == 4) { b.B(4); b.U16((int)(d.Date - Base1900).TotalDays); b.U16((int)d.TimeOfDay.TotalMinutes); return; }
						b.B(8); b.I32((int)(d.Date - Base1900).TotalDays); b.I32((int)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
						return;
					}
				case 0x24: b.B(16); b.Raw((v is Guid ? (Guid)v : v is byte[] ? new Guid((byte[])v) : new Guid(Str(v))).ToByteArray()); return;
				case 0x6A: case 0x6C:
					{
						// Math.Round rounds halves to even, where SQL Server rounds them away from
						// zero: 0.125 at scale 2 gives 0.12 here but 0.13 in SQL Server.
						decimal d = Math.Round(Convert.ToDecimal(v), Scale);
						decimal mag = Math.Abs(d);
						for (int i = 0; i < Scale; i++) mag *= 10;
						mag = decimal.Truncate(mag);
						int[] bits = decimal.GetBits(mag);
						b.B(17); b.B((byte)(d < 0 ? 0 : 1)); b.I32(bits[0]); b.I32(bits[1]); b.I32(bits[2]); b.I32(0);
						return;
					}
				case 0x28: case 0x2A:
					{
						DateTime d = Convert.ToDateTime(v);
						int days = (int)(d.Date - new DateTime(1, 1, 1)).TotalDays;
						if (Code == 0x2A)
						{
							long t = d.TimeOfDay.Ticks;
							for (int i = Scale; i < 7; i++) t /= 10;
							int tl = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
							b.B((byte)(tl + 3));
							for (int i = 0; i < tl; i++) b.B((byte)(t >> (8 * i)));
						}
						else b.B(3);
						b.B((byte)days); b.B((byte)(days >> 8)); b.B((byte)(days >> 16));
						return;
					}
			}
			// Time (0x29) and datetimeoffset (0x2B) values have no case above and throw here,
			// though SQL Server sends both.
			throw new NotSupportedException("TDS type 0x" + Code.ToString("X2"));
		}

		static string Str(object v)
		{
			if (v is bool) return (bool)v ? "1" : "0";
			if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff");
			return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	// A growing little-endian byte buffer for building TDS messages.
	public class Buf
	{
		public MemoryStream M = new MemoryStream();
		public void B(byte v) { M.WriteByte(v); }
		public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
		public void I32(int v) { U16(v & 0xFFFF); U16((v >> 16) & 0xFFFF); }
		public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
		public void Raw(byte[] v) { M.Write(v, 0, v.Length); }
		public void BVarChar(string s) { s = s ?? ""; B((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
		public void UsVarChar(string s) { s = s ?? ""; U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
		public long Length { get { return M.Length; } }

		// Writes a token that starts with its own 2-byte length (ENVCHANGE, LOGINACK, ERROR, INFO).
		public void Token(byte token, Buf body)
		{
			B(token); U16((int)body.Length); Raw(body.M.ToArray());
		}
	}
}
