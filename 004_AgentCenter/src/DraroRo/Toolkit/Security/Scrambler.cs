using System;
using System.Text;

namespace DraroRo.Toolkit.Security {
	/// <summary>
	/// The session cipher behind CryptoScramble.  Each printable character is
	/// turned round the 95 printable characters by a step drawn from the key,
	/// other characters pass as they are.
	/// </summary>
	public class Scrambler {
		const int First = 32;
		const int Count = 95;

		int key_;

		public Scrambler() {
			this.key_ = new Random().Next();
		}

		public int Key {
			get {
				return(this.key_);
			}
			set {
				this.key_ = value;
			}
		}

		public string Scramble(string s) {
			return(this.Turn(s, 1));
		}

		public string Unscramble(string s) {
			return(this.Turn(s, Count - 1));
		}

		string Turn(string s, int way) {
			StringBuilder sb = new StringBuilder(s.Length);
			uint state = (uint)this.key_;
			for(int i = 0; i < s.Length; ++i) {
				state = state * 1103515245 + 12345;
				int c = s[i] - First;
				if(c < 0 || c >= Count) {
					sb.Append(s[i]);
					continue;
				}
				sb.Append((char)(First + (c + way * (int)((state >> 16) % Count)) % Count));
			}
			return(sb.ToString());
		}
	}
}
