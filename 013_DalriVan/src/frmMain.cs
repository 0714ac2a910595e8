/*
 * Diagnoses and repairs an update-server installation from one Windows Forms window. Checks of
 * registry values, web requests, Windows services and disk space, SQL Server data and agent jobs,
 * and the Application event log each add rows to listView1 through AddToView, which also tallies
 * successes, failures, errors and warnings for the status bar. Loading starts on StartupThread
 * once the form is shown: Startup reads the sConnect connection string from the registry, connects
 * MainObj, fills the header fields and, if the server answers, starts four timers that poll ISAPI
 * counters into the Monitor tab. The two long Tools jobs, SubAgent re-registration and the
 * subscription host change in UpdatePLHOST, run on their own threads, and their Started flags stop
 * btnRun from starting either one twice. Every SQL check depends on MainObj having connected
 * during Startup. When started with -r and -h on the command line, the form hides itself, runs
 * only the host change and closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Data.OleDb;
using System.Data;
using System.Threading;
using System.Management;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Diagnostics;

namespace DalriVan
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		//Registry Check Buttons
		private System.Windows.Forms.Button btnRegistry;
		public string CommandString = "";
		/// <summary>
		/// Per-run tallies filled by AddToView: goodCount counts Success rows, badCount counts
		/// Failed rows and any unrecognised status, and errorCount and warningCount count event-log
		/// rows. StartValidation shows them in the second status panel and then sets all four back
		/// to zero.
		/// </summary>
		private int badCount = 0;
		private int goodCount = 0;
		private int errorCount = 0;
		private int warningCount = 0;

		//Page 1
		private System.Windows.Forms.ImageList imgList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// Its columns are Checked, Status, Value and Info. Each row's Tag holds the check type,
		/// such as SQL or WEB. Registry rows are the exception: their Tag is the key path plus
		/// value name, which listView1_DblClick passes to WriteRegistry.
		/// </summary>
		public System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Label lblSerial;
		private System.Windows.Forms.TextBox txtSerial;
		private System.Windows.Forms.Label lblHost;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rdoAll;
		private System.Windows.Forms.RadioButton rdoRegistry;
		private System.Windows.Forms.RadioButton rdoWeb;
		private System.Windows.Forms.RadioButton rdoWindows;
		private System.Windows.Forms.RadioButton rdoSQL;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblPLUSVer;
		private System.Windows.Forms.Label lblSQLVer;
		//Page 2
		//Crypto Class Declaration
		private Crypto CryptObj = new Crypto();
		//Main Class Declaration
		private Main MainObj = new Main();
		//Windows Class Declaration
		private Windows WinObj = new Windows();
		private System.Windows.Forms.RadioButton rdoEventLog;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// Polling intervals set in InitializeComponent: the success count every 10 s, the failed
		/// count every 120 s, the per-minute success change every 60 s, and the current thread
		/// count every 1 s. The thread-count timer runs only after btnStart switches it on.
		/// </summary>
		private System.Windows.Forms.Timer tmrSuccessCount;
		private System.Windows.Forms.Timer tmrCBLCount;
		private System.Windows.Forms.Timer tmrThreadCount;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Timer tmrSuccessPM;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.TabControl tbMain;
		private System.Windows.Forms.GroupBox grpTools;
		private System.Windows.Forms.CheckBox chkRegAgent;
		private System.Windows.Forms.CheckBox chkDelAgents;
		private System.Windows.Forms.CheckBox chkClearLog;
		//Subscription Host Thread
		private Thread UpdateHOSTThread = null;
		/// <summary>
		/// Both threads are kept as fields so that frmMain_Closing can test IsAlive on them.
		/// btnRun_Click replaces each one with a new Thread every time it starts that job.
		/// </summary>
		private Thread UpdateSubAgentThread = null;
		//Global Threads
		private Thread StartupThread = null;
		//if the update process has been started
		private bool HostProcessStarted = false;
		/// <summary>
		/// Each flag is true only while StartSubAgentThread or StartUpdateHOSTThread is inside its
		/// job. btnRun_Click will not start the same job again until the flag is cleared at the end
		/// of that job.
		/// </summary>
		private bool SubAgentProcessStarted = false;
		//Application Status
		private System.Windows.Forms.StatusBar sbMain;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.CheckBox chkChangeHost;
		/// <summary>
		/// Its trimmed text is the new subscription host passed to UpdatePLHOST. btnRun_Click
		/// accepts the text only if it is non-empty and contains http.
		/// </summary>
		private System.Windows.Forms.ComboBox cboSubURL;
		//Image List
		private System.Windows.Forms.ImageList imageList1;
		//Image Objects
        private System.Windows.Forms.PictureBox picProcess4;
        private System.Windows.Forms.PictureBox picProcess3;
        private System.Windows.Forms.PictureBox picProcess2;
        private System.Windows.Forms.PictureBox picProcess1;
		private System.Windows.Forms.PictureBox picBall;
		/// <summary>
		/// InitializeComponent sets Maximum to 22. UpdatePLHOST resets the bar to Minimum and adds
		/// 2 per completed step, so nine steps reach 18. During a rollback it resets the bar again
		/// and adds 4 per step. It jumps to Maximum when it finishes.
		/// </summary>
		private System.Windows.Forms.ProgressBar progress;
		private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ToolTip toolTipMain;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblThreadPool;
        private System.Windows.Forms.TextBox txtThreadPool;
        private System.Windows.Forms.Label lblThreadLimitSP;
        private System.Windows.Forms.TextBox txtThreadLimitSP;
        private System.Windows.Forms.Label lblThreadLimit;
        private System.Windows.Forms.TextBox txtThreadLimit;
        private System.Windows.Forms.Label lblThreadCount;
        private System.Windows.Forms.TextBox txtThreadCount;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lblCountPM;
        private System.Windows.Forms.TextBox txtCountPM;
        private System.Windows.Forms.Label lblCBLCount;
        private System.Windows.Forms.TextBox txtCBLCount;
        private System.Windows.Forms.Label lblSuccess;
        private System.Windows.Forms.TextBox txtSuccess;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtOffLineComputers;
		//Success Count
		private int Count;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtInconAgentVersion;
        private System.Windows.Forms.Button btnRefreshComp;
        private System.Windows.Forms.CheckBox chkVerifySQLJob;
        private System.Windows.Forms.PictureBox picProcess5;
		//Registry Array
		private string[] strRegKey = new string[10];

		/// <summary>
		/// Only builds the controls. Nothing is read from the registry or database until
		/// frmMain_Shown starts Startup on StartupThread.
		/// </summary>
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Runs a fixed list of registry checks under HKLM in order and adds one row per check.
		/// Each check reads a value through WinObj.ReadRegistry, which returns the stored text as
		/// Status and fills Error and CheckResult. Some checks then override that result with their
		/// own test of the value. They compare the read's not-exists message by exact text and keep
		/// it, so a missing value is reported as missing rather than as invalid. RegValue, the key
		/// path plus value name without the hive, becomes the row Tag so the row can be edited.
		/// </summary>
		private void ReadRegistry()
		{
			//Registry Objects
			RegistryKey RK1 = Registry.LocalMachine;
			//Param Objects
			WebData WD = new WebData();

			//Other Vars
			string ProxyResult = "";
			string CheckResult = "";
			string Checked = "";
			string Status = "";
			string Error = "";
			string RegKey = "";
			string Value = "";
			string RegValue = "";

			// This check passes only when the status reads DONE in any letter case. In that case
			// CheckResult keeps whatever the read returned.
			Checked = "Registry: Discovery Agent Status";
			RegKey = "SOFTWARE\\DraroRo.com\\Discovery Agent\\";
			Value = "Status";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			if (Status.ToUpper() != "DONE")
			{
				CheckResult = "Failed";
				if (Error != "The Status key does not exist")
				{
					Error = "The Discovery Agent has not executed successfully";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Host";
			RegKey = "SOFTWARE\\DraroRo.com\\Discovery Agent\\";
			Value = "Host";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// The host here, and the AccountID and AgentID values below, get no extra test. Their
			// rows show only the read's own CheckResult and Error.
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Proxy";
			RegKey = "SOFTWARE\\DraroRo.com\\Discovery Agent\\";
			Value = "Proxy";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// Here pass or fail comes from a direct request to the site, not from the Proxy value.
			// CheckURL overwrites the CheckResult from the registry read, and only a 407 answer
			// (proxy authentication required) in ProxyResult turns the row into a failure.
			WD.CheckURL("http://www.draroro.com/", false, out ProxyResult, out CheckResult);
			if (ProxyResult == "407")
			{
				CheckResult = "Failed";
				Error = "This server requires proxy authentication";
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Local_DNS_HostName";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\";
			Value = "Local_DNS_HostName";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: LocalDB";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\";
			Value = "LocalDB";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// The comparison is case-sensitive, so a stored yes or No fails with the YES-or-NO
			// message.
			if (Status == "YES" || Status == "NO")
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The LocalDB key does not exist")
				{
					Error = "This field needs to be set to YES or NO";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: SECURE_PREFIX";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\";
			Value = "SECURE_PREFIX";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// Only these two exact prefixes pass. For example, https without the colon and slashes
			// fails.
			if (Status == "http://" || Status == "https://")
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The SECURE_PREFIX key does not exist")
				{
					Error = "This field needs to be set to http:// or https://";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Upload_DLL";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\";
			Value = "Upload_DLL";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// This is an exact, case-sensitive match, so the same path written in another letter
			// case fails.
			if (Status == "/update/gravitixisapi.dll")
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The Upload_DLL key does not exist")
				{
					Error = "The Upload_DLL does not appear to be valid";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: sConnect";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\";
			Value = "sConnect";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			OleDbConnection TestConnection = new OleDbConnection();
			try
			{
				// The stored value is used directly as the connection string. Any exception while
				// setting it or opening the connection lands in the catch, including the one an
				// empty value causes. So a missing sConnect value is reported as a connection
				// failure, not as a missing key.
				TestConnection.ConnectionString = Status;
				TestConnection.Open();
				if (TestConnection.State == System.Data.ConnectionState.Open)
				{
					CheckResult = "Success";
					Error = "";
				}
				else
				{
					CheckResult = "Failed";
					Error = "A connection to the database could not be established";
				}
			}
			catch
			{
				CheckResult = "Failed";
				Error = "A connection to the database could not be established";
			}
			finally
			{
				// This runs after both outcomes. Close on a connection that never opened does
				// nothing, so the test leaves no connection open.
				TestConnection.Close();
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Agent AccountID";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\Agent\\";
			Value = "AccountID";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: AgentID";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\Agent\\";
			Value = "AgentID";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Agent InstallText";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\Agent\\";
			Value = "InstallText";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// InstallText must read exactly Success. The SubAgent check below repeats the same
			// test.
			if (Status == "Success")
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The InstallText key does not exist")
				{
					Error = "The Agent did not register succesfully";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Agent Path";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\Agent\\";
			Value = "Path";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// File.Exists returns false for an empty path, so an unreadable Path value also fails
			// here. The read's own error is kept when the key is missing.
			if (File.Exists(Status))
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The Path key does not exist")
				{
					Error = "GravitixAgentEngine30.dll does not exist at this location";
				}				
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: SubAgent AccountID";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent\\";
			Value = "AccountID";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: SubAgentID";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent\\";
			Value = "AgentID";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: SubAgent InstallText";
			RegKey = "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent\\";
			Value = "InstallText";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			if (Status == "Success")
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The InstallText key does not exist")
				{
					Error = "The SubAgent did not register succesfully";
				}				
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			Checked = "Registry: Storage Directory";
			RegKey = "SOFTWARE\\DraroRo.com\\Update\\ISAPI\\";
			Value = "Storage";
			RegValue = RegKey + Value;
			Status = WinObj.ReadRegistry(RK1, RegKey, Value, out Error, out CheckResult);
			// Directory.Exists also returns false for an empty path, so a missing Storage value
			// fails with the read's error kept.
			if (Directory.Exists(Status))
			{
				CheckResult = "Success";
				Error = "";
			}
			else
			{
				CheckResult = "Failed";
				if (Error != "The Storage key does not exist")
				{
					Error = "The Storage Directory does not exist at this location";
				}
			}
			AddToView(Checked, CheckResult, Status, Error, RegValue);

			WD = null;
		}

		/// <summary>
		/// WriteRegistry writes Value under HKLM at the path taken from a list item's Tag. The path
		/// (which has no hive name) is split on backslashes into strRegKey; all but the last part
		/// form the subkey, and the last part is the value name.
		/// </summary>
		private void WriteRegistry(string RegKey, string Value)
		{
			string FullRegKey = RegKey;
			// Fills strRegKey from slot 0 with the backslash-separated parts. A path of more than
			// 10 parts makes SplitString throw.
			SplitString(FullRegKey, @"\".ToCharArray());
			int i = 0;
			string ValueName = "";
			RegKey = "";

			// strRegKey holds 10 slots and the loop stops at index 9, so a path can have at most 9
			// parts. For example "SOFTWARE\DraroRo.com\Gravitix\LocalDB" gives the subkey
			// "SOFTWARE\DraroRo.com\Gravitix\" and the value name "LocalDB".
			while((strRegKey[i] != null) && (i < 9))
			{
				// A part is the value name when the slot after it is null, because the slots after
				// the last part are null at this point.
				if (strRegKey[i + 1] != null)
				{
					RegKey += strRegKey[i] + "\\";
				}
				else
				{
					ValueName = strRegKey[i];
				}
				i++;
			}

			RegistryKey RK1 = Registry.LocalMachine;
			// CreateSubKey opens the key for writing and first creates any missing parts of the
			// path.
			RK1 = RK1.CreateSubKey(RegKey);
			// The new value is stored as a string, whatever type the existing value had.
			RK1.SetValue(ValueName, Value);
			RK1.Close();

			// Slots 1 to 9 are reset so that the end of the next path can be found at its first
			// null. Slot 0 is left as it is, because Split always returns at least one part and
			// the next SplitString overwrites it.
			i = 1;
			while(i != 10)
			{
				strRegKey[i] = null;
				i++;
			}
			return;
		}

		/// <summary>
		/// Both checks query through MainObj's connection. ValidateJob adds no row at all when that
		/// connection is not open.
		/// </summary>
		private void ReadSQL()
		{
			DupAgentCheck();
			ValidateAgentJobs();
		}

		private void DupAgentCheck()
		{
			string Checked = "SQL: Duplicate Agent Check";
			string CheckResult = "Success";
			string Error = "";

			// The inner queries pick one keeper per AgentName: the highest AgentID among that
			// name's rows with the latest LastContactDate. The left join with the null test then
			// returns every other row. For example, a name with AgentID 5 (older contact) and
			// AgentID 9 (newer contact) returns only 5. Any non-empty AgentID read back means
			// duplicates exist.
			string DupRecords = MainObj.ReadSQLValue("SELECT * FROM UP_Agents a LEFT JOIN (SELECT MAX(a2.AgentID) AgentID FROM UP_Agents a2 JOIN (SELECT AgentName, MAX(LastContactDate) LastContactDate FROM UP_Agents GROUP BY AgentName) as b ON a2.AgentName = b.AgentName AND a2.LastContactDate = b.LastContactDate GROUP BY a2.AgentName) as c ON a.AgentID = c.AgentID WHERE c.AgentID is NULL",
				"AgentID", CommandType.Text);

			if (DupRecords != "")
			{
				CheckResult = "Failed";
				Error = "Duplicate Agents Exist in the Database.";
			}
			AddToView(Checked, CheckResult, "", Error, "SQL");
			return;
		}

		private void ValidateAgentJobs()
		{
			// Each call runs sp_help_job again and adds one row. With the connection open, this
			// makes 18 queries and 18 rows.
			ValidateJob("PLUS: Execute Basic License Stuff Event Check");
			ValidateJob("PLUS: Data CleanUp");
			ValidateJob("PLUS: Create Deployment Event Email");
			ValidateJob("PLUS: Create Failed Subscription Replication Email");
			ValidateJob("PLUS: Execute License Expiration Event Check");
			ValidateJob("PLUS: Import Licenses");
			ValidateJob("PLUS: Create New Agent Email");
			ValidateJob("PLUS: Create New Report Email");
			ValidateJob("PLUS: Remove Package Files");
			ValidateJob("PLUS: Package Repl Request");
			ValidateJob("PLUS: Update Proxy Settings");
			ValidateJob("PLUS: Register Server Agent");
			ValidateJob("PLUS: Import Reports");
			ValidateJob("PLUS: Repl Scheduler");
			ValidateJob("PLUS: Send E-Mail");
			ValidateJob("PLUS: Execute Storage Disk Space Event Check");
			ValidateJob("PLUS: Execute System Disk Space Event Check");
			ValidateJob("PLUS: Validate Agent Policies");

		}

		/// <summary>
		/// Looks up one job by name in the output of msdb..sp_help_job and adds one row for it. The
		/// match ignores letter case. A job fails if enabled is not 1. It also fails if its last
		/// outcome is not 1, unless last_run_date is 0, which sp_help_job reports for a job that
		/// has never run. When both failures apply, the two messages are joined.
		/// </summary>
		private void ValidateJob(string CheckJobName)
		{
			//Other Vars
			string JobName = "";
			string Enabled = "";
			string Success = "";
			string Comment = "";
			bool RESULT = false;
			string Checked = "SQL JOB: " + '"' + CheckJobName + '"';
			string CheckResult = "Success";
			string Error = "";
			string Value = "";

			Application.DoEvents();
			// An empty job name adds no row.
			if (CheckJobName != "")
			{
				try
				{
					OleDbCommand GetSQLValue = new OleDbCommand("EXEC msdb..sp_help_job", MainObj.SQLConnection);
					GetSQLValue.CommandType = CommandType.Text;

					if (MainObj.SQLConnection.State == System.Data.ConnectionState.Open)
					{
						Application.DoEvents();
						OleDbDataReader DReader = GetSQLValue.ExecuteReader();
						// RESULT ends the read loop at the first matching row, so a later row with
						// the same name is never examined.
						while (DReader.Read() && !RESULT)
						{
							JobName = DReader["name"].ToString();
							if (JobName.ToUpper() == CheckJobName.ToUpper())
							{
								Enabled = DReader["enabled"].ToString();
								Comment = DReader["last_run_date"].ToString();
								Success = DReader["last_run_outcome"].ToString();
								CheckResult = "Success";
								Value = "Enabled=" + Enabled + ",Success=" + Success;
								if (Enabled != "1")
								{
									CheckResult = "Failed";
									Error = "The job is not enabled. ";
								}
								// Example: enabled 0, outcome 0 and a nonzero last_run_date give
								// both messages, with the second appended to the first.
								if ((Success != "1") && (Comment != "0"))
								{
									CheckResult = "Failed";
									Error += "The job failed to run successfully on its last attempt.";
								}
								RESULT = true;
							}
						}
						DReader.Close();
						// If no row in the whole list matches, the not-exist text replaces any
						// message.
						if (!RESULT)
						{
							CheckResult = "Failed";
							Error = "The job does not exist.";
						}
						AddToView(Checked, CheckResult, Value, Error, "SQL");
					}
				}
				catch (Exception)
				{
					// Any exception returns without adding a row, so a failed query leaves this
					// job out of the list.
					return;
				}
			}
		}

		/// <summary>
		/// Reads sp_help_job once and adds a row for every job whose category equals the fixed name
		/// (compared in lower case) and whose name starts with the fixed prefix (compared in upper
		/// case). Each row uses the same rules as ValidateJob. Unlike ValidateJob, a job missing
		/// from the server produces no row here.
		/// </summary>
		private void ValidateAgentJobs1()
		{
			//Other Vars
			string JobName = "";
			string Enabled = "";
			string Success = "";
			string Comment = "";
			string Category = "";
			string Checked = "SQL JOB: ";
			string CheckResult = "Success";
			string Error = "";
			string Value = "";

			try
			{
				OleDbCommand GetSQLValue = new OleDbCommand("EXEC msdb..sp_help_job", MainObj.SQLConnection);
				GetSQLValue.CommandType = CommandType.Text;

				if (MainObj.SQLConnection.State == System.Data.ConnectionState.Open)
				{
					Application.DoEvents();
					OleDbDataReader DReader = GetSQLValue.ExecuteReader();
					while (DReader.Read())
					{
						JobName = DReader["name"].ToString();
						Enabled = DReader["enabled"].ToString();
						Comment = DReader["last_run_date"].ToString();
						Success = DReader["last_run_outcome"].ToString();
						Category = DReader["Category"].ToString();
						if ((Category.ToLower() == "draroro") && (JobName.ToUpper().StartsWith("PLUS")))
						{
							Checked = "SQL JOB: " + '"' + JobName + '"';
							CheckResult = "Success";
							Value = "Enabled=" + Enabled + ",Success=" + Success;
							if (Enabled != "1")
							{
								CheckResult = "Failed";
								Error = "The job is not enabled. ";
							}
							if ((Success != "1") && (Comment != "0"))
							{
								CheckResult = "Failed";
								Error += "The job failed to run successfully on its last attempt.";
							}
							AddToView(Checked, CheckResult, Value, Error, "SQL");
						}
					}
					DReader.Close();
				}
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Makes five web requests and adds one row for each. The last bool argument is true for
		/// the two requests labelled HEAD. Error is passed in the Value position and the returned
		/// text in the Message position. As a result, the Value column shows the error text, and
		/// the Info column, which appears only on non-Success rows, shows the returned text.
		/// </summary>
		private void ReadWeb()
		{
			//Other Vars
			string Checked = "";
			string URL = "";
			string CheckResult = "";
			string Value = "";
			string Error = "";
		
			WebData WD = new WebData();
			
			Checked = "Web Request: PLUS_Agent Hit ISAPI";
			URL = MainObj.PLUSServer + "/update/gravitixISAPI.dll?action=test";
			Value = WD.CheckURL(URL, WinObj.PLUS_Agent, WinObj.PLUS_AgentPass, false, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Error, Value, "WEB");

			Checked = "Web Request: PLUS_Agent ISAPI SQL Test";
			URL = MainObj.PLUSServer + "/update/gravitixISAPI.dll?action=sql";
			Value = WD.CheckURL(URL, WinObj.PLUS_Agent, WinObj.PLUS_AgentPass, false, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Error, Value, "WEB");

			Checked = "Web Request: Contact https://www.draroro.com/";
			URL = "https://www.draroro.com/";
			// This request uses no credentials and goes to a fixed address instead of the
			// configured server.
			Value = WD.CheckURL(URL, false, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Error, Value, "WEB");

			Checked = "Web Request: PLUS_Agent HEAD Request to gravitix/";
			URL = MainObj.PLUSServer + "/gravitix/";
			Value = WD.CheckURL(URL, WinObj.PLUS_Agent, WinObj.PLUS_AgentPass, true, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Error, Value, "WEB");

			Checked = "Web Request: Anonymous HEAD Request to gravitix/";
			URL = MainObj.PLUSServer + "/gravitix/";
			// Same URL as the request above, but with the anonymous credentials from WinObj.
			Value = WD.CheckURL(URL, WinObj.PLUS_Anon, WinObj.PLUS_AnonPass, true, out Error, out CheckResult);
			AddToView(Checked, CheckResult, Error, Value, "WEB");

			WD = null;
		}

		/// <summary>
		/// Runs on UpdateHOSTThread. HostProcessStarted and the disabled checkbox keep a second
		/// host change from starting. The opening message box holds this thread until it is
		/// dismissed, and only then does UpdatePLHOST run with the trimmed combo text. Afterwards
		/// the status bar, checkbox, indicator, label and progress bar are reset whatever the
		/// result.
		/// </summary>
		public void StartUpdateHOSTThread()
		{
			HostProcessStarted = true;
			chkChangeHost.Enabled = false;
			sbMain.Panels[0].Text = "Running";
			sbMain.Panels[1].Text = "";
		
			MessageBox.Show("Started the Subscription Host Update Job. This may take a few minutes.");
			bool RESULT =  UpdatePLHOST(cboSubURL.Text.Trim());
			if(RESULT)
			{
				MessageBox.Show("The subscription host was successfully updated.");
			}
			else
			{
				MessageBox.Show("The subscription host failed to update. \r\nCheck the event log for futher details.");
			}

			sbMain.Panels[0].Text = "Ready";
			sbMain.Panels[1].Text = "";
			chkChangeHost.Enabled = true;
			picProcess4.Visible = false;
			HostProcessStarted = false;
			lblProgress.Visible = false;
			progress.Visible = false;
		}

		/// <summary>
		/// Runs on UpdateSubAgentThread. ReregisterSub shows its own result message, so its return
		/// value is not used here. The flag and checkbox are restored afterwards either way.
		/// </summary>
		public void StartSubAgentThread()
		{
			SubAgentProcessStarted = true;
			chkRegAgent.Enabled = false;
			sbMain.Panels[0].Text = "Running";
			sbMain.Panels[1].Text = "";

			MessageBox.Show("Started the Server Agent Registration Job. This may take a few minutes.");
			ReregisterSub();

			
			sbMain.Panels[0].Text = "Ready";
			sbMain.Panels[1].Text = "";
			chkRegAgent.Enabled = true;
			picProcess1.Visible = false;
			SubAgentProcessStarted = false;
		}

		/// <summary>
		/// Runs on StartupThread. The whole form stays disabled while Startup reads settings, so no
		/// button can act on a MainObj that is not yet connected.
		/// </summary>
		public void LoadFormThread()
		{
			sbMain.Panels[0].Text = "Gathering data. Please wait...";
			this.Enabled = false;
			Startup();
			this.Enabled = true;
			sbMain.Panels[0].Text = "Ready";
		}

		/// <summary>
		/// Runs on the thread started by btnRegistry_Click. The Validate button stays disabled
		/// until StartValidation returns, so a second run cannot share the list and counters with
		/// this one.
		/// </summary>
		public void StartValidationThread()
		{
			#region Start Validation
			btnRegistry.Enabled = false;
			StartValidation();
			btnRegistry.Enabled = true;
			#endregion
		}

		/// <summary>
		/// Tests whether the address in txtHost answers within 5 seconds. A 200 or 302 counts as
		/// reachable, and so does a 401, since an answer asking for a login still shows the server
		/// is up. A WebException with no response, such as a name-resolution or timeout failure,
		/// makes the status read throw and returns false. An invalid URL also returns false.
		/// </summary>
		private bool HitPLUS()
		{
			try
			{
				HttpWebRequest oWebRequest = (HttpWebRequest) WebRequest.Create(txtHost.Text);
				oWebRequest.Timeout = 5000;	
				HttpWebResponse oWebResponse =  (HttpWebResponse)oWebRequest.GetResponse();
				if (oWebResponse.StatusCode == HttpStatusCode.OK || oWebResponse.StatusCode == HttpStatusCode.Found)
				{
					oWebResponse.Close();
					return true;
				}
				oWebResponse.Close();
				return false;
			}
			catch(WebException e)
			{
				try
				{
					if (((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.Unauthorized)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Walks the local Application log twice, from the newest entry back. The first pass takes
		/// Error entries from the four listed sources, and the second takes Warning entries from
		/// three of them; the ISAPI source appears only in the first list. Each match becomes an
		/// Error or Warning row tagged LOG, with the event ID and time as Value and the message as
		/// Info, so these rows count toward errorCount and warningCount.
		/// </summary>
		private void ReadEventLog()
		{
			//Other Vars
			string CheckResult = "Error";

			//EVENT LOG CHECK
			EventLog MyEventLog = new EventLog("Application", ".");
			//Obtain the Log entries in a Collection
			EventLogEntryCollection Collection =  MyEventLog.Entries;
			int Number = Collection.Count;
			//Setup the standard Event Log Item
			
			for (int i = Number - 1; i >= 0; i--)
			{
				Application.DoEvents();
				EventLogEntry MyEntry = Collection[i];
				// EntryType.ToString gives the enum name, so this string compare matches Error or
				// Warning exactly.
				if (MyEntry.EntryType.ToString().Equals(CheckResult))
                {
					if ((MyEntry.Source.ToString().Equals("DraroRo Update")) || 
						(MyEntry.Source.ToString().Equals("DraroRo Update Agent")) || 
						(MyEntry.Source.ToString().Equals("GravitixISAPI")) || 
						(MyEntry.Source.ToString().Equals("DraroRo Diagnostic Tool")))
                    {
						//Log Errors
                        AddToView("Event Log: " + MyEntry.Source, "Error",  
							"ID: " + MyEntry.EventID + "   Date: " + MyEntry.TimeGenerated,
							MyEntry.Message, "LOG");
                    }
                }
			}

			CheckResult = "Warning";
			Number = Collection.Count;
			for (int i = Number - 1; i >= 0; i--)
			{
				Application.DoEvents();
				EventLogEntry MyEntry = Collection[i];
				if (MyEntry.EntryType.ToString().Equals(CheckResult))
				{
					if ((MyEntry.Source.ToString().Equals("DraroRo Update")) ||
						(MyEntry.Source.ToString().Equals("DraroRo Update Agent")) || 
						(MyEntry.Source.ToString().Equals("DraroRo Diagnostic Tool")))
					{
						//Log Warnings
						AddToView("Event Log: " + MyEntry.Source, "Warning",
							"ID: " + MyEntry.EventID + "   Date: " + MyEntry.TimeGenerated,
							MyEntry.Message, "LOG");
					}
				}
			}
		}

		/// <summary>
		/// Writes an Error entry under the tool's own source. The finally block only drops the
		/// reference. An exception from WriteEntry, for example when the source cannot be
		/// registered, passes on to the caller.
		/// </summary>
		private static void WriteEventLog(string Message)
		{
			//Create the Event Log Object
			EventLog DraroRoEventLog = new EventLog();
			try
			{
				DraroRoEventLog.Source = "DraroRo Diagnostic Tool";
				//Write to the Event Log
				DraroRoEventLog.WriteEntry(Message, EventLogEntryType.Error);
			}
			finally
			{
				DraroRoEventLog = null;
			}
		}

		/// <summary>
		/// Adds a row for each of five services through WinObj.ServiceStatus. It then adds two
		/// free-space rows, one for the drive holding the install path and one for the drive
		/// holding the storage path, both read from SystemConfig.
		/// </summary>
		private void ReadWindows()
		{
			//Other Vars
			string Checked = "";
			string CheckResult = "";
			string Value = "";
			string Error = "";

			Checked = "Windows Services: DraroRo Update";
			Value = WinObj.ServiceStatus("DraroRo Update", out CheckResult, out Error);
			AddToView(Checked, CheckResult, Value, Error, "SERVICE");


			Checked = "Windows Services: MSSQLSERVER";
			Value = WinObj.ServiceStatus("MSSQLSERVER", out CheckResult, out Error);
			AddToView(Checked, CheckResult, Value, Error, "SERVICE");

			
			Checked = "Windows Services: SQLSERVERAGENT";
			Value = WinObj.ServiceStatus("SQLSERVERAGENT", out CheckResult, out Error);
			AddToView(Checked, CheckResult, Value, Error, "SERVICE");
			

			Checked = "Windows Services: IIS ADMIN";
			Value = WinObj.ServiceStatus("IISADMIN", out CheckResult, out Error);
			AddToView(Checked, CheckResult, Value, Error, "SERVICE");

			
			Checked = "Windows Services: WWW PUBLISHING";
			Value = WinObj.ServiceStatus("W3SVC", out CheckResult, out Error);
			AddToView(Checked, CheckResult, Value, Error, "SERVICE");
			

			//Check disk space. Throw up a flag if the free space is less than 2Gb
			try
			{
				// Only the first character of the stored path is used, as the drive letter. For
				// example, D:\Apps gives D, and the WMI path win32_logicaldisk.deviceid="D:"
				// selects that disk.
				Value = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'InstallPath'",
					"SystemConfig_Value", CommandType.Text);
				// An empty value makes Substring throw, and the catch below reports the drive as
				// Unknown.
				Value = Value.Substring(0,1);
				System.Management.ManagementObject disk = new System.Management.ManagementObject(
					"win32_logicaldisk.deviceid=\"" + Value + ":\"");

				disk.Get();
				// 2147483648 bytes is 2 GiB (2 to the 31st). If WMI returns no FreeSpace value,
				// ToString throws and the catch reports Unknown.
				if (long.Parse(disk["FreeSpace"].ToString()) < 2147483648)
				{
					AddToView("Windows Disk: PLUS Free Space",
						"Failed", disk["FreeSpace"] + " bytes on Drive " + Value + ":", 
						"Drive " + Value + ": is running low on disk space.", "WINDOWS");
				}
				else
				{
					AddToView("Windows Disk: PLUS Free Space",
						"Success", disk["FreeSpace"] + " bytes on Drive " + Value + ":", "", "WINDOWS");
				}
			}
			catch
			{
				AddToView("Windows Disk: PLUS Free Space", "Failed", "Unknown",
					"An error occured reading the disk space where PLUS is installed.", "WINDOWS");
			}

			//Check Storage Directory Disk
			try
			{
				Value = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'Storage'",
					"SystemConfig_Value", CommandType.Text);
				// Uses the same first-letter rule and the same 2 GiB limit as the install drive
				// above.
				Value = Value.Substring(0,1);
				System.Management.ManagementObject disk = new System.Management.ManagementObject(
					"win32_logicaldisk.deviceid=\"" + Value + ":\"");
				disk.Get();

				if (long.Parse(disk["FreeSpace"].ToString()) < 2147483648)
				{
					AddToView("Windows Disk: Storage Free Space",
						"Failed", disk["FreeSpace"] + " bytes on Drive " + Value + ":", 
						"Drive " + Value + ": is running low on disk space.", "WINDOWS");
				}
				else
				{
					AddToView("Windows Disk: Storage Free Space",
						"Success", disk["FreeSpace"] + " bytes on Drive " + Value + ":", "", "WINDOWS");
				}
			}
			catch
			{
				AddToView("Windows Disk: Storage Free Space", "Failed", "Unknown",
					"An error occured reading the disk space on the storage drive.", "WINDOWS");
			}
		}

		/// <summary>
		/// Starts regedit with the given arguments and returns as soon as it has started, without
		/// waiting for it to finish. True means only that the process started; false comes only
		/// from Start throwing. UpdatePLHOST uses /e to export the SubAgent key to SubAgent.reg and
		/// /s to import it back without prompting.
		/// </summary>
		private static bool RegEdit(string Parameters)
		{
			bool RESULT = true;
			//Run the Registry Import File.
			try
			{
				Process p = new Process();
				p.EnableRaisingEvents = false;
				//Make the App RegEdit
				p.StartInfo.FileName = "regedit";
				p.StartInfo.Arguments = Parameters;
				p.Start();
			}
			catch
			{
				RESULT = false;
			}
			return RESULT;
		}

		/// <summary>
		/// Command-line path: the host parsed by ParseFlags goes straight to UpdatePLHOST, and the
		/// result is not used.
		/// </summary>
		private void RunCommandLine(string Command)
		{
			UpdatePLHOST(Command);		
		}

		private void DeleteDupeAgent()
		{
			bool RESULT = false;

			try
			{
				// Deletes the same rows that DupAgentCheck lists. One row per AgentName remains:
				// the highest AgentID among the rows with the latest LastContactDate.
				RESULT = MainObj.ExecuteSQLCommand("DELETE a FROM UP_Agents a LEFT JOIN (SELECT MAX(a2.AgentID) AgentID FROM UP_Agents a2 JOIN (SELECT AgentName, MAX(LastContactDate) LastContactDate FROM UP_Agents GROUP BY AgentName) as b ON a2.AgentName = b.AgentName AND a2.LastContactDate = b.LastContactDate GROUP BY a2.AgentName) as c ON a.AgentID = c.AgentID WHERE c.AgentID is NULL",
					CommandType.Text);
				if (RESULT)
				{
					MessageBox.Show("Duplicate agents have been deleted from the database.", "PL Diagnostic Tool");
				}
				else
				{
					MessageBox.Show("Unable to delete the duplicate agents from the database.", "PL Diagnostic Tool");
				}			
			}
			catch
			{
				MessageBox.Show("Unable to delete duplicate agent records.", "PL Diagnostic Tool");
			}
		}

		/// <summary>
		/// Moves the server to a new subscription host and returns whether the move worked. The
		/// steps run in this order: probe the host, export the SubAgent key to SubAgent.reg, read
		/// the current SubHostURL, stop the update service, delete the SubAgent key, store the new
		/// URL, start the license import, start the service, start agent registration, and wait for
		/// InstallText. A failure after the export and URL read triggers a rollback from the saved
		/// file and URL. SubAgent.reg is deleted at the end either way.
		/// </summary>
		private bool UpdatePLHOST(string NewHost)
		{
			//Ensure the host has a trailing slash
            if (!NewHost.EndsWith("/"))
            {
                NewHost += "/";
            }

            lblProgress.Text = "Checking connection to " + NewHost;
            lblProgress.Refresh();
            // Each run starts the shared bar from empty.
            progress.Value = progress.Minimum;

			//Get the controller for the update service
			ServiceController MyController = new ServiceController("DraroRo Update");
			
			string CurrentURL = "";
			bool RESULT = true;
			// Set only after the export succeeded and the current URL was read. It gates the
			// rollback, so a failure before that point changes nothing and restores nothing.
			bool SubBackedUp = false;
			int tmp1 = 0;
			int tmp2 = 0;
			RegistryKey RK1;
			//Check that the New Host is valid
			//Note: This does not validate licensing;)
			HttpWebRequest oWebRequest = (HttpWebRequest) WebRequest.Create(NewHost);
			// The new host gets up to 60 seconds to answer.
			oWebRequest.Timeout = 60000;
			progress.Increment(2);

			try
			{	
				HttpWebResponse oWebResponse =  (HttpWebResponse)oWebRequest.GetResponse();
				// Only 200 or 302 pass. Any other status that does not raise an exception fails
				// the check.
				if ((oWebResponse.StatusCode != HttpStatusCode.OK) && (oWebResponse.StatusCode != HttpStatusCode.Found))
				{
					RESULT = false;
				}
				oWebResponse.Close();
			}
			catch(WebException e)
			{
				// A 401 is accepted because the host did answer; it is recognised by the exact
				// message text. Any other WebException fails the check and is logged.
				if (e.Message != "The remote server returned an error: (401) Unauthorized.")
				{
					WriteEventLog("Unable to resolve to " + NewHost + ". \r\nError: " + e.Message);
					lblProgress.Text = "Unable to resolve to " + NewHost;
					RESULT = false;
				}
			}
			catch
			{
				lblProgress.Text = "Unable to resolve to " + NewHost;
				WriteEventLog("Unable to resolve to " + NewHost + ".");
				RESULT = false;
			}

            if (RESULT)
            {
                //Backup the subscription agent registry key
                lblProgress.Text = "Backing up SubAgent registry key.";
                // RESULT becomes whether regedit could be started. regedit writes the file to the
                // current working directory.
                RESULT = RegEdit(" /e SubAgent.reg HKEY_LOCAL_MACHINE\\SOFTWARE\\Draroro.com\\Gravitix\\SubAgent");
				progress.Increment(2);

				//Get the current Subscription Host and store it
				lblProgress.Text = "Checking the current Subscription Host URL.";
				CurrentURL = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SubHostURL'",
					"SystemConfig_Value", CommandType.Text);
				progress.Increment(2);

				// An empty current URL stops the job here, before anything has been changed.
				if(CurrentURL == "")
				{
					RESULT = false;
				}
				//Now stop the service
				if (RESULT)
				{	
					// From here on, any failure sets RESULT false and leads to the rollback below.
					SubBackedUp = true;
					try
					{
						progress.Increment(2);

						//If the service is running stop it
						if (!MyController.Status.Equals(ServiceControllerStatus.Stopped))
						{
							lblProgress.Text = "Stopping the DraroRo Update service.";
							MyController.Stop();
							MyController.Refresh();
						}

						// Polls up to 12 times with a 6-second sleep between polls, so the wait is
						// about 72 seconds. tmp2 * 6 is the countdown shown, which starts at 72.
						tmp1 = 0;
						tmp2 = 12;
						bool done = false;
						do
						{
							Application.DoEvents();
							lblProgress.Text = "Waiting for DraroRo Update service to Stop. " + (tmp2 * 6) +  " seconds until timeout.";
							
							if(MyController.Status.Equals(ServiceControllerStatus.Stopped))
							{
								done = true;
								RESULT = true;
							}
							Application.DoEvents();
							MyController.Refresh();
							
							if(!done)
							{
								Thread.Sleep(6 * 1000);
							}
							tmp1++;
							tmp2--;
						}while (!done && tmp1 < 12);

						// If the service is still running after the wait, the job fails and the
						// rollback starts.
						if (!done)
						{
							lblProgress.Text = "Unable to stop the DraroRo Update Service.";
							WriteEventLog("An error occured while attempting to stop the DraroRo Update service.");
							RESULT = false;
						}
					}
					catch (Exception ex)
					{
						WriteEventLog("An error occured while attempting to stop the DraroRo Update service. \r\n Error:" + ex.Message);
						lblProgress.Text = "Unable to stop the DraroRo Update Service.";
						RESULT = false;
					}

					//If Stopped
					if (RESULT)
					{
						progress.Increment(2);
						if (MyController.Status.Equals(ServiceControllerStatus.Stopped))
						{
							try
							{
								//The service is now stopped, so delete the current subscription agent key
								lblProgress.Text = "Checking the current Subscription Agent key.";
								RK1 = Registry.LocalMachine;
								string KeyName = "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent";
								// OpenSubKey returns null when the key is missing, so the delete
								// runs only when there is a key to delete.
								RegistryKey OpenedKey = RK1.OpenSubKey(KeyName);
								if (OpenedKey != null)
								{
									lblProgress.Text = "Deleting the current Subscription Agent key.";
									// DeleteSubKeyTree removes the key with all its subkeys and
									// values, so the registration below writes a fresh SubAgent
									// key.
									RK1.DeleteSubKeyTree(KeyName);
								}
							}
							catch (Exception ex)
							{
								WriteEventLog("An error occured while attempting to delete the SubAgent registry key. \r\n Error:" + ex.Message);
								lblProgress.Text = "Unable to delete the current Subscription Agent key.";
								RESULT = false;
							}

							//Update the sql server with the new host
							lblProgress.Text = "Updating the Subscription Host URL.";
							progress.Increment(2);
							// Single quotes are doubled because the URL is built into the SQL
							// text. A failure from the key delete above is replaced when the
							// register job sets RESULT, so that delete alone does not cause a
							// rollback; a failed update here does, after the registration.
							bool HostUpdated = MainObj.ExecuteSQLCommand("UPDATE SystemConfig SET SystemConfig_Value = '" + NewHost.Replace("'", "''") 
								+ "' WHERE SystemConfig_Name = 'SubHostURL'", CommandType.Text);

							if (!HostUpdated)
							{
								WriteEventLog("An error occured while updating the subhost url.");
								lblProgress.Text = "Unable to update the Subscription Host URL.";
							}

							lblProgress.Text = "Initializing License Replication.";
							progress.Increment(2);
							//Import License Job
							bool Replicate = MainObj.ExecuteSQLCommand("EXEC msdb..sp_start_job @job_name='PLUS: Import Licenses'", CommandType.Text);
							// The 15-second pause follows only a successful job start. A failed
							// start is logged but does not change RESULT.
							if (Replicate)
							{
								Thread.Sleep(15 * 1000);
							}
							else
							{
								WriteEventLog("An error occured while attempting to start License Replication.");
								lblProgress.Text = "Unable to start License Replication.";
							}
	

							//Now restart the update service
							//Just start it, the agent doesnt care
							try
							{
								progress.Increment(2);
								// If the service does not reach Running within about 72 seconds,
								// only the label changes. Only an exception in this block sets
								// RESULT false.
								if(!MyController.Status.Equals(ServiceControllerStatus.Running))
								{
									lblProgress.Text = "Starting the DraroRo Update Service.";
									MyController.Start();
									MyController.Refresh();
								}

								tmp1 = 0;
								tmp2 = 12;
								bool done = false;
								do
								{
									Application.DoEvents();
									lblProgress.Text = "Waiting for the DraroRo Update Service to start. " + (tmp2 * 6) +  " seconds remaining until timeout.";
							
									if(MyController.Status.Equals(ServiceControllerStatus.Running))
									{
										done = true;
									}
									Application.DoEvents();
									MyController.Refresh();
							
									if(!done)
									{
										Thread.Sleep(6 * 1000);
									}
									tmp1++;
									tmp2--;
								}while (!done && tmp1 < 12);

								if (!done)
								{
									lblProgress.Text = "Unable to start the DraroRo Update Service.";
								}
							}
							catch (Exception ex)
							{
								WriteEventLog("An error occured while attempting to start the DraroRo Update service. \r\n Error:" + ex.Message);
								lblProgress.Text = "Unable to start the DraroRo Update Service.";
								RESULT = false;
							}

							//Update Completed Now Start the Resub Process
							lblProgress.Text = "Re-registering the Subscription Agent.";
							progress.Increment(2);
							// sp_start_job returns once the job has started, not when it ends.
							// That is why completion is detected by polling InstallText below.
							RESULT = MainObj.ExecuteSQLCommand("EXEC msdb..sp_start_job @job_name='PLUS: Register Server Agent'", CommandType.Text);

							if (!RESULT)
							{
								WriteEventLog("An error occured while attempting to re-register the subscription agent.");
								lblProgress.Text = "Unable to reregister the Subscription Agent.";
							}

							// Up to 30 polls, 6 seconds apart, for about 180 seconds. The
							// countdown shown starts at 180.
							tmp1 = 0;
							tmp2 = 30;
							bool registered = false;
							do
							{
								Application.DoEvents();
								lblProgress.Text = "Waiting for the Subscription Agent to finish registration. " + (tmp2 * 6) +  " seconds remaining until timeout.";
							
								RegistryKey MyHKLM = Registry.LocalMachine;
								try
								{
									// InstallText equal to success in any letter case means
									// registration is done. An empty value means it is still
									// running, so polling continues. Any other text is the
									// registration error and is logged.
									string installText = WinObj.ReadRegistry(MyHKLM, "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent", "InstallText");
									if(installText.ToLower() == "success".ToLower())
									{
										registered = true;
										// The new host is written to the registry only once
										// registration has succeeded with it, so a rolled-back
										// attempt leaves the old PLHOST value in place.
										if (HostUpdated)
											WinObj.CreateRegistryKey(MyHKLM, "SOFTWARE\\DraroRo\\Update Server", "PLHOST", NewHost);
									}
									else if (installText.ToLower() != "")
									{
										WinObj.WriteApplicationLog(MainObj.AppTitle, "The Subcription Agent failed to register.\r\nError:" + installText, EventLogEntryType.Error);
										// 31 becomes 32 after the increment below, which is at
										// least 30 and so ends the loop at once.
										tmp1 = 31;
									}
									// RESULT reflects only the latest poll. The test after the
									// loop decides the final outcome.
									RESULT = true;
								}
								catch
								{
									RESULT = false;
								}

								Application.DoEvents();
							
								if(!registered)
								{
									Thread.Sleep(6 * 1000);
								}
								tmp1++;
								tmp2--;
							}while (!registered && tmp1 < 30);

							// The job fails and rolls back if registration never reported success
							// or if the URL update failed.
							if (!registered || !HostUpdated)
							{
								RESULT = false;
							}
						}
					}
				}
			}

			//Rollback if an error has occured
			if (!RESULT)
			{
				// The rollback needs the backup, so it runs only when SubBackedUp is set. Earlier
				// failures simply return false.
				if (SubBackedUp)
				{
					//Restore the database
					WriteEventLog("An error occured while attempting to update the subscription host. \r\n Rolling back to the original configuration");

                    // The label stays red until btnRun_Click sets it back to black for the next
                    // run.
                    lblProgress.ForeColor = Color.Red;
					lblProgress.Text = "An error occured while attempting to update the subscription host. Rolling back to the original configuration.";
                    // The bar restarts from empty, and each of the four rollback steps adds 4.
                    progress.Value = progress.Minimum;
					try
					{
						//Check if updateserver is running
						progress.Increment(4);
						// The service is stopped before the key is touched, in the same order as
						// the forward path.
						if (!MyController.Status.Equals(ServiceControllerStatus.Stopped))
						{
							lblProgress.Text = "Stopping the DraroRo Update service.";
							MyController.Stop();
						}
						
						tmp1 = 0;
						tmp2 = 12;
						bool done = false;
						do
						{
							Application.DoEvents();
							lblProgress.Text = "Waiting for DraroRo Update service to Stop. " + (tmp2 * 6) +  " seconds until timeout.";
							
							if (MyController.Status.Equals(ServiceControllerStatus.Stopped))
							{
								done = true;
							}
							Application.DoEvents();
							MyController.Refresh();
							
							if(!done)
							{
								Thread.Sleep(6 * 1000);
							}
							tmp1++;
							tmp2--;
						}while (!done && tmp1 < 12);

						if (!done)
						{
							lblProgress.Text = "Unable to stop the DraroRo Update Service.";

						}
					}
					catch (Exception ex)
					{
						WriteEventLog("RollBack: An error occured while attempting to stop the DraroRo Update service. \r\n Error:" + ex.Message);
						lblProgress.Text = "Unable to stop the DraroRo Update Service.";
					}

					//Check if the SubAgent Registry Key exists
					try
					{
						progress.Increment(4);
						lblProgress.Text = "Checking the current Subscription Agent key.";
						RK1 = Registry.LocalMachine;
						string KeyName = "SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent";
						RegistryKey OpenedKey = RK1.OpenSubKey(KeyName);
						if (OpenedKey != null)
						{
							lblProgress.Text = "Deleting the current Subscription Agent key.";
							// The key left by the failed attempt is removed first because a
							// regedit import adds to existing keys. Deleting it means the restored
							// key holds only the backed-up values.
							RK1.DeleteSubKeyTree(KeyName);
						}
					}
					catch (Exception ex)
					{
						WriteEventLog("RollBack: An error occured while attempting to delete the SubAgent registry key. \r\n Error:" + ex.Message);
						lblProgress.Text = "Unable to delete the current Subscription Agent key.";
					}
					
					lblProgress.Text = "Restoring the original Subscription Agent key.";
					// Imports SubAgent.reg silently. The result is not checked, and the code does
					// not wait for regedit to finish.
					RegEdit(" /s SubAgent.reg");
					progress.Increment(4);

					//Reapply the old host
					if (CurrentURL == "")
					{
						CurrentURL = "https://www.draroro.com/update/";
					}
					lblProgress.Text = "Restoring the original Subscription Host URL to " + CurrentURL + ".";
					// Puts back the URL read before the change, with single quotes doubled.
					bool RestoreDB = MainObj.ExecuteSQLCommand("UPDATE SystemConfig SET SystemConfig_Value = '" + CurrentURL.Replace("'", "''") 
						+ "' WHERE SystemConfig_Name = 'SubHostURL'", CommandType.Text);

					if (!RestoreDB)
					{
						WriteEventLog("RollBack: An error occured while updating the subhost url.");
						lblProgress.Text = "Unable to restore the Subscription Host URL.";
					}
					
					//Restart the Update Service
					try
					{
						progress.Increment(4);
						if(!MyController.Status.Equals(ServiceControllerStatus.Running))
						{
							lblProgress.Text = "Starting the DraroRo Update Service.";
							MyController.Start();
							MyController.Refresh();
						}

						// Uses the same 12-poll, 6-second wait as before. A failure to start
						// changes only the label.
						tmp1 = 0;
						tmp2 = 12;
						bool done = false;
						do
						{
							lblProgress.Text = "Waiting for the DraroRo Update Service to start. " + (tmp2 * 6) +  " seconds remaining until timeout.";
							
							if(MyController.Status.Equals(ServiceControllerStatus.Running))
							{
								done = true;
							}
							Application.DoEvents();
							MyController.Refresh();
							
							if(!done)
							{
								Thread.Sleep(6 * 1000);
							}
							tmp1++;
							tmp2--;
						}while (!done && tmp1 < 12);

						if (!done)
						{
							lblProgress.Text = "Unable to start the DraroRo Update Service.";
						}
					}
					catch (Exception ex)
					{
						WriteEventLog("RollBack: An error occured while attempting to start the DraroRo Update service. \r\n Error:" + ex.Message);
						lblProgress.Text = "Unable to start the DraroRo Update Service.";
					}
				}
			}

			//Get Rid of the file
			try
			{
				lblProgress.Text = "Deleting the Subscription Agent backup key.";
				// Runs after both success and rollback. File.Delete does not throw when the file
				// is absent, so the catch covers other errors, such as denied access.
				File.Delete("SubAgent.reg");
			}
			catch (Exception ex)
			{
				WriteEventLog("RollBack: An error occured while attempting to delete the SubAgent registry file. \r\n Error:" + ex.Message);
			}

            lblProgress.Text = "";
            // The bar is left full and the label cleared. StartUpdateHOSTThread then hides both.
            progress.Value = progress.Maximum;
			return RESULT;
		}

		/// <summary>
		/// Deletes the SubAgent key, starts the agent registration job, and polls InstallText every
		/// 6 seconds, up to 40 times (about 240 seconds). It then shows a message box with the
		/// outcome.
		/// </summary>
		private bool ReregisterSub()
		{
			bool RESULT = false;

			try
			{
				//Remove the key
				RegistryKey HKLM = Registry.LocalMachine;
				// DeleteSubKeyTree throws when the key does not exist. The empty catch lets the
				// job start anyway.
				HKLM.DeleteSubKeyTree("SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent");
			}
			catch
			{
			}

			try
			{
				//Run the Job
				RESULT = MainObj.ExecuteSQLCommand("EXEC msdb..sp_start_job @job_name='PLUS: Register Server Agent'",
					CommandType.Text);

				//Wait for the process to finish
				//tmp1 counts the 6 second waits, up to 40 before timeout
				int tmp1 = 0;
				bool done = false;
				do
				{
					try
					{
						RegistryKey HKLM = Registry.LocalMachine;
						// Until the job recreates the key, OpenSubKey returns null and the
						// GetValue call throws into the catch, which keeps polling. A missing
						// InstallText value has the same effect.
						HKLM = HKLM.OpenSubKey("SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent");
						object installText = HKLM.GetValue("InstallText");
						if(installText.ToString().ToLower() == "Success".ToLower())
						{
							done = true;
						}
						else if (installText.ToString().ToLower() != "")
						{
							WinObj.WriteApplicationLog(MainObj.AppTitle, "The Subcription Agent failed to register.\r\nError:" + installText.ToString(), EventLogEntryType.Error);
							// 40 becomes 41 after the increment, so an error text ends the loop at
							// once.
							tmp1 = 40;
						}
					}
					catch
					{
						RESULT = false;
					}

					Application.DoEvents();
							
					if(!done)
					{
						Thread.Sleep(6 * 1000);
					}
					tmp1++;
				}while (!done && tmp1 < 40);

				// Only a "Success" in InstallText counts; an error text or the timeout does not.
				RESULT = done;
				if (RESULT)
				{
					MessageBox.Show("The Subscription Agent was successfully registered.", "PL Diagnostic Tool");
				}
				else
				{
					MessageBox.Show("The Subscription Agent registration did not complete.", "PL Diagnostic Tool");

				}	
			}
			catch
			{
				MessageBox.Show("Unable to re-register the SubAgent.", "PL Diagnostic Tool");
			}
			return RESULT;
		}

		/// <summary>
		/// Called at startup, by Refresh and every 10 seconds by tmrSuccessCount. The text is shown
		/// exactly as the server returned it.
		/// </summary>
		public void ReadXMLSuccessCount()
		{
			WebData WD = new WebData();
			txtSuccess.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=SuccessCount",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			WD = null;
		}

        /// <summary>
        /// Shows how much the success counter changed since the previous call; tmrSuccessPM calls
        /// this every 60 seconds. Example: with Count at 1200 and a new reading of 1275, the box
        /// shows 75 and 1275 is stored. If Startup found no starting value, Count is 0 and the
        /// first figure is the whole total.
        /// </summary>
        public void ReadXMLSuccessCountPM()
		{
            int Count1 = 0;
			WebData WD = new WebData();
            Count1 = System.Convert.ToInt32(WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=SuccessCount",
                WinObj.PLUS_Agent, WinObj.PLUS_AgentPass));
            int Diff = Count1 - (Count);
            txtCountPM.Text = Diff.ToString();
            Count = Count1;
			WD = null;
		}

		/// <summary>
		/// tmrCBLCount refreshes this every 120 seconds.
		/// </summary>
		public void ReadXMLCBLCount()
		{
			WebData WD = new WebData();
			txtCBLCount.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=CBLCount",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			WD = null;
		}

		/// <summary>
		/// tmrThreadCount refreshes this every second while btnStart shows Stop.
		/// </summary>
		public void ReadXMLThreadCount()
		{
			WebData WD = new WebData();
			txtThreadCount.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=ThreadCount",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			WD = null;
		}

		/// <summary>
		/// Reads three limit values in one call. No timer calls this; only Startup, StartValidation
		/// and btnRefresh_Click do.
		/// </summary>
		public void ReadXMLThreadLimit()
		{
			WebData WD = new WebData();
			txtThreadLimit.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=ThreadLimit",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			txtThreadLimitSP.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=ThreadLimitSP",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			txtThreadPool.Text = WD.ReadXMLRequestValue(MainObj.PLUSServer + "/update/gravitixISAPI.dll?Action=GetCounter&Counter=ThreadPool",
				WinObj.PLUS_Agent, WinObj.PLUS_AgentPass);
			WD = null;
		}

		public void AgentMonitor()
		{
			int TmpComputerVersionCount = 0;
			string TmpGetComputerVersionCount = "";
			string AgentID = "";
			string AgentVersion = "";

            txtOffLineComputers.Text = MainObj.ReadSQLValue("SELECT Count(Status) AS OfflineAgentCount FROM vAgents_Status WHERE Status = -2",
				"OfflineAgentCount", CommandType.Text);

			AgentID = WinObj.ReadRegistry(Registry.LocalMachine, "SOFTWARE\\DraroRo.com\\Gravitix\\Agent\\", "AgentID");
			AgentVersion = MainObj.ReadSQLValue(
				"SELECT AgentVersion FROM UP_Agents WHERE AgentID = '" + AgentID.Replace("'","''") + "'", "AgentVersion", CommandType.Text);
			// This count of all other agents is shown only until the loop below finishes, when the
			// older-version count replaces it.
			txtInconAgentVersion.Text = MainObj.ReadSQLValue(
				"SELECT Count(AgentVersion) AS AgentCount FROM UP_Agents WHERE AgentID <> '" + AgentID.Replace("'","''") + "'", "AgentCount", CommandType.Text);
			//have to check each version manually
			try
			{
				OleDbCommand GetSQLValue = new OleDbCommand("SELECT AgentVersion FROM UP_Agents", MainObj.SQLConnection);
				GetSQLValue.CommandType = CommandType.Text;

				if (MainObj.SQLConnection.State == System.Data.ConnectionState.Open)
				{
					Application.DoEvents();
					OleDbDataReader DReader = GetSQLValue.ExecuteReader();
					while (DReader.Read())
					{
						TmpGetComputerVersionCount = DReader["AgentVersion"].ToString();
						if (TmpGetComputerVersionCount != "")
						{
							if (TmpGetComputerVersionCount != AgentVersion)
							{
								// True when the local version is strictly greater than this row's
								// version. Identical strings were already skipped above.
								if (CompareVersionNumbers(AgentVersion, TmpGetComputerVersionCount))
								{
									TmpComputerVersionCount = TmpComputerVersionCount + 1;
								}
							}
						}
					}
					DReader.Close();
				}
			}
			catch (Exception Ex)
			{
				// An error shows a message box, and the count gathered so far is still written
				// below.
				MessageBox.Show(Ex.Message);
			}
			txtInconAgentVersion.Text = TmpComputerVersionCount.ToString();

		}

		/// <summary>
		/// Adds one result row: Text, then Status and Value, then Message, except that Success rows
		/// get no Info column. The image index is 1 for Success, 0 for Failed, 2 for Error and 3
		/// for Warning, and the matching counter goes up. Type becomes the row Tag.
		/// </summary>
		public void AddToView(string Text, string Status, string Value, string Message, string Type)
		{
			ListViewItem MyItem = new ListViewItem();
			MyItem = new ListViewItem();
			MyItem.Text = Text;

			switch(Status)
			{
				case "Success":
					MyItem.SubItems.Add(Status);
					MyItem.SubItems.Add(Value);
					MyItem.ImageIndex = 1;
					MyItem.Tag = Type;
					listView1.Items.Add(MyItem);
					goodCount++;
					break;
				case "Failed":
					MyItem.SubItems.Add(Status);
					MyItem.SubItems.Add(Value);
					MyItem.SubItems.Add(Message);
					MyItem.ImageIndex = 0;
					MyItem.Tag = Type;
					listView1.Items.Add(MyItem);
					badCount++;
					break;
				case "Error":
					MyItem.SubItems.Add(Status);
					MyItem.SubItems.Add(Value);
					MyItem.SubItems.Add(Message);
					MyItem.ImageIndex = 2;
					MyItem.Tag = Type;
					listView1.Items.Add(MyItem);
					errorCount++;
					break;
				case "Warning":
					MyItem.SubItems.Add(Status);
					MyItem.SubItems.Add(Value);
					MyItem.SubItems.Add(Message);
					MyItem.ImageIndex = 3;
					MyItem.Tag = Type;
					listView1.Items.Add(MyItem);
					warningCount++;
					break;
				// Any other status, for example an empty CheckResult, gets the failed icon and
				// counts as a failure, while the row still shows the status text as given.
				default:
					MyItem.SubItems.Add(Status);
					MyItem.SubItems.Add(Value);
					MyItem.SubItems.Add(Message);
					MyItem.ImageIndex = 0;
					MyItem.Tag = Type;
					listView1.Items.Add(MyItem);
					badCount++;
					break;
			}
			return;
		}

		/// <summary>
		/// Writes each part into strRegKey starting at slot 0 and leaves the slots after the last
		/// part unchanged. A shorter path therefore keeps older parts unless the caller clears
		/// them, as WriteRegistry does. More than 10 parts throws IndexOutOfRangeException.
		/// </summary>
		public void SplitString(string stringToSplit, char[] sep)
		{
			Array values = stringToSplit.Split(sep);
			int i = 0;
			foreach (string word in values)
			{
				strRegKey[i] = values.GetValue(i).ToString();
				i++;
			}
		}

		/// <summary>
		/// After a failed load, turns off the validation choices, the Export and Validate buttons,
		/// the whole tab control and all four timers. Nothing in this class enables tbMain again.
		/// </summary>
		private void DisableForm()
		{
			groupBox1.Enabled = false;
			btnExport.Enabled = false;
			btnRegistry.Enabled = false;
			tbMain.Enabled = false;
			tmrCBLCount.Enabled = false;
			tmrSuccessCount.Enabled = false;
			tmrThreadCount.Enabled = false;
			tmrSuccessPM.Enabled = false;
			sbMain.Panels[0].Text = "Disabled";
		}

		/// <summary>
		/// Works in one of two modes. If the command line contains both -r and -h, it connects to
		/// the database, sets MainObj's serial number and server URL, runs the host change for the
		/// host ParseFlags found, and closes the form. Otherwise it reads settings and versions
		/// from SystemConfig, fills the header fields and, when the server answers, starts the
		/// monitoring timers. A failed read or an unreachable server disables the form through
		/// DisableForm.
		/// </summary>
		private void Startup()
		{
			//Check if the command line has args and a "-r" to identify that its for us

			string Flags = Environment.CommandLine.Trim();

			//If this is a command line run
			
			if ((Flags.IndexOf("-r") != -1) && (Flags.IndexOf("-h") != -1))
			{
				// The form is hidden and closed on its own thread: under Mono a call from this thread hangs.
				this.Invoke(new MethodInvoker(this.Hide));			

				// IndexOf above finds -r and -h anywhere in the command line. An empty result here
				// means no quoted http address followed -h; in that case the update is skipped and
				// the method goes straight to closing.
				Flags = ParseFlags(Flags);
				if (Flags != "")
				{
					try
					{
						//Get the Connection Data from the registry
						RegistryKey RK1 = Registry.LocalMachine;
						string sCon = WinObj.ReadRegistry(RK1, "SOFTWARE\\DraroRo.com\\Gravitix\\", "sConnect");
						string PLServer = "";

						if (sCon != "")
						{
							// If the connection fails, MainObj gets no server URL here, and the
							// update below still runs after the pause.
							bool Connected = MainObj.SQLOLEDBConnect(sCon);
							if (Connected)
							{
								MainObj.SerialNumber = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SerialNumber'",
									"SystemConfig_Value", CommandType.Text);

								PLServer = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'Secure_Prefix'",
									"SystemConfig_Value", CommandType.Text);
								PLServer += MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'Local_DNS_Hostname'",
									"SystemConfig_Value", CommandType.Text);
								MainObj.PLUSServer = PLServer;
								// WinObj gets the connected MainObj here, as in interactive mode.
								WinObj.SetMainObj = MainObj;
							}
						}
						else
						{
							WinObj.WriteApplicationLog("DraroRo Diagnostic Tool", "Unable to read the information from the database.", System.Diagnostics.EventLogEntryType.Error);
						}
					}
					catch
					{
						WinObj.WriteApplicationLog("DraroRo Diagnostic Tool", "Unable to gather the information required to run the Diagnostic Tool.", System.Diagnostics.EventLogEntryType.Error);
					}

					Thread.Sleep(5 * 1000);

					//Now run the update
					RunCommandLine(Flags);
				}
				//Mono does not close a disabled form
				this.Enabled = true;
				// Close goes through Invoke, as Hide does above, and the method returns without
				// doing the interactive setup.
				this.Invoke(new MethodInvoker(this.Close));
				this.Dispose();
				return;
			}
		
			//Get the longer version number
			this.Text += " v" + this.ProductVersion.ToString();

			// Proceed becomes false on any failure to read the settings, which sends the form to
			// DisableForm.
			bool Proceed = true;
			string PLUSServer = "";
			string Version = "";
			string Type = "";
			WebData WD = new WebData();

			#region Try To Get Registry data
			//Read the registry, set the host, and the registry boxes
			try
			{
				//Get the Connection Data from the registry
				RegistryKey RK1 = Registry.LocalMachine;
				//Get the sql con string
				string sCon = WinObj.ReadRegistry(RK1, "SOFTWARE\\DraroRo.com\\Gravitix\\", "sConnect");
				// An empty connection string is thrown into the same catch, so both kinds of
				// failure show the same message box.
				if (sCon != "")
				{
					bool Connected = MainObj.SQLOLEDBConnect(sCon);

					if (Connected)
					{
						//Get the data from the server

						//Serial Number
						MainObj.SerialNumber = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SerialNumber'",
							"SystemConfig_Value", CommandType.Text);

						//Server URL
						PLUSServer = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'Secure_Prefix'",
							"SystemConfig_Value", CommandType.Text);

						PLUSServer += MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'Local_DNS_Hostname'",
							"SystemConfig_Value", CommandType.Text);

						//PLUS DB Version
						Version = MainObj.ReadSQLValue("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'PLUSDB_Version'",
							"SystemConfig_Value", CommandType.Text);

						//Get the SQL Type
						Type = MainObj.ReadSQLValue(
							"[spPLUS_GetSQLType]", "SQLType", CommandType.StoredProcedure);

						MainObj.PLUSServer = PLUSServer;
					}
				}
				else
				{
					Proceed = false;
					throw new Exception("Unable to read the information from the database.");
				}
			}
			catch
			{
				MessageBox.Show("Unable to gather the information required to run the Diagnostic Tool.", "PL Diagnostic Tool");
				Proceed = false;
			}
			#endregion

			if (Proceed)
			{
				//PLUS Host Name
				txtHost.Text = MainObj.PLUSServer;

				//Serial Number
				txtSerial.Text = MainObj.SerialNumber;

				//PLUS DB Version Number
				lblPLUSVer.Text = "PLUS DB Version: " + Version;

				//SQL Version Number
				lblSQLVer.Text = "SQL Version: " + Type;

				//Set the main object to the pass store
				WinObj.SetMainObj = MainObj;

				//Enable the Validation Button
				btnRegistry.Enabled = true;
				//Get Rid of the Empty Selection
				try
				{
					// SelectedIndex 0 picks the first preset host. The catch covers a combo with
					// no items.
					cboSubURL.SelectedIndex = 0;
				}
				catch
				{
				}

				//Load the base image
				picProcess1.Image = picBall.Image;
				// All five Tools indicators show the picture held by the hidden picBall.
				picProcess2.Image = picBall.Image;
				picProcess3.Image = picBall.Image;
				picProcess4.Image = picBall.Image;
				picProcess5.Image = picBall.Image;

				// This uses WebData's own reachability test on MainObj.PLUSServer, not the form's
				// HitPLUS, which reads txtHost.
				bool RESULT = WD.HitPLUS(MainObj.PLUSServer);
				if (RESULT)
				{
					//Read the counts
					tmrCBLCount.Enabled = true;
					tmrSuccessCount.Enabled = true;
					tmrThreadCount.Enabled = true;
					tmrSuccessPM.Enabled = true;
					ReadXMLThreadLimit();
					ReadXMLSuccessCount();
					ReadXMLCBLCount();
					ReadXMLThreadCount();
					AgentMonitor();
                    
                    //count
                    if (txtSuccess.Text != "")
                    {
                        // Seeds Count so that the first per-minute figure is the change since
                        // startup, not the running total.
                        Count = int.Parse(txtSuccess.Text);
                    }
				}
				else
				{
					// When the server is unreachable, one Failed row explains why and DisableForm
					// turns off the rest of the form.
					AddToView("PLUS Request: Contact " + MainObj.PLUSServer, "Failed", "",
						"Unable to contact the PLUS server. PLUS web tests and monitoring will be disabled.", "WEB");
					rdoWeb.Enabled = false;
					btnStart.Enabled = false;
					btnRefresh.Enabled = false;
					tmrCBLCount.Enabled = false;
					tmrSuccessCount.Enabled = false;
					tmrThreadCount.Enabled = false;
					tmrSuccessPM.Enabled = false;
					DisableForm();
				}
			}
			else
			{
				// The settings could not be read, so one Failed row is shown and the form is
				// disabled.
				AddToView("Loading Diagnostic Tool", "Failed", "", "Unable to gather the information required to run the Diagnostic Tool.", "WEB");
				DisableForm();
			}
			WD = null;
		}
		//End Startup

		private static string ParseFlags(string Flags)
		{
			int indH;
			int ind1;
			int ind2;
			string Host = "";
			indH = Flags.IndexOf("-h");
			if (indH != -1)
			{
				ind1 = Flags.IndexOf('"',indH);
				ind2 = Flags.IndexOf('"', ind1 + 1);
				int n = ind2 - ind1 - 1;
				Host = Flags.Substring(ind1 + 1, n);
				Host = Host.Trim().ToLower();
				if(!Host.StartsWith("http"))
				{
					Host = "";
				}
			}
			return Host;
		}

		/// <summary>
		/// Runs the checks chosen by the radio buttons. It first tests txtHost with HitPLUS. On
		/// success the counters are read and the timers enabled; otherwise the web checks, Start,
		/// Refresh and the timers are turned off. The list is then cleared and repainting held
		/// until the end. All runs the registry, web (only if still enabled), Windows, SQL and
		/// event log checks, in that order.
		/// </summary>
		private void StartValidation()
		{
			sbMain.Panels[0].Text = "0% Complete";

			#region Test PLUS Host Name
			bool RESULT = HitPLUS();
			if (RESULT)
			{
				//Read the counts
				tmrCBLCount.Enabled = true;
				tmrSuccessCount.Enabled = true;
				tmrThreadCount.Enabled = true;
				tmrSuccessPM.Enabled = true;
				ReadXMLThreadLimit();
				ReadXMLSuccessCount();
				ReadXMLCBLCount();
				ReadXMLThreadCount();
			}
			else
			{
				// Disabling rdoWeb here is also what makes the All run below skip ReadWeb.
				rdoWeb.Enabled = false;
				btnStart.Enabled = false;
				btnRefresh.Enabled = false;
				tmrCBLCount.Enabled = false;
				tmrSuccessCount.Enabled = false;
				tmrThreadCount.Enabled = false;
				tmrSuccessPM.Enabled = false;
			}
			#endregion

			sbMain.Panels[0].Text = "10% Complete";

			// Init the view
			listView1.Items.Clear();
			// BeginUpdate holds repainting until EndUpdate at the end, so all the rows appear at
			// once.
			listView1.BeginUpdate();
			//Disable the options while checking
			btnExport.Enabled = false;

			if (rdoAll.Checked)
			{
				#region Check All Mods
				ReadRegistry();
				sbMain.Panels[0].Text = "30% Complete";

				if (rdoWeb.Enabled == true)
				{
					ReadWeb();
					sbMain.Panels[0].Text = "50% Complete";
				}

				ReadWindows();
				sbMain.Panels[0].Text = "60% Complete";

				if (rdoSQL.Enabled == true)
				{
					ReadSQL();
					sbMain.Panels[0].Text = "80% Complete";
				}

				ReadEventLog();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}
			else if (rdoRegistry.Checked)
			{
				#region Check Registry
				sbMain.Panels[0].Text = "50% Complete";
				ReadRegistry();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}
			else if(rdoWeb.Checked)
			{
				#region Check Web
				sbMain.Panels[0].Text = "50% Complete";
				ReadWeb();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}
			else if(rdoWindows.Checked)
			{
				#region Check Windows
				sbMain.Panels[0].Text = "50% Complete";
				ReadWindows();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}
			else if(rdoSQL.Checked)
			{
				#region Check SQL
				sbMain.Panels[0].Text = "50% Complete";
				ReadSQL();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}
			else if (rdoEventLog.Checked)
			{
				#region Check Event Log
				sbMain.Panels[0].Text = "50% Complete";
				ReadEventLog();
				sbMain.Panels[0].Text = "100% Complete";
				#endregion
			}

			if (!rdoEventLog.Checked)
			{
				sbMain.Panels[1].Text = goodCount + " Succeeded   " + badCount + " Failed   " +  
					errorCount + " Errors   " + warningCount + " Warnings";
			}
			else
			{
				sbMain.Panels[1].Text = "";
			}
			// The counters are zeroed after every run, whether or not they were shown, so the next
			// run counts from zero.
			goodCount = 0;
			badCount = 0;
			errorCount = 0;
			warningCount = 0;
			listView1.EndUpdate();
			btnExport.Enabled = true;
		}

		//################################
		// Helper subroutines
		//################################
		// Compares versions, if CompareNumber is greater than CheckNumber Then return true.
		private bool CompareVersionNumbers(string CompareNumber, string CheckNumber)
		{
			bool RESULT = false;
			int compareMajor = 0;
			int compareMinor1 = 0;
			int compareMinor2 = 0;
			int compareMinor3 = 0;
			int checkMajor = 0;
			int checkMinor1 = 0;
			int checkMinor2 = 0;
			int checkMinor3 = 0;
			string strIPs = ",";
            // Dots become commas so that both separators split the same way.
            CompareNumber = CompareNumber.Replace(".", ",");
            CheckNumber = CheckNumber.Replace(".", ",");

            Array intValues = CompareNumber.Split(strIPs.ToCharArray());
			try
			{
				// GetValue past the end of the array throws, and Convert.ToInt32 throws on empty
				// or non-numeric text. Each catch turns that part into 0.
				compareMajor = Convert.ToInt32(intValues.GetValue(0));
			}
			catch
			{
				compareMajor = 0;
			}
			try
			{	
				compareMinor1 = Convert.ToInt32(intValues.GetValue(1));
			}
			catch
			{
				compareMinor1 = 0;
			}
			try
			{
				compareMinor2 = Convert.ToInt32(intValues.GetValue(2));
			}
			catch
			{
				compareMinor2 = 0;
			}
			try
			{
				compareMinor3 = Convert.ToInt32(intValues.GetValue(3));
			}
			catch
			{
				compareMinor3 = 0;
			}

            Array compvalue = CheckNumber.Split(strIPs.ToCharArray());
			try
			{
				checkMajor = Convert.ToInt32(compvalue.GetValue(0));
			}
			catch
			{
				checkMajor = 0;
			}
			try
			{
				checkMinor1 = Convert.ToInt32(compvalue.GetValue(1));
			}
			catch
			{
				checkMinor1 = 0;
			}
			try
			{
				checkMinor2 = Convert.ToInt32(compvalue.GetValue(2));
			}
			catch
			{
				checkMinor2 = 0;
			}
			try
			{
				checkMinor3 = Convert.ToInt32(compvalue.GetValue(3));
			}
			catch
			{
				checkMinor3 = 0;
			}
			if (compareMajor > checkMajor)
			{
				RESULT = true;
			}
			else if (compareMajor == checkMajor)
			{
				if (compareMinor1 > checkMinor1)
				{
					RESULT = true;
				}
				else if (compareMinor1 == checkMinor1)
				{
					if (compareMinor2 > checkMinor2)
					{
						RESULT = true;
					}
					else if (compareMinor2 == checkMinor2)
					{
						if (compareMinor3 > checkMinor3)
						{
							RESULT = true;
						}
					}
				}
			}
			return RESULT;
		}

		#region Windows Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.btnRegistry = new System.Windows.Forms.Button();
			this.imgList = new System.Windows.Forms.ImageList(this.components);
			this.lblPLUSVer = new System.Windows.Forms.Label();
			this.tbMain = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rdoEventLog = new System.Windows.Forms.RadioButton();
			this.rdoSQL = new System.Windows.Forms.RadioButton();
			this.rdoWindows = new System.Windows.Forms.RadioButton();
			this.rdoWeb = new System.Windows.Forms.RadioButton();
			this.rdoRegistry = new System.Windows.Forms.RadioButton();
			this.rdoAll = new System.Windows.Forms.RadioButton();
			this.btnExport = new System.Windows.Forms.Button();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnRefreshComp = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.txtInconAgentVersion = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtOffLineComputers = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.txtCBLCount = new System.Windows.Forms.TextBox();
			this.lblCountPM = new System.Windows.Forms.Label();
			this.txtCountPM = new System.Windows.Forms.TextBox();
			this.lblCBLCount = new System.Windows.Forms.Label();
			this.lblSuccess = new System.Windows.Forms.Label();
			this.txtSuccess = new System.Windows.Forms.TextBox();
			this.lblThreadCount = new System.Windows.Forms.Label();
			this.txtThreadCount = new System.Windows.Forms.TextBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.lblThreadPool = new System.Windows.Forms.Label();
			this.txtThreadPool = new System.Windows.Forms.TextBox();
			this.lblThreadLimitSP = new System.Windows.Forms.Label();
			this.txtThreadLimitSP = new System.Windows.Forms.TextBox();
			this.lblThreadLimit = new System.Windows.Forms.Label();
			this.txtThreadLimit = new System.Windows.Forms.TextBox();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.lblProgress = new System.Windows.Forms.Label();
			this.progress = new System.Windows.Forms.ProgressBar();
			this.picBall = new System.Windows.Forms.PictureBox();
			this.grpTools = new System.Windows.Forms.GroupBox();
            this.picProcess5 = new System.Windows.Forms.PictureBox();
            this.chkVerifySQLJob = new System.Windows.Forms.CheckBox();
			this.picProcess1 = new System.Windows.Forms.PictureBox();
			this.picProcess2 = new System.Windows.Forms.PictureBox();
			this.picProcess3 = new System.Windows.Forms.PictureBox();
			this.cboSubURL = new System.Windows.Forms.ComboBox();
			this.chkChangeHost = new System.Windows.Forms.CheckBox();
			this.chkClearLog = new System.Windows.Forms.CheckBox();
			this.chkDelAgents = new System.Windows.Forms.CheckBox();
			this.chkRegAgent = new System.Windows.Forms.CheckBox();
			this.picProcess4 = new System.Windows.Forms.PictureBox();
			this.btnRun = new System.Windows.Forms.Button();
			this.lblSerial = new System.Windows.Forms.Label();
			this.txtSerial = new System.Windows.Forms.TextBox();
			this.lblHost = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblSQLVer = new System.Windows.Forms.Label();
			this.tmrSuccessCount = new System.Windows.Forms.Timer(this.components);
			this.tmrCBLCount = new System.Windows.Forms.Timer(this.components);
			this.tmrThreadCount = new System.Windows.Forms.Timer(this.components);
			this.tmrSuccessPM = new System.Windows.Forms.Timer(this.components);
			this.sbMain = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTipMain = new System.Windows.Forms.ToolTip(this.components);
			this.tbMain.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.grpTools.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			this.SuspendLayout();
			// 
			// btnRegistry
			// 
			this.btnRegistry.Enabled = false;
			this.btnRegistry.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRegistry.Location = new System.Drawing.Point(360, 248);
			this.btnRegistry.Name = "btnRegistry";
			this.btnRegistry.Size = new System.Drawing.Size(112, 32);
			this.btnRegistry.TabIndex = 5;
			this.btnRegistry.Text = "&Validate";
			this.btnRegistry.Click += new System.EventHandler(this.btnRegistry_Click);
			// 
			// imgList
			// 
			this.imgList.ImageSize = new System.Drawing.Size(16, 16);
			this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
			this.imgList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblPLUSVer
			// 
			this.lblPLUSVer.Location = new System.Drawing.Point(16, 56);
			this.lblPLUSVer.Name = "lblPLUSVer";
			this.lblPLUSVer.Size = new System.Drawing.Size(200, 16);
			this.lblPLUSVer.TabIndex = 3;
			this.lblPLUSVer.Text = "PLUS DB Version:";
			// 
			// tbMain
			// 
			this.tbMain.Controls.Add(this.tabPage1);
			this.tbMain.Controls.Add(this.tabPage2);
			this.tbMain.Controls.Add(this.tabPage3);
			this.tbMain.Location = new System.Drawing.Point(8, 96);
			this.tbMain.Name = "tbMain";
			this.tbMain.SelectedIndex = 0;
			this.tbMain.Size = new System.Drawing.Size(488, 360);
			this.tbMain.TabIndex = 2;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.listView1);
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.btnRegistry);
			this.tabPage1.Controls.Add(this.btnExport);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(480, 334);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "PLUS";
			// 
			// listView1
			// 
			this.listView1.AllowDrop = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(480, 236);
			this.listView1.SmallImageList = this.imgList;
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DblClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Checked";
			this.columnHeader1.Width = 200;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Status";
			this.columnHeader2.Width = 65;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Value";
			this.columnHeader3.Width = 110;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Info";
			this.columnHeader4.Width = 220;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rdoEventLog);
			this.groupBox1.Controls.Add(this.rdoSQL);
			this.groupBox1.Controls.Add(this.rdoWindows);
			this.groupBox1.Controls.Add(this.rdoWeb);
			this.groupBox1.Controls.Add(this.rdoRegistry);
			this.groupBox1.Controls.Add(this.rdoAll);
			this.groupBox1.Location = new System.Drawing.Point(12, 248);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(336, 72);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Validate";
			// 
			// rdoEventLog
			// 
			this.rdoEventLog.Location = new System.Drawing.Point(208, 40);
			this.rdoEventLog.Name = "rdoEventLog";
			this.rdoEventLog.Size = new System.Drawing.Size(88, 24);
			this.rdoEventLog.TabIndex = 5;
			this.rdoEventLog.Text = "Event Log";
			// 
			// rdoSQL
			// 
			this.rdoSQL.Location = new System.Drawing.Point(208, 16);
			this.rdoSQL.Name = "rdoSQL";
			this.rdoSQL.Size = new System.Drawing.Size(72, 24);
			this.rdoSQL.TabIndex = 4;
			this.rdoSQL.Text = "SQL";
			// 
			// rdoWindows
			// 
			this.rdoWindows.Location = new System.Drawing.Point(104, 40);
			this.rdoWindows.Name = "rdoWindows";
			this.rdoWindows.Size = new System.Drawing.Size(72, 24);
			this.rdoWindows.TabIndex = 3;
			this.rdoWindows.Text = "Windows";
			// 
			// rdoWeb
			// 
			this.rdoWeb.Location = new System.Drawing.Point(104, 16);
			this.rdoWeb.Name = "rdoWeb";
			this.rdoWeb.Size = new System.Drawing.Size(72, 24);
			this.rdoWeb.TabIndex = 2;
			this.rdoWeb.Text = "Web";
			// 
			// rdoRegistry
			// 
			this.rdoRegistry.Location = new System.Drawing.Point(16, 40);
			this.rdoRegistry.Name = "rdoRegistry";
			this.rdoRegistry.Size = new System.Drawing.Size(72, 24);
			this.rdoRegistry.TabIndex = 1;
			this.rdoRegistry.Text = "Registry";
			// 
			// rdoAll
			// 
			this.rdoAll.Checked = true;
			this.rdoAll.Location = new System.Drawing.Point(16, 16);
			this.rdoAll.Name = "rdoAll";
			this.rdoAll.Size = new System.Drawing.Size(72, 24);
			this.rdoAll.TabIndex = 0;
			this.rdoAll.TabStop = true;
			this.rdoAll.Text = "All";
			// 
			// btnExport
			// 
			this.btnExport.Enabled = false;
			this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnExport.Location = new System.Drawing.Point(360, 285);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(112, 32);
			this.btnExport.TabIndex = 6;
			this.btnExport.Text = "&Export";
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox3);
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(480, 334);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Monitor";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.btnRefreshComp);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.txtInconAgentVersion);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.txtOffLineComputers);
			this.groupBox3.Location = new System.Drawing.Point(14, 232);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(454, 87);
			this.groupBox3.TabIndex = 13;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Computer Monitoring";
			// 
			// btnRefreshComp
			// 
			this.btnRefreshComp.Location = new System.Drawing.Point(370, 31);
			this.btnRefreshComp.Name = "btnRefreshComp";
			this.btnRefreshComp.Size = new System.Drawing.Size(76, 35);
			this.btnRefreshComp.TabIndex = 19;
			this.btnRefreshComp.Text = "Refresh All";
			this.btnRefreshComp.Click += new System.EventHandler(this.btnRefreshComp_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(18, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(214, 15);
			this.label2.TabIndex = 18;
			this.label2.Text = "Older Agent Version Count:";
			this.toolTipMain.SetToolTip(this.label2, "The number of computers that are running a version of the agent that is older then" +
				" the PLUS sever agent version.");
			// 
			// txtInconAgentVersion
			// 
			this.txtInconAgentVersion.Location = new System.Drawing.Point(267, 48);
			this.txtInconAgentVersion.Name = "txtInconAgentVersion";
			this.txtInconAgentVersion.ReadOnly = true;
			this.txtInconAgentVersion.Size = new System.Drawing.Size(88, 20);
			this.txtInconAgentVersion.TabIndex = 17;
			this.txtInconAgentVersion.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(18, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(159, 15);
			this.label1.TabIndex = 16;
			this.label1.Text = "Offline Computer Count:";
			this.toolTipMain.SetToolTip(this.label1, "The number of computers that are currently offline.");
			// 
			// txtOffLineComputers
			// 
			this.txtOffLineComputers.Location = new System.Drawing.Point(267, 23);
			this.txtOffLineComputers.Name = "txtOffLineComputers";
			this.txtOffLineComputers.ReadOnly = true;
			this.txtOffLineComputers.Size = new System.Drawing.Size(88, 20);
			this.txtOffLineComputers.TabIndex = 15;
			this.txtOffLineComputers.Text = "";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.txtCBLCount);
			this.groupBox2.Controls.Add(this.lblCountPM);
			this.groupBox2.Controls.Add(this.txtCountPM);
			this.groupBox2.Controls.Add(this.lblCBLCount);
			this.groupBox2.Controls.Add(this.lblSuccess);
			this.groupBox2.Controls.Add(this.txtSuccess);
			this.groupBox2.Controls.Add(this.lblThreadCount);
			this.groupBox2.Controls.Add(this.txtThreadCount);
			this.groupBox2.Controls.Add(this.btnStart);
			this.groupBox2.Controls.Add(this.lblThreadPool);
			this.groupBox2.Controls.Add(this.txtThreadPool);
			this.groupBox2.Controls.Add(this.lblThreadLimitSP);
			this.groupBox2.Controls.Add(this.txtThreadLimitSP);
			this.groupBox2.Controls.Add(this.lblThreadLimit);
			this.groupBox2.Controls.Add(this.txtThreadLimit);
			this.groupBox2.Controls.Add(this.btnRefresh);
			this.groupBox2.Location = new System.Drawing.Point(14, 12);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(456, 203);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "ISAPI Monitoring";
			// 
			// txtCBLCount
			// 
			this.txtCBLCount.Location = new System.Drawing.Point(267, 170);
			this.txtCBLCount.Name = "txtCBLCount";
			this.txtCBLCount.ReadOnly = true;
			this.txtCBLCount.Size = new System.Drawing.Size(88, 20);
			this.txtCBLCount.TabIndex = 26;
			this.txtCBLCount.Text = "";
			// 
			// lblCountPM
			// 
			this.lblCountPM.Location = new System.Drawing.Point(20, 148);
			this.lblCountPM.Name = "lblCountPM";
			this.lblCountPM.Size = new System.Drawing.Size(112, 23);
			this.lblCountPM.TabIndex = 29;
			this.lblCountPM.Text = "Success Count P/M:";
			this.toolTipMain.SetToolTip(this.lblCountPM, "The number of successfull requests to the PLUS ISAPI in the last minute.");
			// 
			// txtCountPM
			// 
			this.txtCountPM.Location = new System.Drawing.Point(267, 145);
			this.txtCountPM.Name = "txtCountPM";
			this.txtCountPM.ReadOnly = true;
			this.txtCountPM.Size = new System.Drawing.Size(88, 20);
			this.txtCountPM.TabIndex = 25;
			this.txtCountPM.Text = "";
			// 
			// lblCBLCount
			// 
			this.lblCBLCount.Location = new System.Drawing.Point(20, 173);
			this.lblCBLCount.Name = "lblCBLCount";
			this.lblCBLCount.Size = new System.Drawing.Size(100, 16);
			this.lblCBLCount.TabIndex = 28;
			this.lblCBLCount.Text = "Failed Count:";
			this.toolTipMain.SetToolTip(this.lblCBLCount, "The number of requests made to the PLUS ISAPI but were directed to come back late" +
				"r.");
			// 
			// lblSuccess
			// 
			this.lblSuccess.Location = new System.Drawing.Point(20, 123);
			this.lblSuccess.Name = "lblSuccess";
			this.lblSuccess.TabIndex = 27;
			this.lblSuccess.Text = "Success Count:";
			this.toolTipMain.SetToolTip(this.lblSuccess, "The number of successfull requests to the PLUS ISAPI.");
			// 
			// txtSuccess
			// 
			this.txtSuccess.Location = new System.Drawing.Point(267, 120);
			this.txtSuccess.Name = "txtSuccess";
			this.txtSuccess.ReadOnly = true;
			this.txtSuccess.Size = new System.Drawing.Size(88, 20);
			this.txtSuccess.TabIndex = 24;
			this.txtSuccess.Text = "";
			// 
			// lblThreadCount
			// 
			this.lblThreadCount.Enabled = false;
			this.lblThreadCount.Location = new System.Drawing.Point(20, 98);
			this.lblThreadCount.Name = "lblThreadCount";
			this.lblThreadCount.Size = new System.Drawing.Size(170, 23);
			this.lblThreadCount.TabIndex = 21;
			this.lblThreadCount.Text = "ISAPI Current Thread Count:";
			this.toolTipMain.SetToolTip(this.lblThreadCount, "The number of request that are currently being made to the PLUS ISAPI.");
			// 
			// txtThreadCount
			// 
			this.txtThreadCount.Location = new System.Drawing.Point(267, 95);
			this.txtThreadCount.Name = "txtThreadCount";
			this.txtThreadCount.ReadOnly = true;
			this.txtThreadCount.Size = new System.Drawing.Size(88, 20);
			this.txtThreadCount.TabIndex = 11;
			this.txtThreadCount.Text = "";
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(370, 94);
			this.btnStart.Name = "btnStart";
			this.btnStart.TabIndex = 12;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// lblThreadPool
			// 
			this.lblThreadPool.Location = new System.Drawing.Point(20, 73);
			this.lblThreadPool.Name = "lblThreadPool";
			this.lblThreadPool.Size = new System.Drawing.Size(175, 23);
			this.lblThreadPool.TabIndex = 18;
			this.lblThreadPool.Text = "ISAPI Concurrent Thread Limit:";
			this.toolTipMain.SetToolTip(this.lblThreadPool, "The number of requests that can be made to the PLUS ISAPI at any given time.");
			// 
			// txtThreadPool
			// 
			this.txtThreadPool.Location = new System.Drawing.Point(267, 70);
			this.txtThreadPool.Name = "txtThreadPool";
			this.txtThreadPool.ReadOnly = true;
			this.txtThreadPool.Size = new System.Drawing.Size(88, 20);
			this.txtThreadPool.TabIndex = 10;
			this.txtThreadPool.Text = "";
			// 
			// lblThreadLimitSP
			// 
			this.lblThreadLimitSP.Location = new System.Drawing.Point(20, 48);
			this.lblThreadLimitSP.Name = "lblThreadLimitSP";
			this.lblThreadLimitSP.Size = new System.Drawing.Size(244, 23);
			this.lblThreadLimitSP.TabIndex = 16;
			this.lblThreadLimitSP.Text = "ISAPI Concurrent Soft Package Request Limit:";
			this.toolTipMain.SetToolTip(this.lblThreadLimitSP, "The number of package meta-data requests that can be made to the PLUS ISAPI at an" +
				"y given time.");
			// 
			// txtThreadLimitSP
			// 
			this.txtThreadLimitSP.Location = new System.Drawing.Point(267, 45);
			this.txtThreadLimitSP.Name = "txtThreadLimitSP";
			this.txtThreadLimitSP.ReadOnly = true;
			this.txtThreadLimitSP.Size = new System.Drawing.Size(88, 20);
			this.txtThreadLimitSP.TabIndex = 9;
			this.txtThreadLimitSP.Text = "";
			// 
			// lblThreadLimit
			// 
			this.lblThreadLimit.Location = new System.Drawing.Point(20, 23);
			this.lblThreadLimit.Name = "lblThreadLimit";
			this.lblThreadLimit.Size = new System.Drawing.Size(159, 23);
			this.lblThreadLimit.TabIndex = 14;
			this.lblThreadLimit.Text = "ISAPI Concurrent Agent Limit:";
			this.toolTipMain.SetToolTip(this.lblThreadLimit, "The number of requests that can be made to the PLUS ISAPI at any given time.");
			// 
			// txtThreadLimit
			// 
			this.txtThreadLimit.Location = new System.Drawing.Point(267, 20);
			this.txtThreadLimit.Name = "txtThreadLimit";
			this.txtThreadLimit.ReadOnly = true;
			this.txtThreadLimit.Size = new System.Drawing.Size(88, 20);
			this.txtThreadLimit.TabIndex = 8;
			this.txtThreadLimit.Text = "";
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(370, 158);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(76, 35);
			this.btnRefresh.TabIndex = 17;
			this.btnRefresh.Text = "Refresh All";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.lblProgress);
			this.tabPage3.Controls.Add(this.progress);
			this.tabPage3.Controls.Add(this.picBall);
			this.tabPage3.Controls.Add(this.grpTools);
			this.tabPage3.Controls.Add(this.btnRun);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(480, 334);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Tools";
			// 
			// lblProgress
			// 
			this.lblProgress.Location = new System.Drawing.Point(22, 251);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(332, 37);
			this.lblProgress.TabIndex = 5;
			this.lblProgress.Visible = false;
			// 
			// progress
			// 
			this.progress.Location = new System.Drawing.Point(21, 293);
			this.progress.Maximum = 22;
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(333, 23);
			this.progress.TabIndex = 4;
			this.progress.Visible = false;
			// 
			// picBall
			// 
			this.picBall.Image = ((System.Drawing.Image)(resources.GetObject("picBall.Image")));
			this.picBall.Location = new System.Drawing.Point(441, 224);
			this.picBall.Name = "picBall";
			this.picBall.Size = new System.Drawing.Size(14, 15);
			this.picBall.TabIndex = 3;
			this.picBall.TabStop = false;
			this.picBall.Visible = false;
			// 
			// grpTools
			// 
			this.grpTools.Controls.Add(this.picProcess5);
            this.grpTools.Controls.Add(this.chkVerifySQLJob);
			this.grpTools.Controls.Add(this.picProcess1);
			this.grpTools.Controls.Add(this.picProcess2);
			this.grpTools.Controls.Add(this.picProcess3);
			this.grpTools.Controls.Add(this.cboSubURL);
			this.grpTools.Controls.Add(this.chkChangeHost);
			this.grpTools.Controls.Add(this.chkClearLog);
			this.grpTools.Controls.Add(this.chkDelAgents);
			this.grpTools.Controls.Add(this.chkRegAgent);
			this.grpTools.Controls.Add(this.picProcess4);
			this.grpTools.Location = new System.Drawing.Point(16, 16);
			this.grpTools.Name = "grpTools";
			this.grpTools.Size = new System.Drawing.Size(448, 136);
			this.grpTools.TabIndex = 18;
			this.grpTools.TabStop = false;
			// 
			// picProcess1
			// 
			this.picProcess1.Location = new System.Drawing.Point(16, 30);
			this.picProcess1.Name = "picProcess1";
			this.picProcess1.Size = new System.Drawing.Size(14, 15);
			this.picProcess1.TabIndex = 7;
			this.picProcess1.TabStop = false;
			this.picProcess1.Visible = false;
			// 
			// picProcess2
			// 
			this.picProcess2.Location = new System.Drawing.Point(16, 62);
			this.picProcess2.Name = "picProcess2";
			this.picProcess2.Size = new System.Drawing.Size(14, 15);
			this.picProcess2.TabIndex = 6;
			this.picProcess2.TabStop = false;
			this.picProcess2.Visible = false;
			// 
			// picProcess3
			// 
			this.picProcess3.Location = new System.Drawing.Point(210, 30);
			this.picProcess3.Name = "picProcess3";
			this.picProcess3.Size = new System.Drawing.Size(14, 15);
			this.picProcess3.TabIndex = 5;
			this.picProcess3.TabStop = false;
			this.picProcess3.Visible = false;
			// 
			// cboSubURL
			// 
			this.cboSubURL.Enabled = false;
			this.cboSubURL.Items.AddRange(new object[] {
            "https://www.draroro.com/update/",
            "https://update.draroro.com/update/"});
			this.cboSubURL.Location = new System.Drawing.Point(232, 80);
			this.cboSubURL.Name = "cboSubURL";
			this.cboSubURL.Size = new System.Drawing.Size(208, 21);
			this.cboSubURL.TabIndex = 4;
			// 
			// chkChangeHost
			// 
			this.chkChangeHost.Location = new System.Drawing.Point(232, 56);
			this.chkChangeHost.Name = "chkChangeHost";
			this.chkChangeHost.Size = new System.Drawing.Size(160, 24);
			this.chkChangeHost.TabIndex = 3;
			this.chkChangeHost.Text = "Change Subscription Host";
			this.toolTipMain.SetToolTip(this.chkChangeHost, "Performing this task allows the DraroRo Update Server to communicate with a dif" +
				"ferent subscription host.");
			this.chkChangeHost.CheckedChanged += new System.EventHandler(this.chkChangeHost_Change);
			// 
			// chkClearLog
			// 
			this.chkClearLog.Location = new System.Drawing.Point(232, 24);
			this.chkClearLog.Name = "chkClearLog";
			this.chkClearLog.Size = new System.Drawing.Size(160, 24);
			this.chkClearLog.TabIndex = 2;
			this.chkClearLog.Text = "Clear the Application Log";
			this.toolTipMain.SetToolTip(this.chkClearLog, "Performing this task will clear the application log on the PLUS server.");
			// 
			// chkDelAgents
			// 
			this.chkDelAgents.Location = new System.Drawing.Point(32, 56);
			this.chkDelAgents.Name = "chkDelAgents";
			this.chkDelAgents.Size = new System.Drawing.Size(168, 24);
			this.chkDelAgents.TabIndex = 1;
			this.chkDelAgents.Text = "Delete Duplicate Agents";
			this.toolTipMain.SetToolTip(this.chkDelAgents, "Performing this task will search the database for duplicate computer agents and " +
				"remove them.");
			// 
			// chkRegAgent
			// 
			this.chkRegAgent.Location = new System.Drawing.Point(32, 24);
			this.chkRegAgent.Name = "chkRegAgent";
			this.chkRegAgent.Size = new System.Drawing.Size(160, 24);
			this.chkRegAgent.TabIndex = 0;
			this.chkRegAgent.Text = "Re-Register the SubAgent";
			this.toolTipMain.SetToolTip(this.chkRegAgent, "Performing this task will re-register the DraroRo Subscription Agent.");
			this.chkRegAgent.CheckedChanged += new System.EventHandler(this.chkRegAgent_CheckedChanged);
			// 
			// picProcess4
			// 
			this.picProcess4.Location = new System.Drawing.Point(210, 62);
			this.picProcess4.Name = "picProcess4";
			this.picProcess4.Size = new System.Drawing.Size(14, 15);
			this.picProcess4.TabIndex = 4;
			this.picProcess4.TabStop = false;
			this.picProcess4.Visible = false;
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(368, 168);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(96, 40);
			this.btnRun.TabIndex = 19;
			this.btnRun.Text = "&Run";
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// lblSerial
			// 
			this.lblSerial.Location = new System.Drawing.Point(16, 8);
			this.lblSerial.Name = "lblSerial";
			this.lblSerial.Size = new System.Drawing.Size(100, 16);
			this.lblSerial.TabIndex = 7;
			this.lblSerial.Text = "Serial Number:";
			// 
			// txtSerial
			// 
			this.txtSerial.Location = new System.Drawing.Point(104, 8);
			this.txtSerial.Name = "txtSerial";
			this.txtSerial.ReadOnly = true;
			this.txtSerial.Size = new System.Drawing.Size(376, 20);
			this.txtSerial.TabIndex = 0;
			this.txtSerial.Text = "";
			// 
			// lblHost
			// 
			this.lblHost.Location = new System.Drawing.Point(16, 32);
			this.lblHost.Name = "lblHost";
			this.lblHost.Size = new System.Drawing.Size(100, 16);
			this.lblHost.TabIndex = 9;
			this.lblHost.Text = "Host Name:";
			// 
			// txtHost
			// 
			this.txtHost.Location = new System.Drawing.Point(104, 32);
			this.txtHost.Name = "txtHost";
			this.txtHost.ReadOnly = true;
			this.txtHost.Size = new System.Drawing.Size(376, 20);
			this.txtHost.TabIndex = 1;
			this.txtHost.Text = "";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblSQLVer);
			this.panel1.Controls.Add(this.txtSerial);
			this.panel1.Controls.Add(this.lblSerial);
			this.panel1.Controls.Add(this.txtHost);
			this.panel1.Controls.Add(this.lblHost);
			this.panel1.Controls.Add(this.lblPLUSVer);
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(488, 88);
			this.panel1.TabIndex = 12;
			// 
			// lblSQLVer
			// 
			this.lblSQLVer.Location = new System.Drawing.Point(240, 56);
			this.lblSQLVer.Name = "lblSQLVer";
			this.lblSQLVer.Size = new System.Drawing.Size(200, 16);
			this.lblSQLVer.TabIndex = 11;
			this.lblSQLVer.Text = "SQL Version:";
			// 
			// tmrSuccessCount
			// 
			this.tmrSuccessCount.Enabled = true;
			this.tmrSuccessCount.Interval = 10000;
			this.tmrSuccessCount.Tick += new System.EventHandler(this.tmrSuccessCount_Tick);
			// 
			// tmrCBLCount
			// 
			this.tmrCBLCount.Enabled = true;
			this.tmrCBLCount.Interval = 120000;
			this.tmrCBLCount.Tick += new System.EventHandler(this.tmrCBLCount_Tick);
			// 
			// tmrThreadCount
			// 
			this.tmrThreadCount.Interval = 1000;
			this.tmrThreadCount.Tick += new System.EventHandler(this.tmrThreadCount_Tick);
			// 
			// tmrSuccessPM
			// 
			this.tmrSuccessPM.Enabled = true;
			this.tmrSuccessPM.Interval = 60000;
			this.tmrSuccessPM.Tick += new System.EventHandler(this.tmrSuccessPM_Tick);
			// 
			// sbMain
			// 
			this.sbMain.Location = new System.Drawing.Point(0, 470);
			this.sbMain.Name = "sbMain";
			this.sbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.statusBarPanel2});
			this.sbMain.ShowPanels = true;
			this.sbMain.Size = new System.Drawing.Size(504, 16);
			this.sbMain.TabIndex = 14;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Text = "Ready";
			this.statusBarPanel1.Width = 200;
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel2.Width = 288;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(20, 20);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// chkVerifySQLJob
			// 
			this.chkVerifySQLJob.Location = new System.Drawing.Point(32, 88);
			this.chkVerifySQLJob.Name = "chkVerifySQLJob";
			this.chkVerifySQLJob.Size = new System.Drawing.Size(168, 24);
			this.chkVerifySQLJob.TabIndex = 8;
			this.chkVerifySQLJob.Text = "Verify SQL Jobs";
			this.toolTipMain.SetToolTip(this.chkVerifySQLJob, "Performing this task will verify that all of the SQL Jobs exist. If they do not e" +
				"xist then they will be created.");
			// 
			// picProcess5
			// 
			this.picProcess5.Location = new System.Drawing.Point(16, 94);
			this.picProcess5.Name = "picProcess5";
			this.picProcess5.Size = new System.Drawing.Size(14, 15);
			this.picProcess5.TabIndex = 9;
			this.picProcess5.TabStop = false;
			this.picProcess5.Visible = false;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 486);
			this.Controls.Add(this.sbMain);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tbMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DraroRo Update Server Diagnostic Tool";
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Shown += new System.EventHandler(this.frmMain_Shown);
			this.tbMain.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.grpTools.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop on this STA thread until the form closes.
			Application.Run(new frmMain());
		}
		/// <summary>
		/// Disposes the designer's components container, which holds the timers, image lists and
		/// tooltip, before disposing the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Form Events
		/// <summary>
		/// Starts validation on a new thread for each click. That thread is not kept, so
		/// frmMain_Closing neither waits for it nor aborts it.
		/// </summary>
		private void btnRegistry_Click(object sender, System.EventArgs e)
		{
			Thread ValidateThread = new Thread( new ThreadStart(StartValidationThread));
			ValidateThread.Start();
		}
		// Edit item if registry
		private void listView1_DblClick(object sender, System.EventArgs e)
		{
			// The first eight characters of the row text choose the edit mode. Registry rows can
			// be edited, and Event Log rows (Event Lo) show the ID line followed by the message.
			// Only a Registry row whose dialog returns something other than InputCancel is written
			// back: the Value column is updated and WriteRegistry receives the row Tag as the key
			// path.
			frmInput Input = new frmInput();
			Input.EditMode = listView1.FocusedItem.Text.Substring(0,8);
			if (Input.EditMode == "Event Lo")
			{
				Input.CurrentString = listView1.FocusedItem.SubItems[2].Text + "\r\n" + 
					listView1.FocusedItem.SubItems[3].Text;
			}
			else
			{
				Input.CurrentString = listView1.FocusedItem.SubItems[2].Text;
			}
			Input.ShowDialog(this);
			if (Input.ReturnString != "InputCancel" & Input.EditMode == "Registry")
			{
				listView1.FocusedItem.SubItems[2].Text = Input.ReturnString;
				WriteRegistry(listView1.FocusedItem.Tag.ToString(), Input.ReturnString);
			}
		}
		/// <summary>
		/// Writes Diagnostics.csv in the current directory, replacing any earlier file. The file
		/// has three header lines, a column line, then one line per row. Each field is wrapped in
		/// double quotes with inner quotes doubled, so SQL JOB: "X" becomes "SQL JOB: ""X""". A
		/// missing subitem, such as Info on a Success row, throws inside its own try and is left
		/// out, so that line ends after the Value field's comma.
		/// </summary>
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			try
			{
				char chrWrap = '"';
				FileStream FS = new FileStream("Diagnostics.csv",  FileMode.Create, FileAccess.Write);
				StreamWriter SW = new StreamWriter(FS);
				SW.BaseStream.Seek(0, SeekOrigin.Begin);
				int i = 0;
				int count = listView1.Items.Count;
				string tmp = "";

				SW.Write("Serial Number: " + txtSerial.Text + "\r\n");
				SW.Write(lblPLUSVer.Text + "\r\n");
				SW.Write(lblSQLVer.Text + "\r\n");
				SW.Write("Checked,Status,Value,Info\r\n");

				for (i = 0; i != count; i++)
				{
					try
					{
						tmp = chrWrap + listView1.Items[i].Text.Replace(chrWrap.ToString(), chrWrap.ToString() + chrWrap.ToString()) + chrWrap + ",";
					}
					catch
					{
					}
					try
					{
						tmp = tmp + chrWrap + listView1.Items[i].SubItems[1].Text.Replace(chrWrap.ToString(), chrWrap.ToString() + chrWrap.ToString()) + chrWrap + ",";
					}
					catch
					{
					}
					try
					{
						tmp = tmp + chrWrap + listView1.Items[i].SubItems[2].Text.Replace(chrWrap.ToString(), chrWrap.ToString() + chrWrap.ToString()) + chrWrap + ",";
					}
					catch
					{
					}
					try
					{
						tmp = tmp + chrWrap + listView1.Items[i].SubItems[3].Text.Replace(chrWrap.ToString(), chrWrap.ToString() + chrWrap.ToString()) + chrWrap;
					}
					catch
					{
					}
					SW.Write(tmp + "\r\n");
				}
				SW.Flush();
				SW.Close();
				MessageBox.Show("Diagnostics.csv Created", "Export");
			}
			catch
			{
				MessageBox.Show("Unable to export the diagnostic information.");
			}
		}
		#endregion

		/// <summary>
		/// Loading starts only after the form is first shown, on StartupThread, so the window
		/// appears before the database and web reads begin.
		/// </summary>
		private void frmMain_Shown(object sender, System.EventArgs e)
		{
			StartupThread = new Thread(new ThreadStart(LoadFormThread));
			StartupThread.Start();
		}

		/// <summary>
		/// Keeps the layout tied to the window size, and the Info column takes whatever width is
		/// left. Example: for a window 520 wide, the tab control is 495 and the list 485. Info is
		/// then 485 - 200 - 65 - 110 - 5 = 105.
		/// </summary>
		private void frmMain_Resize(object sender, System.EventArgs e)
		{
			listView1.BeginUpdate();
			//Resize The controls
			tbMain.Width = this.Width - 25;
			tbMain.Height = this.Height - 150;
			listView1.Width = tbMain.Width - 10;
			listView1.Height = tbMain.Height - groupBox1.Height - 50;
			groupBox1.Top = tbMain.Height - 110;
			btnRegistry.Top = groupBox1.Top;
			btnExport.Top = btnRegistry.Top + 40;
			//Resize the listview
			listView1.Columns[3].Width = listView1.Width - listView1.Columns[2].Width - listView1.Columns[1].Width - listView1.Columns[0].Width - 5;
			listView1.EndUpdate();
		}

		/// <summary>
		/// The button text holds the state. Start turns the 1-second thread-count timer on and
		/// relabels the button Stop; Stop turns the timer off.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			if (btnStart.Text == "Start")
			{
				lblThreadCount.Enabled = true;
				btnStart.Text = "Stop";
				tmrThreadCount.Enabled = true;              
			}
			else if (btnStart.Text == "Stop")
			{
				lblThreadCount.Enabled = false;
				btnStart.Text = "Start";
				tmrThreadCount.Enabled = false;
			}
		}

		private void tmrSuccessCount_Tick(object sender, System.EventArgs e)
		{
			ReadXMLSuccessCount();
		}

		private void tmrCBLCount_Tick(object sender, System.EventArgs e)
		{
			ReadXMLCBLCount();
		}

		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			ReadXMLThreadLimit();
			ReadXMLSuccessCount();
			ReadXMLCBLCount();
			ReadXMLThreadCount();
		}

		private void tmrThreadCount_Tick(object sender, System.EventArgs e)
		{
			ReadXMLThreadCount();
		}

        private void tmrSuccessPM_Tick(object sender, System.EventArgs e)
        {
            ReadXMLSuccessCountPM();
        }

		/// <summary>
		/// Runs each checked tool in this order. SubAgent re-registration starts on its own thread.
		/// Duplicate agent deletion, application log clearing and SQL job verification then run one
		/// after another on this thread. Last, the subscription host change starts on its own
		/// thread. Each threaded job starts only when its checkbox is both checked and enabled and
		/// its flag shows no run in progress. The checkbox handlers below stop the two threaded
		/// jobs from being chosen together.
		/// </summary>
		private void btnRun_Click(object sender, System.EventArgs e)
		{
			#region Start Agent Registration
			if ((chkRegAgent.Checked) && (chkRegAgent.Enabled) && (SubAgentProcessStarted == false))
			{

				this.picProcess1.Visible = true;
				this.UpdateSubAgentThread = new Thread(new ThreadStart(this.StartSubAgentThread));
		
				this.UpdateSubAgentThread.Start();
			}
			#endregion

            if (chkDelAgents.Checked)
            {
                this.picProcess2.Visible = true;
                this.DeleteDupeAgent();
                this.picProcess2.Visible = false;
            }

            if (chkClearLog.Checked) //Clear the application Event log.
            {
                this.picProcess3.Visible = true;
                // WinObj.ClearLog reports success as a bool. The indicator is hidden again once
                // the message box is closed.
                bool ClearedLog = WinObj.ClearLog("Application");

                if (ClearedLog)
                {
                    MessageBox.Show("The application log was cleared.", "PL Diagnostic Tool");
                }
                else
                {
                    MessageBox.Show("Unable to clear the application log.", "PL Diagnostic Tool");
                }
                
                this.picProcess3.Visible = false;
            }

            if (chkVerifySQLJob.Checked) //Verify the SQL Agent jobs.
            {
                this.picProcess5.Visible = true;


                // Runs the spSys_VerifyAllJobsExist stored procedure. The message shows only
                // whether the call returned true.
                bool Run_RESULT = MainObj.ExecuteSQLCommand("spSys_VerifyAllJobsExist",
               CommandType.StoredProcedure);


				if (Run_RESULT)
				{
					MessageBox.Show("The SQL Agent Jobs were successfully verified.", "PL Diagnostic Tool");
				}
				else
				{
					MessageBox.Show("An error occured attempting to verify the SQL Agent Jobs.", "PL Diagnostic Tool");
				}         
				this.picProcess5.Visible = false;
            }


			#region Start Change Sub Host
			if ((chkChangeHost.Checked) && (chkChangeHost.Enabled) && (HostProcessStarted == false))
			{
				// The URL must be non-empty and contain http somewhere. The label is set back to
				// black in case an earlier rollback left it red.
				if ((cboSubURL.Text.Trim() != "") && (cboSubURL.Text.IndexOf("http") != -1))
				{
                    this.lblProgress.ForeColor = Color.Black;
					this.lblProgress.Visible = true;
					this.progress.Value = progress.Minimum;
					this.progress.Visible = true;
					this.picProcess4.Visible = true;
		
					this.UpdateHOSTThread = new Thread(new ThreadStart(this.StartUpdateHOSTThread));
		
					this.UpdateHOSTThread.Start();
				}
				else
				{
					MessageBox.Show("The Subscription Host URL is invalid.", "PL Diagnostic Tool");
				}
			}
			#endregion
		}

		/// <summary>
		/// Choosing a host change disables re-registration and enables the host list; unchecking it
		/// reverses both.
		/// </summary>
		private void chkChangeHost_Change(object sender, System.EventArgs e)
		{
			if (chkChangeHost.Checked)
			{
				chkRegAgent.Enabled = false;
				cboSubURL.Enabled = true;
			}
			else
			{
				chkRegAgent.Enabled = true;
				cboSubURL.Enabled = false;
			}
		}

		/// <summary>
		/// The reverse lock: while re-registration is checked, the host change is disabled.
		/// </summary>
		private void chkRegAgent_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkRegAgent.Checked)
			{
				chkChangeHost.Enabled = false;
			}
			else
			{
				chkChangeHost.Enabled = true;
			}
		}

		/// <summary>
		/// A re-registration or host update still running blocks closing the form, because either
		/// one leaves the service and the SubAgent key half changed.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (StartupThread != null)
			{
				if (StartupThread.IsAlive)
				{
					// Abort ends a load that is still running, so closing does not wait for
					// Startup.
					StartupThread.Abort();
				}
			}
			//If the Update Server Re-Registration process is running, then prevent them from closing the App
			if (UpdateSubAgentThread != null)
			{
				if (UpdateSubAgentThread.IsAlive)
				{
					MessageBox.Show("The Subscription Agent re-registration process is currently running. \r\nYou must wait until the process has finished to exit.");
					e.Cancel = true;
				}
			}
			//If the Update Server Host process is running, then prevent them from closing the App
			if (UpdateHOSTThread != null)
			{
				if (UpdateHOSTThread.IsAlive)
				{
					MessageBox.Show("The Subscription Host update process is currently running. \r\nYou must wait until the process has finished to exit.",
						"DraroRo Diagnostic Tool", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
				}
			}
		}

        /// <summary>
        /// Reruns AgentMonitor on the UI thread, so the form waits for its queries to finish.
        /// </summary>
        private void btnRefreshComp_Click(object sender, System.EventArgs e)
        {
            AgentMonitor();
        }
	}
}
