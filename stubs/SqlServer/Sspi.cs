// Stand-in for SQL Server's Windows authentication (integrated security=SSPI): the login's SSPI (SPNEGO)
// tokens go through GSS-API (MIT libgssapi_krb5 with the gss-ntlmssp mechanism, NTLM sign-in) until the
// client is signed in. The Windows accounts are the NTLM_USER_FILE lines DOMAIN:user:password (gss-ntlmssp's
// own file); the account signed in logs into MariaDB as its user with its password.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SqlServer
{
	public static class Sspi
	{
		[StructLayout(LayoutKind.Sequential)]
		struct GssBuffer { public IntPtr Length; public IntPtr Value; }

		const string Lib = "libgssapi_krb5.so.2";
		[DllImport(Lib)] static extern uint gss_accept_sec_context(out uint minor, ref IntPtr context, IntPtr cred, ref GssBuffer input,
			IntPtr bindings, out IntPtr srcName, IntPtr mech, out GssBuffer output, out uint flags, IntPtr time, IntPtr delegated);
		[DllImport(Lib)] static extern uint gss_display_name(out uint minor, IntPtr name, out GssBuffer output, IntPtr type);
		[DllImport(Lib)] static extern uint gss_release_buffer(out uint minor, ref GssBuffer buffer);
		[DllImport(Lib)] static extern uint gss_release_name(out uint minor, ref IntPtr name);
		[DllImport(Lib)] static extern uint gss_delete_sec_context(out uint minor, ref IntPtr context, IntPtr output);

		// The SSPI exchange of a LOGIN7 with fIntSecurity: the token in the login, then SSPI tokens (0xED) and the
		// client's SSPI messages (0x11) until GSS-API completes. Gives the account's MariaDB user and password.
		public static bool Login(byte[] m, Session s, out string user, out string password)
		{
			user = password = null;
			byte[] token = new byte[BitConverter.ToUInt16(m, 80)];
			Array.Copy(m, BitConverter.ToUInt16(m, 78), token, 0, token.Length);
			IntPtr ctx = IntPtr.Zero, name = IntPtr.Zero;
			uint minor, major, flags;
			try
			{
				while (true)
				{
					GssBuffer input = new GssBuffer(), output;
					input.Length = (IntPtr)token.Length;
					input.Value = Marshal.AllocHGlobal(Math.Max(1, token.Length));
					Marshal.Copy(token, 0, input.Value, token.Length);
					major = gss_accept_sec_context(out minor, ref ctx, IntPtr.Zero, ref input, IntPtr.Zero, out name, IntPtr.Zero, out output, out flags, IntPtr.Zero, IntPtr.Zero);
					Marshal.FreeHGlobal(input.Value);
					byte[] reply = new byte[(int)output.Length];
					if (reply.Length > 0) Marshal.Copy(output.Value, reply, 0, reply.Length);
					gss_release_buffer(out minor, ref output);
					if (major > 1) { Console.WriteLine("SSPI login failed: GSS-API major status 0x" + major.ToString("X")); return false; }
					if (major == 0) break;
					s.o.B(0xED); s.o.U16(reply.Length); s.o.Raw(reply);
					s.Send();
					byte type, status;
					token = s.Receive(out type, out status);
					if (token == null || type != 0x11) return false;
					if (name != IntPtr.Zero) gss_release_name(out minor, ref name);
				}
				GssBuffer display;
				if (gss_display_name(out minor, name, out display, IntPtr.Zero) != 0) return false;
				string login = Marshal.PtrToStringAnsi(display.Value, (int)display.Length).TrimEnd((char)0);
				gss_release_buffer(out minor, ref display);
				return Account(login, out user, out password);
			}
			finally
			{
				if (name != IntPtr.Zero) gss_release_name(out minor, ref name);
				if (ctx != IntPtr.Zero) gss_delete_sec_context(out minor, ref ctx, IntPtr.Zero);
			}
		}

		// DOMAIN\user or user@DOMAIN -> the user and password of its NTLM_USER_FILE line.
		static bool Account(string login, out string user, out string password)
		{
			user = login.Substring(login.IndexOf('\\') + 1);
			if (user.IndexOf('@') >= 0) user = user.Substring(0, user.IndexOf('@'));
			password = null;
			string file = Environment.GetEnvironmentVariable("NTLM_USER_FILE");
			if (file == null || !File.Exists(file)) return false;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] f = line.Split(new char[] { ':' }, 3);
				if (f.Length == 3 && string.Equals(f[1], user, StringComparison.OrdinalIgnoreCase)) { user = f[1]; password = f[2]; return true; }
			}
			return false;
		}
	}
}
