// Stand-in for regedit.exe as started through System.Diagnostics.Process: "/e <file> <key>" exports
// the key and its subkeys to a .reg file, "/s <file>" imports one (string and dword values).
// Any other program is handed to the framework's Process.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace System.Diagnostics
{
	internal class Process
	{
		private ProcessStartInfo Info = new ProcessStartInfo();
		private object Real = null;
		/// <summary>
		/// Has no effect here: this class has no Exited event, while the real Process raises Exited
		/// when this is true.
		/// </summary>
		public bool EnableRaisingEvents;

		public ProcessStartInfo StartInfo
		{
			get { return Info; }
		}

		public bool Start()
		{
			if (Info.FileName.ToLower() != "regedit")
			{
				Real = Activator.CreateInstance(typeof(ProcessStartInfo).Assembly.GetType("System.Diagnostics.Process"));
				Real.GetType().GetProperty("StartInfo").SetValue(Real, Info, null);
				return (bool)Real.GetType().GetMethod("Start", Type.EmptyTypes).Invoke(Real, null);
			}
			string[] args = Info.Arguments.Trim().Split(new char[] {' '}, 3);
			if (args[0].ToLower() == "/e" && args.Length == 3)
			{
				StringBuilder s = new StringBuilder("Windows Registry Editor Version 5.00\r\n");
				Export(args[2].Trim(), s);
				File.WriteAllText(args[1], s.ToString(), Encoding.Unicode);
			}
			else if (args[0].ToLower() == "/s" && args.Length == 2)
			{
				Import(args[1]);
			}
			else
			{
				throw new ArgumentException("regedit: unknown arguments");
			}
			return true;
		}

		public void WaitForExit()
		{
			if (Real != null)
			{
				Real.GetType().GetMethod("WaitForExit", Type.EmptyTypes).Invoke(Real, null);
			}
		}

		private static RegistryKey Hive(string path, out string subKey)
		{
			int i = path.IndexOf('\\');
			subKey = i < 0 ? "" : path.Substring(i + 1);
			string hive = i < 0 ? path : path.Substring(0, i);
			// Only these two hives are recognised, while regedit also accepts HKEY_CLASSES_ROOT,
			// HKEY_USERS and HKEY_CURRENT_CONFIG.
			if (hive.ToUpper() == "HKEY_LOCAL_MACHINE") return Registry.LocalMachine;
			if (hive.ToUpper() == "HKEY_CURRENT_USER") return Registry.CurrentUser;
			throw new ArgumentException("regedit: unknown hive " + hive);
		}

		private static void Export(string path, StringBuilder s)
		{
			string subKey;
			RegistryKey key = Hive(path, out subKey).OpenSubKey(subKey);
			if (key == null)
			{
				throw new ArgumentException("regedit: the key " + path + " does not exist");
			}
			s.Append("\r\n[").Append(path).Append("]\r\n");
			foreach (string name in key.GetValueNames())
			{
				object value = key.GetValue(name);
				s.Append('"').Append(Escape(name)).Append("\"=");
				if (value is int)
				{
					s.Append("dword:").Append(((int)value).ToString("x8")).Append("\r\n");
				}
				else
				{
					// Values that are not int, such as binary or multi-string data, are written as
					// quoted ToString text, where regedit writes hex: forms.
					s.Append('"').Append(Escape(value.ToString())).Append("\"\r\n");
				}
			}
			foreach (string child in key.GetSubKeyNames())
			{
				Export(path + "\\" + child, s);
			}
			key.Close();
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		private static void Import(string file)
		{
			RegistryKey key = null;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					string subKey;
					RegistryKey hive = Hive(line.Substring(1, line.Length - 2), out subKey);
					key = hive.CreateSubKey(subKey);
				}
				else if (line.StartsWith("\"") && key != null)
				{
					int i = 1;
					while (line[i] != '"') i += line[i] == '\\' ? 2 : 1;
					string name = Unescape(line.Substring(1, i - 1));
					string value = line.Substring(i + 2);
					if (value.StartsWith("dword:"))
					{
						key.SetValue(name, Convert.ToInt32(value.Substring(6), 16));
					}
					else
					{
						key.SetValue(name, Unescape(value.Substring(1, value.Length - 2)));
					}
				}
			}
		}

		private static string Unescape(string text)
		{
			return text.Replace("\\\"", "\"").Replace("\\\\", "\\");
		}
	}
}
