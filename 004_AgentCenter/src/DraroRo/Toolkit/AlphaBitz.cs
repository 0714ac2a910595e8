/*
 * Hides a selection number from 1 to 26 inside a 32-letter string and recovers it later. generate
 * stores a random pointer position in the first letter, writes the number at that position, and
 * fills the other slots with random letters in random case. recover reads the first letter as a
 * position and reads the letter found there as the number. Selection maps the number to an entry
 * of a fixed table and XORs it with entry 0.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace DraroRo.Toolkit {
	/// <summary>
	/// Alpha bitz for stream ciphering and other security-related scenerios
	/// </summary>
	public class AlphaBitz {
		/// <summary>
		/// Strict size is fixed for this implementation's strict mode
		/// </summary>
		public const int StrictSize = 32;
		/// <summary>
		/// Selection number, 1..26 after a successful generate or recover, and 0 after a failed
		/// one.
		/// </summary>
		private int n_;
		private string s_;
		private System.UInt32[] numbers_ = new UInt32[]{
														   2254551554, 
														   4083521369,
														   1920234610, 
														   1048704080, 
														   1524944329,
														   3662955572,
														   2986005492,
														   729520262, 
														   1181758791, 
														   1337568225,
														   1070707276, 
														   2611936458,
														   744812584, 
														   1816863282, 
														   478499320, 
														   2460167927,
														   3689753550, 
														   1286406561, 
														   971802888, 
														   2717423874,
														   4261988294,
														   2339379963, 
														   1291987657,
														   1739739036, 
														   2746970285,
														   2184084863, 
														   1666117248
													   };
		private System.Random random_ = new Random();
		private static RandomNumberGenerator rng_ = new RNGCryptoServiceProvider();
		/// <summary>
		/// Default constructor
		/// </summary>
		public AlphaBitz() {
			this.Spin();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public AlphaBitz(int n) {
			generate(n);
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public AlphaBitz(string s, bool strict) {
			n_ = 0;
			s_ = s;
			if(strict) check();
			recover();
		}
		/// <summary>
		/// Spin method regenerates the selection set
		/// </summary>
		public void Spin() {
			generate(RandVal());
		}
		/// <summary>
		/// The selection value
		/// </summary>
		public uint Selection {
			get { return numbers_[n_] ^ numbers_[0]; }
		}
		/// <summary>
		/// Selection index
		/// </summary>
		public int Value {
			get { return n_; }
			set { generate(value); }
		}
		/// <summary>
		/// The bitz string
		/// </summary>
		public string Bitz {
			get { return s_; }
		}
		private void generate(int n) {
			n_ = 0;
			s_ = "";
			if(n < 1 || n > 26) throw new ApplicationException("Parameter out of range");
			StringBuilder sb = new StringBuilder();
			// position is 1..26, so the slot holding n always lies inside the 32 characters. For
			// example, n = 5 and position = 3 give a string that starts with 'C' or 'c' and has
			// 'E' or 'e' at index 3.
			int position = RandVal();
			for(int i = 0; i<AlphaBitz.StrictSize; i++) {
				int randval;
				if(i == 0)			randval = position;
				else if(i == position)	randval = n;
				else randval = RandVal();
				// Adding 1..26 to '@' (64) or '`' (96) yields A..Z or a..z. Case carries no
				// information, because Indice maps both cases to the same value.
				char baseline = random_.Next(2) > 0 ? '@' : '`';	// @ capitals, ` lows
				sb.Append((char)(baseline + randval));
			}
			n_ = n;
			s_ = sb.ToString();
		}
		private void recover() {
			n_ = 0;
			// The pointer letter can name index 26, so 27 characters is the shortest string that
			// keeps s_[i] in range.
			if(s_.Length < 27) throw new ApplicationException("String too short");
			int i = this.Indice(s_[0]);
			n_ = this.Indice(s_[i]);
		}
		private int RandVal() {
			byte[] buf = new byte[4];
			rng_.GetBytes(buf);
			// Four bytes from the shared cryptographic generator are reduced modulo 26 and then
			// shifted to the range 1..26.
			return (int)(BitConverter.ToUInt32(buf, 0) % 26) + 1;
		}
		private int Indice(char c) {
			if(c >= 65 && c <= 90) return c - 64;
			if(c >= 97 && c <= 122) return c - 96;
			throw new ApplicationException("Character out of range");
		}
		private void check() {
			// Strict mode accepts exactly 32 characters, all ASCII letters, and clears both fields
			// before throwing.
			if(s_.Length != StrictSize) {
				n_ = 0;
				s_ = "";
				throw new ApplicationException("Incorrect string size");
			} else {
				foreach(Char c in s_) {
					if(c < 65 || c > 122 || (c > 90 && c < 97)) {
						n_ = 0;
						s_ = "";
						throw new ApplicationException("Incorrect string content");
					}
				}
			}
		}
	}
}
