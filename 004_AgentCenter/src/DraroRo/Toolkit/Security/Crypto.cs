using System;
using System.Security.Cryptography;
using System.Text;

namespace DraroRo.Toolkit.Security {
	#region Crypto

	/// <summary>
	/// Abstract class for building specific cryptographic algorithm
	/// inherited classes.  For instances of the inherited classes,
	/// the encryption and decryption keys are saved within the instance
	/// for later usage, thus one must only set the key once per instance.
	/// </summary>
	public abstract class Crypto {
		#region Properties

		public abstract EncryptionType EncryptionType { get; }
		public abstract bool IsAsymmetrical { get; }
		/// <summary>
		/// Set or Get the Public Key component.  If the algorithm is Asymmetrical then
		/// Public key is RSA, otherwise is a symmetrical key.  In the end, there is
		/// no real difference in the keys, but here for EncryptionInfo support.
		/// </summary>
		public abstract string PublicKey { get; set; }
		/// <summary>
		/// The Full key is the key for both public and private key components if
		/// applicable.  Some symmetry algorithms do not have a non-symmetrical key
		/// property.
		/// </summary>
		public abstract string FullKey { get; set; }
		#endregion
		#region Encryption Methods

		/// <summary>
		/// Performs encryption on the given bytes
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public abstract byte[] Encrypt(byte[] bytes);

		/// <summary>
		/// Performs encryption on the given string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public abstract string Encrypt(string s);
		#endregion
		#region Decryption Methods

		/// <summary>
		/// Performs decryption on the given bytes
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public abstract byte[] Decrypt(byte[] bytes);

		/// <summary>
		/// Performs decryption on the given string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public abstract string Decrypt(string s);
		#endregion
	}

	/// <summary>
	/// Asymmetrical encryption provider
	/// </summary>
	public abstract class CryptoA : Crypto {
		#region Properties

		public override bool IsAsymmetrical {
			get {
				return(true);
			}
		}
		#endregion
	}

	/// <summary>
	/// Symmetrical encryption provider
	/// </summary>
	public abstract class CryptoS : Crypto {
		#region Properties

		public override bool IsAsymmetrical {
			get {
				return(false);
			}
		}
		#endregion
	}
	#endregion
	#region CryptoRSA

	/// <summary>
	/// RSA Asymmetrical encryption provider
	/// </summary>
	public class CryptoRSA : CryptoA {
		#region Data structures

		RSACryptoServiceProvider cobj_;
		#endregion
		#region Constructors

		public CryptoRSA() {
			this.cobj_ = new RSACryptoServiceProvider(512);
			// no reason to keep keys locked up in CSP
			this.cobj_.PersistKeyInCsp = false;
		}

		public CryptoRSA(string key) {
			this.cobj_ = new RSACryptoServiceProvider(512);
			// no reason to keep keys locked up in CSP
			this.cobj_.PersistKeyInCsp = false;
			// Replaces the key the provider was created with. A public-only key allows Encrypt but
			// not Decrypt.
			this.FullKey = key;
		}
        #endregion

        #region Properties

        public override EncryptionType EncryptionType {
			get {
				return(EncryptionType.RSA);
			}
		}

		public override string PublicKey {
			get {
				// Leaves out the private parameters. Passing this value back through PublicKey
				// gives an instance that can only encrypt.
				return(Base64.Encode(this.cobj_.ToXmlString(false)));
			}
			set {
				// Shares the FullKey setter because FromXmlString accepts both the public-only and
				// the full form.
				this.FullKey = value;
			}
		}

		public override string FullKey {
			get {
				return(Base64.Encode(this.cobj_.ToXmlString(true)));
			}
			set {
				this.cobj_.FromXmlString(Base64.DecodeUnicode(value));
			}
		}
		#endregion
		#region Encryption Methods

		/// <summary>
		/// Public Key Encrypt
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Encrypt(byte[] bytes) {
			// PKCS#1 v1.5 padding on a 512-bit modulus limits plaintext to 64 - 11 = 53 bytes.
			// Longer input throws CryptographicException.
			return(this.cobj_.Encrypt(bytes, false));
		}

		/// <summary>
		/// Public Key Encrypt
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Encrypt(string s) {
			// UTF-16 takes two bytes per character, so only strings of up to 26 characters fit.
			// Decrypt(string) must use the same encoding.
			Encoding unicode = new UnicodeEncoding();
			byte[] bytes = unicode.GetBytes(s);
			byte[] encryptedBytes = this.Encrypt(bytes);
			return(Base64.Encode(encryptedBytes));
		}
		#endregion
		#region Decryption Methods

		/// <summary>
		/// Private Key Decrypt
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Decrypt(byte[] bytes) {
			// Needs the private key, so it fails on an instance loaded from PublicKey.
			return(this.cobj_.Decrypt(bytes, false));
		}

		/// <summary>
		/// Private Key Decrypt
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Decrypt(string s) {
			byte[] bytes = Base64.Decode(s);
			byte[] decryptedBytes = this.Decrypt(bytes);
			Encoding unicode = new UnicodeEncoding();
			return(unicode.GetString(decryptedBytes));
		}
		#endregion
	}
	#endregion

	#region CryptoScramble

	/// <summary>
	/// Scramble Symmetrical encryption provider
	/// </summary>
	public class CryptoScramble : CryptoS {
		#region Data structures

		Scrambler cobj_;
		#endregion
		#region Constructors

		public CryptoScramble() {
			this.cobj_ = new Scrambler();
		}

		public CryptoScramble(string key) {
			this.cobj_ = new Scrambler();
			this.FullKey = key;
		}
        #endregion

        #region Properties

        public override EncryptionType EncryptionType {
			get {
				return(EncryptionType.Scramble);
			}
		}

		/// <summary>
		/// Return an int key as a string, returns Key.ToString() in actuality
		/// </summary>
		public override string PublicKey {
			get {
				return(this.cobj_.Key.ToString());
			}
			set {
				// Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
				// outside the Int32 range. A null value gives 0.
				this.cobj_.Key = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Return an int key as a string, returns Key.ToString() in actuality
		/// </summary>
		public override string FullKey {
			get {
				return(this.cobj_.Key.ToString());
			}
			set {
				this.cobj_.Key = Convert.ToInt32(value);
			}
		}
		#endregion
		#region Encryption Methods

		/// <summary>
		/// Encrypts the given bytes using the private key.  Return
		/// bytes.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Encrypt(byte[] bytes) {
			// Bytes are turned into Base64 first so the scrambler only sees text. The result is
			// the UTF-16 bytes of the scrambled string.
			string s = Base64.Encode(bytes);
			s = this.Encrypt(s);
			Encoding unicode = new UnicodeEncoding();
			return(unicode.GetBytes(s));
		}

		/// <summary>
		/// Encrypts the given string using the private key.  Return
		/// string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Encrypt(string s) {
			return(this.cobj_.Scramble(s));
		}
		#endregion
		#region Decryption Methods

		/// <summary>
		/// Decrypts the given bytes using the private key.  Return
		/// bytes.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Decrypt(byte[] bytes) {
			// Undoes Encrypt in reverse order: UTF-16 text, then unscramble, then Base64 decode.
			// Changing either encoding on one side breaks round trips.
			Encoding unicode = new UnicodeEncoding();
			string s = unicode.GetString(bytes);
			s = this.Decrypt(s);
			return(Base64.Decode(s));
		}

		/// <summary>
		/// Decrypts the given string using the private key.  Return
		/// string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Decrypt(string s) {
			return(this.cobj_.Unscramble(s));
		}
		#endregion
	}
	#endregion
	#region Hash Algorithms

	/// <summary>
	/// Enables hashing algorithm enumeration for using enum factory methods.
	/// </summary>
	public abstract class Hash {
		#region Properties

		/// <summary>
		/// hashing algorithm
		/// </summary>
		public abstract HashType HashType {
			get;
		}

		/// <summary>
		/// Key to use for persistent hashing
		/// </summary>
		public abstract string Key {
			set;
			get;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Get the hash of an array of bytes
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public abstract string hash(byte[] bytes);

		/// <summary>
		/// Get the hash of a string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public abstract string hash(string s);
		#endregion
	}
	#endregion

	#region HashHMACShA1

	/// <summary>
	/// This class implements Hash-based Message Authentication Code (HMAC) using the
	/// SHA1 hash function.  It is based on the FIPS 198 standard located at...
	/// http://www.itl.nist.gov/fipspubs/fip198.htm
	/// 
	/// Reference: H. Krawczyk, M. Bellare, R. Canetti, RFC2104, "HMAC: Keyed-Hashing for Message Authentication"
	/// </summary>
	public class HashHMACShA1 : Hash {
		#region Data structures

		HMACSHA1 cobj_;
		#endregion
		#region Constructors

		public HashHMACShA1() {
			// key is defaulted to a random RNG sequence
			byte[] b = new byte[24];
			// A random key means two default instances hash the same input differently. Keep Key
			// to reproduce a hash later.
			new RNGCryptoServiceProvider().GetBytes(b);
			this.cobj_ = new HMACSHA1(b);
		}

		public HashHMACShA1(string key) {
			this.cobj_ = new HMACSHA1(Base64.Decode(key));
		}
        #endregion

        #region Properties

        /// <summary>
        /// Hash algorithm identifier type
        /// </summary>
        public override HashType HashType {
			get {
				return(HashType.HMACSHA1);
			}
		}

		/// <summary>
		/// Get or Set secret key the HMAC implementation, the Key must be 160 bits or higher.
		/// </summary>
		public override string Key {
			get {
				return(Base64.Encode(this.cobj_.Key));
			}
			set {
				this.cobj_.Key = Base64.Decode(value);
			}
		}
        #endregion

        #region Methods

        /// <summary>
        /// Return hash of array of bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public override string hash(byte[] bytes) {
			// The SHA-1 based digest is 20 bytes before encoding.
			return(Base64.Encode(this.cobj_.ComputeHash(bytes)));
		}

		/// <summary>
		/// Return hash of string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string hash(string s) {
			// Strings are hashed as UTF-16 bytes, so the same text hashed as UTF-8 elsewhere gives
			// a different value.
			Encoding unicode = new UnicodeEncoding();
			byte[] bytes = unicode.GetBytes(s);
			return(this.hash(bytes));
		}
		#endregion
	}
	#endregion

	#region HashMACTripleDES

	/// <summary>
	/// This class implements Message Authentication Code (MAC) using the Triple DES algorithm.
	/// </summary>
	public class HashMACTripleDES : Hash {
		#region Data structures

		MACTripleDES cobj_;
		#endregion
		#region Constructors

		public HashMACTripleDES() {
			// key is defaulted to a random RNG sequence
			byte[] b = new byte[24];
			new RNGCryptoServiceProvider().GetBytes(b);
			// Triple DES accepts only 16- or 24-byte keys, so keys of other lengths passed here or
			// through Key are rejected. The MAC is 8 bytes.
			this.cobj_ = new MACTripleDES(b);
		}

		public HashMACTripleDES(string key) {
			this.cobj_ = new MACTripleDES(Base64.Decode(key));
		}
        #endregion

        #region Properties

        /// <summary>
        /// Hash algorithm identifier type
        /// </summary>
        public override HashType HashType {
			get {
				return(HashType.MACTripleDES);
			}
		}

		/// <summary>
		/// Get or Set secret key the MAC implementation.
		/// </summary>
		public override string Key {
			get {
				return(Base64.Encode(this.cobj_.Key));
			}
			set {
				this.cobj_.Key = Base64.Decode(value);
			}
		}
        #endregion

        #region Methods

        /// <summary>
        /// Return hash of array of bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public override string hash(byte[] bytes) {
			return(Base64.Encode(this.cobj_.ComputeHash(bytes)));
		}

		/// <summary>
		/// Return hash of string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string hash(string s) {
			Encoding unicode = new UnicodeEncoding();
			byte[] bytes = unicode.GetBytes(s);
			return(this.hash(bytes));
		}
		#endregion
	}
	#endregion

	#region HashPLC

	/// <summary>
	/// This class implements a keyed hash using the
	/// PLC hash function.
	/// </summary>
	public class HashPLC : Hash {
		#region Data structures

		/// <summary>
		/// Default length only. The Key setter accepts a key of any length, including empty.
		/// </summary>
		byte[] key_ = new byte[24];
		#endregion
		#region Constructors

		public HashPLC() {
			// key is defaulted to a random RNG sequence
			new RNGCryptoServiceProvider().GetBytes(this.key_);
		}

		public HashPLC(string key) {
			this.Key = key;
		}
        #endregion

        #region Properties

        /// <summary>
        /// Hash algorithm identifier type
        /// </summary>
        public override HashType HashType {
			get {
				return(HashType.PLC);
			}
		}

		/// <summary>
		/// Get or Set secret key of the hash implementation.
		/// </summary>
		public override string Key {
			get {
				return(Base64.Encode(this.key_));
			}
			set {
				this.key_ = Base64.Decode(value);
			}
		}
        #endregion

        #region Methods

        /// <summary>
        /// Return hash of array of bytes
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public override string hash(byte[] bytes) {
			Crc64 crc = new Crc64();
			// The key is fed before the data, so it acts as a secret prefix. Swapping the two
			// calls changes every hash.
			crc.CrcIt(this.key_);
			crc.CrcIt(bytes);
			// Encodes the text from ToString() on the final value, not its raw bytes.
			return(Base64.Encode(crc.crc.ToString()));
		}

		/// <summary>
		/// Return hash of string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string hash(string s) {
			Encoding unicode = new UnicodeEncoding();
			byte[] bytes = unicode.GetBytes(s);
			return(this.hash(bytes));
		}
		#endregion
	}
	#endregion

	#region CryptoPLC

	/// <summary>
	/// DraroRo Security's Symmetrical encryption provider
	/// 
	/// Uses a random salt that is prepended to the encrypted bytes.
	/// </summary>
	public class CryptoPLC : CryptoS {
		#region Data structures

		/// <summary>
		/// Mixed with the key at the same position j for every byte. It has exactly KeyLength
		/// entries, so j must stay below 64.
		/// </summary>
		static byte[] agitator_ = new byte[64] {    // primary agitation Sbox
				0xe3, 0xf1, 0x91, 0x2b, 0xa2, 0x8d, 0x2f, 0xbc, 0x1b, 0x11, 0x56, 0x8b, 0x15, 0x37, 0x3e, 0xdf,
				0x31, 0x75, 0xbe, 0x88, 0xcc, 0xe7, 0x3c, 0x0b, 0x2d, 0x06, 0xa6, 0x23, 0xdb, 0x38, 0xdc, 0x4b,
				0x8a, 0x2e, 0x7d, 0x17, 0x58, 0xc9, 0xdf, 0x05, 0x72, 0xde, 0x48, 0x96, 0xb5, 0x7b, 0xe1, 0x16,
				0xc6, 0x2f, 0xad, 0x16, 0x59, 0x6e, 0x49, 0x9a, 0x8a, 0xca, 0xca, 0x04, 0x61, 0x5f, 0x3c, 0x1c
			};

		/// <summary>
		/// Each ciphertext is SaltLength bytes longer than its plaintext: 10 bytes in gives 14
		/// bytes out.
		/// </summary>
		const int SaltLength = 4;
		const int KeyLength = 64;

		RandomNumberGenerator random_ = new RNGCryptoServiceProvider();
		/// <summary>
		/// Must hold at least KeyLength bytes. A shorter key set through FullKey throws
		/// IndexOutOfRangeException once j reaches its length. Bytes past 64 are never used.
		/// </summary>
		byte[] key_ = new byte[KeyLength];

		const byte iq = 0x67;
		/// <summary>
		/// Running stream byte, reset to iq at the start of every Encrypt and Decrypt. Because it
		/// is instance state, one instance must not serve overlapping calls.
		/// </summary>
		byte q_;
		#endregion
		#region Constructors

		public CryptoPLC() {
			this.GenerateRandomKey();
		}

		public CryptoPLC(string key) {
			this.FullKey = key;
		}
        #endregion

        #region Properties

        public override EncryptionType EncryptionType {
			get {
				return(EncryptionType.PLCS);
			}
		}

		public override string PublicKey {
			get {
				return(this.FullKey);
			}
			set {
				this.FullKey = value;
			}
		}

		public override string FullKey {
			get {
				return(Base64.Encode(this.key_));
			}
			set {
				this.key_ = Base64.Decode(value);
			}
		}
		#endregion
		#region Encryption Methods

		/// <summary>
		/// Encrypts the given bytes using the private key.  Return
		/// bytes.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Encrypt(byte[] bytes) {
            // Without this reset, a second Encrypt would continue from the previous call's stream,
            // and Decrypt, which starts from iq, could not follow.
            this.q_ = iq;

			// we add salt to the size
			byte[] encryptionBytes = new byte[bytes.Length + CryptoPLC.SaltLength];

			// add random salt
			this.AddSalt(encryptionBytes);

			// from the offset after the salt
			this.Encrypt(bytes, encryptionBytes, CryptoPLC.SaltLength);

			// return bytes
			return(encryptionBytes);
		}

		/// <summary>
		/// Encrypts the given string using the private key.  Return
		/// string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Encrypt(string s) {
			// Strings use UTF-8 here, unlike the UTF-16 used by CryptoRSA and the hash classes.
			// Decrypt(string) must match.
			Encoding utf8 = new System.Text.UTF8Encoding();
			byte[] bytes = utf8.GetBytes(s);
			byte[] encryptedBytes = this.Encrypt(bytes);
			return(Base64.Encode(encryptedBytes));
		}
		#endregion
		#region Decryption Methods

		/// <summary>
		/// Decrypts the given bytes using the private key.  Return
		/// bytes.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public override byte[] Decrypt(byte[] bytes) {
            this.q_ = iq;
            // Input shorter than SaltLength gives a negative length and throws OverflowException.
            // Exactly 4 bytes gives an empty result.
            byte[] decryptionBytes = new byte[bytes.Length - CryptoPLC.SaltLength];
			
			// we gloss over the first 4 bytes of the encrypted set
			this.Decrypt(bytes, decryptionBytes);

			// return bytes
			return(decryptionBytes);
		}

		/// <summary>
		/// Decrypts the given string using the private key.  Return
		/// string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public override string Decrypt(string s) {
			byte[] bytes = Base64.Decode(s);
			byte[] decryptedBytes = this.Decrypt(bytes);
			Encoding utf8 = new System.Text.UTF8Encoding();
			return(utf8.GetString(decryptedBytes));
		}
        #endregion

        #region Routines

        void GenerateRandomKey() {
			new RNGCryptoServiceProvider().GetBytes(this.key_);
		}

		/// <summary>
		/// Writes the encrypted salt into positions 0..3 using stream positions j = 0..3, so the
		/// payload continues at j = 4 with q_ carried over.
		/// </summary>
		void AddSalt(byte[] bytes) {
			byte[] saltBytes = new byte[CryptoPLC.SaltLength];
			
			// generate plaintext random bytes ... salt
			this.random_.GetBytes(saltBytes);
			for (int i = 0; i < saltBytes.Length; ++i) {
				// Maps each salt byte into 1..254: 0 becomes 1, 253 becomes 254, 255 becomes 2.
				saltBytes[i] = (byte)((saltBytes[i] % 254) + 1);
			}

			// encrypt bytes
			this.Encrypt(saltBytes, bytes, 0);
		}

		/// <summary>
		/// start is both the output offset and the first key position. The payload call with start
		/// 4 therefore resumes exactly where the salt call left j.
		/// </summary>
		void Encrypt(byte[] inbytes, byte[] outbytes, int start) {
			int j = start;
			foreach (byte c in inbytes) {
				// enhance encryption data
				this.q_ ^= (byte)(CryptoPLC.agitator_[j] ^ this.key_[j]);

				// switch out the nth byte with the entrypted byte and store it
				outbytes[start++] = (byte)(c ^ this.q_);
				
				// reset j to zero
				if (++j >= CryptoPLC.KeyLength) {
					// j wraps independently of the output index, so payloads longer than 60 bytes
					// reuse key positions from 0.
					j = 0;
				}
			}
		}

		void Decrypt(byte[] inbytes, byte[] outbytes) {
			// Pre-incremented, k is -4 on the first byte and reaches 0 on the fifth. The four salt
			// bytes still advance q_ and j but are never written.
			int k = -CryptoPLC.SaltLength - 1;
			// Starts at 0 like the salt pass in Encrypt, so both sides walk the key positions in
			// the same order.
			int j = 0;
			byte c;
			foreach(byte d in inbytes) {
				// enhance encryption data
				this.q_ ^= (byte)(CryptoPLC.agitator_[j] ^ this.key_[j]);

				// switch out the nth byte with the entrypted byte and store it
				c = (byte)(d ^ this.q_);

				// reset j to zero
				if (++j >= CryptoPLC.KeyLength) {
					j = 0;
				}
				
				// if salt ignore
				if (++k >= 0) {
					outbytes[k] = c;
				}
			}
		}
        #endregion
    }
	#endregion
}
