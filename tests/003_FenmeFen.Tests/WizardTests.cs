/*
 * Drives the deployment wizard page by page through a Browser helper and checks both the rendered
 * HTML and the database rows behind it. Data seeds three agents and three packages, plus an
 * applicable result for every agent and package pair, all tagged T003 so that each run first
 * deletes its own earlier rows. ToPackages, ToCacheStatus and ToOptions form a chain: each calls
 * the one before it and advances one more page, so a test can start on whichever page it needs.
 * Every test builds a fresh Browser but shares the seeded rows, and
 * UpdateCacheRequestsTheUncachedPackage rewrites their Cached column.
 */
using System;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace FenmeFen.Tests
{
	// The deployment wizard at /Deploy/ on the running server (./start.sh), signed in as admin,
	// data in the SQL Server stand-in.
	[TestFixture]
	public class WizardTests
	{
		/// <summary>
		/// Runs once before any test, and each delete comes before its insert so a rerun does not
		/// collide on the fixed ids.
		/// </summary>
		[OneTimeSetUp]
		public void Data()
		{
			PagesTests.Sql("DELETE FROM UP_Agents WHERE OS = 'T003 OS'");
			// The ids differ only in the last digit, so i = 1 to 3 gives three distinct GUID
			// strings; for example, i = 2 ends in 000000000002 and is named T003-PC2.
			for (int i = 1; i <= 3; i++)
				PagesTests.Sql("INSERT INTO UP_Agents (AgentID, AgentName, OS, Status) VALUES (@p0, @p1, 'T003 OS', 1)", "00000000-0000-0000-0003-00000000000" + i, "T003-PC" + i);
			PagesTests.Sql("DELETE FROM UP_Packages WHERE VendorName = 'T003 Vendor'");
			// ReportImpact 3, 2, 1 runs opposite to the name order A, B, C, which lets the sorting
			// test tell an impact sort from a name sort; only T003-P1 has a license URL and starts
			// uncached.
			PagesTests.Sql("INSERT INTO UP_Packages (PackageID, PackageName, PackageDescription, VendorName, LicenseURL, ReportImpact, Cached) VALUES "
				+ "('T003-P1', 'T003 Patch A', 'first', 'T003 Vendor', '/Deploy/License/1033/eula.htm', 3, 0), "
				+ "('T003-P2', 'T003 Patch B', 'second', 'T003 Vendor', NULL, 2, 1), ('T003-P3', 'T003 Patch C', 'third', 'T003 Vendor', NULL, 1, 1)");
			PagesTests.Sql("DELETE FROM UP_PackageResults WHERE PackageID LIKE 'T003-%'");
			// The cross join gives 3 agents × 3 packages = 9 applicable rows, with each agent id
			// cast to its 36-character upper-case text.
			PagesTests.Sql("INSERT INTO UP_PackageResults (AgentID, PackageID, Applicable) SELECT UPPER(CAST(a.AgentID AS CHAR(36))), p.PackageID, 1 "
				+ "FROM UP_Agents a, UP_Packages p WHERE a.OS = 'T003 OS' AND p.VendorName = 'T003 Vendor'");
		}

		// Intro -> Computers, all T003 computers selected through the header box.
		static Browser ToPackages()
		{
			Browser b = new Browser();
			b.Get("/Deploy/DW_Intro.aspx");
			StringAssert.Contains("Introduction", b.Html);
			b.Press("footer1$NextButton");
			StringAssert.Contains("Computers/Groups Selection", b.Html);
			// Opening the OS group and then posting the header checkbox event selects every
			// computer in it, and the count (3) in the link text confirms it.
			b.Click("T003 OS");
			b.Post("EventTarget", "MainCompCheckbox", "EventArgument", "true");
			StringAssert.Contains("T003 OS</a> (3)", b.Html);
			b.Press("WizFooter1$NextButton");
			StringAssert.Contains("Package Selection", b.Html);
			return b;
		}

		// Packages A and B -> Cache Status.
		static Browser ToCacheStatus()
		{
			Browser b = ToPackages();
			b.Click("T003 Vendor");
			// Names matches field names against a regular expression, so the dollars are escaped
			// to match the naming-container ids; three boxes means the vendor lists the three T003
			// packages.
			string[] boxes = b.Names("dgPackages\\$ctl\\d+\\$ItemPkgCheckbox");
			Assert.AreEqual(3, boxes.Length);
			// In one request this ticks the first two boxes (A and B in the default name order)
			// and includes the Next button by name, so the button's value x is arbitrary.
			b.Post(boxes[0], "on", boxes[1], "on", "WizFooter1$NextButton", "x");
			StringAssert.Contains("Package Cache Status", b.Html);
			return b;
		}

		// ... -> Licenses (all accepted) -> Options.
		static Browser ToOptions()
		{
			Browser b = ToCacheStatus();
			b.Press("WizFooter1$NextButton");
			// Accepting the single grid row, the disclaimer and the EULA leads to Options, whose
			// name box defaults to a template with a {Package Name} placeholder.
			b.Post("LicenseGrid$ctl00$rblLicense", "ACCEPT", "rdlDisclaimer", "ACCEPT", "rdlEULA", "ACCEPT", "WizFooter1$NextButton", "x");
			Assert.AreEqual("Deploying {Package Name}", b.Fields()["txtDeployName"]);
			return b;
		}

		[Test]
		public void StartShowsComputersAndNeedsOneSelected()
		{
			Browser b = new Browser();
			b.Get("/Deploy/DW_Intro.aspx");
			b.Press("footer1$NextButton");
			// Pressing Next with nothing chosen must keep the selection page and show the
			// validation message.
			b.Press("WizFooter1$NextButton");
			StringAssert.Contains("You must select at least one computer or group to continue.", b.Html);
			StringAssert.Contains("Computers/Groups Selection", b.Html);
		}

		[Test]
		public void PackagesFilteredByVendorAndSorted()
		{
			Browser b = ToPackages();
			b.Click("T003 Vendor");
			// Whitespace is collapsed to single spaces because . does not match a newline, so the
			// pattern can span the markup between rows; the default order is by name.
			StringAssert.IsMatch("T003 Patch A.*T003 Patch B.*T003 Patch C", Regex.Replace(b.Html, "\\s+", " "));
			// An ascending impact sort gives C (1), B (2), A (3), the reverse of the name order.
			b.Click("Impact");
			StringAssert.IsMatch("T003 Patch C.*T003 Patch B.*T003 Patch A", Regex.Replace(b.Html, "\\s+", " "));
		}

		[Test]
		public void AnalysisListsTheComputersOfAPackage()
		{
			Browser b = ToPackages();
			b.Click("T003 Vendor");
			// The Analysis view shows each computer's result for the package, and every seeded row
			// is applicable.
			b.Click("Analysis");
			StringAssert.Contains("T003-PC1", b.Html);
			StringAssert.Contains("Applicable", b.Html);
		}

		[Test]
		public void UpdateCacheRequestsTheUncachedPackage()
		{
			// Marking A and B uncached makes Cache Status offer Update Cache; after the request,
			// both must be cached, a sum of 1 + 1 = 2.
			PagesTests.Sql("UPDATE UP_Packages SET Cached = 0 WHERE PackageID IN ('T003-P1', 'T003-P2')");
			Browser b = ToCacheStatus();
			StringAssert.Contains("Click Update Cache", b.Html);
			b.Press("WizFooter1$CacheButton");
			StringAssert.Contains("Now requesting the remaining packages.", b.Html);
			Assert.AreEqual(2, Convert.ToInt32(PagesTests.Sql("SELECT SUM(Cached) FROM UP_Packages WHERE PackageID IN ('T003-P1', 'T003-P2')")));
		}

		[Test]
		public void LicencesMustAllBeAccepted()
		{
			Browser b = ToCacheStatus();
			b.Press("WizFooter1$NextButton");
			// This is the same post as in ToOptions without the LicenseGrid row, so one agreement
			// is left unanswered.
			b.Post("rdlDisclaimer", "ACCEPT", "rdlEULA", "ACCEPT", "WizFooter1$NextButton", "x");
			StringAssert.Contains("You must accept each end user license agreement", b.Html);
		}

		[Test]
		public void EmptyDeploymentNameIsRefused()
		{
			Browser b = ToOptions();
			// An empty name posted with Next must be refused with the blank-name message.
			b.Post("txtDeployName", "", "WizFooter1$NextButton", "x");
			StringAssert.Contains("The Deployment Name can not be blank.", b.Html);
		}

		[TestCase("OneTime", null, "One time deployment")]
		[TestCase("Recurring", "Daily", "Recurring deployment")]
		[TestCase("Recurring", "Weekly", "Recurring deployment")]
		[TestCase("Recurring", "Monthly", "Recurring deployment")]
		public void ScheduleIsKept(string type, string occurs, string shown)
		{
			Browser b = ToOptions();
			b.Press("btnChange");
			// The radio postback is raised through __EVENTTARGET, whose suffix is the item index:
			// ScheduleType_0 for OneTime and ScheduleType_1 for Recurring.
			b.Post("ScheduleType", type, "__EVENTTARGET", type == "OneTime" ? "ScheduleType_0" : "ScheduleType_1");
			if (occurs != null)
				b.Post("Occurs", occurs, "__EVENTTARGET", "Occurs_" + (occurs == "Daily" ? 0 : occurs == "Weekly" ? 1 : 2));
			// Next returns to Options, which the name box shows; Finish then shows a summary whose
			// ScheduleInfo label must start with the expected text.
			b.Press("WizFooter1$NextButton");
			Assert.IsNotNull(b.Fields()["txtDeployName"]);
			b.Press("WizFooter1$FinishButton");
			StringAssert.StartsWith(shown, b.Label("ScheduleInfo").Trim());
		}

		[Test]
		public void ScheduleClockSwitchKeepsTheHour()
		{
			Browser b = ToOptions();
			b.Press("btnChange");
			b.Post("ScheduleType", "Recurring", "__EVENTTARGET", "ScheduleType_1");
			b.Post("Occurs", "Daily", "__EVENTTARGET", "Occurs_0");
			// Setting 15 on the 24-hour clock and then switching to 12-hour must show 3 PM (15 −
			// 12 = 3), and switching back must restore 15.
			b.Post("HourPref2", "24", "__EVENTTARGET", "HourPref2_1");
			b.Post("Hour2", "15", "__EVENTTARGET", "Hour2");
			b.Post("HourPref2", "12", "__EVENTTARGET", "HourPref2_0");
			Assert.AreEqual("3", b.Fields()["Hour2"]);
			Assert.AreEqual("PM", b.Fields()["AMPM2"]);
			b.Post("HourPref2", "24", "__EVENTTARGET", "HourPref2_1");
			Assert.AreEqual("15", b.Fields()["Hour2"]);
		}

		[Test]
		public void OrderMovesAndRedoes()
		{
			Browser b = ToOptions();
			// Next from Options reaches the order page with A before B, and the page must not
			// contain the text </script>}.
			b.Press("WizFooter1$NextButton");
			StringAssert.IsMatch("T003 Patch A.*T003 Patch B", Regex.Replace(b.Html, "\\s+", " "));
			StringAssert.DoesNotContain("</script>}", b.Html);
			string[] boxes = b.Names("dgSPackages\\$ctl\\d+\\$cbxSelection");
			// Ticking the second row and posting the image button's x and y presses FirstButton,
			// which moves B to the top; Redo then restores A, B.
			b.Post(boxes[1], "on", "FirstButton.x", "1", "FirstButton.y", "1");
			StringAssert.IsMatch("T003 Patch B.*T003 Patch A", Regex.Replace(b.Html, "\\s+", " "));
			b.Press("WizFooter1$RedoButton");
			StringAssert.IsMatch("T003 Patch A.*T003 Patch B", Regex.Replace(b.Html, "\\s+", " "));
			// Change opens the first package's behavior options, and Next from there returns to
			// the order grid.
			b.Click("Change");
			StringAssert.Contains("Behavior Options for T003 Patch A", b.Html);
			b.Press("WizFooter1$NextButton");
			StringAssert.Contains("dgSPackages", b.Html);
		}

		[Test]
		public void NotificationMessageIsConfirmed()
		{
			Browser b = ToOptions();
			// Two Next presses reach the notification page with its default message; posting
			// Notify with a custom text must lead to a confirmation that shows Notify and a total
			// of 2 packages.
			b.Press("WizFooter1$NextButton");
			b.Press("WizFooter1$NextButton");
			StringAssert.Contains("id=\"DeployMessage\">\r\nThe download", b.Html);
			b.Post("DeployNoteOption", "Notify", "DeployMessage", "Patching now", "WizFooter1$NextButton", "x");
			StringAssert.Contains("Notify", b.Label("DeployNoteInfo"));
			Assert.AreEqual("2", b.Label("PackageTotal").Trim());
		}

		[Test]
		public void FinishCreatesTheDeploymentsWithTaskIds()
		{
			Browser b = ToOptions();
			// As in ScheduleIsKept, the first Finish carries the name and shows the summary, and
			// the second Finish creates the deployments.
			b.Post("txtDeployName", "T003 {Package Name}", "WizFooter1$FinishButton", "x");
			b.Press("WizFooter1$FinishButton");
			// There is one TaskID per selected package; the script that holds them must come
			// before the form, and the first id must appear again after the first table row.
			MatchCollection ids = Regex.Matches(b.Html, "TaskID=\"([^\"]+)\"");
			Assert.AreEqual(2, ids.Count);
			Assert.Less(b.Html.IndexOf("</script>"), b.Html.IndexOf("<form"));
			StringAssert.Contains(ids[0].Groups[1].Value, b.Html.Substring(b.Html.IndexOf("</tr>")));
			// The placeholder is filled for each deployment, so "T003 {Package Name}" becomes
			// "T003 T003 Patch A", and each deployment targets all three computers.
			Assert.AreEqual("T003 T003 Patch A", PagesTests.Sql("SELECT Name FROM UP_Deployments WHERE DeploymentID = @p0", ids[0].Groups[1].Value));
			Assert.AreEqual(3, Convert.ToInt32(PagesTests.Sql("SELECT COUNT(*) FROM UP_DeploymentAgents WHERE DeploymentID = @p0", ids[1].Groups[1].Value)));
			// Reopening with change=true and the deployment id must restore the selection, the
			// name template and notes that begin with Created by.
			b.Get("/Deploy/DW_Intro.aspx?change=true&deploymentID=" + ids[0].Groups[1].Value);
			b.Press("footer1$NextButton");
			StringAssert.Contains("T003 OS</a> (3)", b.Html);
			// These three presses pass Packages, Cache Status and reach Licenses, where the
			// agreements have to be accepted again.
			b.Press("WizFooter1$NextButton");
			b.Press("WizFooter1$NextButton");
			b.Press("WizFooter1$NextButton");
			b.Post("LicenseGrid$ctl00$rblLicense", "ACCEPT", "rdlDisclaimer", "ACCEPT", "rdlEULA", "ACCEPT", "WizFooter1$NextButton", "x");
			Assert.AreEqual("T003 {Package Name}", b.Fields()["txtDeployName"]);
			StringAssert.Contains("id=\"txtNotes\">\r\nCreated by ", b.Html);
		}

		[Test]
		public void CloseCleansUp()
		{
			Browser b = ToCacheStatus();
			// The DeployID label holds the wizard's client id, under which the two chosen packages
			// sit in UI_TempList; Close must then leave no temp rows at all for that id.
			string id = b.Label("DeployID");
			Assert.AreEqual(2, Convert.ToInt32(PagesTests.Sql("SELECT COUNT(*) FROM UI_TempList WHERE ClientID = @p0 AND ListType = 'Package'", id)));
			b.Press("WizFooter1$CloseButton");
			StringAssert.Contains("The deployment wizard is closed.", b.Html);
			Assert.AreEqual(0, Convert.ToInt32(PagesTests.Sql("SELECT COUNT(*) FROM UI_TempList WHERE ClientID = @p0", id)));
		}
	}
}
