/*
 * Integration tests for an agent status lookup, run against a SQL database, a SOAP endpoint and a
 * web form, all on the local host. One-time setup inserts two agent rows that share a MAC built
 * from a random per-run tag, and teardown deletes every row with that MAC. The tests call the
 * Agents class directly, post raw SOAP envelopes, or fetch the form page and post it back with its
 * view state. Each test then checks which of the two agent names appears.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using NUnit.Framework;

namespace GARROLIA.Tests
{
	[TestFixture]
	public class AgentsTests
	{
		const string Conn = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		const string Asmx = "http://127.0.0.1/GARROLIA/Agents.asmx";
		const string Page = "http://127.0.0.1/VelraVel/GARROLIATest.aspx";
		/// <summary>
		/// Eight hex digits from a new GUID, fixed for the whole run; e.g. "a1b2c3d4" gives the MAC
		/// "02:a1:b2:c3:d4:01" and the names "SYS-a1b2c3d4" and "GRP-a1b2c3d4", so rows from
		/// different runs do not collide.
		/// </summary>
		static readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 8);
		// one agent in system group 1, one with the same MAC in group 2
		static readonly string Mac = "02:" + Tag.Substring(0, 2) + ":" + Tag.Substring(2, 2) + ":" + Tag.Substring(4, 2) + ":" + Tag.Substring(6, 2) + ":01";

		[OneTimeSetUp]
		public void AddAgents()
		{
			AddAgent("SYS-" + Tag, 1);
			AddAgent("GRP-" + Tag, 2);
		}

		[OneTimeTearDown]
		public void RemoveAgents()
		{
			using (SqlConnection c = new SqlConnection(Conn))
			{
				// Rows are removed by MAC because the agent IDs made in AddAgent are not kept; any
				// other row with the same MAC goes too.
				SqlCommand cmd = new SqlCommand("DELETE FROM UP_Agents WHERE MACAddress = @mac", c);
				cmd.Parameters.AddWithValue("@mac", Mac);
				c.Open();
				cmd.ExecuteNonQuery();
			}
		}

		static void AddAgent(string name, int group)
		{
			using (SqlConnection c = new SqlConnection(Conn))
			{
				// IP, status and dates are fixed; only the ID (a new GUID string per call), the
				// name and the group vary.
				SqlCommand cmd = new SqlCommand("INSERT INTO UP_Agents (AgentID, AgentName, MACAddress, IPAddress, Status, SystemGroup, InstallDate, LastContactDate) VALUES (@id, @name, @mac, '10.0.0.1', 1, @grp, '2020-01-01', '2020-02-01')", c);
				cmd.Parameters.AddWithValue("@id", Guid.NewGuid().ToString());
				cmd.Parameters.AddWithValue("@name", name);
				cmd.Parameters.AddWithValue("@mac", Mac);
				cmd.Parameters.AddWithValue("@grp", group);
				c.Open();
				cmd.ExecuteNonQuery();
			}
		}

		static string Names(DataTable t)
		{
			// Each name is followed by ";", so an empty table gives "" and a single row gives
			// "SYS-a1b2c3d4;", the form the assertions compare against.
			string s = "";
			foreach (DataRow r in t.Rows)
				s += r["AgentName"] + ";";
			return s;
		}

		static string Soap2(string mac, string flag)
		{
			// mac and flag go into the XML without escaping, so they must not contain markup
			// characters.
			string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
				+ "<GetAgentStatus2 xmlns=\"http://services.example/webservices/\"><MacAddress>" + mac + "</MacAddress><GroupFlag>" + flag + "</GroupFlag></GetAgentStatus2></soap:Body></soap:Envelope>";
			WebClient wc = new WebClient();
			wc.Headers["Content-Type"] = "text/xml; charset=utf-8";
			wc.Headers["SOAPAction"] = "\"http://services.example/webservices/GetAgentStatus2\"";
			// WebClient throws a WebException if the server answers with an error status instead
			// of returning the body.
			return wc.UploadString(Asmx, body);
		}

		[Test]
		public void Status1ReturnsTheAgentInComputers()
		{
			DataSet ds = new VelraVel.PLUSXWS.Agents().GetAgentStatus1(Mac);
			// Only the group-1 agent is expected, although both rows share the MAC; an unknown MAC
			// still gives a Computers table, with zero rows.
			Assert.AreEqual("SYS-" + Tag + ";", Names(ds.Tables["Computers"]));
			ds = new VelraVel.PLUSXWS.Agents().GetAgentStatus1("02:FF:FF:FF:FF:FF");
			Assert.AreEqual(0, ds.Tables["Computers"].Rows.Count);
		}

		[Test]
		public void Status2WithNonNumericFlagGivesErrorTable()
		{
			string xml = Soap2(Mac, "abc");
			// A flag that is not a number is expected to come back as an error table in the normal
			// response, carrying the .NET format-error text, rather than as a SOAP fault.
			StringAssert.Contains("<Message>Error in trying to obtain the agent status.</Message>", xml);
			StringAssert.Contains("<Description>Input string was not in a correct format.", xml);
		}

		static string Field(string html, string name)
		{
			// The name must come before value inside the same tag; when no match is found the
			// field is posted as empty.
			Match m = Regex.Match(html, "name=\"" + name + "\"[^>]*value=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : "";
		}

		static string Post(string fields)
		{
			WebClient wc = new WebClient();
			// A GET first supplies the current __VIEWSTATE and __EVENTVALIDATION, which the page
			// reads on postback.
			string html = wc.DownloadString(Page);
			string form = "__VIEWSTATE=" + HttpUtility.UrlEncode(Field(html, "__VIEWSTATE"))
				+ "&__EVENTVALIDATION=" + HttpUtility.UrlEncode(Field(html, "__EVENTVALIDATION")) + "&" + fields;
			wc.Headers["Content-Type"] = "application/x-www-form-urlencoded";
			return wc.UploadString(Page, form);
		}

		[Test]
		public void PageFirstBoxShowsAgentInGrid()
		{
			// subVASO1 names the pressed button, so only the first box is acted on; VASO2Group is
			// still sent, as a browser would send the checked radio button.
			string html = Post("tbVASO1=" + HttpUtility.UrlEncode(Mac) + "&tbVASO2=&VASO2Group=rbVASO2system&subVASO1=Submit");
			StringAssert.Contains("SYS-" + Tag, html);
			StringAssert.DoesNotContain("GRP-" + Tag, html);
		}

		[Test]
		public void PageEmptyBoxShowsRequiredInRed()
		{
			string html = Post("tbVASO1=&tbVASO2=&VASO2Group=rbVASO2system&subVASO1=Submit");
			// The required-field message is checked together with its inline red colour.
			StringAssert.IsMatch("<span id=\"lblStatus\"[^>]*color:Red[^>]*>\\* MAC Address is Required</span>", html);
		}

		[Test]
		public void PageSecondBoxUsesTheChosenGroup()
		{
			// The all-groups choice must find the group-2 agent; the system choice must find only
			// the group-1 agent.
			string all = Post("tbVASO1=&tbVASO2=" + HttpUtility.UrlEncode(Mac) + "&VASO2Group=rbVASO2allgroups&subVASO2=Submit");
			StringAssert.Contains("GRP-" + Tag, all);
			string sys = Post("tbVASO1=&tbVASO2=" + HttpUtility.UrlEncode(Mac) + "&VASO2Group=rbVASO2system&subVASO2=Submit");
			StringAssert.Contains("SYS-" + Tag, sys);
			StringAssert.DoesNotContain("GRP-" + Tag, sys);
		}
	}
}
