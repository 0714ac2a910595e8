/*
 * Two builder chains for vulnerability files. Export goes from the file to an account builder,
 * then a systems builder, then a vulnerabilities builder; each Add call returns the builder for
 * the next level, and Save writes the file. Import goes from Open to the account list, then a
 * system list chosen by account name, then a vulnerability list chosen by account name and MAC or
 * IP address. Each list level reads its entries out as description arrays.
 */
namespace FileIO
{
  public interface IExportFile
  {
    IAccountBuilder CreateAccountBuilder();
    bool Save(string fileName);
  }

  public interface IAccountBuilder
  {
    ISystemsBuilder AddAccount(string accountName);
  }

  public interface ISystemsBuilder
  {
    string accountName();
    IVulnerabilitiesBuilder AddSystem(string macAddress, string iP, string oS, string systemName);
  }

  public interface IVulnerabilitiesBuilder
  {
    string accountName();
    string macOrIpAddress();
    bool AddVulnerability(string vendorIdentifier, bool vulnerabilityExists, string vulnerabilityName, string vulnerabilityCategory,
      string vulnerabilityType, string vulnerabilityRiskIdentifier, string vulnerabilityInfo, string vulnerabilityDescription,
      string vulnerabilitySolution, string vulnerabilityAdvisory, string cveID, string iavaID, string acertID, string afcertID, string navcirtID);
  }

  public interface IImportFile
  {
    void Open(string fileName);
    IAccountList GetAccountList();
  }

  public interface IAccountList
  {
    ISystemList GetSystemList(string accountName);
    AccountDescription[] GetAccountDescriptions();
  }

  public interface ISystemList
  {
    IVulnerabilityList GetVulnerabilityList(string accountName, string macOrIpAddress);
    SystemDescription[] GetSystemDescriptions();
  }

  public interface IVulnerabilityList
  {
    VulnerabilityDescription[] GetVulnerabilityDescriptions();
  }
}
