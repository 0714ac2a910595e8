/*
 * Builds an in-memory XML tree of accounts, their systems and each system's vulnerabilities, then
 * saves it to a file or exposes it as a string. The builders form a chain: ExportFile creates an
 * AccountBuilder, AddAccount returns a SystemsBuilder, AddSystem returns a VulnerabilitiesBuilder,
 * and AddVulnerability adds records. All of them share one XmlDocument. Each builder holds the
 * node under which the next level appends, and elements are attached as soon as they are created,
 * so Save or OuterXml reflects everything added up to that moment. Every text value is stored as a
 * CDATA section inside its own element, in the layout that the XML ImportFile reads back.
 */
using System;
using System.Xml;

using FileIO;

namespace FileIO.FileDefinitions.XML
{
  public class ExportFile : IExportFile
  {
    private XmlDocument m_XmlDocument;
    /// <summary>
    /// The single "accounts" root element, which is the parent of every account element.
    /// </summary>
    private XmlNode m_AccountsXmlNode;

    public ExportFile()
    {
      m_XmlDocument    = new XmlDocument();
      // The root is created once per export file. XmlDocument permits only one document element,
      // so every account must go under this node rather than being appended to the document
      // itself.
      m_AccountsXmlNode = m_XmlDocument.CreateElement("accounts");
      m_XmlDocument.AppendChild(m_AccountsXmlNode);
    }

    #region IExportFile Members

    public IAccountBuilder CreateAccountBuilder()
    {
      // Every AccountBuilder receives the same document and root, so accounts added through
      // different builders all end up in one file.
      return new AccountBuilder(m_XmlDocument, m_AccountsXmlNode);
    }


    /// <summary>
    /// XmlDocument.Save writes the whole tree to the given path. Failures such as a bad path or
    /// denied access are caught and reported only as false, and the exception details are
    /// discarded.
    /// </summary>
    public bool Save(string fileName)
    {
      try
      {
        m_XmlDocument.Save(fileName);
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    #endregion


    /// <summary>
    /// Returns the current tree serialized as a string, without writing a file; useful for
    /// inspecting the result before or instead of calling Save.
    /// </summary>
    public string OuterXml
    {
      get
      {
        return m_XmlDocument.OuterXml;
      }
    }

    public class AccountBuilder : IAccountBuilder
    {
      string m_AccountName;
      XmlDocument m_XmlDocument;
      XmlNode m_AccountsXmlNode;
      /// <summary>
      /// Points at the "systems" element of the account most recently added through this builder
      /// and is replaced on each AddAccount call.
      /// </summary>
      XmlNode m_SystemsXmlNode;

      public AccountBuilder(XmlDocument xmlDocument, XmlNode accountsXmlNode)
      {
        m_XmlDocument = xmlDocument;
        m_AccountsXmlNode = accountsXmlNode;
      } // end AccountsBuilder

      #region IAccountBuilder Members

      /// <summary>
      /// Each call appends a new account element, even if the name repeats an earlier one. When
      /// importing, SystemList takes the first account whose name matches exactly.
      /// </summary>
      public ISystemsBuilder AddAccount(string accountName)
      {
        m_AccountName = accountName;
        XmlNode accountXmlNode = m_XmlDocument.CreateElement("account");
        XmlNode accountNameXmlNode = m_XmlDocument.CreateElement("accountName");
        m_SystemsXmlNode  = m_XmlDocument.CreateElement("systems");

        // CDATA stores the name as raw text, so characters such as '<' or '&' do not need
        // escaping.
        accountNameXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(m_AccountName));

        // Produces account > accountName followed by systems. The importer locates both children
        // by element name, so their order is not relied on.
        m_AccountsXmlNode.AppendChild(accountXmlNode);
        accountXmlNode.AppendChild(accountNameXmlNode);
        accountXmlNode.AppendChild(m_SystemsXmlNode);

        // The returned SystemsBuilder appends under the systems element of this account only.
        return new SystemsBuilder(m_AccountName, m_XmlDocument, m_SystemsXmlNode);
      } // end AddAccount

      #endregion


      public class SystemsBuilder : ISystemsBuilder
      {
        private string m_AccountName;
        private XmlDocument m_XmlDocument;
        private XmlNode m_SystemsXmlNode;
        /// <summary>
        /// Replaced on each AddSystem call; it holds the "vulnerabilities" element of the most
        /// recently added system.
        /// </summary>
        private XmlNode m_VulnerabilitiesXmlNode;

        public SystemsBuilder(string accountName, XmlDocument xmlDocument, XmlNode systemsXmlNode)
        {
          m_AccountName = accountName;
          m_XmlDocument = xmlDocument;
          m_SystemsXmlNode = systemsXmlNode;
        } // end SystemsBuilder

        #region ISystemsBuilder Members

        public string accountName()
        {
          return m_AccountName;
        }

        /// <summary>
        /// Appends one system element holding macAddress, ipAddress, operatingSystem, systemName
        /// and an empty vulnerabilities element, then returns a builder for that system's
        /// vulnerabilities.
        /// </summary>
        public IVulnerabilitiesBuilder AddSystem(string macAddress, string iP, string oS, string systemName)
        {
          try
          {
            XmlNode systemXmlNode = m_XmlDocument.CreateElement("system");
            // The system element is attached to the tree first, and its children are added to it
            // afterward.
            m_SystemsXmlNode.AppendChild(systemXmlNode);

            XmlNode macAddressXmlNode  = m_XmlDocument.CreateElement("macAddress");
            XmlNode ipAddressXmlNode   = m_XmlDocument.CreateElement("ipAddress");
            XmlNode operatingSystemXmlNode = m_XmlDocument.CreateElement("operatingSystem");
            XmlNode systemNameXmlNode      = m_XmlDocument.CreateElement("systemName");

            // Each value is wrapped in CDATA. The importer compares the resulting InnerText
            // exactly when it looks up a system by MAC or IP.
            macAddressXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(macAddress));
            ipAddressXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(iP));
            operatingSystemXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(oS));
            systemNameXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(systemName));

            systemXmlNode.AppendChild(macAddressXmlNode);
            systemXmlNode.AppendChild(ipAddressXmlNode);
            systemXmlNode.AppendChild(operatingSystemXmlNode);
            systemXmlNode.AppendChild(systemNameXmlNode);

            // Created after the descriptive fields so that it is the last child of the system
            // element; AddVulnerability appends records under it.
            m_VulnerabilitiesXmlNode = m_XmlDocument.CreateElement("vulnerabilities");

            systemXmlNode.AppendChild(m_VulnerabilitiesXmlNode);

            if(macAddress.Trim().Length > 0)
            {
              return new VulnerabilitiesBuilder(
                m_AccountName,
                macAddress,
                m_XmlDocument,
                m_VulnerabilitiesXmlNode
                );
            }
            else // IP address
            {
              return new VulnerabilitiesBuilder(
                m_AccountName,
                iP,
                m_XmlDocument,
                m_VulnerabilitiesXmlNode
                );
            }
          }
          catch(Exception ex)
          {
            throw ex;
          } // catch
        } // end AddSystem

        #endregion


        /// <summary>
        /// Appends vulnerability records under one system's vulnerabilities element and reports the
        /// account and the identifier it was built with.
        /// </summary>
        public class VulnerabilitiesBuilder : IVulnerabilitiesBuilder
        {
          private string m_AccountName;
          private string m_MacOrIpAddress;
          private XmlDocument m_XmlDocument;
          private XmlNode m_VulnerabilitiesXmlNode;

          public VulnerabilitiesBuilder(
            string accountName,
            string macOrIpAddress,
            XmlDocument xmlDocument,
            XmlNode vulnerabilitiesXmlNode
            )
          {
            m_AccountName = accountName;
            m_MacOrIpAddress = macOrIpAddress;
            m_XmlDocument = xmlDocument;
            m_VulnerabilitiesXmlNode = vulnerabilitiesXmlNode;
          }

          #region IVulnerabilitiesBuilder Members

          public string accountName()
          {
            return m_AccountName;
          }

          public string macOrIpAddress()
          {
            return m_MacOrIpAddress;
          }

          /// <summary>
          /// Writes one vulnerability element with fifteen child elements, one per parameter, each
          /// holding its value as CDATA. The vulnerability element is attached before its children
          /// are built. If an exception occurs partway, it stays in the tree with only the children
          /// appended so far, and the method returns false.
          /// </summary>
          public bool AddVulnerability(
            string vendorIdentifier,
            bool   vulnerabilityExists,
            string vulnerabilityName,
            string vulnerabilityCategory,
            string vulnerabilityType,
            string vulnerabilityRiskIdentifier,
            string vulnerabilityInfo,
            string vulnerabilityDescription,
            string vulnerabilitySolution,
            string vulnerabilityAdvisory,
            string cveID,
            string iavaID,
            string acertID,
            string afcertID,
            string navcirtID
            )
          {
            try
            {
              XmlNode vulnerabilityXmlNode = m_XmlDocument.CreateElement("vulnerability");
              m_VulnerabilitiesXmlNode.AppendChild(vulnerabilityXmlNode);

              XmlNode vendorIdentifierXmlNode             = m_XmlDocument.CreateElement("vendorIdentifier"); 
              XmlNode vulnerabilityExistsXmlNode          = m_XmlDocument.CreateElement("vulnerabilityExists");
              XmlNode vulnerabilityNameXmlNode            = m_XmlDocument.CreateElement("vulnerabilityName");
              XmlNode vulnerabilityCategoryXmlNode        = m_XmlDocument.CreateElement("vulnerabilityCategory");
              XmlNode vulnerabilityTypeXmlNode            = m_XmlDocument.CreateElement("vulnerabilityType");
              XmlNode vulnerabilityRiskIdentifierXmlNode  = m_XmlDocument.CreateElement("vulnerabilityRiskIdentifier");
              XmlNode vulnerabilityInfoXmlNode            = m_XmlDocument.CreateElement("vulnerabilityInfo");
              XmlNode vulnerabilityDescriptionXmlNode     = m_XmlDocument.CreateElement("vulnerabilityDescription");
              XmlNode vulnerabilitySolutionXmlNode        = m_XmlDocument.CreateElement("vulnerabilitySolution");
              XmlNode vulnerabilityAdvisoryXmlNode        = m_XmlDocument.CreateElement("vulnerabilityAdvisory");
              XmlNode cveIDXmlNode                        = m_XmlDocument.CreateElement("cveID");
              XmlNode iavaIDXmlNode                       = m_XmlDocument.CreateElement("iavaID");
              XmlNode acertIDXmlNode                      = m_XmlDocument.CreateElement("acertID");
              XmlNode afcertIDXmlNode                     = m_XmlDocument.CreateElement("afcertID");
              XmlNode navcirtIDXmlNode                    = m_XmlDocument.CreateElement("navcirtID");

              vendorIdentifierXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vendorIdentifier));
              // bool.ToString gives "True" or "False". The importer trims the text and upper-cases
              // it before comparing with "TRUE", so either case reads back correctly.
              vulnerabilityExistsXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityExists.ToString()));
              vulnerabilityNameXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityName));
              vulnerabilityCategoryXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityCategory));
              vulnerabilityTypeXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityType));
              vulnerabilityRiskIdentifierXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityRiskIdentifier));
              vulnerabilityInfoXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityInfo));
              vulnerabilityDescriptionXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityDescription));
              vulnerabilitySolutionXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilitySolution));
              vulnerabilityAdvisoryXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(vulnerabilityAdvisory));
              cveIDXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(cveID));
              iavaIDXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(iavaID));
              acertIDXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(acertID));
              afcertIDXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(afcertID));
              navcirtIDXmlNode.AppendChild(m_XmlDocument.CreateCDataSection(navcirtID));

              // The children are appended in a fixed order. The importer fetches each one by name,
              // and it requires all fifteen to be present.
              vulnerabilityXmlNode.AppendChild(vendorIdentifierXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityExistsXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityNameXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityCategoryXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityTypeXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityRiskIdentifierXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityInfoXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityDescriptionXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilitySolutionXmlNode);
              vulnerabilityXmlNode.AppendChild(vulnerabilityAdvisoryXmlNode);
              vulnerabilityXmlNode.AppendChild(cveIDXmlNode);
              vulnerabilityXmlNode.AppendChild(iavaIDXmlNode);
              vulnerabilityXmlNode.AppendChild(acertIDXmlNode);
              vulnerabilityXmlNode.AppendChild(afcertIDXmlNode);
              vulnerabilityXmlNode.AppendChild(navcirtIDXmlNode);

              return true;
            }
            catch(Exception)
            {
              return false;
            }
          }

          #endregion
        } 
      } // end SystemBuilder
    } // end AccountBuilder
  } // end class
}
