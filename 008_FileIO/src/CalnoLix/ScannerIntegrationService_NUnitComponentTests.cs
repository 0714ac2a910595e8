/*
 * Component tests for the scanner service that inherit the shared account name and grid helpers
 * from the base fixture. Each CRUD test creates the account and checks that it is enabled. It then
 * writes data through the public service calls, reads it back through the TEST_ methods, compares
 * it field by field, and finally deletes what it made along with the account. The purge, post and
 * delete tests only call the grid helpers and assert nothing beyond the Enabled check inside them.
 * Post255Systems and Delete255Systems use the same bounds, so running one and then the other adds
 * and then removes the same systems.
 */
using NUnit.Framework;

namespace CalnoLix
{
    [TestFixture]
    public class ScannerIntegrationService_NUnitComponentTests : 
                ScannerIntegrationService_NUnit
	{
        /// <summary>
        /// Setup and teardown hold no steps; each test builds its own service instance and creates
        /// the account itself.
        /// </summary>
        [SetUp] 
        public void SetUp()
        {
 
        }
        [TearDown] 
        public void TearDown() 
        {
           
        }







        /// <summary>
        /// Removes every system of the shared account through the empty-address path of
        /// TEST_deleteSystem.
        /// </summary>
        [Test]
        public void PurgeAllSystems()
        {
            PurgeSystems();
        }
        [Test]
        public void Post255Systems()
        {
            PostSystems(
                0, 
                0, 
                0, 
                255, 
                5);
        }
        /// <summary>
        /// Deletes the 256 systems that Post255Systems creates, matched by the same MAC strings.
        /// </summary>
        [Test]
        public void Delete255Systems()
        {
            DeleteSystems(0, 0, 0, 255);
        }



        /// <summary>
        /// Only Enabled is asserted; the results of creating and deleting the account are not
        /// checked.
        /// </summary>
        [Test]
        public void test000_Account_CRUD_Test()
        {
            LandaTor.ScannerIntegrationService_V1 service = 
                                new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);

            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            service.TEST_deleteAccount(p_AccountName);
        }
        [Test]
        public void test001_System_CRUD_Test()
        {
            // Written values and their p-prefixed read-back copies are kept apart, so each assert
            // message can show both.
            string MacAddress   = "";
            string IP           = "";
            string OS           = "";
            string SystemName   = "";
            string pIP          = "";
            string pOS          = "";
            string pSystemName  = "";

            LandaTor.ScannerIntegrationService_V1 service = 
                                new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            MacAddress  = "dfhglkdh";
            IP          = "123.123.123.123";
            OS          = "OS Test";
            SystemName  = "System Name.";
            // Deleting first, with the result ignored, means the following post starts with no
            // stored record for this MAC.
            service.DeleteSystem(p_AccountName, MacAddress);
            service.PostSystem(p_AccountName, MacAddress, IP, OS, SystemName);
            // Resetting the read-back strings before each read stops values from an earlier read
            // from matching by accident when TEST_readSystem fails before assigning them.
            pIP = "";
            pOS = "";
            pSystemName = "";
            // The read maps columns 3, 4 and 5 of the first returned row to IP, OS and system
            // name, so these asserts also check that column order.
            service.TEST_readSystem(p_AccountName, MacAddress, ref pIP, ref pOS, ref pSystemName);
            Assert.IsTrue(IP == pIP, 
                "Did not read back 'iP' correctly. Wrote: [" + IP + "] Read: [" + pIP + "]");
            Assert.IsTrue(OS == pOS, 
                "Did not read back 'oS' correctly. Wrote: [" + OS + "] Read: [" + pOS + "]");
            Assert.IsTrue(SystemName == pSystemName, 
                "Did not read back 'systemName' correctly. Wrote: [" + SystemName + "] Read: [" + pSystemName + "]");

            // A second MAC, posted without a prior delete; the all-zero padded IP must come back
            // exactly as written.
            MacAddress  = "oiyqopyqoyqoity";
            IP          = "000.000.000.000";
            OS          = "kjhglksjh";
            SystemName  = "klugsalkhgdlhhj";
            service.PostSystem(p_AccountName, MacAddress, IP, OS, SystemName);
            pIP = "";
            pOS = "";
            pSystemName = "";
            service.TEST_readSystem(p_AccountName, MacAddress, ref pIP, ref pOS, ref pSystemName);
            Assert.IsTrue(IP == pIP, 
                "Did not read back 'iP' correctly. Wrote: [" + IP + "] Read: [" + pIP + "]");
            Assert.IsTrue(OS == pOS, 
                "Did not read back 'oS' correctly. Wrote: [" + OS + "] Read: [" + pOS + "]");
            Assert.IsTrue(SystemName == pSystemName, 
                "Did not read back 'systemName' correctly. Wrote: [" + SystemName + "] Read: [" + pSystemName + "]");

            // Same MAC as the block above with new values, so the asserts pass only if posting to
            // an existing MAC replaces its IP, OS and name.
            MacAddress  = "oiyqopyqoyqoity";
            IP          = "000.000.000.001";
            OS          = "jhlskhflskdhglkdshgldskhj";
            SystemName  = "ldsiotuyw;rtbn;ago";
            service.PostSystem(p_AccountName, MacAddress, IP, OS, SystemName);
            pIP = "";
            pOS = "";
            pSystemName = "";
            service.TEST_readSystem(p_AccountName, MacAddress, ref pIP, ref pOS, ref pSystemName);
            Assert.IsTrue(IP == pIP, 
                "Did not read back 'iP' correctly. Wrote: [" + IP + "] Read: [" + pIP + "]");
            Assert.IsTrue(OS == pOS, 
                "Did not read back 'oS' correctly. Wrote: [" + OS + "] Read: [" + pOS + "]");
            Assert.IsTrue(SystemName == pSystemName, 
                "Did not read back 'systemName' correctly. Wrote: [" + SystemName + "] Read: [" + pSystemName + "]");
            service.DeleteSystem(p_AccountName, MacAddress);
            Assert.IsFalse(service.TEST_exsistSystem(p_AccountName, MacAddress), 
                "The System was not deleted.");

            service.TEST_deleteAccount(p_AccountName);
        }
        [Test]
        public void test002_Vulnerability_CRUD_Test()
        {
            string MacAddress                       = "";
            string IP                               = "";
            string OS                               = "";
            string SystemName                       = "";
            string pIP                              = "";
            string pOS                              = "";
            string pSystemName                      = "";
            string VendorIdentifier                 = "";
            string VulnerabilityName                = "";
            string VulnerabilityCategory            = "";
            string VulnerabilityType                = "";
            string VulnerabilityRiskIdentifier      = "";
            string VulnerabilityInfo                = "";
            string VulnerabilityDescription         = "";
            string VulnerabilitySolution            = "";
            string VulnerabilityAdvisory            = "";
            string CVEID                            = "";
            string IAVAID                           = "";
            string ACERTID                          = "";
            string AFCERTID                         = "";
            string NAVCIRTID                        = "";
            string pVulnerabilityName               = "";
            string pVulnerabilityCategory           = "";
            string pVulnerabilityType               = "";
            string pVulnerabilityRiskIdentifier     = "";
            string pVulnerabilityInfo               = "";
            string pVulnerabilityDescription        = "";
            string pVulnerabilitySolution           = "";
            string pVulnerabilityAdvisory           = "";
            string pCVEID                           = "";
            string pIAVAID                          = "";
            string pACERTID                         = "";
            string pAFCERTID                        = "";
            string pNAVCIRTID                       = "";

            LandaTor.ScannerIntegrationService_V1 service = 
                                    new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            // The vulnerability is posted against this system's MAC, so the system is created and
            // checked before any vulnerability call.
            MacAddress  = "fhaspfhpoh";
            IP          = "1.123.12.123";
            OS          = "Vulnerability_CRUD_Test";
            SystemName  = "System Name.";
            service.DeleteSystem(p_AccountName, MacAddress);
            service.PostSystem(p_AccountName, MacAddress, IP, OS, SystemName);
            pIP = "";
            pOS = "";
            pSystemName = "";
            service.TEST_readSystem(p_AccountName, MacAddress, ref pIP, ref pOS, ref pSystemName);
            Assert.IsTrue(IP == pIP, 
                                "Did not read back 'iP' correctly. Wrote: [" + IP + "] Read: [" + pIP + "]");
            Assert.IsTrue(OS == pOS, 
                                "Did not read back 'oS' correctly. Wrote: [" + OS + "] Read: [" + pOS + "]");
            Assert.IsTrue(SystemName == pSystemName, 
                                "Did not read back 'systemName' correctly. Wrote: [" + SystemName + "] Read: [" + pSystemName + "]");

            // The values mix apostrophes, semicolons and square brackets, so the round trip checks
            // that such characters come back unchanged.
            VendorIdentifier    = "aksdghlwafhp";
            VulnerabilityName   = "jkhsd;fhlsdgh";
            VulnerabilityCategory = "ds;oij;oonkags";
            VulnerabilityType   = "ahlhuflhfdwlh";
            VulnerabilityRiskIdentifier = "lksjflkdhg";
            VulnerabilityInfo   = "sdfasdfas";
            VulnerabilityDescription = "a'ofj'asjg';ahg';ahg[oah[oiqher[po8qypoihqperihpqufh";
            VulnerabilitySolution = ";fduhluwshfepuhgpfcwu;gliaw;yhpawoujypuawcphoswhpoyh;oih;oih'goh";
            VulnerabilityAdvisory = "aspifh[php";
            CVEID               = "lhfsdflk";
            IAVAID              = ";dlfglkj";
            ACERTID             = ";dlfgsdflkj";
            AFCERTID            = ";dlfsdfsglkj";
            NAVCIRTID           = ";dlfasdaglkj";
            // Clean out the sytem incase it exist., Dont care about return value.
            service.DeleteVulnerability(p_AccountName, MacAddress, VendorIdentifier);
            service.PostVulnerability(
                p_AccountName, 
                MacAddress, 
                VendorIdentifier,
                true, 
                VulnerabilityName, 
                VulnerabilityCategory, 
                VulnerabilityType, 
                VulnerabilityRiskIdentifier, 
                VulnerabilityInfo, 
                VulnerabilityDescription, 
                VulnerabilitySolution, 
                VulnerabilityAdvisory, 
                CVEID, 
                IAVAID, 
                ACERTID, 
                AFCERTID, 
                NAVCIRTID);
            // Cleared so that a read which fails before assigning leaves them empty, and the
            // asserts below then report a mismatch.
            pVulnerabilityName              = "";
            pVulnerabilityCategory          = "";
            pVulnerabilityType              = "";
            pVulnerabilityRiskIdentifier    = "";
            pVulnerabilityInfo              = "";
            pVulnerabilityDescription       = "";
            pVulnerabilitySolution          = "";
            pVulnerabilityAdvisory          = "";
            pCVEID                          = "";
            pIAVAID                         = "";
            pACERTID                        = "";
            pAFCERTID                       = "";
            pNAVCIRTID                      = "";
            // Reads columns 5 to 17 of the first row in the order of the ref parameters, so each
            // assert below also checks that column mapping.
            service.TEST_readVulnerability(
                p_AccountName,
                MacAddress, 
                VendorIdentifier,
                ref pVulnerabilityName, 
                ref pVulnerabilityCategory, 
                ref pVulnerabilityType, 
                ref pVulnerabilityRiskIdentifier, 
                ref pVulnerabilityInfo, 
                ref pVulnerabilityDescription, 
                ref pVulnerabilitySolution, 
                ref pVulnerabilityAdvisory, 
                ref pCVEID, 
                ref pIAVAID, 
                ref pACERTID, 
                ref pAFCERTID, 
                ref pNAVCIRTID);

            Assert.IsTrue(VulnerabilityName == pVulnerabilityName, 
                                "Did not read back 'vulnerabilityName' correctly. Wrote: [" + VulnerabilityName + "] Read: [" + pVulnerabilityName + "]");
            Assert.IsTrue(VulnerabilityCategory == pVulnerabilityCategory, 
                                "Did not read back 'vulnerabilityCategory' correctly. Wrote: [" + VulnerabilityCategory + "] Read: [" + pVulnerabilityCategory + "]");
            Assert.IsTrue(VulnerabilityType == pVulnerabilityType, 
                                "Did not read back 'vulnerabilityType' correctly. Wrote: [" + VulnerabilityType + "] Read: [" + pVulnerabilityType + "]");
            Assert.IsTrue(VulnerabilityRiskIdentifier == pVulnerabilityRiskIdentifier, 
                                "Did not read back 'vulnerabilityRiskIdentifier' correctly. Wrote: [" + VulnerabilityRiskIdentifier + "] Read: [" + pVulnerabilityRiskIdentifier + "]");
            Assert.IsTrue(VulnerabilityInfo == pVulnerabilityInfo, 
                                "Did not read back 'vulnerabilityInfo' correctly. Wrote: [" + VulnerabilityInfo + "] Read: [" + pVulnerabilityInfo + "]");
            Assert.IsTrue(VulnerabilityDescription == pVulnerabilityDescription, 
                                "Did not read back 'vulnerabilityDescription' correctly. Wrote: [" + VulnerabilityDescription + "] Read: [" + pVulnerabilityDescription + "]");
            Assert.IsTrue(VulnerabilitySolution == pVulnerabilitySolution, 
                                "Did not read back 'vulnerabilitySolution' correctly. Wrote: [" + VulnerabilitySolution + "] Read: [" + pVulnerabilitySolution + "]");
            Assert.IsTrue(VulnerabilityAdvisory == pVulnerabilityAdvisory, 
                                "Did not read back 'vulnerabilityAdvisory' correctly. Wrote: [" + VulnerabilityAdvisory + "] Read: [" + pVulnerabilityAdvisory + "]");
            Assert.IsTrue(CVEID == pCVEID, 
                                "Did not read back 'cveID' correctly. Wrote: [" + CVEID + "] Read: [" + pCVEID + "]");
            Assert.IsTrue(IAVAID == pIAVAID, 
                                "Did not read back 'iavaID' correctly. Wrote: [" + IAVAID + "] Read: [" + pIAVAID + "]");
            Assert.IsTrue(ACERTID == pACERTID, 
                                "Did not read back 'acertID' correctly. Wrote: [" + ACERTID + "] Read: [" + pACERTID + "]");
            Assert.IsTrue(AFCERTID == pAFCERTID, 
                                "Did not read back 'afcertID' correctly. Wrote: [" + AFCERTID + "] Read: [" + pAFCERTID + "]");
            Assert.IsTrue(NAVCIRTID == pNAVCIRTID, 
                                "Did not read back 'navcirtID' correctly. Wrote: [" + NAVCIRTID + "] Read: [" + pNAVCIRTID + "]");
            
            service.DeleteVulnerability(p_AccountName, MacAddress, VendorIdentifier);

            service.TEST_deleteAccount(p_AccountName);
        }
        [Test]
        public void test003_Capacity_Test()
        {
            // With inclusive loop bounds, these values post 2 × 2 × 11 × 11 = 484 systems with 10
            // vulnerabilities each, 4,840 in all.
            int a = 1;
            int b = 1;
            int c = 10;
            int d = 10;
            int numberOfVulnerabilities = 10;

            CONSOLE("Start: Capacity Test");


            LandaTor.ScannerIntegrationService_V1 service = 
                    new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            // Counts are taken before the grid run; an empty MAC makes TEST_countVulnerabilities
            // count across the whole account.
            int systemCount                     = service.TEST_countSystems(p_AccountName);
            int systemVulnerabilityCount        = service.TEST_countVulnerabilities(p_AccountName, "");

            CONSOLE("Creating and Deleting " + (a * b * c * d).ToString() + 
                                            " Systems with " + numberOfVulnerabilities.ToString() + " vulnerabilities each.");
            // The vulnerability count returns to its starting value only if removing a system also
            // removes its vulnerabilities, since nothing here deletes them one by one.
            PostSystems(a, b, c, d, numberOfVulnerabilities);
            DeleteSystems(a, b, c, d);

            int systemCountResult               = service.TEST_countSystems(p_AccountName);
            int systemVulnerabilityCountResult  = service.TEST_countVulnerabilities(p_AccountName, "");



            // Both asserts also assume that none of the grid's MAC strings existed before the run;
            // otherwise DeleteSystems would remove them and the after count would fall below the
            // before count.
            Assert.IsTrue(systemCount == systemCountResult, 
                "The Creation and Deletion of Systems should leave the same number of exsisting system. Systems Before: " + 
                            systemCount.ToString() + ", Systems After: " + systemCountResult.ToString());
            Assert.IsTrue(systemVulnerabilityCount == systemVulnerabilityCountResult, 
                "The Creation and Deletion of vulnerabilities should leave the same number of exsisting vulnerabilities. Vulnerabilities Before: " + 
                            systemVulnerabilityCount.ToString() + ", Vulnerabilities After: " + systemVulnerabilityCountResult.ToString());



            service.TEST_deleteAccount(p_AccountName);
            CONSOLE("completed: Capacity Test");
        }
    }
}
