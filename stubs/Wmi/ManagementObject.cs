// Stand-in for WMI's System.Management.ManagementObject (Get() is not implemented by Mono), for
// win32_logicaldisk.deviceid="X:" and its FreeSpace. With MONO_IOMAP a drive letter names the
// root file system, so every drive reads the free space of "/".
using System;
using System.IO;

namespace System.Management
{
	internal class ManagementObject
	{
		private string Path;
		private long Free = -1;

		public ManagementObject(string path)
		{
			Path = path;
		}

		public void Get()
		{
			string p = Path.ToLower();
			if (!p.StartsWith("win32_logicaldisk.deviceid=\"") || p.Length != 31 || !Char.IsLetter(p[28]) || p[29] != ':')
			{
				throw new ManagementException("Not found");
			}
			Free = new DriveInfo("/").TotalFreeSpace;
		}

		public object this[string propertyName]
		{
			get
			{
				if (propertyName.ToLower() != "freespace" || Free < 0)
				{
					throw new ManagementException("Not found");
				}
				return (ulong)Free;
			}
		}
	}

	internal class ManagementException : Exception
	{
		public ManagementException(string message) : base(message)
		{
		}
	}
}
