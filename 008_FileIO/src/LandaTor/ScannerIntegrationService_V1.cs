/*
 * Wraps an account manager, a system repository and a vulnerability repository behind calls that
 * return bool or int. Every call creates a fresh object in a using block, so the object is
 * disposed before the call returns and no state is kept between calls. When a public service
 * method gets a false result, it passes the object's ResultCode and ResultText to
 * PostResultErrors, passes any thrown exception to PostException, and returns false. The TEST_
 * methods give the fixtures read, exists, delete and count access; they swallow exceptions and
 * return false or -1 without reporting. Callers get no error detail back.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace LandaTor
{
	public class ScannerIntegrationService_V1
	{
        public ScannerIntegrationService_V1()
		{
		}
        #region Test Methods
        /// <summary>
        /// The account is created with Enabled status, and its name is passed a second time as the
        /// last argument to Create.
        /// </summary>
        public bool TEST_createAccount(string accountName)
        {
            try
            {
                // The using sits inside the try, so a failure while constructing the manager is
                // also caught and returned as false.
                using (AccountManager accountManager = MakeAccountManager())
                {
                    return accountManager.Create(accountName, AccountManager.StatusCodes.Enabled, accountName);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool TEST_deleteAccount(string accountName)
        {
            try
            {
                using (AccountManager accountManager = MakeAccountManager())
                {
                    return accountManager.Delete(accountName);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool TEST_readSystem(string accountName, string macAddress, ref string iP, ref string oS, ref string systemName)
        {
            // Here the using sits outside the try, so an exception thrown by MakeSystemRepository
            // is not caught and reaches the caller.
            using (SystemRepository repository = MakeSystemRepository())
            {
                try
                {
                    // Takes the first row of the first table; when no row matches, the Rows[0]
                    // access throws and the method returns false.
                    DataSet ds = repository.Read(accountName, macAddress);
                    // The casts depend on the column order the repository returns: index 3 is the
                    // IP, 4 the OS and 5 the system name. A DBNull in any of these fails the cast,
                    // and any value assigned before that point stays changed.
                    iP = (string)ds.Tables[0].Rows[0].ItemArray[3];
                    oS = (string)ds.Tables[0].Rows[0].ItemArray[4];
                    systemName = (string)ds.Tables[0].Rows[0].ItemArray[5];
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool TEST_exsistSystem(string accountName, string macOrIpAddress)
        {
            using (SystemRepository repository = MakeSystemRepository())
            {
                try
                {
                    // Any exception is reported as false, the same as a missing system.
                    return repository.Exists(accountName, macOrIpAddress);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        public bool TEST_deleteSystem(string accountName, string macOrIpAddress)
        {
            using (SystemRepository repository = MakeSystemRepository())
            {
                try
                {
                    // A blank or whitespace-only address selects the account-wide Delete overload,
                    // which PurgeSystems relies on; a null address throws in Trim and returns
                    // false.
                    if (macOrIpAddress.Trim().Length == 0)
                        return repository.Delete(accountName);
                    else
                        return repository.Delete(accountName, macOrIpAddress);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        public int TEST_countSystems(string accountName)
        {
            using (SystemRepository repository = MakeSystemRepository())
            {
                try
                {
                    // Here the blank check is on the account name: a blank name calls the
                    // parameterless Count, any other name counts that account, and -1 marks a
                    // thrown exception.
                    if (accountName.Trim().Length == 0)
                        return repository.Count();
                    else
                        return repository.Count(accountName);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        public bool TEST_readVulnerability(string accountName, string macOrIpAddress, string vendorIdentifier, ref string vulnerabilityName, ref string vulnerabilityCategory, ref string vulnerabilityType, ref string vulnerabilityRiskIdentifier, ref string vulnerabilityInfo, ref string vulnerabilityDescription, ref string vulnerabilitySolution, ref string vulnerabilityAdvisory, ref string cveID, ref string iavaID, ref string acertID, ref string afcertID, ref string navcirtID)
        {
            using (VulnerabilityRepository repository = MakeVulnerabilityRepository())
            {
                try
                {
                    // Follows the same first-row rule as TEST_readSystem; columns 5 to 17 map in
                    // order to the thirteen ref parameters, from vulnerabilityName to navcirtID.
                    DataSet ds = repository.Read(accountName, macOrIpAddress, vendorIdentifier);
                    vulnerabilityName = (string)ds.Tables[0].Rows[0].ItemArray[5];
                    vulnerabilityCategory = (string)ds.Tables[0].Rows[0].ItemArray[6];
                    vulnerabilityType = (string)ds.Tables[0].Rows[0].ItemArray[7];
                    vulnerabilityRiskIdentifier = (string)ds.Tables[0].Rows[0].ItemArray[8];
                    vulnerabilityInfo = (string)ds.Tables[0].Rows[0].ItemArray[9];
                    vulnerabilityDescription = (string)ds.Tables[0].Rows[0].ItemArray[10];
                    vulnerabilitySolution = (string)ds.Tables[0].Rows[0].ItemArray[11];
                    vulnerabilityAdvisory = (string)ds.Tables[0].Rows[0].ItemArray[12];
                    cveID = (string)ds.Tables[0].Rows[0].ItemArray[13];
                    iavaID = (string)ds.Tables[0].Rows[0].ItemArray[14];
                    acertID = (string)ds.Tables[0].Rows[0].ItemArray[15];
                    afcertID = (string)ds.Tables[0].Rows[0].ItemArray[16];
                    navcirtID = (string)ds.Tables[0].Rows[0].ItemArray[17];
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool TEST_exsistVulnerability(string accountName, string macOrIpAddress, string vendorIdentifier)
        {
            using (VulnerabilityRepository repository = MakeVulnerabilityRepository())
            {
                try
                {
                    return repository.Exists(accountName, macOrIpAddress, vendorIdentifier);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool TEST_deleteVulnerability(string accountName, string macOrIpAddress, string vendorIdentifier)
        {
            using (VulnerabilityRepository repository = MakeVulnerabilityRepository())
            {
                try
                {
                    return repository.Delete(accountName, macOrIpAddress, vendorIdentifier);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public int TEST_countVulnerabilities(string accountName, string macOrIpAddress)
        {
            using (VulnerabilityRepository repository = MakeVulnerabilityRepository())
            {
                try
                {
                    // A blank address counts across the account by passing only the account name,
                    // which is how the capacity test takes its totals.
                    if (macOrIpAddress.Trim().Length == 0)
                        return repository.Count(accountName);
                    else
                        return repository.Count(accountName, macOrIpAddress);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }
        #endregion

        #region Account Services
        /// <summary>
        /// Returns the manager's answer unchanged; a false answer also hands the manager's result
        /// code and text to PostResultErrors.
        /// </summary>
        public bool Enabled (string accountName)
        {
            try
            {
                using (AccountManager accountManager = MakeAccountManager())
                {
                    bool result = accountManager.Enabled(accountName);
                    if (!result)
                    {
                        // This runs inside the using block, so ResultCode and ResultText are read
                        // before the manager is disposed.
                        PostResultErrors(accountManager.ResultCode, accountManager.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        #endregion

        #region System Services
        /// <summary>
        /// The component test expects a second post to the same MAC to replace the stored IP, OS
        /// and name.
        /// </summary>
        public bool PostSystem(string accountName, string macAddress, string iP, string oS, string systemName)
        {
            try
            {
                using (SystemRepository systemRepository = MakeSystemRepository())
                {
                    bool result = systemRepository.Post(accountName, macAddress, iP, oS, systemName);
                    if (!result)
                    {
                        PostResultErrors(systemRepository.ResultCode, systemRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                // Exceptions, including any thrown while constructing the repository, are handed
                // to PostException and become false.
                PostException(exception);
                return false;
            }
        }
        public bool DeleteSystem(string accountName, string macOrIpAddress)
        {
            try
            {
                using (SystemRepository systemRepository = MakeSystemRepository())
                {
                    bool result = systemRepository.Delete(accountName, macOrIpAddress);
                    if (!result)
                    {
                        PostResultErrors(systemRepository.ResultCode, systemRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        /// <summary>
        /// Uses the one-argument Delete overload, the same one TEST_deleteSystem reaches when given
        /// a blank address.
        /// </summary>
        public bool DeleteSystems(string accountName)
        {
            try
            {
                using (SystemRepository systemRepository = MakeSystemRepository())
                {
                    bool result = systemRepository.Delete(accountName);
                    if (!result)
                    {
                        PostResultErrors(systemRepository.ResultCode, systemRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        #endregion

        #region Vulnerability Services
        /// <summary>
        /// The vulnerability is addressed by account, MAC or IP, and vendor identifier, the same
        /// triple that DeleteVulnerability and TEST_readVulnerability take; vulnerabilityExists is
        /// passed through unchanged.
        /// </summary>
        public bool PostVulnerability(string accountName, string macOrIpAddress, string vendorIdentifier, bool vulnerabilityExists, string vulnerabilityName, string vulnerabilityCategory, string vulnerabilityType, string vulnerabilityRiskIdentifier, string vulnerabilityInfo, string vulnerabilityDescription, string vulnerabilitySolution, string vulnerabilityAdvisory, string cveID, string iavaID, string acertID, string afcertID, string navcirtID)
        {
            try
            {
                using (VulnerabilityRepository vulnerabilityRepository = MakeVulnerabilityRepository())
                {
                    bool result = vulnerabilityRepository.Post(accountName, macOrIpAddress, vendorIdentifier,vulnerabilityExists, vulnerabilityName, vulnerabilityCategory, vulnerabilityType, vulnerabilityRiskIdentifier, vulnerabilityInfo, vulnerabilityDescription, vulnerabilitySolution, vulnerabilityAdvisory, cveID, iavaID, acertID, afcertID, navcirtID);
                    if (!result)
                    {
                        PostResultErrors(vulnerabilityRepository.ResultCode, vulnerabilityRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        public bool DeleteVulnerability(string accountName, string macOrIpAddress, string vendorIdentifier)
        {
            try
            {
                using (VulnerabilityRepository vulnerabilityRepository = MakeVulnerabilityRepository())
                {
                    bool result = vulnerabilityRepository.Delete(accountName, macOrIpAddress, vendorIdentifier);
                    if (!result)
                    {
                        PostResultErrors(vulnerabilityRepository.ResultCode, vulnerabilityRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        /// <summary>
        /// Uses the two-argument Delete overload of the vulnerability repository, which is given no
        /// vendor identifier.
        /// </summary>
        public bool DeleteVulnerabilities(string accountName, string macOrIpAddress)
        {
            try
            {
                using (VulnerabilityRepository vulnerabilityRepository = MakeVulnerabilityRepository())
                {
                    bool result = vulnerabilityRepository.Delete(accountName, macOrIpAddress);
                    if (!result)
                    {
                        PostResultErrors(vulnerabilityRepository.ResultCode, vulnerabilityRepository.ResultText);
                        return result;
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {
                PostException(exception);
                return false;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// These factories are the one place these objects are built, so every method gets a new
        /// instance that no other call shares.
        /// </summary>
        private AccountManager MakeAccountManager()
        {
            return new AccountManager();
        }
        private SystemRepository MakeSystemRepository()
        {
            return new SystemRepository();
        }
        private VulnerabilityRepository MakeVulnerabilityRepository()
        {
            return new VulnerabilityRepository();
        }

        /// <summary>
        /// Called by every public service method on a false result; the TEST_ methods never call it
        /// or PostException.
        /// </summary>
        private void PostResultErrors(int resultCode, string resultText)
        {
        }
        private void PostException(Exception ex)
        {
        }
        #endregion
	}
}
