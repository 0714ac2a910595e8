/*
 * Checks the scanner integration web service in two ways: the generated proxy reaches the
 * test-only account and system helpers, and hand-built SOAP requests reach the public methods. A
 * random account name starting with T is created once before the tests and deleted after them, so
 * separate runs don't share an account.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using NUnit.Framework;

namespace IntegrationPoint.Tests
{
	[TestFixture]
	public class ScannerTests
	{
		const string Ns = "http://draroro.com/webservices/IntegrationPoint/Scanner_V1/";
		static readonly string Account = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
		const string Mac = "02:00:00:AA:BB:CC";
		LandaTor.ScannerIntegrationService_V1 landator = new LandaTor.ScannerIntegrationService_V1();

		[OneTimeSetUp]
		public void AddAccount()
		{
			Assert.IsTrue(landator.TEST_createAccount(Account));
		}

		[OneTimeTearDown]
		public void RemoveAccount()
		{
			landator.TEST_deleteAccount(Account);
		}

		// calls a Scanner_V1 web method over SOAP and returns its bool answer
		static bool Call(string method, params string[] args)
		{
			// Builds the envelope by hand. The args are name/value pairs, each written as a child
			// element in the service namespace, so an odd count throws on args[i + 1].
			StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>");
			sb.Append("<" + method + " xmlns=\"" + Ns + "\">");
			for (int i = 0; i < args.Length; i += 2)
				sb.Append("<" + args[i] + ">" + args[i + 1] + "</" + args[i] + ">");
			sb.Append("</" + method + "></soap:Body></soap:Envelope>");
			WebClient wc = new WebClient();
			wc.Headers["Content-Type"] = "text/xml; charset=utf-8";
			// SOAPAction is the quoted namespace plus the method name, the form the service
			// expects for routing.
			wc.Headers["SOAPAction"] = "\"" + Ns + method + "\"";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(wc.UploadString("http://127.0.0.1/IntegrationPoint/Scanner_V1.asmx", sb.ToString()));
			// The answer is the text of the first <method>Result element, parsed as a bool, so any
			// text other than true or false throws.
			return bool.Parse(doc.GetElementsByTagName(method + "Result")[0].InnerText);
		}

		[Test]
		public void EnabledOnlyForKnownAccount()
		{
			Assert.IsTrue(Call("Enabled", "accountName", Account));
			Assert.IsFalse(Call("Enabled", "accountName", "no-such-" + Account));
		}

		[Test]
		public void PostedSystemIsStored()
		{
			Assert.IsTrue(Call("PostSystem", "accountName", Account, "macAddress", Mac, "iP", "10.1.2.3", "oS", "Win 3.1", "systemName", "HOST1"));
			string ip = "", os = "", name = "";
			// Reads the stored system back through the proxy, so the check does not rest on the
			// SOAP answer alone.
			Assert.IsTrue(landator.TEST_readSystem(Account, Mac, ref ip, ref os, ref name));
			Assert.AreEqual("10.1.2.3|Win 3.1|HOST1", ip + "|" + os + "|" + name);
		}
	}
}
