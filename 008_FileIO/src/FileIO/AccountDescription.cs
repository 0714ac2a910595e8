/*
 * Plain data holders that the XML importer fills and returns to callers: an account name, one
 * system's network and OS identity, and one vulnerability record. Every string field starts as an
 * empty string rather than null.
 */
namespace FileIO
{
  public class AccountDescription
  {
    public string accountName  = "";
  }

	public class SystemDescription
	{
		public string     macAddress  = "";
		public string     iP          = "";
		public string     oS          = "";
		public string     systemName  = "";
	}

	public class VulnerabilityDescription
	{
		public string  vendorIdentifier              = "";
		/// <summary>
		/// Starts as true, but the XML importer always overwrites it with a value parsed from the
		/// file.
		/// </summary>
		public bool    vulnerabilityExists           = true;
		public string  vulnerabilityName             = "";
		public string  vulnerabilityCategory         = "";
		public string  vulnerabilityType             = "";
		public string  vulnerabilityRiskIdentifier   = "";
		public string  vulnerabilityInfo             = "";
		public string  vulnerabilityDescription      = "";
		public string  vulnerabilitySolution         = "";
		public string  vulnerabilityAdvisory         = "";
		public string  cveID                         = "";
		public string  iavaID                        = "";
		public string  acertID                       = "";
		public string  afcertID                      = "";
		public string  navcirtID                     = "";
	}
}
