/*
 * Covers group management, report generation and event-log publishing from the PrivoRio library.
 * Wizard.Seed fills the database once before the tests. The Wizard helpers supply the connection,
 * a user profile, the admin identity and the seeded package and computer ids that the tests pass
 * on. The group test deletes its group at the end, and the report test clears its temporary data.
 */
using System;
using System.Data;
using System.IO;
using DraroRo.PrivoRio;
using NUnit.Framework;

namespace PrivoRio.Tests
{
	// Group management, application reporting and logging, as 003's pages call them.
	[TestFixture]
	public class Others
	{
		[OneTimeSetUp]
		public void Seed()
		{
			Wizard.Seed();
		}

		[Test]
		public void CustomGroupCreatedAndEdited()
		{
			UserProfile user = Wizard.Profile();
			Groups groups = new Groups(Wizard.Conn);
			string name = "T015 Group " + Guid.NewGuid().ToString("N").Substring(0, 8);
			// With true and id 0 a new group is created. The list holds two seeded computers and
			// one unknown, so the result table gets one row per action: two Added and one
			// 'Computer not found'.
			DataTable result = groups.SaveGroup(true, 0, name, "first", "T015-PC1,T015-PC2,T015-NONE", user.DeployID, Wizard.Admin);
			Assert.AreEqual(1, result.Select("Action = 'Adding Computer:T015-NONE' AND Status = 'Computer not found'").Length);
			Assert.AreEqual(2, result.Select("Status = 'Added'").Length);
			// SaveGroup returns only the action table, so the new group's id is looked up by name
			// in the group table.
			int id = (int)groups.GetGroupTable(user.DeployID, Wizard.Admin).Select("GroupName = '" + name + "'")[0]["GroupID"];
			Assert.AreEqual("T015-PC1,T015-PC2", groups.GetComputerMembershipInCSVList(id));
			Assert.AreEqual("first", groups.GetGroupDesc(id));

			// Saving with false and the id edits the group, and the membership is replaced by the
			// new list rather than merged.
			groups.SaveGroup(false, id, name, "second", "T015-PC2", user.DeployID, Wizard.Admin);
			Assert.AreEqual("T015-PC2", groups.GetComputerMembershipInCSVList(id));
			Assert.AreEqual("second", groups.GetGroupDesc(id));

			// A second group of the same name is refused and nothing else is done.
			result = groups.SaveGroup(true, 0, name, "third", "T015-PC1", user.DeployID, Wizard.Admin);
			Assert.AreEqual(1, result.Rows.Count);
			StringAssert.Contains("already exists", result.Rows[0]["Status"].ToString());
			Assert.AreEqual("second", groups.GetGroupDesc(id));
			Wizard.Sql("DELETE FROM UP_Groups WHERE GroupID = @p0", id);
		}

		[Test]
		public void ReportWithSavedParametersRuns()
		{
			UserProfile user = Wizard.Profile();
			Reporting reports = new Reporting(Wizard.Conn, 15, 30);
			// At least two reports must be listed, and report 2's first parameter uses a combined
			// search and dual-selection control.
			Assert.GreaterOrEqual(reports.GetReportList(1033, DBNull.Value).Rows.Count, 2);
			Assert.AreEqual("Package Compliance", reports.GetReportListTitle(2, 1033));
			Assert.AreEqual("Search+DualSelect", reports.GetReportParameterList(2).Rows[0]["AppControlName"]);
			DataTable packages = reports.GetPackageList("T015 Chained", Wizard.Admin);
			Assert.AreEqual(Wizard.PkgA, packages.Rows[0]["ID"]);
			// The seeded package is listed but not yet selected. SaveParameterData then stores the
			// package, both computers and a date range under this user's DeployID.
			Assert.AreEqual(false, packages.Rows[0]["Selected"]);

			Assert.IsTrue(reports.SaveParameterData(Wizard.PkgA, "", Wizard.Pc1 + "," + Wizard.Pc2, "", "",
				new DualDateTime(new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), true), user.DeployID.ToString(), Wizard.Admin));
			// The report is built from the saved parameters. After ClearTemp the same call returns
			// no rows.
			DataTable report = reports.GetReport(2, user.DeployID.ToString(), Wizard.Admin);
			Assert.AreEqual(2, report.Rows.Count);
			Assert.AreEqual("T015-PC1", report.Rows[0]["Computer"]);
			Assert.AreEqual("Missing", report.Rows[0]["Status"]);
			reports.ClearTemp(user.DeployID);
			Assert.AreEqual(0, reports.GetReport(2, user.DeployID.ToString(), Wizard.Admin).Rows.Count);
		}

		[Test]
		public void PublishWritesTheLocalEventLog()
		{
			string dir = Path.Combine(Path.GetTempPath(), "t015-eventlog-" + Guid.NewGuid().ToString("N"));
			// MONO_EVENTLOG_TYPE set to local:<dir> makes Mono's EventLog write files under that
			// directory. It is reset to null right after, so later tests use the default.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
			Publish.PublishMessage("T015 wizard message", "WARN");
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			// No file layout is assumed: the test passes if any file under the directory contains
			// the message.
			Assert.IsTrue(Array.Exists(files, delegate(string f) { return File.ReadAllText(f).Contains("T015 wizard message"); }));
		}
	}
}
