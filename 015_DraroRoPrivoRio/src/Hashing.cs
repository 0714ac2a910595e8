using System;
using System.Security.Cryptography;
using System.Text;

namespace DraroRo.PrivoRio
{
	/// <summary>
	/// Creates a hash of a string.  A hash is a 
	/// one way encription (it is impossible to find
	/// the original string with only the hash)
	/// 
	/// This can be used to compare the strings without
	/// need to know what either of the strings originally was.
	/// 
	/// For example, we don't need to know what the password was,
	/// we just need to know if the password they typed in
	/// matches the password on record. So, we check the hash
	/// of the typed in password with the hash in the DB and
	/// return twhether they match or not.
	/// 
	/// </summary>
	public class Hashing
	{
		public Hashing()
		{
		}

		public static string CreateHashString(HashAlgorithms Algorithm, string InString)
		{
			string Hash = "";
			byte[] StringData = null;
			byte[] HashValue = null;

			// Hashes the UTF-16 bytes, so equal strings always give equal Base64 text. An
			// algorithm not handled here leaves HashValue null, and ToBase64String then throws.
			StringData = Encoding.Unicode.GetBytes(InString);

			switch (Algorithm)
			{
				case (HashAlgorithms.MD5):
					HashValue = new MD5CryptoServiceProvider().ComputeHash(StringData);
					break;
			}
			Hash = Convert.ToBase64String(HashValue);
			return(Hash);
		} // end of CreateHashString

		public static bool CompareHash(string FirstHash, string SecondHash)
		{
			bool Results= false;
			byte[] FirstHashValue, SecondHashValue;
			int i = 0;

			// Both inputs must be valid Base64, or FromBase64String throws.
			FirstHashValue = Convert.FromBase64String(FirstHash);
			SecondHashValue =Convert.FromBase64String(SecondHash);

			if (FirstHashValue.Length == SecondHashValue.Length)
			{
				// Compares the decoded bytes rather than the text. Hashes of different lengths are
				// never equal.
				for (i = 0; (i < FirstHashValue.Length) && (FirstHashValue[i] == SecondHashValue[i]); i ++);
				if (i == FirstHashValue.Length)
				{
					Results = true;
				}
			}
						
			return(Results);
		} // end of CompareHash
	} // end of Hashing class

}
