/*
 * Registers each command-line name as an event source in the local Application log and writes one
 * entry through each newly registered source. Main fills the shared Sources collection via Parse,
 * then tries every name. The exit code is 0 if all succeed, 1 if no arguments are given, and 2 if
 * any name fails.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;

namespace CreateEventSource
{
	class CreateEventSrc
	{
		[STAThread]
		static int Main(string[] args)
		{

			if (!Parse(args))
				return 1;

			bool error = false;
			// A failure only sets the flag, so the remaining names are still attempted.
			foreach (string source in Sources)
				if (!Create(source, LogName, MachineName))
					error = true;

			if (!error) return 0;
			return 2;
		}

		static bool Parse(string[] args)
		{
			if (args.Length < 1)
			{
				Usage();
				return false;
			}
			foreach (string arg in args)
				Sources.Add(arg);
			return true;
		}

		static bool Create(string source, string logname, string machinename)
		{
			try
			{
				// Names that already exist as sources are skipped but still reported as ok.
				if (!EventLog.SourceExists(source))
				{
					EventLog.CreateEventSource(source, logname, machinename);
					EventLog myLog = new EventLog(logname, machinename, source);
					myLog.WriteEntry("This Event Source created.");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("EventLog for source '" + source + "' threw the following exception: " + ex.Message);
				Console.WriteLine(source + ": failed");
				return false;
			}
			Console.WriteLine(source + ": ok");
			return true;
		}

		static void Usage()
		{
			Console.WriteLine("Usage: CreateEventSource sourcename [sourcename [sourcename...]]");
		}

		/// <summary>
		/// Parse fills this before Main reads it.
		/// </summary>
		static StringCollection Sources = new StringCollection();
		static string LogName = "Application";
		static string MachineName = ".";
	}

}
