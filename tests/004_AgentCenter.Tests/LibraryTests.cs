/*
 * Calls the agent service's library classes directly rather than through the web service: profile
 * parsing in test mode, the session store's life cycle, the challenge table, the ciphers, and the
 * keyed hashes with CRC-64. The database tests reuse ServiceTests' connection string, id
 * generator, sample profile and stats summary.
 */
using System;
using System.Xml;
using DraroRo.AgentCenter;
using DraroRo.Toolkit;
using DraroRo.Toolkit.Security;
using DraroRo.Toolkit.Security.SecureSession;
using NUnit.Framework;

namespace AgentCenter.Tests
{
	// The classes' own calls, data in the SQL Server stand-in.
	[TestFixture]
	public class LibraryTests
	{
		[Test]
		public void TestModeProfileStoresNothing()
		{
			string id = ServiceTests.Id();
			XmlDocument d = new XmlDocument();
			d.LoadXml(ServiceTests.Profile(id, 1));
			SqlConn conn = new SqlConn(ServiceTests.Db);
			// Passing true selects test mode: the reply carries the full stats, but the inventory
			// count for the new id stays 0, and the AgentId returned is the fixed value asserted
			// here rather than the generated one.
			XmlNode r = new SystemProfile(conn, 1, true).GetSystemProfile("127.0.0.1", d.DocumentElement);
			Assert.AreEqual("2D496A3D-8D50-424E-B2B4-8C3A2F15702C", r["AgentId"].InnerText);
			Assert.AreEqual(ServiceTests.AllStats, ServiceTests.Stats(r));
			Assert.AreEqual(0, new InventoryCount(conn, id).GetInventoryCount());
		}

		[Test]
		public void SessionCreatedReadSecuredEndedRemoved()
		{
			SessionManager sm = new SessionManager(new SqlConn(ServiceTests.Db));
			// Each later step reads the session back from the store, so the states Open, Secure
			// and Closed are checked as stored; after removal, the stored expiry is about now
			// instead of 300 seconds ahead.
			ServerSessionInfo si = sm.CreateIt(true, 2, 7, 300, EncryptionType.Scramble, "11", "22");
			ServerSessionInfo r = sm.RetrieveIt(si.SessionId);
			Assert.AreEqual(si.SessionId, r.SessionId);
			Assert.AreEqual("True 2 7 Scramble 11 22 Open", r.Extended + " " + r.CommonReleaseLevel + " " + r.Challenge + " " + r.EncryptionType
				+ " " + r.ServerKey + " " + r.ClientKey + " " + r.State);
			Assert.That(r.Expires, Is.EqualTo(DateTime.Now.AddSeconds(300)).Within(10).Seconds);
			sm.SecureIt(r);
			Assert.AreEqual(ServerSessionInfo.SessionState.Secure, sm.RetrieveIt(si.SessionId).State);
			sm.EndIt(r);
			r = sm.RetrieveIt(si.SessionId);
			Assert.AreEqual(ServerSessionInfo.SessionState.Closed, r.State);
			sm.RemoveIt(r);
			Assert.That(sm.RetrieveIt(si.SessionId).Expires, Is.EqualTo(DateTime.Now).Within(10).Seconds);
		}

		[Test]
		public void ChallengeTable()
		{
			// Every index must round-trip through its challenge phrase and through its response
			// phrase; an unknown phrase, a response from another index, and index 64 must all
			// throw.
			for (int i = 0; i < new Challenge().NumChallenges; i++)
			{
				Challenge c = new Challenge(i);
				Assert.AreEqual(i, new Challenge(c.ChallengePhrase).Index);
				Assert.AreEqual(i, new Challenge(i, c.ResponsePhrase).Index);
			}
			Assert.AreEqual("Challenge invalid.", Assert.Throws<ApplicationException>(delegate { new Challenge("not a challenge"); }).Message);
			Assert.AreEqual("Response invalid.", Assert.Throws<ApplicationException>(delegate { new Challenge(3, new Challenge(4).ResponsePhrase); }).Message);
			Assert.Throws<ApplicationException>(delegate { new Challenge(64); });
		}

		[Test]
		public void CiphersRoundTrip()
		{
			string text = "Inventory <report> 42 & \u00e9t\u00e9";
			CryptoRSA rsa = new CryptoRSA();
			// RSA-512 takes at most 53 bytes, 26 UTF-16 characters
			Assert.AreEqual("agent \u00e9t\u00e9 42", new CryptoRSA(rsa.FullKey).Decrypt(rsa.Encrypt("agent \u00e9t\u00e9 42")));
			// PLC must change the text and must decrypt with a new instance built from FullKey;
			// Scramble must round-trip text and raw bytes, including 0 and 255, while a key
			// differing in one digit must not recover the text.
			CryptoPLC plc = new CryptoPLC();
			Assert.AreNotEqual(text, plc.Encrypt(text));
			Assert.AreEqual(text, new CryptoPLC(plc.FullKey).Decrypt(plc.Encrypt(text)));
			CryptoScramble s = new CryptoScramble("12345");
			string scrambled = s.Encrypt(text);
			Assert.AreNotEqual(text, scrambled);
			Assert.AreEqual(text, new CryptoScramble("12345").Decrypt(scrambled));
			Assert.AreNotEqual(text, new CryptoScramble("12346").Decrypt(scrambled));
			byte[] bytes = { 0, 1, 2, 250, 255 };
			Assert.AreEqual(bytes, s.Decrypt(s.Encrypt(bytes)));
		}

		[Test]
		public void KeyedHashesAndCrc64AreStable()
		{
			// The key is the bytes 1 to 24 in Base64, and each expected string is a fixed output,
			// so any change in the hash code fails here; 123456789 is the standard CRC check
			// input.
			string key = Base64.Encode(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 });
			Assert.AreEqual("EtOC6uvor8UqRsvuA/o6OsU91lE=", new HashHMACShA1(key).hash("agent"));
			Assert.AreEqual("1W4U5WT705g=", new HashMACTripleDES(key).hash("agent"));
			Assert.AreEqual("MzY2NjEwNTk5NDEzNzk1MDc1MA==", new HashPLC(key).hash("agent"));
			Crc64 crc = new Crc64();
			crc.CrcIt(System.Text.Encoding.ASCII.GetBytes("123456789"));
			Assert.AreEqual(15287709053108749270UL, crc.crc);
		}
	}
}
