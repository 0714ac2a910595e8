/*
 * Reads and writes registry values, reports whether a Windows service is running, and writes to or
 * clears event logs, along with four web account strings loaded from the database. The account
 * fields stay empty until a Main object is assigned to SetMainObj, which runs four SystemConfig
 * queries through it; the PLUS_ getters only return what that load left. ReadRegistry and
 * ServiceStatus report failure through a CheckResult of Failed or Error plus message text instead
 * of throwing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.ServiceProcess;
using Microsoft.Win32;

namespace DalriVan
{
	/// <summary>
	/// Registry, service and event log access, and the web accounts read from the pass store.
	/// </summary>
	public class Windows
	{
		private string Agent = "";
		private string AgentPass = "";
		private string Anon = "";
		private string AnonPass = "";

		public Windows()
		{
		}

		public string PLUS_Agent
		{
			get { return Agent; }
		}

		public string PLUS_AgentPass
		{
			get { return AgentPass; }
		}

		public string PLUS_Anon
		{
			get { return Anon; }
		}

		public string PLUS_AnonPass
		{
			get { return AnonPass; }
		}

		// The web accounts are kept in SystemConfig.
		public Main SetMainObj
		{
			set
			{
				Agent = value.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'PLUS_Agent'", "SystemConfig_Value", CommandType.Text);
				AgentPass = value.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'PLUS_AgentPass'", "SystemConfig_Value", CommandType.Text);
				Anon = value.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'PLUS_Anon'", "SystemConfig_Value", CommandType.Text);
				AnonPass = value.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'PLUS_AnonPass'", "SystemConfig_Value", CommandType.Text);
			}
		}

		public string ReadRegistry(RegistryKey Root, string SubKey, string ValueName, out string Error, out string CheckResult)
		{
			object Value = null;
			try
			{
				// A missing subkey, a missing value and any exception all leave Value null, which
				// gives an empty string, Failed and a message naming the value.
				RegistryKey Key = Root.OpenSubKey(SubKey);
				if (Key != null)
				{
					Value = Key.GetValue(ValueName);
					Key.Close();
				}
			}
			catch
			{
				Value = null;
			}
			if (Value == null)
			{
				Error = "The " + ValueName + " key does not exist";
				CheckResult = "Failed";
				return "";
			}
			Error = "";
			CheckResult = "Success";
			// Values that are not strings come back through ToString, so a DWORD of 1 returns "1".
			return Value.ToString();
		}

		public string ReadRegistry(RegistryKey Root, string SubKey, string ValueName)
		{
			string Error;
			string CheckResult;
			return ReadRegistry(Root, SubKey, ValueName, out Error, out CheckResult);
		}

		public void CreateRegistryKey(RegistryKey Root, string SubKey, string ValueName, string Value)
		{
			// CreateSubKey opens the key if it exists and creates any missing parents; the value
			// is stored as a string, replacing an old one, and failures are not caught.
			RegistryKey Key = Root.CreateSubKey(SubKey);
			Key.SetValue(ValueName, Value);
			Key.Close();
		}

		public string ServiceStatus(string ServiceName, out string CheckResult, out string Error)
		{
			try
			{
				ServiceController MyController = new ServiceController(ServiceName);
				string Status = MyController.Status.ToString();
				// Only Running counts as Success; any other state, e.g. Stopped, gives Failed, but
				// its name is still returned.
				if (MyController.Status == ServiceControllerStatus.Running)
				{
					CheckResult = "Success";
					Error = "";
				}
				else
				{
					CheckResult = "Failed";
					Error = "The " + ServiceName + " service is not running";
				}
				return Status;
			}
			catch (Exception ex)
			{
				// Status throws for an unknown service name, which ends here with the result
				// "Unknown".
				CheckResult = "Error";
				Error = ex.Message;
				return "Unknown";
			}
		}

		public void WriteApplicationLog(string Source, string Message, EventLogEntryType Type)
		{
			try
			{
				if (!EventLog.SourceExists(Source))
				{
					EventLog.CreateEventSource(Source, "Application");
				}
				EventLog.WriteEntry(Source, Message, Type);
			}
			catch
			{
			}
		}

		public bool ClearLog(string LogName)
		{
			try
			{
				EventLog MyLog = new EventLog(LogName, ".");
				MyLog.Clear();
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
