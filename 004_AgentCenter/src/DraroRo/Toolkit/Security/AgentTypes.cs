/*
 * Lists hash and encryption kinds as explicit numeric codes, so their values stay fixed if members
 * are reordered.
 */
namespace DraroRo.Toolkit.Security
{
	public enum HashType
	{
        /// <summary>
        /// Zero is the enum default, so an unset HashType reads as Unspecified.
        /// </summary>
        Unspecified = 0,
		HMACSHA1	= 1,
		MACTripleDES = 2,
		PLC = 3
	}

	public enum EncryptionType
	{
		RSA = 1,
		PLCA = 2,
		DES = 10,
		RC2 = 11,
		Rijndael = 12,
		TripleDES = 13,
		Scramble = 20,
		PLCS = 21
	}
}
