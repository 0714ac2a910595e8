/*
 * Exercises the endpoint-security pages over HTTP against an agent row that the fixture inserts
 * itself. A GUID generated once per run becomes the agent ID. Its first six hex digits give both a
 * MAC address under the 02:00:00 prefix and a 10.x.y.z IP address, so each run has its own agent.
 * OneTimeSetUp inserts that agent before any test and OneTimeTearDown deletes it by ID, and the
 * search, status and attribute tests need it present. Pages are fetched as strings and checked by
 * substring or ending.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Xml;
using NUnit.Framework;

namespace IntegrationPoint.Tests
{
	[TestFixture]
	public class EndpointSecurityTests
	{
		const string Conn = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		const string Site = "http://localhost/IntegrationPoint/EndpointSecurity_V1/";
		static readonly string Id = Guid.NewGuid().ToString();
		/// <summary>
		/// Takes hex digit pairs 0-1, 2-3 and 4-5 of the GUID and joins them with colons, so a GUID
		/// starting 3f9a0c gives 3f:9a:0c.
		/// </summary>
		static readonly string Tag = Id.Substring(0, 2) + ":" + Id.Substring(2, 2) + ":" + Id.Substring(4, 2);
		static readonly string Mac = "02:00:00:" + Tag;
		static readonly string Ip = "10." + Convert.ToInt32(Id.Substring(0, 2), 16) + "." + Convert.ToInt32(Id.Substring(2, 2), 16) + "." + Convert.ToInt32(Id.Substring(4, 2), 16);

		static void Sql(string text)
		{
			using (SqlConnection c = new SqlConnection(Conn))
			{
				SqlCommand cmd = new SqlCommand(text, c);
				cmd.Parameters.AddWithValue("@id", Id);
				cmd.Parameters.AddWithValue("@mac", Mac);
				cmd.Parameters.AddWithValue("@ip", Ip);
				c.Open();
				cmd.ExecuteNonQuery();
			}
		}

		[OneTimeSetUp]
		public void AddAgent()
		{
			// Status 3 and the two fixed timestamps are the values that ServiceGivesStatus and
			// AttributesGivesTheThreeDates expect back.
			Sql("INSERT INTO UP_Agents (AgentID, AgentName, MACAddress, IPAddress, Status, SystemGroup, InstallDate, LastContactDate) VALUES (@id, 'EPS', @mac, @ip, 3, 1, '2020-01-02 03:04:05', '2021-06-07 08:09:10')");
		}

		[OneTimeTearDown]
		public void RemoveAgent()
		{
			Sql("DELETE FROM UP_Agents WHERE AgentID = @id");
		}

		static string Get(string page)
		{
			return new WebClient().DownloadString(Site + page);
		}

		[Test]
		public void AgentsListsInstallersWithHost()
		{
			// Without AGENTNAME every installer is listed. The filtered call below uses different
			// casing, so the name match is expected to ignore case.
			string all = Get("Agents.aspx");
			StringAssert.Contains("<Name>DraroRo</Name><Url>http://localhost/Deploy/</Url>", all);
			StringAssert.Contains("<Name>Integrator</Name>", all);
			string one = Get("Agents.aspx?AGENTNAME=draroRO");
			StringAssert.Contains("<Name>DraroRo</Name>", one);
			StringAssert.DoesNotContain("Integrator", one);
			// An unknown name yields an empty Agents element rather than an error.
			StringAssert.Contains("<Agents></Agents>", Get("Agents.aspx?AGENTNAME=none"));
		}

		[Test]
		public void SearchFindsByMacThenByIp()
		{
			// The list mixes the agent's IP, an unknown MAC and the agent's MAC. The second call
			// shows that the IP alone finds the agent once the MAC misses.
			StringAssert.EndsWith("<AgentID>" + Id + "</AgentID>", Get("Search.aspx?MACORIPADDRESSES=" + Ip + ",02:FF:FF:FF:FF:FF," + Mac));
			StringAssert.EndsWith("<AgentID>" + Id + "</AgentID>", Get("Search.aspx?MACORIPADDRESSES=02:FF:FF:FF:FF:FF," + Ip));
			// When neither address matches, the AgentID element is still returned but is empty.
			StringAssert.EndsWith("<AgentID></AgentID>", Get("Search.aspx?MACORIPADDRESSES=02:FF:FF:FF:FF:FF,10.255.255.255"));
		}

		[Test]
		public void ServiceGivesStatus()
		{
			StringAssert.EndsWith("<Status>3</Status>", Get("Service.aspx?AGENTID=" + Id));
			// An empty AGENTID yields UNMANAGED, a missing parameter yields an error text, and an
			// unknown GUID yields 'Agent not found'.
			StringAssert.EndsWith("<Status>UNMANAGED</Status>", Get("Service.aspx?AGENTID="));
			StringAssert.Contains("<Status>ERROR no value for agentID in the URL.", Get("Service.aspx"));
			StringAssert.EndsWith("<Status>ERROR Agent not found</Status>", Get("Service.aspx?AGENTID=" + Guid.NewGuid()));
		}

		[Test]
		public void AttributesGivesTheThreeDates()
		{
			XmlDocument doc = new XmlDocument();
			// Calls the service class in-process rather than over HTTP. The XML is read by
			// position, so Attribute 1 must be InstallDate and Attribute 2 the last-contact date.
			doc.LoadXml(new BraraNo.EndpointSecurityService_V1().Attributes(Id));
			XmlNodeList v = doc.SelectNodes("/Attributes/Attribute/Value");
			Assert.AreEqual("InstallDate", doc.SelectNodes("/Attributes/Attribute/Name")[1].InnerText);
			// Format 'U' converts to universal time and uses invariant names, so the expected
			// string goes through the same conversion as the service's output.
			Assert.AreEqual(new DateTime(2020, 1, 2, 3, 4, 5).ToString("U", System.Globalization.DateTimeFormatInfo.InvariantInfo), v[1].InnerText);
			Assert.AreEqual(new DateTime(2021, 6, 7, 8, 9, 10).ToString("U", System.Globalization.DateTimeFormatInfo.InvariantInfo), v[2].InnerText);
			// Assert.Throws<Exception> requires exactly that type, so a subclass thrown for the
			// unknown agent would fail the test.
			Assert.Throws<Exception>(delegate { new BraraNo.EndpointSecurityService_V1().Attributes(Guid.NewGuid().ToString()); });
		}
	}
}
