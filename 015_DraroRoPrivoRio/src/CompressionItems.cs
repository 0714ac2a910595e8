/*
 * Numeric codes for the compression, hash and encryption algorithm choices, each starting at 1.
 */
namespace DraroRo.PrivoRio
{
	public enum CompressionAlgorithms
	{
		Basic = 1
	};
    
	public enum HashAlgorithms
	{
		MD5 = 1,
	}

	public enum EncryptionAlgorithm 
	{
		Windows_Rijndael = 1,
		Des = 2,
		Rc2 = 3,
		Rijndael = 4,
		TripleDes = 5
	}
}
