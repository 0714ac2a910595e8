/*
 * End-to-end tests of several pages and upload endpoints of the running site, checked both through
 * the HTML a Browser gets and through rows read back with Sql. The one-time setup removes and
 * reinserts rows tagged T003R or T003G: one package, eleven deployments, three agents, two
 * deployment-agent rows and a group with one member, and it clears saved deployment column
 * settings. Raw is used where a redirect or a non-HTML response must be seen directly. Several
 * tests change shared rows such as access rights, the support log or user settings, and put them
 * back in finally blocks or at their end.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using NUnit.Framework;

namespace FenmeFen.Tests
{
	// The other pages of the / site on the running server, signed in as admin.
	[TestFixture]
	public class PagesTests
	{
		const string Db = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		const string Admin = "0B6D5C4A-1E2F-4A3B-9C8D-7E6F5A4B3C2D";
		const string Rpt = "/DraroRo/VELVALIO/Reports/";

		internal static object Sql(string sql, params object[] values)
		{
			using (SqlConnection c = new SqlConnection(Db))
			{
				c.Open();
				SqlCommand cmd = new SqlCommand(sql, c);
				for (int i = 0; i < values.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i, values[i]);
				return cmd.ExecuteScalar();
			}
		}

		static HttpWebResponse Raw(string url, string body)
		{
			HttpWebRequest r = (HttpWebRequest)WebRequest.Create(Browser.Site + url);
			// Redirects are not followed, so the Location header can be read; GetResponse still
			// throws a WebException on an error status.
			r.AllowAutoRedirect = false;
			r.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("admin:admin"));
			if (body != null)
			{
				r.Method = "POST";
				r.ContentType = "application/x-www-form-urlencoded";
				// The body is written with StreamWriter's default UTF-8 encoding.
				using (StreamWriter w = new StreamWriter(r.GetRequestStream())) w.Write(body);
			}
			return (HttpWebResponse)r.GetResponse();
		}

		static string Location(string url)
		{
			// Returns null when the response is not a redirect.
			using (HttpWebResponse r = Raw(url, null)) return r.Headers["Location"];
		}

		[OneTimeSetUp]
		public void Data()
		{
			// Leftovers from earlier runs are removed, agent links before the deployments they
			// refer to.
			Sql("DELETE FROM UP_DeploymentAgents WHERE DeploymentID LIKE 'T003R-%'; DELETE FROM UP_Deployments WHERE DeploymentID LIKE 'T003R-%'");
			Sql("DELETE FROM UP_Packages WHERE PackageID = 'T003R-P'; INSERT INTO UP_Packages (PackageID, PackageName, VendorName) VALUES ('T003R-P', 'T003R Patch', 'T003R')");
			// i runs from 0 to 10, giving eleven deployments named "zzzzT03 00" to "zzzzT03 10"
			// that start 2099-01-01 to 2099-01-11; the two-digit suffix makes name order match
			// number order.
			for (int i = 0; i <= 10; i++)
				Sql("INSERT INTO UP_Deployments (DeploymentID, ClientID, UseReportResults, Name, Type, TypeID, StartDate, Created) VALUES ('T003R-"
					+ i + "', 0, 0, 'zzzzT03 " + i.ToString("00") + "', 0, 'T003R-P', '2099-01-" + (i + 1) + "', NOW())");
			Sql("DELETE FROM UP_Agents WHERE OS = 'T003G OS'");
			// Agents get IDs ending 01 to 03, names T003G-PC1 to PC3 and MACs 02:00:00:00:33:01 to
			// 33:03.
			for (int i = 1; i <= 3; i++)
				Sql("INSERT INTO UP_Agents (AgentID, AgentName, MACAddress, OS, SystemGroup) VALUES (@p0, @p1, @p2, 'T003G OS', 1)", "00000000-0000-0000-0033-00000000000" + i, "T003G-PC" + i, "02:00:00:00:33:0" + i);
			// One completed and one scheduled agent on T003R-0; the status page test expects the
			// resulting 50%.
			Sql("INSERT INTO UP_DeploymentAgents VALUES ('T003R-0', '00000000-0000-0000-0033-000000000001', 'Completed'), ('T003R-0', '00000000-0000-0000-0033-000000000002', 'Scheduled')");
			Sql("DELETE FROM UP_Groups WHERE GroupName LIKE 'T003G%'; INSERT INTO UP_Groups (GroupName, GroupType) VALUES ('T003G Source', 'Custom')");
			// PC3 is the only member of the source group, which the group test loads later.
			Sql("INSERT INTO UP_GroupMembers SELECT GroupID, '00000000-0000-0000-0033-000000000003' FROM UP_Groups WHERE GroupName = 'T003G Source'");
			Sql("DELETE FROM UserConfig WHERE KeyName = 'DeployCols'");
		}

		[Test]
		public void DeploymentsSortPageAndKeepColumns()
		{
			Browser b = new Browser();
			b.Get("/Deployments/Deployments.aspx");
			StringAssert.Contains("cbxdata\" value=\"T003R-10\"", b.Html);
			// The first click on Name sorts ascending, so "zzzzT03 10" is not on the first page;
			// the second reverses the order, and "zzzzT03 00" only appears after the ">" pager
			// link.
			b.Click("Name");
			StringAssert.DoesNotContain("zzzzT03 10", b.Html);
			b.Click("Name");
			Assert.Less(b.Html.IndexOf("zzzzT03 10"), b.Html.IndexOf("zzzzT03 09"));
			StringAssert.DoesNotContain("zzzzT03 00", b.Html);
			b.Click(">");
			StringAssert.Contains("zzzzT03 00", b.Html);
			// Removing cblConfig$1 unchecks the second column before Update; a new session still
			// lacks the Package column, and the stored value "ynyyy" has "n" for that second
			// column.
			b.Post("cblConfig$1", null, "brnConfigUpdate", "Update");
			StringAssert.DoesNotContain(">Package</a>", b.Html);
			StringAssert.DoesNotContain(">Package</a>", new Browser().Get("/Deployments/Deployments.aspx"));
			Assert.AreEqual("ynyyy", Sql("SELECT KeyValue FROM UserConfig WHERE Contact_ID = @p0 AND KeyName = 'DeployCols'", Admin));
			Sql("DELETE FROM UserConfig WHERE KeyName = 'DeployCols'");
		}

		[Test]
		public void DeploymentsWithoutRightGoToInvalidAccess()
		{
			// Access 0 for this page should redirect to the invalid-access page; the finally block
			// sets Access to 1 on every row for that Page.
			Sql("UPDATE AccessRights SET Access = 0 WHERE Page = 'Global Deployments' AND Dest_Page = 'Global Deployments'");
			try
			{
				Assert.AreEqual("/ErrorMessages/InvalidAccess.asp", Location("/Deployments/Deployments.aspx"));
			}
			finally
			{
				Sql("UPDATE AccessRights SET Access = 1 WHERE Page = 'Global Deployments'");
			}
		}

		[Test]
		public void SupportToolLogDebugSortAndClear()
		{
			// The whole support log is emptied first, then an older and a newer entry are added.
			Sql("DELETE FROM Support_AgentLog; INSERT INTO Support_AgentLog (LogDate, AgentName, Message) VALUES ('2021-01-01', 'T003-B', 'newer'), ('2020-01-01', 'T003-A', 'older')");
			Browser b = new Browser();
			b.Get("/DraroRo/Support/SupportTool.aspx");
			Assert.AreEqual("2", b.Fields()["tbTotalCount"]);
			// The default order puts the newer entry first; sorting by Agent puts T003-A, the
			// older one, first.
			Assert.Less(b.Html.IndexOf("newer"), b.Html.IndexOf("older"));
			b.Post("RadioButtonList1", "Agent");
			Assert.Greater(b.Html.IndexOf("newer"), b.Html.IndexOf("older"));
			string debug = b.Label("lblDebug");
			// Debug is toggled and toggled back, so the test leaves it in whichever state it
			// found.
			b.Click(debug == "On" ? "Turn Off" : "Turn On");
			Assert.AreNotEqual(debug, b.Label("lblDebug"));
			b.Click(debug == "On" ? "Turn On" : "Turn Off");
			Assert.AreEqual(debug, b.Label("lblDebug"));
			b.Click("Clear Log");
			// After Clear Log the count field must read 0.
			Assert.AreEqual("0", b.Fields()["tbTotalCount"]);
		}

		[Test]
		public void GarroliaTestShowsAgentStatus()
		{
			Browser b = new Browser();
			b.Get("/DraroRo/Update/Support/GARROLIATest.aspx");
			b.Post("tbVASO1", "02:00:00:00:33:01", "subVASO1", "Submit");
			StringAssert.Contains("T003G-PC1", b.Html);
			// The second box is posted with all groups chosen; an empty lblStatus means no error
			// message was shown.
			b.Post("tbVASO2", "02:00:00:00:33:02", "VASO2Group", "rbVASO2allgroups", "subVASO2", "Submit");
			StringAssert.Contains("T003G-PC2", b.Html);
			Assert.AreEqual("", b.Label("lblStatus"));
		}

		[Test]
		public void GroupCreateThenEditWithAnotherGroupsMembers()
		{
			Browser b = new Browser();
			b.Get("/DraroRo/VELVALIO/Groups/GroupMgMt.aspx");
			// Group IDs come from the database, so the option value is read from the rendered
			// list; choosing All Computers fills tbCompList with every agent name.
			b.Post("ddlGroupList1", System.Text.RegularExpressions.Regex.Match(b.Html, "<option value=\"(\\d+)\">All Computers<").Groups[1].Value);
			StringAssert.Contains("T003G-PC1,T003G-PC2,T003G-PC3", b.Fields()["tbCompList"]);
			// The textarea list is separated by CRLF here; saving must show the status script and
			// the saved names.
			b.Post("tbGroupName", "T003G New", "tbGroupDesc", "first", "tbCompList", "T003G-PC1\r\nT003G-PC2", "butSave", "Save");
			StringAssert.Contains("ShowStatus();", b.Html);
			StringAssert.Contains("T003G-PC2", b.Html);
			// A new session starts clean; action type "1" switches the page to editing an existing
			// group.
			b = new Browser();
			b.Get("/DraroRo/VELVALIO/Groups/GroupMgMt.aspx");
			b.Post("rblActionType", "1");
			string row = System.Text.RegularExpressions.Regex.Match(b.Html, "<option value=\"(\\d+)\">T003G New<").Groups[1].Value;
			b.Post("ddlGroupName", row);
			Assert.AreEqual("first", b.Fields()["tbGroupDesc"]);
			string src = System.Text.RegularExpressions.Regex.Match(b.Html, "<option value=\"(\\d+)\">T003G Source<").Groups[1].Value;
			// Choosing the source group replaces the computer list with its members, only
			// T003G-PC3.
			b.Post("ddlGroupList1", src);
			Assert.AreEqual("T003G-PC3", b.Fields()["tbCompList"]);
			b.Post("tbGroupDesc", "second", "tbCompList", "T003G-PC1," + b.Fields()["tbCompList"], "butSave", "Save");
			StringAssert.Contains("T003G-PC3", b.Html);
			// Saving "T003G-PC1,T003G-PC3" must leave the description "second" and exactly 2
			// member rows.
			Assert.AreEqual("second|2", Sql("SELECT CONCAT(g.Description, '|', COUNT(*)) FROM UP_Groups g JOIN UP_GroupMembers m ON m.GroupID = g.GroupID WHERE g.GroupName = 'T003G New' GROUP BY g.Description"));
		}

		[Test]
		public void ReportChosenGeneratedSortedExportedAndClosed()
		{
			Browser b = new Browser();
			// The report list links to the Deployment Status report at Config.aspx?ID=1.
			StringAssert.Contains("Config.aspx?ID=1\" target=\"_blank\">Deployment Status", b.Get(Rpt + "Default.aspx"));
			b.Get(Rpt + "Config.aspx?ID=1");
			// The search text is a prefix of every "zzzzT03 0x" name but not of "zzzzT03 10", so
			// that one drops out of the list.
			b.Post("MultiAdvSelect5$txtSearch", "zzzzT03 0", "MultiAdvSelect5$butSearch", "Update List");
			StringAssert.DoesNotContain("zzzzT03 10", b.Html);
			// Two IDs are picked through the SelectList field, with a trailing comma, and the
			// image button is pressed by posting the .x and .y coordinates a browser sends for an
			// image click.
			b.Post("SelectList", "T003R-0,T003R-1,", "MultiAdvSelect5$iButSelect.x", "1", "MultiAdvSelect5$iButSelect.y", "1");
			Assert.AreEqual("2", b.Label("MultiAdvSelect5_lblTotalSelected"));
			b.Click("Date Range");
			b.Click("1");
			// Generating moves the browser to Reports.aspx and shows the creation time.
			b.Press("UCFooter$butGenerate");
			StringAssert.EndsWith("Reports.aspx", b.Url);
			StringAssert.Contains("Report created: ", b.Html);
			b.Click("Computer");
			// The second click on Computer reverses the sort, putting PC2 before PC1.
			b.Click("Computer");
			Assert.Greater(b.Html.IndexOf("T003G-PC1"), b.Html.IndexOf("T003G-PC2"));
			b.Click("View Printable");
			StringAssert.Contains("SwapPrintDiv();", b.Html);
			b.Post("UCFooter$PLUSTimeZone", "SelPLUSUTC");
			StringAssert.Contains("value=\"SelPLUSUTC\" checked", b.Html);
			// The report page is kept because an export response is not a form page and has no
			// __VIEWSTATE; Html is put back before each export and before closing.
			string page = b.Html;
			foreach (string kind in new string[] {"Comma Seperated Values (CSV)", "Microsoft Excel Worksheet (XLS)", "XML Document"})
			{
				b.Html = page;
				StringAssert.Contains("T003G-PC2", b.Post("UCFooter$ddlExport", kind, "UCFooter$btnExport", "Export"));
				StringAssert.DoesNotContain("__VIEWSTATE", b.Html);
			}
			b.Html = page;
			// The ClientID of the temporary list rows is read before Close, which must delete all
			// rows for it.
			object cid = Sql("SELECT MAX(ClientID) FROM UI_TempList WHERE ItemID = 'T003R-1'");
			b.Press("UCFooter$btnClose");
			Assert.AreEqual(0, Sql("SELECT COUNT(*) FROM UI_TempList WHERE ClientID = @p0", cid));
		}

		[Test]
		public void StatusPageShowsFourGrids()
		{
			Browser b = new Browser();
			b.Get("/Welcome/PLUSStatusPage.aspx");
			// Refresh must show the package name, a link to deployment T003R-0 and 50% from one of
			// its two agents completed.
			b.Press("bnRefresh");
			StringAssert.Contains("Discovery", b.Html);
			StringAssert.Contains("Vulnerabilities Replication", b.Html);
			StringAssert.Contains("T003R Patch", b.Html);
			StringAssert.Contains("taskID=T003R-0\">zzzzT03 00</a>", b.Html);
			StringAssert.Contains("50%", b.Html);
		}

		[Test]
		public void SizeTableReachedByTransferAndBack()
		{
			Browser b = new Browser();
			b.Get("/DraroRo/VELVALIO/Includes/SizeTableCaller.aspx");
			StringAssert.Contains("<td>Computer</td><td>120</td><td>False</td>", b.Html);
			// Next and Close each move to a page without the wizard footer; the page is fetched
			// again before Close.
			b.Press("WizFooter1$NextButton");
			StringAssert.Contains("<td>Status</td><td>0</td><td>True</td><td>False</td>", b.Html);
			StringAssert.DoesNotContain("WizFooter1", b.Html);
			b.Get("/DraroRo/VELVALIO/Includes/SizeTableCaller.aspx");
			b.Press("WizFooter1$CloseButton");
			StringAssert.DoesNotContain("WizFooter1", b.Html);
		}

		/// <summary>
		/// One machine with a single service, device and software item; services carry the short
		/// name and state as attributes.
		/// </summary>
		const string Inventory = "<COMPUTER><COMPUTERNAME>T003U-PC</COMPUTERNAME><VERSION>5.1</VERSION><CSDVERSION>SP2</CSDVERSION>"
			+ "<CAPTION>Windows XP</CAPTION><BUILDNUMBER>2600</BUILDNUMBER><DAVERSION>2.0</DAVERSION><TYPE>UPDATE</TYPE></COMPUTER>"
			+ "<SERVICES><CAPTION SVCNAME=\"Spooler\" x=\"Running\" y=\"Auto\">Print Spooler</CAPTION></SERVICES>"
			+ "<DEVICES><CAPTION CLASS=\"Net\">Intel NIC</CAPTION></DEVICES><SOFTWARE><PACKAGE>Office</PACKAGE></SOFTWARE>";

		[Test]
		public void UploadDecodesAndStoresInventory()
		{
			Sql("DELETE FROM UP_Agents WHERE AgentName = 'T003U-PC'");
			StringBuilder data = new StringBuilder();
			// Each UTF-16 code unit becomes "%%" and its two bytes in hex, low byte first: the
			// length check adds "%%" before every second byte, so "O" becomes "%%4F00" and "ï"
			// becomes "%%EF00".
			foreach (byte x in Encoding.Unicode.GetBytes(Inventory.Replace("Office", "Off\u00efce")))
				data.Append(data.Length % 6 == 0 ? "%%" : "").Append(x.ToString("X2"));
			string answer;
			using (HttpWebResponse resp = Raw("/dagent/uploadsysconfig_UNICODE.aspx", "AgentID=&Data=" + Uri.EscapeDataString(data.ToString())))
				answer = new StreamReader(resp.GetResponseStream()).ReadToEnd();
			// The answer is "AgentID= " followed by the new ID, which Substring(9) takes.
			StringAssert.StartsWith("AgentID= ", answer);
			string id = answer.Substring(9);
			// The stored software name must still contain ï after decoding.
			Assert.AreEqual("Off\u00efce", Sql("SELECT i.Name FROM AgentInventory i JOIN InventoryTypes t ON t.id = i.InventoryTypeId WHERE t.name = 'Software' AND i.AgentID = @p0", id));
		}

		[Test]
		public void InventoryUpdateReplacesAndKeepsCase()
		{
			Sql("DELETE FROM UP_Agents WHERE AgentName = 'T003U-PC'");
			// The first save has no AGENTID and creates an agent; the second names that ID and
			// must update the same agent, not add one.
			string id = new FenmeFen.dagent.SystemConfig("10.0.3.3", new SqlConnection(Db)).BeginSystemConfigurationSave(Inventory);
			string again = new FenmeFen.dagent.SystemConfig("10.0.3.3", new SqlConnection(Db)).BeginSystemConfigurationSave(Inventory.Replace("<TYPE>", "<AGENTID>" + id + "</AGENTID><TYPE>"));
			Assert.AreEqual(id, again);
			// Only one service row may remain, with caption, short name and state in their
			// original case.
			Assert.AreEqual("Print Spooler|Spooler|Running", Sql("SELECT GROUP_CONCAT(CONCAT(Name, '|', Detail, '|', State)) FROM AgentInventory WHERE InventoryTypeId = 4 AND AgentID = @p0", id));
			Assert.AreEqual("10.0.3.3", Sql("SELECT IPAddress FROM UP_Agents WHERE AgentID = @p0", id));
		}

		[Test]
		public void ChartIsJpegAndGroupAccessChecked()
		{
			// Admin is put in group 1 (INSERT IGNORE skips an existing row) and every contact is
			// removed from group 2.
			Sql("INSERT IGNORE INTO US_ContactGroups VALUES (@p0, 1); DELETE FROM US_ContactGroups WHERE Group_ID = 2", Admin);
			string url = "/FenteMexImager/FenteMexImage.aspx?GrName=Deployment%20Status&GrParams=";
			// A group-1 chart must be a JPEG 392 pixels wide; group 2 must redirect to the
			// invalid-access page.
			using (HttpWebResponse r = Raw(url + "@GroupID=1", null))
			{
				Assert.AreEqual("image/jpeg", r.ContentType);
				Assert.AreEqual(392, Image.FromStream(r.GetResponseStream()).Width);
			}
			Assert.AreEqual("/ErrorMessages/InvalidAccess.asp", Location(url + "@GroupID=2"));
			// The graph name "None" still returns an image, 120 pixels wide.
			using (HttpWebResponse r = Raw("/FenteMexImager/FenteMexImage.aspx?GrName=None", null))
				Assert.AreEqual(120, Image.FromStream(r.GetResponseStream()).Width);
		}

		[Test]
		public void SmallPages()
		{
			Browser b = new Browser();
			StringAssert.Contains("The Test Succeeded.", b.Get("/ErrorMessages/dntest.aspx"));
			// With the reports list right set to 0 the page must show the no-access text; finally
			// restores it.
			Sql("UPDATE AccessRights SET Access = 0 WHERE Page = 'Reports List Page'");
			try
			{
				StringAssert.Contains("You do not have access", b.Get(Rpt + "Default.aspx"));
			}
			finally
			{
				Sql("UPDATE AccessRights SET Access = 1 WHERE Page = 'Reports List Page'");
			}
		}
	}
}
