// The encryption enum type values mirror the enums in the Toolkit.
// The reason type values are contained here is so any dependent tools,
// like the AgentCenterTest, and BuildTester, et al, have to only
// compile against the AgentCenter module and not the Toolkit Module
// to work.

namespace AgentCenter
{
	// Hashes
	public enum HashType
	{
		HMACSHA1	= 1,
		MACTripleDES = 2
	}

	// Asymmetric encryption
	public enum AsymmetricEncryptionType
	{
		RSA = 1
	}

	// Symmetric encryption
	public enum SymmetricEncryptionType
	{
		/// <summary>
		/// These numbers differ from Toolkit EncryptionType, where DES is 10, so converting between
		/// the two must map by name rather than by cast.
		/// </summary>
		DES = 1,
		RC2 = 2,
		Rijndael = 3,
		TripleDES = 4
	}
}
