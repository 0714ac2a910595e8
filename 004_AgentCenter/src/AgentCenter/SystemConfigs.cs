/*
 * Parses an uploaded system profile text by finding upper-case tag markers, then records it in the
 * database through a fixed series of stored procedures on one shared connection. The computer
 * section is read first, and its agent info call may return the agent id that every later call
 * uses. The action value decides whether old inventory and reports, or only reports, are cleared.
 * Each service, device and software entry is then inserted with one call apiece, the OS is stored
 * on updates, and a report summary is loaded. SQL errors are appended to a message that is
 * returned together with the agent id.
 */
using System;
using System; 
using System.Text;
using System.Xml.Serialization;
using System.Data.SqlClient;

namespace AgentCenter
{
    public class SystemConfigs
    {
        private string IPAddress;
        /// <summary>
        /// Shared by every stored procedure call below. Each step opens it if it is not already
        /// open and most steps close it again, so its state after the method is not something a
        /// caller can rely on.
        /// </summary>
        private SqlConnection openConn;

        /// <summary>
        /// Stores the references only; the connection may arrive open or closed because every step
        /// checks its State before opening.
        /// </summary>
        public SystemConfigs(string IPAddr, SqlConnection sqlConn)
        {
            IPAddress = IPAddr;
            openConn = sqlConn;
        }

        /// <summary>
        /// Returns Message followed by the agent id. A clean run therefore returns only the id, and
        /// an empty upload returns the error text alone because the id is still empty. Only
        /// SqlException is caught; a missing required tag makes Substring throw out of the method.
        /// </summary>
        public string BeginSystemConfigurationSave(string bstrDecoded)
        {
            string bstrDecodedOrig; 
            string bstrDecodedUpper;
            int intPos01;
            int intPos02;

            string Message = "";
            string strAgentId = "";
            string RawDevice;
            string RawSoftware;
            string RawServices;
            string RawComputer;
            string computer;
            string ntservice;
            string device;
            string software;
            int strSeek = 0;
            int firstQuote;
            int lastQuote;
            string profileLine;
            string curSvcName;
            string curState;
            string curStartup;
            string curService;
            string curDevice;
            string curDeviceType;
            string curSoftware; 

            string Computername, Version, CSDVersion, OS, BuildNumber, DAVersion, DYNAAGENTID = "", DAAGENTID, Action;
           
            SqlDataReader dr = null;  //variable for holding results from database

            // An empty upload skips all parsing and database work.
            if (bstrDecoded.Length == 0)
            {
                Message = "Error: The size of the upload of profile is 0";
            }
            else
            {
                /* parse variable into different sections */
                bstrDecoded = bstrDecoded.Replace("'", "''");
                // Quotes were already doubled, so both copies hold the same text apart from case.
                // Positions found by IndexOf in the upper-case copy are used to cut values out of
                // the original copy, which makes tag matching case-insensitive while names,
                // versions and services keep their case.
                bstrDecodedOrig = bstrDecoded;
                bstrDecoded = bstrDecoded.ToUpper();
                bstrDecodedUpper = bstrDecoded;

                // +10 is the length of "<COMPUTER>", so the start lands just past the opening tag;
                // a tag at index 5 gives 15. This section is required: without it IndexOf returns
                // -1 and the Substring call throws.
                intPos01 = bstrDecoded.IndexOf("<COMPUTER>") + 10;
                intPos02 = bstrDecoded.IndexOf("</COMPUTER>");
                RawComputer = bstrDecoded.Substring(intPos01, intPos02 - intPos01);
                computer = bstrDecodedOrig.Substring(intPos01, intPos02 - intPos01);

                // Offsets from here on are relative to the computer section, so they index both
                // RawComputer and its original-case twin computer. Each +N is the length of its
                // opening tag, for example 14 for <COMPUTERNAME>.
                intPos01 = RawComputer.IndexOf("<COMPUTERNAME>") + 14;
                intPos02 = RawComputer.IndexOf("</COMPUTERNAME>");
                Computername = computer.Substring(intPos01, intPos02 - intPos01);
                
                intPos01 = RawComputer.IndexOf("<VERSION>") + 9;
                intPos02 = RawComputer.IndexOf("</VERSION>");
                Version = computer.Substring(intPos01, intPos02 - intPos01);

                intPos01 = RawComputer.IndexOf("<CSDVERSION>") + 12;
                intPos02 = RawComputer.IndexOf("</CSDVERSION>");
                CSDVersion = computer.Substring(intPos01, intPos02 - intPos01);
                
                intPos01 = RawComputer.IndexOf("<CAPTION>") + 9;
                intPos02 = RawComputer.IndexOf("</CAPTION>");
                OS = computer.Substring(intPos01, intPos02 - intPos01);
                
                intPos01 = RawComputer.IndexOf("<BUILDNUMBER>") + 13;
                intPos02 = RawComputer.IndexOf("</BUILDNUMBER>");
                BuildNumber = computer.Substring(intPos01, intPos02 - intPos01);

                intPos01 = RawComputer.IndexOf("<DAVERSION>") + 11;
                intPos02 = RawComputer.IndexOf("</DAVERSION>");
                DAVersion = computer.Substring(intPos01, intPos02 - intPos01);

                intPos01 = RawComputer.IndexOf("<TYPE>") + 6;
                intPos02 = RawComputer.IndexOf("</TYPE>");
                // Action is cut from the upper-case section, so the comparisons with "UPDATE"
                // below match whatever case the client sent.
                Action = RawComputer.Substring(intPos01, intPos02 - intPos01);
                
                // AGENTID and DAAGENTID are optional and become empty strings when absent. Unlike
                // the other values, both are taken from the upper-case copy.
                intPos01 = RawComputer.IndexOf("<AGENTID>");
                if (intPos01 != -1)
                {
                    intPos01 = intPos01 + 9;
                    intPos02 = RawComputer.IndexOf("</AGENTID>");
                    DYNAAGENTID = RawComputer.Substring(intPos01, intPos02 - intPos01);
                }
                else
                {
                    DYNAAGENTID = "";
                }
                 
                intPos01 = RawComputer.IndexOf("<DAAGENTID>");
                if (intPos01 != -1)
                {
                    intPos01 = intPos01 + 11;
                    intPos02 = RawComputer.IndexOf("</DAAGENTID>");
                    DAAGENTID = RawComputer.Substring(intPos01, intPos02 - intPos01);
                }
                else
                {
                    DAAGENTID = "";
                }

                
                /**************  initial inventory data  ***********/
                try
                {
                    // The inner catch handles SQL errors, and the outer finally closes the reader
                    // even if some other exception escapes. On a SQL error the Close call inside
                    // the try is skipped, which is why every later step checks State before
                    // opening.
                    try
                    {
                        //check database connection, then connect if not connected
                        if (openConn.State != System.Data.ConnectionState.Open)
                            openConn.Open();                    
                        SqlCommand cmdInit;
                        cmdInit = new SqlCommand();
                        cmdInit.CommandText = "sp_DA_UpdateAgentInfo";
                        cmdInit.CommandType = System.Data.CommandType.StoredProcedure;
                        cmdInit.Connection = openConn;
                        cmdInit.Parameters.Add(new SqlParameter("@OS", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@Version", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@SP", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@Build", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@ComputerName", System.Data.SqlDbType.Text));
                        cmdInit.Parameters.Add(new SqlParameter("@IP", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@DAVersion", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmdInit.Parameters.Add(new SqlParameter("@DAAgentID", System.Data.SqlDbType.NVarChar));

                        cmdInit.Parameters["@OS"].Value = OS;
                        cmdInit.Parameters["@Version"].Value = Version;
                        cmdInit.Parameters["@SP"].Value = CSDVersion;
                        cmdInit.Parameters["@Build"].Value = BuildNumber;
                        cmdInit.Parameters["@ComputerName"].Value = Computername;
                        cmdInit.Parameters["@IP"].Value = IPAddress;
                        cmdInit.Parameters["@DAVersion"].Value = DAVersion;
                        cmdInit.Parameters["@AgentID"].Value = DYNAAGENTID;
                        cmdInit.Parameters["@DAAgentID"].Value = DAAGENTID;

                        // Each returned row overwrites the agent id with its AgentID column, so
                        // the last row wins. With no rows, the uploaded id (possibly empty) is
                        // kept and used for every later call.
                        dr = cmdInit.ExecuteReader();
                        while (dr.Read())
                        {
                            DYNAAGENTID = dr.GetString(dr.GetOrdinal("AgentID"));
                        }
                        openConn.Close();
                    }
                    catch (SqlException e)
                    {
                        // Every step uses this same prefix text, so errors accumulate in step
                        // order without naming which step failed; processing continues with the
                        // next step.
                        Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                    }
                }
                finally
                {
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }
                }

                //*************  inventory data  **************
                if (Action == "UPDATE")
                {
                    // An UPDATE upload clears both inventory and reports for the agent before the
                    // inserts below. Result rows are read and discarded.
                    dr = null;
                    try
                    {
                        //check database connection, then connect if not connected
                        if (openConn.State != System.Data.ConnectionState.Open)
                            openConn.Open();                   
                        SqlCommand cmdRem;
                        cmdRem = new SqlCommand();
                        
                        cmdRem.CommandText = "sp_DA_RemoveInventoryandReports";
                        cmdRem.CommandType = System.Data.CommandType.StoredProcedure;
                        cmdRem.Connection = openConn;
                        cmdRem.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmdRem.Parameters["@AgentID"].Value = DYNAAGENTID;

                        dr = cmdRem.ExecuteReader();
                        while (dr.Read())
                        {
                        }
                    }
                    catch (SqlException e)
                    {
                        Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                    }
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }

                    openConn.Close();
                } //end update clean-up

                else
                {
                    // For any action other than UPDATE, only the reports are removed and the
                    // existing inventory rows are kept before inserting.
                    dr = null;
                    try
                    {
                        //check database connection, then connect if not connected
                        if (openConn.State != System.Data.ConnectionState.Open)
                            openConn.Open();                   
                        SqlCommand cmdRem;
                        cmdRem = new SqlCommand();
                        
                        cmdRem.CommandText = "sp_DA_RemoveReports";
                        cmdRem.CommandType = System.Data.CommandType.StoredProcedure;
                        cmdRem.Connection = openConn;
                        cmdRem.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmdRem.Parameters["@AgentID"].Value = DYNAAGENTID;

                        dr = cmdRem.ExecuteReader();
                        while (dr.Read())
                        {
                        }
                    }
                    catch (SqlException e)
                    {
                        Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                    }
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }
                    
                    openConn.Close();
                }//end new-inventory clean-up

                



                strSeek = 0;
                intPos01 = 0;
                intPos02 = 0;
                strSeek = 0;

                /***************  services  **************/
                intPos01 = 0;
                intPos02 = 0;
                strSeek = 0;
                // The services section is optional. Its bounds come from the whole upper-case
                // upload, so they also index bstrDecodedOrig.
                intPos01 = bstrDecodedUpper.IndexOf("<SERVICES>");
                if (intPos01 != -1)
                {
                    intPos01 = intPos01 + 10;
                    intPos02 = bstrDecodedUpper.IndexOf("</SERVICES>");
                    RawServices = bstrDecodedUpper.Substring(intPos01, intPos02 - intPos01);
                    ntservice = bstrDecodedOrig.Substring(intPos01, intPos02 - intPos01);
                    // +18 is the length of <CAPTION SVCNAME=", so intPos01 starts at the service
                    // name. If the tag is missing, IndexOf gives -1 and intPos01 becomes 17, never
                    // negative. The loop therefore ends on its second test, which fails once
                    // "</CAPTION>" is not found (-1) or lies before the start.
                    intPos01 = RawServices.IndexOf("<CAPTION SVCNAME=\"") + 18;
                    intPos02 = RawServices.IndexOf("</CAPTION>");

                    while (intPos01 > -1 && intPos02 - intPos01 > 0)
                    {
                        // Values are located by quote position only, not by attribute name, so
                        // attribute order matters. For a slice such as Spooler" STATE="Running"
                        // STARTUP="Auto">Print Spooler, the steps yield curSvcName Spooler,
                        // curState Running and curStartup Auto. curService becomes Print Spooler
                        // after skipping the closing quote and the '>'.
                        profileLine = ntservice.Substring(intPos01, intPos02 - intPos01);
                        firstQuote = profileLine.IndexOf("\"");
                        curSvcName = profileLine.Substring(0, firstQuote);
                        profileLine = profileLine.Substring(firstQuote + 1, profileLine.Length - (firstQuote + 1));
                        firstQuote = profileLine.IndexOf("\"") + 1;
                        lastQuote = profileLine.IndexOf("\"", firstQuote + 1);
                        curState = profileLine.Substring(firstQuote, lastQuote - firstQuote);
                        firstQuote = profileLine.IndexOf("\"");
                        profileLine = profileLine.Substring(lastQuote + 1, profileLine.Length - (lastQuote + 1));
                        firstQuote = profileLine.IndexOf("\"") + 1;
                        lastQuote = profileLine.IndexOf("\"", firstQuote + 1);
                        curStartup = profileLine.Substring(firstQuote, lastQuote - firstQuote);
                        curService = profileLine.Substring(lastQuote + 2, profileLine.Length - (lastQuote + 2));

                        /* skip to next caption/svcName */
                        strSeek = intPos01 + (intPos02 - intPos01) + 9;
                        intPos01 = RawServices.IndexOf("<CAPTION SVCNAME=\"", strSeek) + 18;
                        intPos02 = RawServices.IndexOf("</CAPTION>", strSeek);
                        // Each service gets its own command and its own open/close of the
                        // connection.
                        try
                        {
                            //check database connection, then connect if not connected
                            if (openConn.State != System.Data.ConnectionState.Open)
                                openConn.Open();                           
                            SqlCommand cmdSvc;
                            cmdSvc = new SqlCommand();
                            cmdSvc.CommandText = "sp_DA_InsertService";
                            cmdSvc.CommandType = System.Data.CommandType.StoredProcedure;
                            cmdSvc.Connection = openConn;
                            cmdSvc.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                            cmdSvc.Parameters.Add(new SqlParameter("@Service", System.Data.SqlDbType.Text));
                            cmdSvc.Parameters.Add(new SqlParameter("@svcName", System.Data.SqlDbType.Text));
                            cmdSvc.Parameters.Add(new SqlParameter("@State", System.Data.SqlDbType.NVarChar));
                            cmdSvc.Parameters.Add(new SqlParameter("@Startup", System.Data.SqlDbType.NVarChar));
                            cmdSvc.Parameters["@AgentID"].Value = DYNAAGENTID;
                            cmdSvc.Parameters["@Service"].Value = curService;
                            cmdSvc.Parameters["@svcName"].Value = curSvcName;
                            cmdSvc.Parameters["@State"].Value = curState;
                            cmdSvc.Parameters["@Startup"].Value = curStartup;

                            dr = cmdSvc.ExecuteReader();
                            while (dr.Read())
                            {

                            }

                        }

                        catch (SqlException e)
                        {
                            Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                        }
                        if (dr != null && !dr.IsClosed)
                        {
                            dr.Close();
                        }

                        openConn.Close();
                    }
                }

                strSeek = 0;
                intPos01 = 0;
                intPos02 = 0;
                strSeek = 0;

                /***************  Devices  ****************/
                intPos01 = bstrDecodedUpper.IndexOf("<DEVICES>");
                if (intPos01 != -1)
                {
                    intPos01 = intPos01 + 9;
                    intPos02 = bstrDecodedUpper.IndexOf("</DEVICES>");
                    RawDevice = bstrDecodedUpper.Substring(intPos01, intPos02 - intPos01);
                    device = bstrDecodedOrig.Substring(intPos01, intPos02 - intPos01);
                    // +16 is the length of <CAPTION CLASS=", and the -1 handling matches the
                    // services loop. For example, <CAPTION CLASS="Net">Adapter X</CAPTION> gives
                    // type Net and device Adapter X, because +2 skips the closing quote and the
                    // '>'.
                    intPos01 = RawDevice.IndexOf("<CAPTION CLASS=\"") + 16;
                    intPos02 = RawDevice.IndexOf("</CAPTION>");

                    while (intPos01 > -1 && intPos02 - intPos01 > 0)
                    {
                        profileLine = device.Substring(intPos01, intPos02 - intPos01);
                        firstQuote = profileLine.IndexOf("\"");
                        curDeviceType = profileLine.Substring(0, firstQuote);
                        curDevice = profileLine.Substring(firstQuote + 2, profileLine.Length - (firstQuote + 2));

                        /* skip to next caption/device */
                        strSeek = intPos01 + (intPos02 - intPos01) + 10;
                        intPos01 = RawDevice.IndexOf("<CAPTION CLASS=\"", strSeek) + 16;
                        intPos02 = RawDevice.IndexOf("</CAPTION>", strSeek);
                        // Resetting dr keeps the close check below from acting on a reader from
                        // the previous entry if this call fails before ExecuteReader.
                        dr = null;
                        try
                        {
                            //check database connection, then connect if not connected
                            if (openConn.State != System.Data.ConnectionState.Open)
                                openConn.Open();                             
                            SqlCommand cmdDevice;
                            cmdDevice = new SqlCommand();
                            cmdDevice.CommandText = "sp_DA_InsertDevice";
                            cmdDevice.CommandType = System.Data.CommandType.StoredProcedure;
                            cmdDevice.Connection = openConn;
                            cmdDevice.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                            cmdDevice.Parameters.Add(new SqlParameter("@Device", System.Data.SqlDbType.Text));
                            cmdDevice.Parameters.Add(new SqlParameter("@DeviceType", System.Data.SqlDbType.Text));
                            cmdDevice.Parameters["@AgentID"].Value = DYNAAGENTID;
                            cmdDevice.Parameters["@Device"].Value = curDevice;
                            cmdDevice.Parameters["@DeviceType"].Value = curDeviceType;

                            dr = cmdDevice.ExecuteReader();
                            while (dr.Read())
                            {

                            }
                        }
                        catch (SqlException e)
                        {
                            Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                        }

                        if (dr != null && !dr.IsClosed)
                        {
                            dr.Close();
                        }
                        openConn.Close();
                    }

                } // if there are devices, execute

                strSeek = 0;
                intPos01 = 0;
                intPos02 = 0;
                strSeek = 0;

                /***************  Software  ***************/
                intPos01 = bstrDecodedUpper.IndexOf("<SOFTWARE>");
                if (intPos01 != -1)
                {
                    intPos01 = intPos01 + 10;
                    intPos02 = bstrDecodedUpper.IndexOf("</SOFTWARE>");
                    RawSoftware = bstrDecodedUpper.Substring(intPos01, intPos02 - intPos01);
                    software = bstrDecodedOrig.Substring(intPos01, intPos02 - intPos01);
                    // +9 is the length of <PACKAGE>. The original-case text of each package is
                    // inserted whole as one software entry, and the loop ends by the same rule as
                    // the services loop.
                    intPos01 = RawSoftware.IndexOf("<PACKAGE>") + 9;
                    intPos02 = RawSoftware.IndexOf("</PACKAGE>");

                    while (intPos01 > -1 && intPos02 - intPos01 > 0)
                    {
                        curSoftware = software.Substring(intPos01, intPos02 - intPos01);

                        /* skip to next package */
                        strSeek = intPos01 + (intPos02 - intPos01) + 9;
                        intPos01 = RawSoftware.IndexOf("<PACKAGE>", strSeek) + 9;
                        intPos02 = RawSoftware.IndexOf("</PACKAGE>", strSeek);
                        try
                        {
                            //check database connection, then connect if not connected
                            if (openConn.State != System.Data.ConnectionState.Open)
                                openConn.Open();                        
                            SqlCommand cmdSoftware;
                            cmdSoftware = new SqlCommand();
                            cmdSoftware.CommandText = "sp_DA_InsertSoftware";
                            cmdSoftware.CommandType = System.Data.CommandType.StoredProcedure;
                            cmdSoftware.Connection = openConn;
                            cmdSoftware.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                            cmdSoftware.Parameters.Add(new SqlParameter("@Software", System.Data.SqlDbType.Text));
                            cmdSoftware.Parameters["@AgentID"].Value = DYNAAGENTID;
                            cmdSoftware.Parameters["@Software"].Value = curSoftware;

                            dr = cmdSoftware.ExecuteReader();
                            while (dr.Read())
                            {

                            }

                        }
                        catch (SqlException e)
                        {
                            Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                        }
                        if (dr != null && !dr.IsClosed)
                        {
                            dr.Close();
                        }

                        openConn.Close();
                    }

                } // if there is any software, execute
                
                //*******************set OS from computer element ********************/
                if (bstrDecodedUpper.IndexOf("<COMPUTER>") > -1)
                {
                    // The OS caption is stored as an inventory item only for UPDATE uploads; other
                    // actions skip this call.
                    if (Action == "UPDATE")
                    {
                        dr = null;
                        try
                        {
                            //check database connection, then connect if not connected
                            if (openConn.State != System.Data.ConnectionState.Open)
                                openConn.Open();                           
                            SqlCommand cmdOS;
                            cmdOS = new SqlCommand();
                            cmdOS.CommandText = "sp_DA_InsertOS";
                            cmdOS.CommandType = System.Data.CommandType.StoredProcedure;
                            cmdOS.Connection = openConn;
                            cmdOS.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                            cmdOS.Parameters.Add(new SqlParameter("@OS", System.Data.SqlDbType.Text));
                            cmdOS.Parameters["@AgentID"].Value = DYNAAGENTID;
                            cmdOS.Parameters["@OS"].Value = OS;

                            dr = cmdOS.ExecuteReader();
                            while (dr.Read())
                            {
                            }

                        }
                        catch (SqlException e)
                        {
                            Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                        }
                    }
                }
                // Closes whichever reader was assigned last, including one left open by the OS
                // call.
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }

                openConn.Close();

                //*************************************************************************
                //Get the results of the inserts
                //*************************************************************************
                try
                {
                    //check database connection, then connect if not connected
                    if (openConn.State != System.Data.ConnectionState.Open)
                        openConn.Open();                   
                    // The summary call runs for every non-empty upload. Its rows are read and
                    // discarded, so only a SQL error here affects the returned text.
                    SqlCommand cmdLoadSummary;
                    cmdLoadSummary = new SqlCommand();
                    cmdLoadSummary.CommandText = "sp_DA_LoadReportSummary";
                    cmdLoadSummary.CommandType = System.Data.CommandType.StoredProcedure;
                    cmdLoadSummary.Connection = openConn;
                    cmdLoadSummary.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                    cmdLoadSummary.Parameters["@AgentID"].Value = DYNAAGENTID;

                    dr = cmdLoadSummary.ExecuteReader();
                    while (dr.Read())
                    {

                    }

                }
                catch (SqlException e)
                {
                    Message = Message + "  :Get the devices received sql error; " + e.Message.ToString();
                }

                openConn.Close();
            } //end if not 0-length replacement template
            // For example, a clean run returns just the id, while one failed insert returns "
            // :Get the devices received sql error; ..." followed by the id, so callers must split
            // the two.
            return Message + DYNAAGENTID;
        }
    }
}
