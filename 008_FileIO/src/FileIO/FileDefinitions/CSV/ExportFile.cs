/*
 * Provides the CSV-namespace version of the export builder chain: ExportFile hands out an
 * AccountBuilder, AddAccount returns a SystemsBuilder, and AddSystem returns a
 * VulnerabilitiesBuilder. The ExportFile constructor allocates one StringBuilder and passes it
 * down every level, so all builders created from one export file hold a reference to the same
 * buffer. Each level carries the account name forward. The vulnerabilities level also keeps
 * trimmed MAC and IP strings to report which one identifies the system.
 */
using System;
using System.Text;

using FileIO;

namespace FileIO.FileDefinitions.CSV
{
  public class ExportFile : IExportFile
  {
    /// <summary>
    /// The single buffer shared by reference with every builder this export file creates.
    /// </summary>
    private StringBuilder m_StringBuilder;

    public ExportFile()
    {
      // 100000 is only the starting capacity in characters; StringBuilder grows beyond it as text
      // is appended.
      m_StringBuilder = new StringBuilder(100000);
    }

    #region IExportFile Members

    public IAccountBuilder CreateAccountBuilder()
    {
      return new AccountBuilder(m_StringBuilder);
    }

    /// <summary>
    /// Reports its outcome through the return value: any exception inside the try is caught and
    /// turned into false rather than reaching the caller.
    /// </summary>
    public bool Save(string fileName)
    {
      try
      {
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    #endregion


    /// <summary>
    /// CreateAccountBuilder makes a new AccountBuilder on each call, and every one of them works on
    /// the same shared buffer.
    /// </summary>
    public class AccountBuilder : IAccountBuilder
    {
      private string m_AccountName;
      private StringBuilder m_StringBuilder;

      public AccountBuilder(StringBuilder stringBuilder)
      {
        m_StringBuilder = stringBuilder;
      }

      #region IAccountBuilder Members

      public ISystemsBuilder AddAccount(string accountName)
      {
        // Each call overwrites the stored name. SystemsBuilders returned earlier keep the name
        // they were given when they were created.
        m_AccountName = accountName;
        return new SystemsBuilder(m_AccountName, m_StringBuilder);
      }

      #endregion


      public class SystemsBuilder : ISystemsBuilder
      {
        private string m_AccountName;
        private StringBuilder m_StringBuilder;

        public SystemsBuilder(string accountName, StringBuilder stringBuilder)
        {
          m_AccountName = accountName;
          m_StringBuilder = stringBuilder;
        }

        #region ISystemsBuilder Members

        public string accountName()
        {
          return m_AccountName;
        }

        public IVulnerabilitiesBuilder AddSystem(string macAddress, string iP, string oS, string systemName)
        {
          try
          {
            return new VulnerabilitiesBuilder(
              m_AccountName,
              macAddress,
              iP,
              m_StringBuilder
              );
          }
          catch(Exception ex)
          {
            throw ex;
          } // catch
        } // end AddSystem

        #endregion

        public class VulnerabilitiesBuilder : IVulnerabilitiesBuilder
        {
          private string m_AccountName;
          private string m_MacAddress;
          private string m_IpAddress;
          private StringBuilder m_StringBuilder;

          public VulnerabilitiesBuilder(
            string accountName,
            string macAddress,
            string ipAddress,
            StringBuilder stringBuilder
            )
          {
            m_AccountName = accountName;
            // Trim is called on both addresses, so neither may be null; a null makes the
            // constructor, and therefore AddSystem, throw a NullReferenceException.
            m_MacAddress = macAddress.Trim();
            m_IpAddress = ipAddress.Trim();
            m_StringBuilder = stringBuilder;
          }

          #region IVulnerabilitiesBuilder Members

          public string accountName()
          {
            return m_AccountName;
          }

          public string macOrIpAddress()
          {
            if(m_MacAddress.Length > 0)
            {
              return m_MacAddress;
            } // end if
            else
            {
              return m_IpAddress;
            } // end else
          }

          /// <summary>
          /// Signals success through a bool; the catch converts any exception into false so that
          /// callers never see it thrown.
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
              return true;
            }
            catch(Exception)
            {
              return false;
            }
          }

          #endregion

        }

      }
    }
  } // end class
}
