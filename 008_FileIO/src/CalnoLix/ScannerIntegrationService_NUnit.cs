/*
 * Shared base for the NUnit fixtures that drives the service on one fixed account. IP and
 * MacAddress build matching address strings from four integers. PostSystems walks a four-level
 * grid of them, posting a system and numbered vulnerabilities for each address, and DeleteSystems
 * walks the same grid to remove those systems by the same MAC strings. PurgeSystems clears every
 * system of the account in one call. Each helper makes its own service instance, so only the
 * stored data, reached through the shared account name, carries over between calls.
 */
using System;

using NUnit.Framework;

namespace CalnoLix
{
    public class ScannerIntegrationService_NUnit
	{
        /// <summary>
        /// Every test and helper uses this one account name, so data left by one test is visible to
        /// the next.
        /// </summary>
        protected string p_AccountName     = "NUnit Test Account";
        protected string p_VendorIdentifier = "NUnit Vendor Identifier";



        protected void CONSOLE(string msg)
        {
            Console.WriteLine(msg);
        }
        protected string IP(int A, int B, int C, int D)
        {
            string p_IP= 
                string.Format("{0:000}",A) + "." +
                string.Format("{0:000}",B) + "." +
                string.Format("{0:000}",C) + "." +
                string.Format("{0:000}",D);

            return(p_IP);
        }
        protected string MacAddress(int A, int B, int C, int D)
        {
            return "MAC::" + IP(A,B,C,D);
        }

        /// <summary>
        /// An empty address makes TEST_deleteSystem take its account-wide Delete overload instead
        /// of deleting a single system.
        /// </summary>
        protected void PurgeSystems()
        {
            LandaTor.ScannerIntegrationService_V1 service = 
                    new LandaTor.ScannerIntegrationService_V1();
            service.TEST_deleteSystem(p_AccountName, "");
        }
        /// <summary>
        /// Bounds are inclusive, so the grid holds (A+1)(B+1)(C+1)(D+1) systems; for example
        /// 0,0,0,255 gives 1 × 1 × 1 × 256 = 256 systems, each with numberOfVulnerabilities
        /// entries.
        /// </summary>
        protected void PostSystems(int A, int B, int C, int D, int numberOfVulnerabilities)
        {
            CONSOLE("Started: CreateSystems...");



            LandaTor.ScannerIntegrationService_V1 service = 
                    new LandaTor.ScannerIntegrationService_V1();
            // The create result is ignored, so an account left by an earlier run does not stop the
            // helper; the Enabled assert decides whether it goes on.
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            CONSOLE("Created Account: " + p_AccountName);
            for (int a = 0; a <= A; a++)
            {
                for (int b = 0; b <= B; b++)
                {
                    for (int c = 0; c <= C; c++)
                    {
                        for (int d = 0; d <= D; d++)
                        {
                            // The IP string also serves as the system name in the post below, and
                            // the OS is the fixed text "OS".
                            string IP           = this.IP(a,b,c,d);
                            string MacAddress   = this.MacAddress(a,b,c,d);

                            // Vulnerabilities are posted only for a system the service accepted; a
                            // rejected system is skipped without a log line.
                            if (service.PostSystem(p_AccountName, MacAddress, IP, "OS", IP))
                            {
                                CONSOLE("Created System: " + MacAddress);
                                for (int e = 0; e < numberOfVulnerabilities; e++)
                                {
                                    // Suffixing the index keeps each vendor identifier distinct
                                    // within one system, e.g. "NUnit Vendor Identifier_3".
                                    bool r = service.PostVulnerability(
                                        p_AccountName, 
                                        MacAddress, 
                                        p_VendorIdentifier + "_" + e.ToString(),
                                        true, 
                                        "Vuln_" + e.ToString(), 
                                        "Test Vulnerability Category", 
                                        "Test Vulnerability Type", 
                                        "vulnerability Risk Identifier " + e.ToString(), 
                                        "Test Vulnerability Info", 
                                        "Test Vulnerability Description", 
                                        "Test Vulnerability Solution", 
                                        "Advisory_" + e.ToString(), 
                                        "CVEID_" + e.ToString(), 
                                        "IAVA_" + e.ToString(), 
                                        "ACERT_" + e.ToString(), 
                                        "AFCERT_" + e.ToString(), 
                                        "NAVCIRT_" + e.ToString());
                                    // A failed post is only logged and never asserted, so a
                                    // rejected vulnerability does not fail the calling test.
                                    if (r)
                                        CONSOLE("     Created Vulnerability " + e.ToString());
                                    else
                                        CONSOLE("     Failed: Did not Created Vulnerability " + e.ToString());
                                }
                            }
                        }
                    }
                }
            }
            CONSOLE("Completed: CreateSystems...");
        }
        protected void DeleteSystems(int A, int B, int C, int D)
        {
            CONSOLE("Started: DeleteSystems...");

            LandaTor.ScannerIntegrationService_V1 service = 
                    new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");
            CONSOLE("Created Account: " + p_AccountName);
            for (int a = 0; a <= A; a++)
            {
                for (int b = 0; b <= B; b++)
                {
                    for (int c = 0; c <= C; c++)
                    {
                        for (int d = 0; d <= D; d++)
                        {
                            string MacAddress   = this.MacAddress(a, b, c, d);
                            // Deletes by the same MAC string PostSystems built, so the bounds must
                            // match those used for posting; a failed delete is skipped silently.
                            if (service.TEST_deleteSystem(p_AccountName, MacAddress))
                            {
                                CONSOLE("Deleted System: " + MacAddress);
                            }
                        }
                    }
                }
            }
            CONSOLE("Completed: DeleteSystems...");
        }
	}
}
