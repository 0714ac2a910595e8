using System;
using System.Configuration;
using System.IO;
using System.Web;

namespace DraroRo.VELVALIO.Services
{
	///<summary>
	///Settings of the running web service, read from Web.Config and help.txt in the web root.
	///</summary>
	public class WSConfigurationUtils
	{
		public static readonly WSConfigurationUtils CurrentReadWriteService = new WSConfigurationUtils();

		public string DeployLoadCommandDetailsSQL
		{
			get { return ConfigurationSettings.AppSettings["DeployLoadCommandDetailsSQL"]; }
		}

		// help.txt holds one "key=URL" line per help page
		public bool GetHelpTxt(string key, ref string url, string connString)
		{
			string file = Path.Combine(HttpRuntime.AppDomainAppPath == null ? AppDomain.CurrentDomain.BaseDirectory : HttpRuntime.AppDomainAppPath, "help.txt");
			if (!File.Exists(file)) return false;
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.StartsWith(key + "="))
				{
					url = line.Substring(key.Length + 1).Trim();
					return true;
				}
			}
			return false;
		}
	}
}
