/*
 * Posts hand-built SOAP envelopes to the agent web service and checks the XML replies together
 * with the rows they leave in the database. Call wraps the method's arguments in an envelope, sets
 * the SOAPAction header and returns the method's Result element; Node takes that element's first
 * child, and Upload sends a sample profile built by Profile. Sql runs a single scalar query with
 * numbered parameters. Every test uses a fresh upper-case GUID, so agents from earlier runs do not
 * interfere, and LibraryTests reuses Db, Id, Profile, Stats and AllStats.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Security;
using System.Xml;
using DraroRo.Toolkit;
using NUnit.Framework;

namespace AgentCenter.Tests
{
	// The agents' calls over SOAP on the running server (./start.sh), data in the SQL Server stand-in.
	[TestFixture]
	public class ServiceTests
	{
		public const string Db = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		const string Url = "http://127.0.0.1/AgentCenter/AgentCenter.asmx";
		const string Ns = "http://services.example/AgentCenter/";
		/// <summary>
		/// This is the Stats summary of a full profile: the status, then for each section the
		/// count/total followed by the error attribute; for example, computer:8/8no covers the
		/// eight computer fields, services 2, devices 1 and software 3.
		/// </summary>
		public const string AllStats = "ok computer:8/8no services:2/2no devices:1/1no software:3/3no";

		static XmlElement Call(string method, string args)
		{
			WebClient wc = new WebClient();
			wc.Headers["Content-Type"] = "text/xml; charset=utf-8";
			// The action is the quoted namespace plus the method name, and the reply is then
			// looked up as the element named method + Result in that namespace.
			wc.Headers["SOAPAction"] = "\"" + Ns + method + "\"";
			XmlDocument d = new XmlDocument();
			d.LoadXml(wc.UploadString(Url, "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
				+ method + " xmlns=\"" + Ns + "\">" + args + "</" + method + "></soap:Body></soap:Envelope>"));
			return (XmlElement)d.GetElementsByTagName(method + "Result", Ns)[0];
		}

		static XmlElement Node(string method, string args)
		{
			// The reply element of most methods wraps a single XML element, which is returned
			// here.
			return (XmlElement)Call(method, args).FirstChild;
		}

		static XmlElement Upload(string id, int v)
		{
			return Node("SystemProfile", "<version>1</version><systemprofile>" + Profile(id, v) + "</systemprofile>");
		}

		public static object Sql(string sql, params object[] values)
		{
			SqlConn c = new SqlConn(Db);
			// Values bind in order as @p0, @p1 and so on; ExecuteScalar returns the first column
			// of the first row, or null when there are no rows.
			SqlCommand cmd = new SqlCommand(sql, c.Connection);
			for (int i = 0; i < values.Length; i++)
				cmd.Parameters.AddWithValue("@p" + i, values[i]);
			object o = cmd.ExecuteScalar();
			c.Close();
			return o;
		}

		public static string Id()
		{
			return Guid.NewGuid().ToString().ToUpper();
		}

		public static string Profile(string id, int v)
		{
			// Version 1 names the service and device elements caption and the OS element Caption,
			// while version 2 uses service, device and OS, so one sample serves both schemas.
			string svc = v == 1 ? "caption" : "service", dev = v == 1 ? "caption" : "device", os = v == 1 ? "Caption" : "OS";
			return "<systemprofile xmlns=\"\" version=\"" + v + "\" status=\"ok\"><computer><AgentId>" + id + "</AgentId><DaAgentId/><"
				+ os + ">Windows XP</" + os + "><Version>5.1</Version><CsdVersion>SP2</CsdVersion><BuildNumber>2600</BuildNumber>"
				+ "<ComputerName>PC-" + v + "</ComputerName><DaVersion>2.0</DaVersion></computer><services>"
				+ "<" + svc + " svcName=\"Alerter\" State=\"Running\" Startup=\"Auto\">Alerter</" + svc + ">"
				+ "<" + svc + " svcName=\"W3SVC\" State=\"Stopped\" Startup=\"Manual\">World Wide Web</" + svc + "></services>"
				+ "<devices><" + dev + " class=\"Display\">VGA</" + dev + "></devices>"
				+ "<software><package>Office</package><package>Acrobat</package><package>Zip</package></software></systemprofile>";
		}

		public static string Stats(XmlNode results)
		{
			string s = results.Attributes["status"].Value;
			foreach (XmlElement e in results.SelectNodes("stats/stat"))
				s += " " + e.GetAttribute("name") + ":" + e.GetAttribute("count") + "/" + e.GetAttribute("total") + e.GetAttribute("error");
			return s;
		}

		static int Count(string id)
		{
			// The reply's text is parsed as an int, so a non-numeric reply throws.
			return int.Parse(Call("InventoryCount", "<agentId>" + id + "</agentId>").InnerText);
		}

		[Test]
		public void SystemProfileVersion1StoresTheProfile()
		{
			string id = Id();
			XmlElement r = Upload(id, 1);
			Assert.AreEqual(id, r["AgentId"].InnerText);
			Assert.AreEqual(AllStats, Stats(r));
			Assert.AreEqual("PC-1", Sql("SELECT AgentName FROM UP_Agents WHERE AgentID = @p0", id));
			string p = Profile(id, 1);
			// Cutting everything from <software> up to the closing tag must remove the software
			// stat from the summary.
			r = Node("SystemProfile", "<version>1</version><systemprofile>" + p.Remove(p.IndexOf("<software>"), p.IndexOf("</systemprofile>") - p.IndexOf("<software>")) + "</systemprofile>");
			Assert.AreEqual(id, r["AgentId"].InnerText);
			Assert.AreEqual("ok computer:8/8no services:2/2no devices:1/1no", Stats(r));
		}

		[Test]
		public void SystemProfileVersion2ThenInventoryCount()
		{
			string id = Id();
			Assert.AreEqual(0, Count(id));
			for (int i = 0; i < 2; i++)
			{
				XmlElement r = Upload(id, 2);
				Assert.AreEqual(AllStats, Stats(r));
				// the OS, 2 services, 1 device, 3 packages; a new profile replaces the old
				Assert.AreEqual(7, Count(id));
			}
			// After two uploads there are exactly three rows of type 2, the same count as the
			// three packages, so the second upload did not add duplicates.
			Assert.AreEqual(3, Convert.ToInt32(Sql("SELECT COUNT(*) FROM AgentInventory WHERE AgentID = @p0 AND InventoryTypeId = 2", id)));
		}

		[Test]
		public void SystemProfileRejectsAWrongVersionOrStatus()
		{
			string p = "<version>1</version><systemprofile>" + Profile(Id(), 1) + "</systemprofile>";
			// Either a schema version of 3 or a profile status of failed must produce a failed
			// reply.
			Assert.AreEqual("failed", Node("SystemProfile", p.Replace("version=\"1\"", "version=\"3\"")).GetAttribute("status"));
			Assert.AreEqual("failed", Node("SystemProfile", p.Replace("\"ok\"", "\"failed\"")).GetAttribute("status"));
		}

		[Test]
		public void ReportComponentsThenResults()
		{
			string id = Id();
			// A random report id of at least 100000 keeps runs apart; the second component uses id
			// rid + 1.
			int rid = new Random().Next(100000, int.MaxValue);
			Sql("INSERT INTO Reports (ReportID, ReportName, Mandatory) VALUES (@p0, 'Files', 0); "
				+ "INSERT INTO ReportComponents (ComponentID, ReportID, ComponentName, ComponentDef) VALUES (@p0, @p0, 'file', '<file><Name>a.dll</Name><size>>= 100</size></file>'), "
				+ "(@p0 + 1, @p0, 'file', '<file><version>>= 1</version><version>< 3</version><size></size></file>'); "
				+ "INSERT INTO AgentReports (AgentID, ReportID, Status) VALUES (@p1, @p0, 'pending')", rid, id);
			string args = "<agentId>" + id + "</agentId><version>1</version>";
			// Definitions come back rewritten: >= becomes op="ge", < becomes lt, a plain or empty
			// value becomes eq, and the Name tag becomes name.
			XmlElement item = (XmlElement)Node("ReportComponents", args).SelectSingleNode("report[@reportid='" + rid + "']/item");
			Assert.AreEqual("file", item.GetAttribute("type"));
			Assert.AreEqual("<file><name op=\"eq\">a.dll</name><size op=\"ge\">100</size></file>", item.InnerXml);
			Assert.AreEqual("<file><version op=\"ge\">1</version><version op=\"lt\">3</version><size op=\"eq\"></size></file>", item.NextSibling.InnerXml);
			// the fixed definition is cached and served from then on
			Sql("UPDATE ReportComponents SET ComponentDef = '<x/>' WHERE ComponentID = @p0", rid);
			StringAssert.Contains("a.dll", Node("ReportComponents", args).InnerXml);

			// Both results name component rid with statuses 0 and 5; these are stored as "0, 5",
			// after which the report reads as done, and a status of initial is echoed back.
			string results = "<reportresults xmlns=\"\" version=\"1\" status=\"ok\"><report reportid=\"" + rid + "\" status=\"ok\"><components>"
				+ "<component componentid=\"" + rid + "\" status=\"0\"/><component componentid=\"" + rid + "\" status=\"5\"/></components></report></reportresults>";
			Assert.AreEqual("ok", Call("ReportResults", "<agentId>" + id + "</agentId><reportresults>" + results + "</reportresults>").InnerText);
			Assert.AreEqual("0, 5", Sql("SELECT ErrorCodes FROM AgentReports WHERE ReportID = @p0", rid));
			Assert.AreEqual("done", Node("ReportComponents", args).GetAttribute("status"));
			Assert.AreEqual("initial", Call("ReportResults", "<agentId>" + id + "</agentId><reportresults>" + results.Replace("\"ok\"", "\"initial\"") + "</reportresults>").InnerText);
		}

		[Test]
		public void EncodedSystemConfigUpload()
		{
			// %%4100 is "A" in UTF-16
			string config = "<COMPUTER><COMPUTERNAME>PC-%%4100</COMPUTERNAME><VERSION>5.1</VERSION><CSDVERSION>SP2</CSDVERSION><CAPTION>Windows XP</CAPTION>"
				+ "<BUILDNUMBER>2600</BUILDNUMBER><DAVERSION>1.0</DAVERSION><TYPE>NEW</TYPE></COMPUTER>"
				+ "<SERVICES><CAPTION SVCNAME=\"Alerter\" x=\"Running\" y=\"Auto\">Alerter</CAPTION></SERVICES>"
				+ "<DEVICES><CAPTION CLASS=\"Display\">VGA</CAPTION></DEVICES><SOFTWARE><PACKAGE>Office</PACKAGE></SOFTWARE>";
			// The config travels as escaped text; an empty agentId with TYPE NEW makes the server
			// assign an id, which follows the nine-character prefix "AgentID= ".
			string reply = Call("SystemConfig", "<agentId></agentId><config>" + SecurityElement.Escape(config) + "</config>").InnerText;
			StringAssert.StartsWith("AgentID= ", reply);
			string id = reply.Substring(9);
			Assert.AreEqual("PC-A", Sql("SELECT AgentName FROM UP_Agents WHERE AgentID = @p0", id));
			// The count of 3 is the one service, one device and one package.
			Assert.AreEqual(3, Count(id));
			// an update of the same agent replaces its inventory and adds the OS
			config = config.Replace("NEW</TYPE>", "UPDATE</TYPE><AGENTID>" + id + "</AGENTID>");
			Assert.AreEqual("AgentID= " + id, Call("SystemConfig", "<agentId>" + id + "</agentId><config>" + SecurityElement.Escape(config) + "</config>").InnerText);
			Assert.AreEqual(4, Count(id));
		}

		static XmlElement Unique(string method, string node, string id, string instance, string transaction)
		{
			// Builds the wrapper element and an inner element of the same name carrying the agent,
			// instance and transaction ids as attributes.
			return Node(method, "<" + node + "><" + node + " xmlns=\"\" version=\"1\" agentid=\"" + id + "\" instanceid=\"" + instance
				+ "\" transactionid=\"" + transaction + "\"/></" + node + ">");
		}

		[Test]
		public void UniqueValidateThenCommit()
		{
			string id = Id();
			// Validating with instance 0 must hand out a new instance id; a commit with
			// transaction 0 returns instance 0, while a commit with the validate's transaction id
			// confirms the instance.
			XmlElement v = Unique("UniqueCheck", "validate", id, "0", "0");
			string instance = v.GetAttribute("instanceid");
			Assert.AreEqual("", v.GetAttribute("error"));
			Assert.AreNotEqual("0", instance);
			Assert.AreEqual("0", Unique("UniqueCommit", "commit", id, instance, "0").GetAttribute("instanceid"));
			Assert.AreEqual(instance, Unique("UniqueCommit", "commit", id, instance, v.GetAttribute("transactionid")).GetAttribute("instanceid"));
			// the agent keeps its own instance; another agent claiming it gets a new one
			Assert.AreEqual(instance, Unique("UniqueCheck", "validate", id, instance, "0").GetAttribute("instanceid"));
			Assert.AreNotEqual(instance, Unique("UniqueCheck", "validate", Id(), instance, "0").GetAttribute("instanceid"));
		}

		[Test]
		public void UniqueCheckRejectsABracedAgentId()
		{
			// A braced GUID is 36 + 2 = 38 characters long, so it is refused with instance 0 and a
			// length error.
			XmlElement v = Unique("UniqueCheck", "validate", "{" + Id() + "}", "0", "0");
			Assert.AreEqual("0", v.GetAttribute("instanceid"));
			StringAssert.Contains("not 36 characters", v.GetAttribute("error"));
		}

		[Test]
		public void VersionInfoWithThePlusVersion()
		{
			// VersionInfo must echo this version as valid and must list exactly BusyCheck,
			// SystemProfile and DetectionPass, each at version 1, in that order.
			string plus = Call("PlusVersion", "").InnerText;
			XmlElement r = Node("VersionInfo", "<version>1</version>");
			Assert.AreEqual("ok", r.GetAttribute("status"));
			Assert.AreEqual(plus, ((XmlElement)r.SelectSingleNode("PlusVersion")).GetAttribute("version"));
			Assert.AreEqual("true", ((XmlElement)r.SelectSingleNode("PlusVersion")).GetAttribute("valid"));
			string methods = "";
			foreach (XmlElement m in r.SelectNodes("methods/method"))
				methods += m.GetAttribute("name") + m.GetAttribute("version") + " ";
			Assert.AreEqual("BusyCheck1 SystemProfile1 DetectionPass1 ", methods);
		}
	}
}
