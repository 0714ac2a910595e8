using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;



namespace FenmeFen.dagent
{
	/// <summary>
	/// Reads Data from the request, decodes it, keeps the decoded text in Session["data"] and hands
	/// it to SystemConfig. The response body is only "AgentID= " followed by the save result.
	/// </summary>
	public class uploadsysconfigUNICODE : System.Web.UI.Page
	{
		string datasource = "localhost";
        /// <summary>
        /// {0} is filled with datasource. The catalog and Windows integrated authentication are
        /// fixed.
        /// </summary>
        readonly string iconn = "data source={0};initial catalog=PLUS;integrated security=SSPI;persist security info=False;packet size=4096";

		private void Page_Load(object sender, System.EventArgs e)
		{
			string result;
			string strAgentID;
			string theData;
            


            // Put user code to initialize the page here
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = string.Format(iconn, datasource);
            string RemoteAddress = Request.ServerVariables.Get("REMOTE_ADDR");

            DraroRoDecoder PlinkQuickDecoder = new DraroRoDecoder();
            // Receives the caller's address and a connection that this page does not open.
            SystemConfig conversion = new SystemConfig(RemoteAddress, conn);
			
            theData = Request["Data"];
            strAgentID = Request["AgentID"];
			
			// Data must be present. A missing field gives null, and BeginConversion reads its
			// Length, which throws.
			result = PlinkQuickDecoder.BeginConversion(theData);
            Session["data"] = result;
			
            result = "AgentID= " + conversion.BeginSystemConfigurationSave(result);

			Response.Write(result);
            return;
		}

        #region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion
	}

	/// <summary>
	/// Replaces each "%%" followed by four hex digits with one character and copies every other
	/// character unchanged.
	/// </summary>
	public class DraroRoDecoder
	{
		public DraroRoDecoder()
		{
		}

        // The name says is all.  This is called to beigin the decoding process of our own *homebrew* encoding.
		public string BeginConversion(string bstrSet)
		{
			string strFinalResult;
			int ccbStringLength;

			ccbStringLength = bstrSet.Length;
			strFinalResult = StartDecoding(bstrSet, ccbStringLength);

			return strFinalResult;
		}


        // This method looks for our special characters "%%" to only decode what it has to.  The re-assembly is a little tricky
        // as the file is located in an ASCII encoded environment.  The result though is unicode.  So, we get the two strings
        // returned "%%cc31" gets the cc31 portion passed to our getUnicodeResult and creates the character based on its results.
        // Those characters are rapped and assembled, and then sent back in the next call. 
		private string StartDecoding(string bstrUploadString, int ccbLength)
		{
			int intCounter;
			string strFinalResult;
			
			string substring = "";
			string unicodeHex = "";

            //Get the unicode character in an ascii friendly string
			strFinalResult = "";
			// The Substring(i, 2) call throws on the last character, and the catch turns that into
			// "" so the last character is still copied. A marker consumes 6 characters: 5 here
			// plus the loop step. Fewer than four characters after "%%" throw
			// ArgumentOutOfRangeException. Example: "A%%4100B" becomes "AAB".
			for (intCounter=0; intCounter < ccbLength; intCounter++)
			{
				try 
				{
					substring = bstrUploadString.Substring(intCounter, 2);
				}
				catch 
				{
					substring = "";
				}
                if (substring.ToString() == "%%")
                {
                    substring = getUnicodeString(bstrUploadString.Substring(intCounter + 2, 4));
                    unicodeHex = substring.ToString();
                    strFinalResult = strFinalResult + unicodeHex;
                    intCounter = intCounter + 5;
                }
				else
				{
					strFinalResult = strFinalResult + bstrUploadString.Substring(intCounter, 1);
				}				
			}	
			return strFinalResult;
		}


        // using our "%%convert" Character, we create a string that looks like this.  "cc44", a Unicode Number that was written
        // in an ascii environment for it to get back to us.  Returns the character that needs to be placed back into the mix.
		private string getUnicodeString(string subString)
		{
			// The first hex pair becomes the first byte and the second pair the second byte. The
			// order matters for the byte layout in getUnicodeCharacter.
			string firstByte;
			string secondByte;
			byte first;
			byte second;

			string nextChar = "";
			
			firstByte = subString.Substring(0, 2);
			secondByte = subString.Substring(2, 2);
			
			nextChar = nextChar + firstByte;
			nextChar = nextChar + secondByte;
			
			first = LookUpStringHexToByte(firstByte);
			second = LookUpStringHexToByte(secondByte);
			
			nextChar = getUnicodeCharacter(first, second);
			return (nextChar);
		}


        // The cross function technique to convert the Hex representation of a byte to a byte.  Because its a string they don't need
        // to call convert to do the work for them.  This code plus the conversion does it without it.
		private byte LookUpStringHexToByte(string hexToConvert)
		{
			int leftSide;
			int rightSide;
			int result;

			leftSide = 0;
			rightSide = 0;
			result = 0;

            // Only uppercase digits are recognized. Lowercase or other characters map to 0, so
            // "4a" gives 0x40, not 0x4A.
            leftSide = HexValue(hexToConvert.Substring(0, 1));
            rightSide = HexValue(hexToConvert.Substring(1, 1));
            // "4F" gives 4*16 + 15 = 79 = 0x4F. The largest result, "FF", is 255, so the byte cast
            // never truncates.
            result = (leftSide * 16) + rightSide;

			return ((byte)result);
		}


		private int HexValue (string stringHex)
		{
		
			int value = 0;
            switch (stringHex)
            {
                case "0":
                    value = 0;
                    break;
                case "1":
                    value = 1;
                    break;
                case "2":
                    value = 2;
                    break;
                case "3":
                    value = 3;
                    break;
                case "4":
                    value = 4;
                    break;
                case "5":
                    value = 5;
                    break;
                case "6":
                    value = 6;
                    break;
                case "7":
                    value = 7;
                    break;
                case "8":
                    value = 8;
                    break;
                case "9":
                    value = 9;
                    break;
                case "A":
                    value = 10;
                    break;
                case "B":
                    value = 11;
                    break;
                case "C":
                    value = 12;
                    break;
                case "D":
                    value = 13;
                    break;
                case "E":
                    value = 14;
                    break;
                case "F":
                    value = 15;
                    break;
            }
			
			return value;
		}


        // This method does the assembly and the result of that assembly for the two bytes.  "0x43," "0x55" are the results of
        // this proceedure.
        private string getUnicodeCharacter(byte first, byte second)
		{
			string encodedString;
			
			encodedString = "";
			
			byte[] byteString = new byte[2];
			byteString[0] = first;
			byteString[1] = second;

			// The default UnicodeEncoding is little-endian, so the first byte is the low byte.
			// "4100" gives U+0041 'A', while "0041" gives U+4100.
			UnicodeEncoding WideEncoding = new UnicodeEncoding();

			encodedString = WideEncoding.GetString(byteString);
			return encodedString;
		}
	}
}
