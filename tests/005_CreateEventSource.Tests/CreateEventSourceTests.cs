/*
 * Launches the program under mono as a child process and checks its exit code, its standard
 * output, and the event sources and log entries it leaves. Run reads all of the output before
 * waiting for the exit, so a full pipe cannot stall the child. Each source name carries a fresh
 * GUID, so every run creates new sources.
 */
using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace CreateEventSource.Tests
{
	// Runs the program as its user does: mono CreateEventSource.exe, with Mono's local event log (test.sh sets it).
	[TestFixture]
	public class CreateEventSourceTests
	{
		public static int Run(string exe, string args, out string output)
		{
			// The program path is quoted so that a test directory containing spaces still passes
			// as one argument.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, exe) + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			Process p = Process.Start(info);
			output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return p.ExitCode;
		}

		[Test]
		public void NoArgumentPrintsUsage()
		{
			string output;
			Assert.AreEqual(1, Run("CreateEventSource.exe", "", out output));
			StringAssert.StartsWith("Usage: CreateEventSource sourcename", output);
		}

		[Test]
		public void CreatesEachSourceAndWritesItsEntry()
		{
			string a = "Src" + Guid.NewGuid().ToString("N"), b = "Src" + Guid.NewGuid().ToString("N");
			string output;
			// Each name gets its own "ok" line; a source is registered under Application and
			// writes a fixed entry, and a second run with an existing source still exits with 0.
			Assert.AreEqual(0, Run("CreateEventSource.exe", a + " " + b, out output));
			Assert.AreEqual(a + ": ok" + Environment.NewLine + b + ": ok" + Environment.NewLine, output);
			Assert.IsTrue(EventLog.SourceExists(a));
			Assert.AreEqual("Application", EventLog.LogNameFromSourceName(a, "."));
			bool written = false;
			foreach (EventLogEntry entry in new EventLog("Application").Entries)
				if (entry.Source == b && entry.Message == "This Event Source created.")
					written = true;
			Assert.IsTrue(written);

			Assert.AreEqual(0, Run("CreateEventSource.exe", a, out output));
			Assert.AreEqual(a + ": ok" + Environment.NewLine, output);
		}
	}
}
