/* 
Namespace - NetPLUSSetup
Class Name - PLUSSetup

Overview:
This is Platform common DraroRo Setup program        
*/

// External references
using System;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;

namespace NetPLUSSetup
{
	/// <summary>
	/// Registers a fixed list of event sources under a custom Windows event log, then adds an entry
	/// to that log's registry security descriptor. Main builds a PLEvents and calls
	/// VerifyDraroRoEventLog once. That method creates each missing source, writes one entry under
	/// it and then calls CreateEventLogAccess. CreateEventLogAccess reads the log's CustomSD value
	/// through ReadRegistry and writes an extended value back through WriteRegistryValue. Failures
	/// are caught and, where possible, logged rather than thrown.
	/// </summary>
	internal class PLUSSetup
	{
		[STAThread]
		static void Main(string[] args)
		{
			PLEvents plEvents = new PLEvents();
			// Create Draroro event log
			plEvents.VerifyDraroRoEventLog();
			plEvents = null;
		}
	}

	//Event Log Class
	internal class PLEvents
	{
		private const string LogName = "DraroRo";

		// default constructor
		public PLEvents()
		{
		}

		public bool VerifyDraroRoEventLog()
		{
			bool Success = true;
			string strErrorMsg = "";
			// Each name becomes its own source in LogName, so entries from different tools can be
			// told apart.
			string[] PLEventSources = new string[] {"PLUS_DotNet_Setup","Patch Development Kit","Draroro Diagnostic Tool","Plus_Deploywizard","Enterprise Reporting Server","DraroRo Update"};

			try
			{
				foreach (string PLApp in PLEventSources)
				{
					EventLog log = new EventLog(LogName);
					try
					{
						// Creating a source that already exists throws, so the check lets reruns
						// succeed and simply log that the source was found.
						if(!EventLog.SourceExists(PLApp))
						{
							EventLog.CreateEventSource(PLApp, LogName);
							strErrorMsg = PLApp+" event log has been created by the PLUS DotNet Setup Application";
						}
						else
						{
							strErrorMsg = PLApp+" event log previously exists.";
						}
						lock(log)
						{
							log.Source = PLApp;
							log.WriteEntry(strErrorMsg);
						}
						log.Close();
					}
					catch(Exception E)
					{
						lock(log)
						{
							// Falls back to LogName as the source because PLApp could not be
							// registered; an exception here escapes to the outer catch, which
							// stops the loop.
							log.Source = LogName;
							log.WriteEntry("Unable to create the event source for "+PLApp+". " + E.Message,EventLogEntryType.Error);
						}
						log.Close();
					}
				}
			}
			catch(Exception ex)
			{
				try
				{
					StringBuilder sbErrorMsg = new StringBuilder();
					sbErrorMsg.Append("Unable to create the DraroRo event log.\r\n");
					sbErrorMsg.Append(ex.Message.ToString());

					// Reports the failure as a source of the Application log, because LogName
					// itself may not exist.
					if(!EventLog.SourceExists(LogName))
					{
						EventLog.CreateEventSource(LogName,"Application");
					}

					EventLog PLEventLog = new EventLog();
					PLEventLog.Source = LogName;
					lock (PLEventLog)
					{
						PLEventLog.WriteEntry(sbErrorMsg.ToString(),EventLogEntryType.Warning);
					}
					PLEventLog.Close();
				}
				catch(Exception){}
				// Success turns false only on this path; per-source failures caught inside the
				// loop leave it true.
				Success = false;
			}
			//Authenticated users need additional write access to the event log.

			CreateEventLogAccess();
			return Success;
		}

		/// <summary>
		/// Grants access to Event Log Registry key
		/// </summary>
		private void CreateEventLogAccess()
		{
			string strCustomSD = ReadRegistry(Microsoft.Win32.Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\Eventlog\\DraroRo\\", "CustomSD");
			// An empty result means the value or key could not be read, and nothing is written.
			if(strCustomSD.Length > 0)
			{
				// Appends the entry only when absent, so repeated runs do not grow the value.
				if(strCustomSD.IndexOf("(A;;0x0002;;;AU)") == -1)
				{
					string strWriteValue = strCustomSD + "(A;;0x0002;;;AU)";
					bool Success = WriteRegistryValue(Microsoft.Win32.Registry.LocalMachine,"SYSTEM\\CurrentControlSet\\Services\\Eventlog\\DraroRo\\" ,"CustomSD",strWriteValue);
					if(!Success)
					{
						try
						{
							EventLog PLEventLog = new EventLog(LogName);
							PLEventLog.Source = LogName;
							lock (PLEventLog)
							{
								PLEventLog.WriteEntry("An error occurred while attempting to grant registry access to the DraroRo Event Log.",EventLogEntryType.Error);
							}
							PLEventLog.Close();
						}
						catch{}
					}
				}
			}
		}

		public string ReadRegistry(Microsoft.Win32.RegistryKey ReadRootKey, string ReadSubKey, string ReadKey)
		{
			string strReadRegistry = "";
			object objReadRegistry = "";

			try
			{
				Microsoft.Win32.RegistryKey rootWork = ReadRootKey;
				rootWork = rootWork.OpenSubKey(ReadSubKey);
				objReadRegistry	= rootWork.GetValue(ReadKey);
				// A missing key or value yields null, so this throws and the catch returns an
				// empty string.
				if(objReadRegistry.ToString() != "")
				{
					strReadRegistry	= objReadRegistry.ToString();
				}
			}
			catch
			{
				strReadRegistry = "";
			}
			finally
			{
				objReadRegistry = null; 
			}
			return strReadRegistry;
		}

		/// <summary>
		/// Returns false on any exception, such as a missing subkey (OpenSubKey returns null) or a
		/// denied write.
		/// </summary>
		private bool WriteRegistryValue(Microsoft.Win32.RegistryKey WriteRootKey, string WriteSubKey, string WriteKey, string WriteValue)
		{
			bool blnResult = true;
			try
			{
				Microsoft.Win32.RegistryKey rootWork = WriteRootKey;
				Microsoft.Win32.RegistryKey rootSave = rootWork.OpenSubKey(WriteSubKey,true);
				rootSave.SetValue(WriteKey, WriteValue);
				rootWork.Close();
				rootSave.Close();
				rootWork = null;
				rootSave = null; 
			}
			catch
			{			
				blnResult = false;	
			}
			return blnResult;
		}
	}
}
