/*
 * Builds the 256-entry lookup table for a table-driven 32-bit CRC over a chosen polynomial,
 * defaulting to the constant the RFC 1952 comment names. The table is filled in the constructor by
 * Generate, which seeds crc_ and lets CrcIt reduce it, and is then read through the indexer,
 * Polys, the enumerator, or the source text that MakeTable renders.
 */
using System.IO;
using System.Text;

namespace DraroRo.Toolkit {
	public class GenerateCrcPolynomials {
		#region GenerateCrcPolynomials Constructors

		public GenerateCrcPolynomials() {
			this.poly_ = CCITT_poly;
			this.Generate();
		}

		public GenerateCrcPolynomials(uint poly) {
			this.poly_ = poly;
			this.Generate();
		}
		#endregion
		#region Data structures

		//from RFC1952
		const uint CCITT_poly = 0x04c11db7;
		readonly uint poly_;

		uint crc_;
		uint[] polys_ = new uint[256];
		#endregion
        #region Routines

        void Generate() {
			for (uint pattern = 0x0; pattern < 256; ++pattern) {
                // Placing the pattern in the top byte lets the eight zero-bit steps in CrcIt
                // reduce it fully; for pattern 1 the bit reaches bit 31 after seven shifts, so the
                // entry becomes exactly poly_.
                this.crc_ = pattern << 24;
                this.CrcIt(0);

				this.polys_[pattern] = this.crc_;
			}		
		}

		void CrcIt(byte b) {
			uint c;
            uint LocalByte = b;

            for (c = 0x80; c != 0; c >>= 1) {
                // If the highest bit was set, flip it on before
                // shifiting
                //
                if ((this.crc_ & 0x80000000) != 0) {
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
			
			s.Append("\t\tprivate uint[] ppolys_ = new uint[256]\r\n\t\t{\r\n\t\t\t");
			for (int i = 0; i < 32; ++i) {
				if (i > 0) s.Append(",\r\n\t\t\t");
                for (int j = 0; j < 8; ++j) {
					if (j > 0) s.Append(", ");
					// Each entry is written as eight hex digits with no suffix.
					s.Append("0x" + this.polys_[(i * 8) + j].ToString("x8"));
				}
			}
			s.Append("\r\n\t\t};\r\n\r\n");

			return s.ToString();
		}
		#endregion

        #region Properties

        public uint[] Polys {
			get {
				// Returns the live array, so a caller's writes also change what the indexer and
				// enumerator return.
				return this.polys_;
			}
		}

		public uint this[int index] {
			get {
				return this.polys_[index];
			}
		}
		#endregion

        #region Enumerator

        public class CrcEnumerator {
			int nIndex;
			GenerateCrcPolynomials collection;

			public CrcEnumerator(GenerateCrcPolynomials coll) {
				this.collection = coll;
				this.nIndex = -1;
			}

			public bool MoveNext() {
                this.nIndex++;
				return(this.nIndex < 256);
			}

			public uint Current {
				get {
					return(this.collection[this.nIndex]);
				}
			}
		}

        /// <summary>
        /// Having a public GetEnumerator whose type offers MoveNext and Current is enough for
        /// foreach to walk the table.
        /// </summary>
        public CrcEnumerator GetEnumerator() {
			return new CrcEnumerator(this);
		}
		#endregion
	}
}
