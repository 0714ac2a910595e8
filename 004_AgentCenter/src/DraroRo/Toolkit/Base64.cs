using System;
using System.Text;

namespace DraroRo.Toolkit {
	/// <summary>
	/// Implementation of Base64 encoding and decoding - not currently used (internally)
	/// </summary>
	public class Base64 {
		/// <summary>
		/// Encodes byte array as base64 ANSI string
		/// </summary>
		/// <returns>encoded string</returns>
		public static string Encode(byte[] bytes) {
			return Convert.ToBase64String(bytes);
		}
		/// <summary>
		/// Encodes as base64 ANSI string
		/// </summary>
		/// <returns>encoded string</returns>
		public static string Encode(string s) {
			// The string is taken as UTF-8 bytes; DecodeUnicode reverses this.
			UTF8Encoding utf8 = new UTF8Encoding();
			byte[] encode_buf = utf8.GetBytes(s);
			return Convert.ToBase64String(encode_buf);
		}
		/// <summary>
		/// Decodes back to byte array
		/// </summary>
		/// <returns>decoded bytes</returns>
		public static byte[] Decode(string codetext) {
			// Convert.FromBase64String throws FormatException on malformed input.
			return Convert.FromBase64String(codetext);
		}
		/// <summary>
		/// Decodes back to unicode string
		/// </summary>
		/// <returns>decoded string</returns>
		public static string DecodeUnicode(string codetext) {
			byte[] origbytes = Convert.FromBase64String(codetext);
			UTF8Encoding utf8 = new UTF8Encoding();
			// The default UTF8Encoding substitutes U+FFFD for invalid byte sequences instead of
			// throwing.
			return utf8.GetString(origbytes);
		}
	}
}
