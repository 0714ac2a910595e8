/*
 * Takes one decoded agent message of tag-delimited text and pulls the computer details, services,
 * devices and software out of it by string searches. It records them through a series of stored
 * procedures on the connection given to the constructor. The agent is created or updated first,
 * and the ID that comes back is used for every later call. Next, existing reports are removed,
 * together with stored inventory when the message type is UPDATE, and then the new rows are
 * inserted. Each call opens and closes the same connection in turn, so it must be closed when the
 * method starts. SQL errors are collected into a text prefix instead of stopping the run.
 */
using System;
using System.Net;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;

namespace FenmeFen.dagent {
	public class SystemConfig {

        #region Local Variables
        private string IPAddress;
        /// <summary>
        /// Shared by every stored-procedure call; each call opens it and closes it again.
        /// </summary>
        private SqlConnection openConn;
        #endregion

        public SystemConfig() {
        }

        /// <summary>
        /// The connection is stored, not opened; BeginSystemConfigurationSave opens and closes it
        /// around each call.
        /// </summary>
        public SystemConfig(string IPAddr, SqlConnection sqlConn) {
            IPAddress = IPAddr;
            openConn = sqlConn;
        }

        /// <summary>
        /// Parses a decoded message which contains system information.
        /// Puts data into the DB.
        /// </summary>
        /// <param name="bstrDecoded">The decoded message.</param>
        public String BeginSystemConfigurationSave(String bstrDecoded) {
            // Collects the text of every SqlException; it is returned in front of the agent ID.
            string m_strDataString = "";
            int xIndex = 0, xIndex2;
            String m_strAgentID = "";
            string bstrDecodedCurrentCase;
            string bstrDecodedOriginalCase;
            string m_strServices, m_strDevices, m_strSoftware;
            string m_strComputerGlue, m_strServicesGlue, m_strDevicesGlue, m_strSoftwareGlue;
            string m_strComputerOriginal, m_strServicesOriginal, m_strDevicesOriginal, m_strSoftwareOriginal;
            string strService, strServiceStartup, strSvcName, strSvcShortName, strDeviceType;

            string m_DAAgentID = "";

            string m_OS = "";
            string m_Version = "";
            string m_SP = "";
            string m_DAVersion = "";
            string m_Build = "";
            string m_ComputerName = "";
            string m_DeployAction = "";

            int v = 0, x = 0;

            // Use Data reader for this one as they are Stored Procedures and it appears stored;
            // Procedures will not return a row as EOF on the first request.
            SqlDataReader rdr = null;

            // An empty message skips all parsing and database work and returns an empty string.
            if (bstrDecoded.Length != 0) {
                // Single quotes are doubled before any parsing, so the doubled form is what later
                // reaches the stored-procedure parameters.
                bstrDecoded = bstrDecoded.Replace("'", "''");
                bstrDecodedOriginalCase = bstrDecoded;
                // ToUpper keeps the length, so an index found in the upper-case copy points at the
                // same text in the original-case copy; tags are thus matched in any case while
                // most values keep their case.
                bstrDecoded = bstrDecoded.ToUpper();
                bstrDecodedCurrentCase = bstrDecoded;

                // The computer block and its name, version, service pack, caption, build, DA
                // version and type tags must all be present: for a missing tag IndexOf gives -1,
                // and Substring then throws, which is not caught here.
                xIndex = bstrDecoded.IndexOf("<COMPUTER>") + 10;
                xIndex2 = bstrDecoded.IndexOf("</COMPUTER>");
                // Each offset added to IndexOf is the length of the opening tag, for example 10
                // for <COMPUTER>, so the value starts right after it.
                m_strComputerGlue = bstrDecoded.Substring(xIndex, xIndex2 - xIndex);
                m_strComputerOriginal = bstrDecodedOriginalCase.Substring(xIndex, xIndex2 - xIndex);

                //Get the Computer Name
                xIndex = m_strComputerGlue.IndexOf("<COMPUTERNAME>") + 14;
                xIndex2 = m_strComputerGlue.IndexOf("</COMPUTERNAME>");
                m_ComputerName = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the OS Version
                xIndex = m_strComputerGlue.IndexOf("<VERSION>") + 9;
                xIndex2 = m_strComputerGlue.IndexOf("</VERSION>");
                m_Version = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the OS Service Pack
                xIndex = m_strComputerGlue.IndexOf("<CSDVERSION>") + 12;
                xIndex2 = m_strComputerGlue.IndexOf("</CSDVERSION>");
                m_SP = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the OS Name
                xIndex = m_strComputerGlue.IndexOf("<CAPTION>") + 9;
                xIndex2 = m_strComputerGlue.IndexOf("</CAPTION>");
                m_OS = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the OS Build
                xIndex = m_strComputerGlue.IndexOf("<BUILDNUMBER>") + 13;
                xIndex2 = m_strComputerGlue.IndexOf("</BUILDNUMBER>");
                m_Build = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the DA Version
				xIndex = m_strComputerGlue.IndexOf("<DAVERSION>") + 11;
				xIndex2 = m_strComputerGlue.IndexOf("</DAVERSION>");
				m_DAVersion = m_strComputerOriginal.Substring(xIndex, xIndex2 - xIndex);

                //Get the deploy action
                xIndex = m_strComputerGlue.IndexOf("<TYPE>") + 6;
                xIndex2 = m_strComputerGlue.IndexOf("</TYPE>");
                // Unlike the fields above, the type, agent ID and DA agent ID are cut from the
                // upper-case copy, so the UPDATE test below matches whatever case was sent.
                m_DeployAction = m_strComputerGlue.Substring(xIndex, xIndex2 - xIndex);

                //Get the agent GUID               
                xIndex = m_strComputerGlue.IndexOf("<AGENTID>");
                // The agent ID and DA agent ID tags are optional; without them an empty string is
                // sent.
                if (xIndex != -1) {
                    xIndex += 9;
                    xIndex2 = m_strComputerGlue.IndexOf("</AGENTID>");
                    m_strAgentID = m_strComputerGlue.Substring(xIndex, xIndex2 - xIndex);
                }
                else {
                    m_strAgentID = "";
                }

                //Get the DA GUID               
                xIndex = m_strComputerGlue.IndexOf("<DAAGENTID>");
                if (xIndex != -1) {
                    xIndex += 11;
                    xIndex2 = m_strComputerGlue.IndexOf("</DAAGENTID>");
                    m_DAAgentID = m_strComputerGlue.Substring(xIndex, xIndex2 - xIndex);
                }
                else {
                    m_DAAgentID = "";
                }

                try {
                    // Create agent if does not exist
                    openConn.Open();
                    // Creates or updates the agent row. The reader's AgentID column replaces the
                    // parsed ID, the last row winning if several come back; with no rows the
                    // parsed ID, possibly empty, is kept.
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "sp_DA_UpdateAgentInfo";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = openConn;

                    cmd.Parameters.Add(new SqlParameter("@OS", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@Version", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@SP", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@Build", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@ComputerName", System.Data.SqlDbType.VarChar));
                    cmd.Parameters.Add(new SqlParameter("@IP", System.Data.SqlDbType.NVarChar));
					cmd.Parameters.Add(new SqlParameter("@DAVersion", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                    cmd.Parameters.Add(new SqlParameter("@DAAgentID", System.Data.SqlDbType.NVarChar));

                    cmd.Parameters["@OS"].Value = m_OS;
                    cmd.Parameters["@Version"].Value = m_Version;
                    cmd.Parameters["@SP"].Value = m_SP;
                    cmd.Parameters["@Build"].Value = m_Build;
                    cmd.Parameters["@ComputerName"].Value = m_ComputerName;
                    cmd.Parameters["@IP"].Value = this.IPAddress;
					cmd.Parameters["@DAVersion"].Value = m_DAVersion;
                    cmd.Parameters["@AgentID"].Value = m_strAgentID;
                    cmd.Parameters["@DAAgentID"].Value = m_DAAgentID;

                    rdr = cmd.ExecuteReader();

                    while (rdr.Read()) {
                        m_strAgentID = rdr.GetString(rdr.GetOrdinal("AgentID"));
                    }

                    openConn.Close();
                }
                catch (SqlException ex) {
                    // Every failing call appends this same prefix followed by the SQL message,
                    // whichever procedure failed.
                    m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                }

                // Closes the reader if it is still open, as when an error came after
                // ExecuteReader.
                if (rdr != null) {
                    if (rdr.IsClosed == false)
                        rdr.Close();
                }

                // Remove any inventory and cancel any reports waiting for inventory
                if (m_DeployAction == "UPDATE") {
                    // UPDATE clears both the agent's stored inventory and its waiting reports; any
                    // other type clears only the waiting reports, and both happen before new
                    // inventory is inserted.
                    rdr = null;
                    try {
                        openConn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = "sp_DA_RemoveInventoryandReports";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Connection = openConn;
                        cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmd.Parameters["@AgentID"].Value = m_strAgentID;
                        rdr = cmd.ExecuteReader();

                        // Result rows are read and discarded; only the procedure's effect on the
                        // database is used.
                        while (rdr.Read()) { }
                        openConn.Close();
                    }
                    catch (SqlException ex) {
                        m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                    }

                    if (rdr != null) {
                        if (rdr.IsClosed == false)
                            rdr.Close();
                    }
                }
                else {
                    // Remove any reports waiting for inventory
                    rdr = null;
                    try {
                        openConn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = "sp_DA_RemoveReports";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Connection = openConn;
                        cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmd.Parameters["@AgentID"].Value = m_strAgentID;
                        rdr = cmd.ExecuteReader();

                        while (rdr.Read()) { }
                        openConn.Close();
                    }
                    catch (SqlException ex) {
                        m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                    }

                    if (rdr != null) {
                        if (rdr.IsClosed == false)
                            rdr.Close();
                    }
                }

                // Fix the services XML data string
                v = 0;
                x = 0;
                xIndex = 0;
                v = 0;
                x = 0;			
				// Service entries are searched in the upper-case block but cut from the
				// original-case block at the same offsets.
				xIndex = bstrDecodedCurrentCase.IndexOf("<SERVICES>");
                if (xIndex != -1) {
                    xIndex += 10;
					xIndex2 = bstrDecodedCurrentCase.IndexOf("</SERVICES>");
					m_strServices = bstrDecodedCurrentCase.Substring(xIndex, xIndex2 - xIndex);
					m_strServicesOriginal = bstrDecodedOriginalCase.Substring(xIndex, xIndex2 - xIndex);
                    // The +18 skips the opening text through the first quote, so an entry starts
                    // at the service name. Because the offset is added before the -1 test, the
                    // loop really ends on the second condition: with no further opening tag the
                    // start is 17, while the closing-tag search gives -1.
                    xIndex = m_strServices.IndexOf("<CAPTION SVCNAME=\"") + 18;
                    xIndex2 = m_strServices.IndexOf("</CAPTION>");

                    // Get a service and create a new row.
                    while (xIndex != -1 && xIndex2 - xIndex > 0) {
						// Trace for the entry text A" S="B" T="C">D: the first quote ends the name
						// A, the next quoted value gives the state B, and the rest, ` T="C">D`,
						// gives the startup C. Skipping the closing quote and one more character
						// after it then leaves the short name D.
						m_strServicesGlue = m_strServicesOriginal.Substring(xIndex, (xIndex2 - xIndex));

						// Services data string is in the format; "<svcname>" "<state>" "<startup>" "<svcshortname>"
						v = m_strServicesGlue.IndexOf("\"");
						strSvcName = m_strServicesGlue.Substring(0, v);
						m_strServicesGlue = m_strServicesGlue.Substring(v + 1, m_strServicesGlue.Length - (v + 1));

						// Get the state string
						v = m_strServicesGlue.IndexOf("\"") + 1;
						x = m_strServicesGlue.IndexOf("\"", v + 1);
						strService = m_strServicesGlue.Substring(v, x - v);

						// Get the startup string
						v = m_strServicesGlue.IndexOf("\"");
						m_strServicesGlue = m_strServicesGlue.Substring(x + 1, m_strServicesGlue.Length - (x + 1));
						v = m_strServicesGlue.IndexOf("\"") + 1;
						x = m_strServicesGlue.IndexOf("\"", v + 1);
						strServiceStartup = m_strServicesGlue.Substring(v, x - v);

						// Get the short name string
						strSvcShortName = m_strServicesGlue.Substring(x + 2, m_strServicesGlue.Length - (x + 2));

						//Setup for new row
						v = xIndex + (xIndex2 - xIndex) + 9;
                        xIndex = m_strServices.IndexOf("<CAPTION SVCNAME=\"", v) + 18;
                        xIndex2 = m_strServices.IndexOf("</CAPTION>", v);

                        // Inserts one service row per entry under the agent ID resolved above,
                        // opening and closing the connection for each entry.
                        try {
                            openConn.Open();
                            SqlCommand cmd = new SqlCommand();
                            cmd.CommandText = "sp_DA_InsertService";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Connection = openConn;

                            cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
							cmd.Parameters.Add(new SqlParameter("@Service", System.Data.SqlDbType.VarChar));
							cmd.Parameters.Add(new SqlParameter("@svcName", System.Data.SqlDbType.VarChar));
							cmd.Parameters.Add(new SqlParameter("@State", System.Data.SqlDbType.NVarChar));
							cmd.Parameters.Add(new SqlParameter("@Startup", System.Data.SqlDbType.NVarChar));

                            cmd.Parameters["@AgentID"].Value = m_strAgentID;
							cmd.Parameters["@Service"].Value = strSvcShortName;
							cmd.Parameters["@svcName"].Value = strSvcName;
							cmd.Parameters["@State"].Value = strService;
							cmd.Parameters["@Startup"].Value = strServiceStartup;

                            rdr = cmd.ExecuteReader();

                            while (rdr.Read()) { }

                            openConn.Close();
                        }
                        catch (SqlException ex) {
                            m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                        }

						if (rdr != null){
                            if (rdr.IsClosed == false)
                                rdr.Close();
                        }
                    }
                }

                // Fix the devices XML data string
                v = 0;
				x = 0;
                xIndex = 0;
				v = 0;
				x = 0;
				xIndex = bstrDecodedCurrentCase.IndexOf("<DEVICES>");
                if (xIndex != -1) {
                    xIndex += 9;
					xIndex2 = bstrDecodedCurrentCase.IndexOf("</DEVICES>");
					m_strDevices = bstrDecodedCurrentCase.Substring(xIndex, xIndex2 - xIndex);
					m_strDevicesOriginal = bstrDecodedOriginalCase.Substring(xIndex, xIndex2 - xIndex);

                    // +16 is the length of the opening text through the quote, so each entry
                    // starts at the device class.
                    xIndex = m_strDevices.IndexOf("<CAPTION CLASS=\"") + 16;
                    xIndex2 = m_strDevices.IndexOf("</CAPTION>");

                    // Put each devices into row
                    while (xIndex != -1 && xIndex2 - xIndex > 0) {
                        // Example: the entry text C">N gives the class C up to the first quote and
                        // the device name N after skipping the quote and one more character.
                        m_strDevicesGlue = m_strDevicesOriginal.Substring(xIndex, (xIndex2 - xIndex));

						// Device data string is in the format; "<device class>" "<device name>" want to get the two off
                        v = m_strDevicesGlue.IndexOf("\"");
						strDeviceType = m_strDevicesGlue.Substring(0, v);
						strService = m_strDevicesGlue.Substring(v + 2, m_strDevicesGlue.Length - (v + 2));
                                                
						v = xIndex + (xIndex2 - xIndex) + 10;
                        xIndex = m_strDevices.IndexOf("<CAPTION CLASS=\"", v) + 16;
                        xIndex2 = m_strDevices.IndexOf("</CAPTION>", v);

						rdr = null;
						try {
							openConn.Open();
							SqlCommand cmd = new SqlCommand();
							cmd.CommandText = "sp_DA_InsertDevice";
							cmd.CommandType = CommandType.StoredProcedure;
							cmd.Connection = openConn;

							cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
							cmd.Parameters.Add(new SqlParameter("@Device", System.Data.SqlDbType.VarChar));
							cmd.Parameters.Add(new SqlParameter("@DeviceType", System.Data.SqlDbType.VarChar));

							cmd.Parameters["@AgentID"].Value = m_strAgentID;
							cmd.Parameters["@Device"].Value = strService;
							cmd.Parameters["@DeviceType"].Value = strDeviceType;

							rdr = cmd.ExecuteReader();

							while (rdr.Read()) { }

							openConn.Close();
						}
						catch (SqlException ex) {
							m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
						}

						if (rdr != null) {
							if (rdr.IsClosed == false)
								rdr.Close();
						}
                    }
                }

                // Fix the software XML data string
                v = 0;
				x = 0;
				xIndex = 0;
				v = 0;
				x = 0;			
				xIndex = bstrDecodedCurrentCase.IndexOf("<SOFTWARE>");
                if (xIndex != -1) {
					xIndex += 10;
					xIndex2 = bstrDecodedCurrentCase.IndexOf("</SOFTWARE>");
					m_strSoftware = bstrDecodedCurrentCase.Substring(xIndex, xIndex2 - xIndex);
					m_strSoftwareOriginal = bstrDecodedOriginalCase.Substring(xIndex, xIndex2 - xIndex);
                    // Each package's inner text, cut from the original-case block, is sent whole
                    // as @Software; no fields are split out of it.
                    xIndex = m_strSoftware.IndexOf("<PACKAGE>") + 9;
                    xIndex2 = m_strSoftware.IndexOf("</PACKAGE>");

                    while (xIndex != -1 && xIndex2 - xIndex > 0) {
                        m_strSoftwareGlue = m_strSoftwareOriginal.Substring(xIndex, (xIndex2 - xIndex));
                        v = xIndex + (xIndex2 - xIndex) + 9;
                        xIndex = m_strSoftware.IndexOf("<PACKAGE>", v) + 9;
                        xIndex2 = m_strSoftware.IndexOf("</PACKAGE>", v);

                        try {
                            openConn.Open();
                            SqlCommand cmd = new SqlCommand();
                            cmd.CommandText = "sp_DA_InsertSoftware";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Connection = openConn;

                            cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                            cmd.Parameters.Add(new SqlParameter("@Software", System.Data.SqlDbType.VarChar));

                            cmd.Parameters["@AgentID"].Value = m_strAgentID;
                            cmd.Parameters["@Software"].Value = m_strSoftwareGlue;

                            rdr = cmd.ExecuteReader();

                            while (rdr.Read()) { }

                            openConn.Close();
                        }
                        catch (SqlException ex) {
                            m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                        }

                        if (rdr != null) {
                            if (rdr.IsClosed == false)
                                rdr.Close();
                        }
                    }
                }

                // Update the OS table 
                if (bstrDecoded.IndexOf("<COMPUTER>") > -1 && m_DeployAction == "UPDATE") {
                    // The OS name is recorded separately only for UPDATE messages.
                    rdr = null;
                    try {
                        openConn.Open();
                        SqlCommand cmd = new SqlCommand();
                        cmd.CommandText = "sp_DA_InsertOS";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Connection = openConn;

                        cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));
                        cmd.Parameters.Add(new SqlParameter("@OS", System.Data.SqlDbType.VarChar));

                        cmd.Parameters["@AgentID"].Value = m_strAgentID;
                        cmd.Parameters["@OS"].Value = m_OS;

                        rdr = cmd.ExecuteReader();

                        while (rdr.Read()) { }

                        openConn.Close();
                    }
                    catch (SqlException ex) {
                        m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                    }
                }

                if (rdr != null) {
                    if (rdr.IsClosed == false)
                        rdr.Close();
                }

                // Now try to load available reports
                try {
                    // Runs last, after every insert, for the resolved agent ID; its result rows
                    // are discarded.
                    openConn.Open();
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandText = "sp_DA_LoadReportSummary";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = openConn;

                    cmd.Parameters.Add(new SqlParameter("@AgentID", System.Data.SqlDbType.NVarChar));

                    cmd.Parameters["@AgentID"].Value = m_strAgentID;

                    rdr = cmd.ExecuteReader();

                    while (rdr.Read()) { }

                    openConn.Close();
                }
                catch (SqlException ex) {
                    m_strDataString = m_strDataString + "  :Get the devices received sql error; " + ex.Message.ToString();
                }
            }

            // The result is the error text and agent ID joined with no separator: one failed
            // insert yields the prefix and SQL message directly followed by the ID, and an empty
            // message yields an empty string.
            if (rdr != null) {
                if (rdr.IsClosed == false)
                    rdr.Close();
            }

			// return any errors followed by the agent ID
            return m_strDataString + m_strAgentID;
        }
   
    }

}
