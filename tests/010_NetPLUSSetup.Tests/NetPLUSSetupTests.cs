/*
 * Runs the setup executable under Mono and then inspects the event log it is expected to create.
 * Each of the six sources must map to that log and must have written at least one entry whose
 * message starts with the source name followed by ' event log'. The failing source name is passed
 * as the assertion message.
 */
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace NetPLUSSetup.Tests
{
	[TestFixture]
	public class NetPLUSSetupTests
	{
		[Test]
		public void CreatesTheDraroRoLogWithItsSixSources()
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "NetPLUSSetup.exe") + "\"");
			info.UseShellExecute = false;
			Process p = Process.Start(info);
			p.WaitForExit();
			// Exit code 0 is required before the log is inspected at all.
			Assert.AreEqual(0, p.ExitCode);

			string[] sources = { "PLUS_DotNet_Setup", "Patch Development Kit", "Draroro Diagnostic Tool", "Plus_Deploywizard", "Enterprise Reporting Server", "DraroRo Update" };
			EventLogEntryCollection entries = new EventLog("DraroRo").Entries;
			foreach (string source in sources)
			{
				Assert.AreEqual("DraroRo", EventLog.LogNameFromSourceName(source, "."), source);
				bool written = false;
				foreach (EventLogEntry entry in entries)
					if (entry.Source == source && entry.Message.StartsWith(source + " event log"))
						written = true;
				Assert.IsTrue(written, source);
			}
		}
	}
}
