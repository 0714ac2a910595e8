/*
 * Builds the 256-entry lookup table for a table-driven 64-bit CRC over a chosen polynomial, or the
 * ECMA-182 constant by default, and can emit it as C# array-initializer source. Each constructor
 * fills the table at once: Generate seeds the shared crc_ register and calls CrcIt for every byte
 * value, and the indexer, Polys and the nested enumerator read the result.
 */
using System.IO;
using System.Text;

namespace DraroRo.Toolkit
{
	public class GenerateCrc64Polynomials
	{
		#region GenerateCrc64Polynomials Constructors

		public GenerateCrc64Polynomials() {
			this.poly_ = ECMA182_poly;
			this.Generate();
		}

		public GenerateCrc64Polynomials(ulong poly) {
			this.poly_ = poly;
			this.Generate();
		}
		#endregion
		#region Data structures

		//from http://www.ecma-international.org/publications/standards/Ecma-182.htm
		const ulong ECMA182_poly = 0x42F0E1EBA9EA3693ul;
		readonly ulong poly_;

		ulong crc_;
		ulong[] polys_ = new ulong[256];
		#endregion
        #region Routines

        void Generate() {
			// Entry p is p placed in the top byte and shifted through eight zero bits; for
			// example, entry 0 stays 0, and entry 1 equals poly_, because its bit reaches bit 63
			// after seven shifts and the eighth drops it and XORs in poly_.
			for (ulong pattern = 0x0; pattern < 256; ++pattern) {
                this.crc_ = pattern << 56;
                this.CrcIt(0);

				this.polys_[pattern] = this.crc_;
			}		
		}

		void CrcIt(byte b) {
			ulong c;
            ulong LocalByte = b;

            // Takes b most-significant bit first into the low end, and XORs the polynomial in
            // whenever bit 63 was set before the shift.
            for (c = 0x80; c != 0; c >>= 1) {
                // If the highest bit was set, flip it on before
                // shifiting
                //
                if ((this.crc_ & 0x8000000000000000) != 0) {
					//shift bits of crc_ left 1
					this.crc_ = (this.crc_ << 1) | (((LocalByte & c) == 0)?0u:1u);

					//subtract this.crc_ from this.poly_ and store in this.crc_
					this.crc_ ^= this.poly_;
                } else {
                    //shift bits of crc_ left 1
                    this.crc_ = (this.crc_ << 1) | (((LocalByte & c) == 0)?0u:1u);
				}
            }
        }

        public void MakeFile(string filename) {
            StreamWriter filePlc = File.CreateText(filename);
            filePlc.Write(this.MakeTable());
            filePlc.Close();
        }

		public string MakeTable() {
			StringBuilder s = new StringBuilder();
			
			s.Append("\t\tprivate ulong[] polyset_ = new ulong[256]\r\n\t\t{\r\n\t\t\t");
			// 32 rows of 8 values cover all 256 entries, and the ul suffix keeps each 16-digit
			// literal a ulong.
			for (int i = 0; i < 32; ++i) {
				if (i > 0) s.Append(",\r\n\t\t\t");
                for (int j = 0; j < 8; ++j) {
					if (j > 0) s.Append(", ");
					s.Append("0x" + this.polys_[(i * 8) + j].ToString("x16") + "ul");
				}
			}
			s.Append("\r\n\t\t};\r\n\r\n");

			return s.ToString();
		}
		#endregion

        #region Properties

        public ulong[] Polys {
			get {
				return this.polys_;
			}
		}

		public ulong this[int index] {
			get {
				return this.polys_[index];
			}
		}
		#endregion
        #region Enumerator

        public class Crc64Enumerator {
			int nIndex;
			GenerateCrc64Polynomials collection;

			public Crc64Enumerator(GenerateCrc64Polynomials coll) {
				this.collection = coll;
				// Starts before the first entry, so Current read before MoveNext indexes -1 and
				// throws.
				this.nIndex = -1;
			}

			public bool MoveNext() {
                this.nIndex++;
				return(this.nIndex < 256);
			}

			public ulong Current {
				get {
					return(this.collection[this.nIndex]);
				}
			}
		}

        public Crc64Enumerator GetEnumerator() {
			return new Crc64Enumerator(this);
		}
		#endregion
	}
}
