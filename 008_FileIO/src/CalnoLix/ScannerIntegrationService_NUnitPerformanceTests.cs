/*
 * Long-running fixture that posts and then deletes a grid through the base helpers, asserting only
 * that the account is enabled.
 */
using NUnit.Framework;

namespace CalnoLix
{
    [TestFixture]
    public class ScannerIntegrationService_NUnitPerformanceTests : 
                ScannerIntegrationService_NUnit
	{
        [Test]
        public void test000_SystemCreation100000Entries()
        {
            // Inclusive loops make each bound of 5 yield six values, so the run covers 6 × 6 × 6 ×
            // 6 = 1,296 systems with 10 vulnerabilities each.
            int a = 5;
            int b = 5;
            int c = 5;
            int d = 5;
            int numberOfVulnerabilities = 10;

            CONSOLE("Started Performance Test...");

            LandaTor.ScannerIntegrationService_V1 service = 
                    new LandaTor.ScannerIntegrationService_V1();
            service.TEST_createAccount(p_AccountName);
            Assert.IsTrue(service.Enabled(p_AccountName), "The 'Scanner Integration Service' is not Enabled");

            PostSystems(a, b, c, d, numberOfVulnerabilities);
            DeleteSystems(a, b, c, d);








            CONSOLE("Completed Performance Test...");
        }
    }
}
