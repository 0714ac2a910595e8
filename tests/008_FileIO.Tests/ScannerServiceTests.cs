/*
 * Drives the scanner integration service class in-process against the database. Every test starts
 * from the same state: the account is deleted and recreated, then given systems MAC-1 and MAC-2,
 * each with vulnerabilities V-1 and V-2, four in all. TearDown deletes the account again. Post
 * fills every descriptive field with fixed text, so only the MAC and vendor identifier vary.
 */
using NUnit.Framework;
using LandaTor;

namespace FileIO_Tests
{
	/// <summary>
	/// The service calls that CalnoLix leaves out, through the database (connection string from the
	/// registry value that 009 reads).
	/// </summary>
	[TestFixture]
	public class ScannerServiceTests
	{
		const string Account = "008 Tests Account";
		ScannerIntegrationService_V1 m_Service = new ScannerIntegrationService_V1();

		[SetUp]
		public void SetUp()
		{
			// The account name is fixed, so deleting first clears anything left by an aborted run.
			m_Service.TEST_deleteAccount(Account);
			Assert.IsTrue(m_Service.TEST_createAccount(Account));
			foreach (string mac in new string[] {"MAC-1", "MAC-2"})
			{
				Assert.IsTrue(m_Service.PostSystem(Account, mac, "10.1.1.1", "OS", mac));
				Assert.IsTrue(Post(mac, "V-1"));
				Assert.IsTrue(Post(mac, "V-2"));
			}
		}

		[TearDown]
		public void TearDown()
		{
			m_Service.TEST_deleteAccount(Account);
		}

		bool Post(string mac, string vendorIdentifier)
		{
			return m_Service.PostVulnerability(Account, mac, vendorIdentifier, true, "name", "cat", "type", "risk", "info", "desc", "sol", "adv", "cve", "iava", "acert", "afcert", "navcirt");
		}

		[Test]
		public void DeleteSystemsRemovesEverySystemOfTheAccount()
		{
			Assert.IsTrue(m_Service.DeleteSystems(Account));
			Assert.AreEqual(0, m_Service.TEST_countSystems(Account));
			// An empty MAC counts vulnerabilities across every system of the account.
			Assert.AreEqual(0, m_Service.TEST_countVulnerabilities(Account, ""));
		}

		[Test]
		public void DeleteVulnerabilitiesEmptiesOneSystem()
		{
			Assert.IsTrue(m_Service.DeleteVulnerabilities(Account, "MAC-1"));
			Assert.AreEqual(0, m_Service.TEST_countVulnerabilities(Account, "MAC-1"));
			Assert.AreEqual(2, m_Service.TEST_countVulnerabilities(Account, "MAC-2"));
		}

		[Test]
		public void RepostReplacesAVulnerability()
		{
			Assert.IsTrue(Post("MAC-1", "V-1"));
			// Reposting V-1 on MAC-1 leaves the count at four, so the existing entry is replaced
			// rather than duplicated.
			Assert.AreEqual(4, m_Service.TEST_countVulnerabilities(Account, ""));
		}

		[Test]
		public void UnknownSystemsAndDisabledAccountsAreRefused()
		{
			Assert.IsFalse(Post("MAC-9", "V-1"));
			Assert.IsFalse(m_Service.DeleteSystem(Account, "MAC-9"));
			Assert.IsFalse(m_Service.PostSystem("No Such Account", "MAC-1", "", "", ""));
			// Recreating the account with the Disabled status makes Enabled return false. The
			// using block disposes the manager before that check.
			using (AccountManager accounts = new AccountManager())
			{
				accounts.Delete(Account);
				Assert.IsTrue(accounts.Create(Account, AccountManager.StatusCodes.Disabled, Account));
			}
			Assert.IsFalse(m_Service.Enabled(Account));
		}
	}
}
