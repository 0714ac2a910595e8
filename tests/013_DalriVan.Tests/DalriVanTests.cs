// 013 through its own form code (under Xvfb) and its headless -r -h run. Needs the SQL Server stand-in,
// the update server stand-ins (UpdateServer.exe isapi 8013, service 8014) and 013_DalriVan/setup.sh.
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using DalriVan;

[TestFixture]
public class DalriVanTests
{
	const string Conn = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
	frmMain Form;

	/// <summary>
	/// Runs a scalar query and binds a single named parameter only when name is not null. The
	/// connection is opened and closed on each call.
	/// </summary>
	static object Sql(string sql, string name, string value)
	{
		using (SqlConnection c = new SqlConnection(Conn))
		{
			c.Open();
			SqlCommand cmd = new SqlCommand(sql, c);
			if (name != null) cmd.Parameters.AddWithValue(name, value);
			return cmd.ExecuteScalar();
		}
	}

	/// <summary>
	/// Invokes a form method by name through reflection, public or not, on the shared form. The
	/// arguments must match its signature, and exceptions come back wrapped in
	/// TargetInvocationException.
	/// </summary>
	object Call(string method, params object[] args)
	{
		return typeof(frmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args);
	}

	/// <summary>
	/// Reads a form field by name through reflection and casts it to T. A wrong name makes GetField
	/// return null, and the call then throws NullReferenceException.
	/// </summary>
	T Field<T>(string name)
	{
		return (T)typeof(frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Form);
	}

	/// <summary>
	/// Returns the result row whose first column matches exactly, or null. In the tests,
	/// SubItems[1] holds the outcome and SubItems[3] the message.
	/// </summary>
	ListViewItem Row(string text)
	{
		foreach (ListViewItem item in Form.listView1.Items)
			if (item.Text == text) return item;
		return null;
	}

	/// <summary>
	/// Checks the radio button for a validation category and then runs StartValidation, after which
	/// listView1 holds that category's rows.
	/// </summary>
	void Validate(string radio)
	{
		Field<RadioButton>(radio).Checked = true;
		Call("StartValidation");
	}

	[OneTimeSetUp]
	public void Start()
	{
		// One form is shared by every test. Startup is invoked directly instead of showing the
		// form, and it loads the values the first test reads.
		Form = new frmMain();
		Call("Startup");
	}

	[OneTimeTearDown]
	public void Stop()
	{
		Form.Dispose();
	}

	[Test]
	public void StartupShowsTheServerDataFromTheDatabase()
	{
		Assert.AreEqual(Sql("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SerialNumber'", null, null), Field<TextBox>("txtSerial").Text);
		Assert.AreEqual("http://127.0.0.1:8013", Field<TextBox>("txtHost").Text);
		Assert.AreEqual("SQL Version: " + Sql("EXEC spPLUS_GetSQLType", null, null), Field<Label>("lblSQLVer").Text);
	}

	[Test]
	public void RegistryValidationMarksEachValue()
	{
		Validate("rdoRegistry");
		// The registry category yields 16 rows. On the test machine LocalDB is expected to pass
		// and Agent Path to fail.
		Assert.AreEqual(16, Form.listView1.Items.Count);
		Assert.AreEqual("Success", Row("Registry: LocalDB").SubItems[1].Text);
		Assert.AreEqual("Failed", Row("Registry: Agent Path").SubItems[1].Text);
	}

	[Test]
	public void WebAndWindowsValidation()
	{
		Validate("rdoWeb");
		Assert.AreEqual("Success", Row("Web Request: PLUS_Agent ISAPI SQL Test").SubItems[1].Text);
		Assert.AreEqual("Success", Row("Web Request: Anonymous HEAD Request to gravitix/").SubItems[1].Text);
		Assert.AreEqual("Success", Row("Web Request: Contact https://www.draroro.com/").SubItems[1].Text);
		Validate("rdoWindows");
		Assert.AreEqual("Success", Row("Windows Services: MSSQLSERVER").SubItems[1].Text);
		Assert.AreEqual("Success", Row("Windows Disk: PLUS Free Space").SubItems[1].Text);
	}

	[Test]
	public void MissingSqlJobFailsUntilTheJobsAreVerified()
	{
		// Deleting the job from msdb makes the SQL category report it missing. The verification
		// procedure is expected to recreate it, after which the same row reports Success.
		Sql("DELETE FROM msdb..sysjobs WHERE name = @n", "@n", "PLUS: Data CleanUp");
		Validate("rdoSQL");
		Assert.AreEqual("The job does not exist.", Row("SQL JOB: \"PLUS: Data CleanUp\"").SubItems[3].Text);
		Assert.IsTrue(Field<Main>("MainObj").ExecuteSQLCommand("spSys_VerifyAllJobsExist", CommandType.StoredProcedure));
		Validate("rdoSQL");
		Assert.AreEqual("Success", Row("SQL JOB: \"PLUS: Data CleanUp\"").SubItems[1].Text);
	}

	[Test]
	public void EditedRegistryRowIsWrittenUnderSoftware()
	{
		// Writes through the form's own helper and reads the value straight from the registry,
		// then restores YES so later registry checks are unaffected.
		Call("WriteRegistry", "SOFTWARE\\DraroRo.com\\Gravitix\\LocalDB", "NO");
		Assert.AreEqual("NO", Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo.com\\Gravitix").GetValue("LocalDB"));
		Call("WriteRegistry", "SOFTWARE\\DraroRo.com\\Gravitix\\LocalDB", "YES");
	}

	[Test]
	public void EventLogScanIncludesTheFirstEntry()
	{
		Windows win = Field<Windows>("WinObj");
		// Clearing the Application log first makes the written entry the only one, so the scan has
		// to include the first entry to find it.
		Assert.IsTrue(win.ClearLog("Application"));
		win.WriteApplicationLog("GravitixISAPI", "only entry", EventLogEntryType.Error);
		Validate("rdoEventLog");
		Assert.AreEqual("only entry", Row("Event Log: GravitixISAPI").SubItems[3].Text);
	}

	[Test]
	public void ComputerCountsAndVersionOrder()
	{
		Call("AgentMonitor");
		// The textbox must equal the number of UP_Agents rows with the status value used in this
		// query.
		Assert.AreEqual(Sql("SELECT COUNT(*) FROM UP_Agents WHERE Status = -2", null, null).ToString(), Field<TextBox>("txtOffLineComputers").Text);
		Assert.That(int.Parse(Field<TextBox>("txtInconAgentVersion").Text), Is.GreaterThan(0));
		// The pair where the first version is higher gives true, and the pair where it is lower
		// gives false.
		Assert.IsFalse((bool)Call("CompareVersionNumbers", "1.5", "2.0"));
		Assert.IsTrue((bool)Call("CompareVersionNumbers", "3.0.2.0", "2.5.9.0"));
	}

	[Test]
	public void MonitorCountersAndThreadCountToggle()
	{
		Call("btnRefresh_Click", null, EventArgs.Empty);
		Assert.AreEqual("25", Field<TextBox>("txtThreadLimit").Text);
		Assert.AreEqual(Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo.com\\Update\\ISAPI").GetValue("ThreadLimitSP"), Field<TextBox>("txtThreadLimitSP").Text);
		// btnStart_Click toggles the thread-count timer: the first call starts it and the second
		// stops it.
		Call("btnStart_Click", null, EventArgs.Empty);
		Assert.IsTrue(Field<Timer>("tmrThreadCount").Enabled);
		Call("btnStart_Click", null, EventArgs.Empty);
		Assert.IsFalse(Field<Timer>("tmrThreadCount").Enabled);
	}

	[Test]
	public void ClosingWaitsForARunningHostUpdate()
	{
		// The sub-agent field gets a thread that has already ended and the host field one that
		// sleeps 5 seconds, so only the host update counts as running.
		System.Threading.Thread earlier = new System.Threading.Thread(delegate () { });
		earlier.Start();
		earlier.Join();
		System.Threading.Thread running = new System.Threading.Thread(delegate () { System.Threading.Thread.Sleep(5000); });
		running.Start();
		FieldInfo agent = typeof(frmMain).GetField("UpdateSubAgentThread", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo host = typeof(frmMain).GetField("UpdateHOSTThread", BindingFlags.NonPublic | BindingFlags.Instance);
		agent.SetValue(Form, earlier);
		host.SetValue(Form, running);
		// Answers the warning box as a user would.
		Timer ok = new Timer();
		ok.Interval = 500;
		// Each tick closes the first open form other than the main one, until the timer is
		// stopped.
		ok.Tick += delegate { foreach (Form f in Application.OpenForms) if (f != Form) { f.Close(); break; } };
		ok.Start();
		CancelEventArgs e = new CancelEventArgs();
		Call("frmMain_Closing", Form, e);
		ok.Stop();
		// Both thread fields are reset to null so that later tests and the final Dispose see no
		// update in progress.
		agent.SetValue(Form, null);
		host.SetValue(Form, null);
		// Closing is cancelled while the host update thread is still alive.
		Assert.IsTrue(e.Cancel);
	}

	static int Headless(string host)
	{
		string exe = typeof(frmMain).Assembly.Location;
		// The host goes inside escaped quotes within a quoted argument, so Mono hands it to the
		// program with quote characters around it.
		ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" -r -h \"\\\"" + host + "\\\"\"");
		info.UseShellExecute = false;
		info.WorkingDirectory = Path.GetTempPath();
		Process p = Process.Start(info);
		// Waits up to 240 seconds, so a run that hangs fails the test instead of blocking it.
		Assert.IsTrue(p.WaitForExit(240000), "headless run did not end");
		return p.ExitCode;
	}

	[Test]
	public void HeadlessHostChangeAndRollback()
	{
		// A successful change must write the new host to SubHostURL in SystemConfig and to PLHOST
		// in the registry. The sub-agent AgentID is saved to check the rollback against.
		Assert.AreEqual(0, Headless("http://127.0.0.1:8013/update/"));
		Assert.AreEqual("http://127.0.0.1:8013/update/", Sql("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SubHostURL'", null, null));
		Assert.AreEqual("http://127.0.0.1:8013/update/", Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo\\Update Server").GetValue("PLHOST"));
		string agent = (string)Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent").GetValue("AgentID");
		// a host that answers but is no subscription host: registration fails and everything is rolled back
		Headless("http://127.0.0.1:8013/");
		// The exit code of the failed run is not checked. Only the configured host and the
		// AgentID, which must keep their earlier values, are checked.
		Assert.AreEqual("http://127.0.0.1:8013/update/", Sql("SELECT SystemConfig_Value FROM SystemConfig WHERE SystemConfig_Name = 'SubHostURL'", null, null));
		Assert.AreEqual(agent, Registry.LocalMachine.OpenSubKey("SOFTWARE\\DraroRo.com\\Gravitix\\SubAgent").GetValue("AgentID"));
	}
}
