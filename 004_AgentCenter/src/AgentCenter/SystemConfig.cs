using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace AgentCenter
{
    /// <summary>
    /// Hands the system configuration sent by an agent
    /// on to be saved.
    /// </summary>
    public class SystemConfig
    {
        DraroRo.Toolkit.SqlConn conn;
        string AgentID;
        bool TestMode;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Conn"></param>
        /// <param name="agentID"></param>
        /// <param name="testmode"></param>
        public SystemConfig(DraroRo.Toolkit.SqlConn Conn, string agentID, bool testmode)
        {
            conn = Conn;
            AgentID = agentID;
            TestMode = testmode;
        }
        /// <summary>
        ///  starts saving the system configuration string
        /// </summary>
        /// <param name="ipadr"></param>
        /// <param name="instr"></param>
        /// <returns>string</returns>
        public string SendSystemConfigToServer(string ipadr, string instr)
        {
            SystemConfigs mc = new SystemConfigs(ipadr, conn.Connection);
            string stat = mc.BeginSystemConfigurationSave(instr);
            // The prefix is added to whatever status the save returns.
            return "AgentID= " + stat;
        }
        /// <summary>
        ///  decodes the system configuration string and starts saving it
        /// </summary>
        /// <param name="ipadr"></param>
        /// <param name="config"></param>
        /// <returns>string</returns>
        public string SendEncodedSystemConfigToServer(string ipadr, string config)
        {
            string instr = DraroRoDecoder.Convert(config);
            SystemConfigs mc = new SystemConfigs(ipadr, conn.Connection);
            string stat = mc.BeginSystemConfigurationSave(instr);
            return "AgentID= " + stat;
        }
    }

    public class DraroRoDecoder
    {
        //Decodes an encoded System Configuration Message
        public static string Convert(string instr)
        {
            string decodedStr = ""; 
            System.Text.UnicodeEncoding encoder = new System.Text.UnicodeEncoding();
            byte[] edarry = new byte[2];
            int istrLen = instr.Length;
            //Locate encoded control signal
            for (int i = 0; i < istrLen ; i++)
            {
                char ch = instr[i];
                // A marker needs six characters: "%%" followed by two pairs of hex digits.
                // Example: "%%4100" gives the bytes 0x41 and 0x00, which as UTF-16 little-endian
                // is "A".
                if ( ch == '%' && (i+6) <= istrLen && instr[i+1] == '%')
                {               
                    string par1 = instr.Substring(i+2,2); //parameter 1
                    string par2 = instr.Substring(i+4,2); //parameter 2
                    // Together with the loop increment this moves past all six characters.
                    i+=5; //increment for next decode
                    // Characters that are not hex throw a FormatException, and it is not caught
                    // here.
                    edarry[0] = (byte)(System.Convert.ToUInt32(par1, 16));
                    edarry[1] = (byte)(System.Convert.ToUInt32(par2, 16));
                    decodedStr += encoder.GetString(edarry);
                } 
                else 
                {
                    // Text that is not part of a marker is copied as is. Building the string with
                    // += copies it again for every character.
                    decodedStr += ch;
                }

            }
            return decodedStr;
        }
    }
}
