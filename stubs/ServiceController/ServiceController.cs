// Stand-in for the Windows service control manager behind System.ServiceProcess.ServiceController
// (Mono throws NotImplementedException for Status). Like the SCM, it reads each service from the
// registry, HKLM\SYSTEM\CurrentControlSet\Services\<name>: ImagePath is the command that starts it
// and Port (stand-in only) the local TCP port it listens on. A service whose port accepts a
// connection is Running. Stop sends the service a stop control, GET http://127.0.0.1:<port>/control?stop.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

namespace System.ServiceProcess
{
	internal class ServiceController
	{
		private string Name;

		public ServiceController(string name)
		{
			Name = name;
		}

		private string Setting(string valueName)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + Name);
			if (key == null)
			{
				throw new InvalidOperationException("Service " + Name + " was not found on computer '.'.");
			}
			object value = key.GetValue(valueName);
			key.Close();
			return value == null ? "" : value.ToString();
		}

		public ServiceControllerStatus Status
		{
			get
			{
				int port = Convert.ToInt32(Setting("Port"));
				try
				{
					TcpClient client = new TcpClient();
					client.Connect("127.0.0.1", port);
					client.Close();
					return ServiceControllerStatus.Running;
				}
				catch (SocketException)
				{
					return ServiceControllerStatus.Stopped;
				}
			}
		}

		public void Refresh()
		{
		}

		public void Start()
		{
			string command = Setting("ImagePath");
			if (command == "" || Status == ServiceControllerStatus.Running)
			{
				throw new InvalidOperationException("Cannot start service " + Name + " on computer '.'.");
			}
			Process p = new Process();
			p.StartInfo.FileName = "/bin/sh";
			p.StartInfo.Arguments = "-c \"" + command + " >/dev/null 2>&1 &\"";
			p.StartInfo.UseShellExecute = false;
			p.Start();
			p.WaitForExit();
		}

		public void Stop()
		{
			if (Status != ServiceControllerStatus.Running)
			{
				throw new InvalidOperationException("Cannot stop service " + Name + " on computer '.'.");
			}
			WebClient client = new WebClient();
			client.Proxy = null;
			client.DownloadString("http://127.0.0.1:" + Setting("Port") + "/control?stop");
		}
	}
}
