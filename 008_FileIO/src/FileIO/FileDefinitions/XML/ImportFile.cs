/*
 * Loads an XML file in the accounts, systems and vulnerabilities layout and returns it one level
 * at a time as arrays of description objects. Open loads the file into a document; GetAccountList
 * wraps that document; AccountList.GetSystemList finds an account by name;
 * SystemList.GetVulnerabilityList finds a system within that account by MAC address, then by IP
 * address. Each list object runs its own XPath queries against the shared XmlDocument when it is
 * constructed, and a lookup that finds no match throws. Open must be called before GetAccountList;
 * otherwise the document is empty, the account array comes back empty, and any SystemList lookup
 * throws.
 */
using System;
using System.Xml;

using FileIO;

namespace FileIO.FileDefinitions.XML
{
  public class ImportFile : IImportFile
  {
    private XmlDocument m_XmlDocument;

    #region IImportFile Members

    public ImportFile()
    {
      m_XmlDocument = new XmlDocument();
      // With no resolver set, Load does not fetch external DTDs or entities that the file refers
      // to.
      m_XmlDocument.XmlResolver = null;
    }

    public void Open(string fileName)
    {
      try
      {
        m_XmlDocument.Load(fileName);
      }
      catch(Exception ex)
      {
        // The new message includes the file name and the original message, and the original
        // exception is kept as the inner exception.
        throw new Exception("failed to read file: [" + fileName + "]. " + ex.Message, ex);
      }
    }

    public IAccountList GetAccountList()
    {
      return new AccountList(m_XmlDocument);
    }

    #endregion

    #region AccountList class

    public class AccountList : IAccountList
    {
      private XmlDocument m_XmlDocument;
      private XmlNodeList m_AccountsXmlNodeList;


      public AccountList(XmlDocument xmlDocument)
      {
        m_XmlDocument = xmlDocument;
        // The account nodes are selected once, here. GetAccountDescriptions enumerates this stored
        // list.
        m_AccountsXmlNodeList = xmlDocument.SelectNodes("/accounts/account");
      }

      #region IAccountList Members

      public ISystemList GetSystemList(string accountName)
      {
        return new SystemList(m_XmlDocument, accountName);
      }


      public AccountDescription[] GetAccountDescriptions()
      {
        // The array is sized from the node count and filled in document order. An account with no
        // accountName child makes SelectSingleNode return null and throws.
        AccountDescription[] accountDescriptions = new AccountDescription[m_AccountsXmlNodeList.Count];

        int index = 0;
        foreach(XmlNode accountXmlNode in m_AccountsXmlNodeList)
        {
          AccountDescription accountDescription = new AccountDescription();
          accountDescription.accountName = accountXmlNode.SelectSingleNode("accountName").InnerText;
          accountDescriptions[index] = accountDescription;
          index++;
        }

        return accountDescriptions;
      }

      #endregion

      #region SystemList class

      public class SystemList : ISystemList
      {
        private XmlDocument m_XmlDocument;
        private string m_AccountName;
        private XmlNodeList m_SystemsXmlNodeList;


        /// <summary>
        /// Uses the first account whose accountName text equals the given name exactly, with case
        /// and spaces significant. If no account matches, it throws instead of producing an empty
        /// list.
        /// </summary>
        public SystemList(XmlDocument xmlDocument, string accountName)
        {
          m_XmlDocument = xmlDocument;
          m_AccountName = accountName;
          XmlNodeList accountsXmlNodeList = xmlDocument.SelectNodes("/accounts/account");
          foreach(XmlNode accountXmlNode in accountsXmlNodeList)
          {
            if(accountXmlNode.SelectSingleNode("accountName").InnerText == m_AccountName)
            {
              m_SystemsXmlNodeList = accountXmlNode.SelectNodes("systems/system");
              return;
            }
          }

          throw new Exception("The 'accountName' can't be found.");
        }

        #region ISystemList Members

        /// <summary>
        /// Performs the lookup within the account this list was built for, m_AccountName.
        /// </summary>
        public IVulnerabilityList GetVulnerabilityList(string accountName, string macOrIpAddress)
        {
          return new VulnerabilityList(m_XmlDocument, m_AccountName, macOrIpAddress);
        }

        public SystemDescription[] GetSystemDescriptions()
        {
          // Every system must contain macAddress, ipAddress, operatingSystem and systemName
          // children; if any is missing, SelectSingleNode returns null and this throws.
          SystemDescription[] systemDescriptions = new SystemDescription[m_SystemsXmlNodeList.Count];

          int index = 0;
          foreach(XmlNode systemXmlNode in m_SystemsXmlNodeList)
          {
            SystemDescription systemDescription = new SystemDescription();
            systemDescription.macAddress = systemXmlNode.SelectSingleNode("macAddress").InnerText;
            systemDescription.iP = systemXmlNode.SelectSingleNode("ipAddress").InnerText;
            systemDescription.oS = systemXmlNode.SelectSingleNode("operatingSystem").InnerText;
            systemDescription.systemName = systemXmlNode.SelectSingleNode("systemName").InnerText;

            systemDescriptions[index] = systemDescription;
            index++;
          }

          return systemDescriptions;
        }

        #endregion

        #region VulnerabilityList class

        public class VulnerabilityList : IVulnerabilityList
        {
          private XmlDocument m_XmlDocument;
          private string m_AccountName;
          private XmlNodeList m_VulnerabilitiesXmlNodeList;

          /// <summary>
          /// Searches every account with a matching name in document order. Within each one, all
          /// systems are checked by MAC first and only then by IP, so a MAC match on a later system
          /// wins over an IP match on an earlier one. For example, systems A (MAC "", IP "X") and B
          /// (MAC "X") looked up with "X" give B. If nothing matches, it throws.
          /// </summary>
          public VulnerabilityList(XmlDocument xmlDocument, string accountName, string macOrIpAddress)
          {
            m_XmlDocument = xmlDocument;
            m_AccountName = accountName;
            XmlNodeList accountsXmlNodeList = xmlDocument.SelectNodes("/accounts/account");
            XmlNodeList systemsXmlNodeList;
            foreach(XmlNode accountXmlNode in accountsXmlNodeList)
            {
              if(accountXmlNode.SelectSingleNode("accountName").InnerText == m_AccountName)
              {
                systemsXmlNodeList = accountXmlNode.SelectNodes("systems/system");
                foreach(XmlNode systemXmlNode in systemsXmlNodeList)
                {
                  if(systemXmlNode.SelectSingleNode("macAddress").InnerText == macOrIpAddress)
                  {
                    m_VulnerabilitiesXmlNodeList = systemXmlNode.SelectNodes("vulnerabilities/vulnerability");
                    return;
                  }
                }

                foreach(XmlNode systemXmlNode in systemsXmlNodeList)
                {
                  if(systemXmlNode.SelectSingleNode("ipAddress").InnerText == macOrIpAddress)
                  {
                    m_VulnerabilitiesXmlNodeList = systemXmlNode.SelectNodes("vulnerabilities/vulnerability");
                    return;
                  }
                }
              }
            }

            throw new Exception("The 'accountName' or 'macOrIpAddress' can't be found.");
          }

          #region IVulnerabilityList Members

          public VulnerabilityDescription[] GetVulnerabilityDescriptions()
          {
            // The array has exactly one slot per vulnerability element, and the slots are filled
            // in document order.
            VulnerabilityDescription[] vulnerabilityDescriptions = new VulnerabilityDescription[m_VulnerabilitiesXmlNodeList.Count];

            int index = 0;
            foreach(XmlNode vulnerabilityXmlNode in m_VulnerabilitiesXmlNodeList)
            {
              VulnerabilityDescription vulnerabilityDescription = new VulnerabilityDescription();
              vulnerabilityDescription.vendorIdentifier = vulnerabilityXmlNode.SelectSingleNode("vendorIdentifier").InnerText;

              // Only the text "TRUE", compared after trimming and upper-casing, counts as true.
              // For example, " true " gives true, while "", "yes" or "1" give false.
              string upperCaseText = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityExists").InnerText.Trim().ToUpper();
              if(upperCaseText == "TRUE")
              {
                vulnerabilityDescription.vulnerabilityExists = true;
              } // end if
              else
              {
                vulnerabilityDescription.vulnerabilityExists = false;
              } // end if

              // Each of these child elements must exist, or SelectSingleNode returns null and
              // reading InnerText throws.
              vulnerabilityDescription.vulnerabilityName = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityName").InnerText;
              vulnerabilityDescription.vulnerabilityCategory = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityCategory").InnerText;
              vulnerabilityDescription.vulnerabilityType = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityType").InnerText;
              vulnerabilityDescription.vulnerabilityRiskIdentifier = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityRiskIdentifier").InnerText;
              vulnerabilityDescription.vulnerabilityInfo = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityInfo").InnerText;
              vulnerabilityDescription.vulnerabilityDescription = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityDescription").InnerText;
              vulnerabilityDescription.vulnerabilitySolution = vulnerabilityXmlNode.SelectSingleNode("vulnerabilitySolution").InnerText;
              vulnerabilityDescription.vulnerabilityAdvisory = vulnerabilityXmlNode.SelectSingleNode("vulnerabilityAdvisory").InnerText;
              vulnerabilityDescription.cveID = vulnerabilityXmlNode.SelectSingleNode("cveID").InnerText;
              vulnerabilityDescription.iavaID = vulnerabilityXmlNode.SelectSingleNode("iavaID").InnerText;
              vulnerabilityDescription.acertID = vulnerabilityXmlNode.SelectSingleNode("acertID").InnerText;
              vulnerabilityDescription.afcertID = vulnerabilityXmlNode.SelectSingleNode("afcertID").InnerText;
              vulnerabilityDescription.navcirtID = vulnerabilityXmlNode.SelectSingleNode("navcirtID").InnerText;

              vulnerabilityDescriptions[index] = vulnerabilityDescription;
              index++;

            } // end foreach

            return vulnerabilityDescriptions;
          } 

          #endregion

        } // end VulnerabilityList class

        #endregion

      } // end SystemList class

      #endregion

    } // end AccountList class

    #endregion
    
  } // end ImportFile class
} // end namespace
