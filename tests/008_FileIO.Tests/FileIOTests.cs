/*
 * Round-trips a scan export through the FileIO factory. Each test starts from a fresh temporary
 * XML file written by the export builders, and TearDown removes it afterwards. The builders go
 * from account to systems to vulnerabilities, and the import side walks the same levels through
 * account, system and vulnerability lists. The account name contains XML special characters, so
 * escaping on save and load is covered too.
 */
using System;
using System.IO;
using NUnit.Framework;
using FileIO;

namespace FileIO_Tests
{
	[TestFixture]
	public class FileIOTests
	{
		string m_File;

		[SetUp]
		public void SetUp()
		{
			// The .PL.xml ending is what GetExportFileType has to map to XML, and the GUID keeps
			// runs from sharing a file.
			m_File = Path.Combine(Path.GetTempPath(), "008_FileIO_" + Guid.NewGuid().ToString("N") + ".PL.xml");
			FileFactory.ExportFileType exportType = FileFactory.GetExportFileType(m_File);
			Assert.AreEqual(FileFactory.ExportFileType.XML, exportType);
			IExportFile export = FileFactory.CreateExportFile(exportType);
			ISystemsBuilder systems = export.CreateAccountBuilder().AddAccount("Scanner <&> A");
			IVulnerabilitiesBuilder byMac = systems.AddSystem("00:0C:29:01:02:03", "10.0.0.1", "Linux", "alpha");
			Assert.IsTrue(byMac.AddVulnerability("V-1", false, "Open port", "Net", "Port", "Low", "info", "desc", "fix", "adv", "CVE-1", "I-1", "A-1", "F-1", "N-1"));
			// With an empty MAC the system is keyed by its IP, as macOrIpAddress shows.
			IVulnerabilitiesBuilder byIp = systems.AddSystem("", "10.0.0.2", "Windows", "beta");
			Assert.AreEqual("10.0.0.2", byIp.macOrIpAddress());
			Assert.IsTrue(byIp.AddVulnerability("V-2", true, "Weak password", "Auth", "Account", "High", "", "", "", "", "", "", "", "", ""));
			Assert.IsTrue(export.Save(m_File));
		}

		[TearDown]
		public void TearDown()
		{
			File.Delete(m_File);
		}

		IAccountList Open()
		{
			// The import type is detected from the same file name, and Open must run before
			// GetAccountList.
			IImportFile import = FileFactory.CreateImportFile(FileFactory.GetImportFileType(m_File));
			import.Open(m_File);
			return import.GetAccountList();
		}

		[Test]
		public void ExportedAccountImportsBack()
		{
			IAccountList accounts = Open();
			Assert.AreEqual("Scanner <&> A", accounts.GetAccountDescriptions()[0].accountName);
			ISystemList systemList = accounts.GetSystemList("Scanner <&> A");
			SystemDescription[] systems = systemList.GetSystemDescriptions();
			Assert.AreEqual(2, systems.Length);
			Assert.AreEqual("00:0C:29:01:02:03", systems[0].macAddress);
			Assert.AreEqual("Windows", systems[1].oS);

			// The lookup passes an empty first argument and the MAC. The second system is then
			// found by its IP in that same MAC slot.
			VulnerabilityDescription v = systemList.GetVulnerabilityList("", "00:0C:29:01:02:03").GetVulnerabilityDescriptions()[0];
			Assert.AreEqual("V-1", v.vendorIdentifier);
			Assert.IsFalse(v.vulnerabilityExists);
			Assert.AreEqual("fix", v.vulnerabilitySolution);
			Assert.AreEqual("N-1", v.navcirtID);
			Assert.IsTrue(systemList.GetVulnerabilityList("", "10.0.0.2").GetVulnerabilityDescriptions()[0].vulnerabilityExists);
		}

		[Test]
		public void ImportOfAnAccountNotInTheFileFails()
		{
			// An account that isn't in the file makes GetSystemList throw a plain Exception with
			// this exact message.
			Exception e = Assert.Throws<Exception>(delegate { Open().GetSystemList("Scanner B"); });
			Assert.AreEqual("The 'accountName' can't be found.", e.Message);
		}

		[Test]
		public void CsvAndTabFilesAreNotSupported()
		{
			Assert.AreEqual(FileFactory.ExportFileType.none, FileFactory.GetExportFileType(@"C:\scans\run.csv"));
			// For unsupported endings the export side returns the none type, and the import
			// factory returns null instead of throwing.
			Assert.IsNull(FileFactory.CreateImportFile(FileFactory.GetImportFileType("run.tab")));
		}
	}
}
