using System;
using System.Security.Cryptography;
using System.Text; 
using System.IO;

namespace DraroRo.PrivoRio
{
	/// <summary>
	/// The Encryption Object has the properties and methods to encrypt and decrypt any
	/// sensitive data. Currently this object only contained code for the Rijndael encryption, but
	/// will include others in the future.
	/// 
	/// Note: Long Keys of about 32 Characters (256/8 bits) are needed to Encryption the data
	///		   but if the strings are smaller they will be made longer to accomodate it by adding
	///		   "0"s to the end.
	/// 
	/// Note: You do not need to know the encryption prior to creating the object because the key and
	///		   initialization vector are created at will and returned for you.
	///		   However you can also set them if need be.
	///	
	///	Date Created : 01/27/2004
	///	Modification History:
	///		1/10/2005 moved all utility functions out of the class file to a separate file.
	/// </summary>
	public class Encryption
	{
		private EncryptionAlgorithm Algorithm = new EncryptionAlgorithm();
			// used to tell the different main objects which type of encryption to perform

		
		private byte[] Key = null;
		private byte[] IV = null; // acronym for Initalization Vector
		private bool Unicode = false; // used to tell whether to use 2-byte chars instead of 1-byte chars
		private int KeyLimit = 32;
		private int IVLimit = 16;
		
		
		public Encryption(EncryptionAlgorithm algorithm, bool unicodeData)
		{
			// sets the algorithm
			Algorithm = algorithm;
			Unicode = unicodeData;
			
			// Unicode uses two bytes per character, so 16 and 8 characters still give a 32-byte
			// key and a 16-byte IV.
			if (Unicode)
			{
				KeyLimit = 16;
				IVLimit = 8;
			}
		}

		#region Properties
		public string key
		{
			set
			{
					if (Unicode)
					{
						// Through this setter Key is always 32 bytes in either mode, whatever
						// length the string has.
						Key = Encoding.Unicode.GetBytes(EncTools.GetKey(value, KeyLimit));
					}
					else
					{
						Key = Encoding.ASCII.GetBytes(EncTools.GetKey(value, KeyLimit));
					}
					
			} // end of set method
			get
			{
				// Key stays null until it is set or Encrypt generates one, and Encoding.GetString
				// throws on null.
				string EncryptionKey = "";					// sets the encryption algorithms
															// (Key to be used)

					if (Unicode)
					{
						EncryptionKey =Encoding.Unicode.GetString(Key);
					}
					else
					{
						EncryptionKey =Encoding.ASCII.GetString(Key);
					}

				
				return(EncryptionKey);
			} // end of get method
		} // end of Key
		
		public string iv
		{
			set
			{
				
					if (Unicode)
					{
						IV = Encoding.Unicode.GetBytes(EncTools.GetKey(value, IVLimit));
					}
					else
					{
						IV = Encoding.ASCII.GetBytes(EncTools.GetKey(value, IVLimit));
					}

			} // end of set method
			get
			{
				string InitVector = "";					// sets the encryption algorithms
															// (Key to be used)

					if (Unicode)
					{
						InitVector = Encoding.Unicode.GetString(IV);
					}
					else
					{
						InitVector = Encoding.ASCII.GetString(IV);
					}
				
				return(InitVector);
			} // end of get method
		} // end of Key		
		#endregion

		#region Methods
		
		public string Decrypt(string StringToDecrypt)
		{
			// Input must be the Base64 text from Encrypt, made with the same Key, IV and Unicode
			// setting. Decrypt never generates a key or IV. The buffer is as long as the
			// ciphertext, which is never shorter than the plaintext, so unused bytes stay zero.
			StringBuilder EncryptedString = new StringBuilder();
			string DecryptedString = "";
			byte[] StringData = null;
			byte[] DecryptedStringData = null;
			char TrimChar;


			// converts the ?Encrypted? String to a byte array
			StringData = Convert.FromBase64String(StringToDecrypt);
			DecryptedStringData = new byte[StringData.Length];
				
			// Create a CryptoStream and use it to decrypt the StringData put into this method 
			switch(Algorithm)
			{
				case(EncryptionAlgorithm.Windows_Rijndael):
					RijndaelManaged RijndaelDecrypter = new RijndaelManaged();
					ICryptoTransform RijndaelTransform = RijndaelDecrypter.CreateDecryptor(Key, IV);
					MemoryStream RijndaelDecryptionStreamBacking = new MemoryStream(StringData);
					CryptoStream RijndaelStream  = new CryptoStream(RijndaelDecryptionStreamBacking, RijndaelTransform, CryptoStreamMode.Read);
					RijndaelStream.Read(DecryptedStringData, 0, DecryptedStringData.Length);
					
					if (Unicode)
					{
						DecryptedString = Encoding.Unicode.GetString(DecryptedStringData);
					}
					else
					{
						DecryptedString = Encoding.ASCII.GetString(DecryptedStringData);
					}

					// Any '\0' characters at the real end of the plaintext are also removed.
					TrimChar = '\0';
						// Created a char to trim off extra end characters

					DecryptedString = DecryptedString.TrimEnd(TrimChar);
						// gets rid of the extra characters at the end of the string

					break;
			} // end of switch on Algorithms
			
			return(DecryptedString);
		} // end of DecryptData string
		
		
		public string Encrypt(string StringToEncrypt)
		{
			StringBuilder EncryptedString = new StringBuilder();
			string RetEncryptedString = "";
			byte[] PlainText = null;
			byte[] EncryptedText = null;

			if (Unicode)
			{
				PlainText = Encoding.Unicode.GetBytes(StringToEncrypt);
			}
			else
			{
				PlainText = Encoding.ASCII.GetBytes(StringToEncrypt);
			}

			EncryptedText = new byte[PlainText.Length];
				// byte array to be the length of the StringToEncrypt

			// Create a CryptoStream and use it to encrypt the StringToEncrypt put into this method 
			switch(Algorithm)
			{
				case(EncryptionAlgorithm.Windows_Rijndael):
					RijndaelManaged RD = new RijndaelManaged();
					// A null key, or one that is not a valid Rijndael size, is replaced by a
					// generated one. The new key can be read back afterwards through key.
					if (Key == null || !RD.ValidKeySize(Key.Length * 8))
					{
						RD.GenerateKey();
						Key = Representable(RD.Key);
					}

					// When no IV has been set, one is generated. The iv setter always yields 16
					// bytes.
					if (IV == null || IV.Length * 8 > 128)
					{
						RD.GenerateIV();
						IV = Representable(RD.IV);
					}

					ICryptoTransform Transformer = RD.CreateEncryptor(Key, IV);
					MemoryStream EncryptionStreamBacking = new MemoryStream();
					CryptoStream RijndaelStream  = new CryptoStream(EncryptionStreamBacking, Transformer, CryptoStreamMode.Write);
					RijndaelStream.Write(PlainText, 0, PlainText.Length);
					// FlushFinalBlock writes the last padded block. Without it the tail of the
					// plaintext would be missing from the output.
					RijndaelStream.FlushFinalBlock();

					EncryptedText = EncryptionStreamBacking.ToArray();
					RetEncryptedString = Convert.ToBase64String(EncryptedText);
			
					break;
			} // end of switch on Algorithms
			
			return(RetEncryptedString);
		} // end of EncryptData string

		// keeps generated bytes within what the key and iv string properties can carry
		private byte[] Representable(byte[] data)
		{
			// Each byte is masked to 0-127 so that ASCII get and set of key or iv return the same
			// bytes. Example: 0xC8 becomes 0x48.
			if (Unicode)
			{
				return Encoding.Unicode.GetBytes(Encoding.Unicode.GetString(data));
			}
			for (int i = 0; i < data.Length; i++)
			{
				data[i] &= 0x7F;
			}
			return data;
		}

		private void SetLimits(EncryptionAlgorithm algorithm)
		{
			switch(Algorithm)
			{
				case(EncryptionAlgorithm.Windows_Rijndael):
					if (Unicode)
					{
						KeyLimit = 16;
						IVLimit = 8;
					}
					else
					{
						KeyLimit = 32;
						IVLimit = 16;
					}
					break;
				default:
					KeyLimit = 16;
					IVLimit = 8;
					break;
			}

		}

		#endregion
	}
}
