using System;
using System.Linq;
using System.Xml;
using System.Data;
using System.Data.SqlClient;

namespace AgentCenter
{
    /// <summary>
    /// Class to handle 'report results' calls.
    /// </summary>

    public class ReportResults
    {
        public const string ok = "ok";
        public const string fail = "fail";
        public const string initial = "initial";
        private DraroRo.Toolkit.SqlConn conn;
        private string AgentID;	// Agent that sent the request
        private bool TestMode;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Conn"></param> Connection to the data base
        /// <param name="agentID"></param> Agent that sent the request
        /// <param name="testmode"></param> Indicates whether to use test mode or not
        public ReportResults(DraroRo.Toolkit.SqlConn Conn, string agentID, bool testmode)
        {
            conn = Conn;
            AgentID = agentID;
            TestMode = testmode;
        }

        public string GetReportResults(XmlNode xmlReportResults)
        {
            // Make sure the agentID is valid
            if (AgentID == null || AgentID.Length == 0)
                return Log("ReportResults.GetReportResults: Null or empty Agent ID.");

            // Make sure the document is not empty
            if (xmlReportResults == null)
                return Log("ReportResults.GetReportResults: Null xmlReportResults XmlNode.");

            // Sniff the report
            string status = SniffNode(xmlReportResults);

            // Only process the report if its status is ok
            if (status != ok)
                return status;

            // Process it
            return ProcessNode(xmlReportResults);
        }

        // See if this is a valid report away from the database
        public string SniffNode(XmlNode n)
        {
            try
            {
                // Make sure it is a reportresults node
                if (n.Name != "reportresults")
                    return Log("ReportResults Error: Expected XML node name of 'reportresults', not '" + n.Name + "'");

                // Look at the attributes
                XmlAttributeCollection xac = n.Attributes;
                XmlAttribute ver = xac["version"];
                // Do not go any further if the version is not 1
                if (ver == null)
                    return Log("ReportResults Error: Expected XML attribute of 'version' in reportresults element not found");
                string version = ver.Value;
                // The version is compared as text, so "01" is rejected.
                if (version != "1")
                    return Log("ReportResults Error: Expected reportresults version of 1, not " + version);
                // Do not go any further if the status is wrong
                XmlAttribute stat = xac["status"];
                if (stat == null)
                    return Log("ReportResults Error: Expected status attribute in report element not found");
                string status = stat.Value;
                if (status != initial && status != ok)
                    return Log("ReportResults Error: Expected reportresults status of 'initial' or 'ok', not '" + status + "'");
                return status;
            }
            catch (Exception e)
            {
                return Log("ReportResults.SniffNode Error: " + e.ToString());
            }
        }

		public string ProcessNode(XmlNode n)
		{
			// Declared outside the try so the catch can log the values of the report being
			// processed when the error happened.
			int ReportID = 0;
			string Status = "";
			string ErrorCodes = "";
			SqlCommand cmd;
			try
			{
				cmd = new SqlCommand(TestMode ? "spAgentCenterReportResults_Test" : "sp_DA_loadResults", conn.Connection);
				cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter aid = cmd.Parameters.Add("@AgentID", SqlDbType.VarChar, 36);
				SqlParameter rid = cmd.Parameters.Add("@ReportID", SqlDbType.Int);
				SqlParameter stat = cmd.Parameters.Add("@Status", SqlDbType.VarChar, 15);
				SqlParameter err = cmd.Parameters.Add("@ErrorCodes", SqlDbType.VarChar, 2000);
				aid.Value = AgentID;
				ReportID = 0;
				Status = "";
				ErrorCodes = "";
				// Each report is stored as it is processed; an exception stops the loop, leaving
				// earlier reports stored and returning "fail".
				foreach (XmlNode report in n.ChildNodes)
				{
					// Whitespace or comment child nodes also pass through here and are logged as
					// errors, then skipped.
					bool actionable = ProcessReport(report, ref ReportID, ref Status, ref ErrorCodes);
					// If we got this far then the report results processed successfully.
					if (actionable)
					{
						// Store the results in the database
						rid.Value = ReportID;
						stat.Value = Status;
                        err.Value = ErrorCodes;
						// Execute the command
						cmd.ExecuteNonQuery();
					}
				}
            }
            catch (Exception e)
            {
                string parameters = "\r\n\r\nParameters:\r\n\tAgent ID: [" + AgentID + "]" + "\r\n\tReport ID: [" + ReportID + "]\r\n\tStatus: [" + Status + "]\r\n\tError Codes: [" + ErrorCodes + "]";
                return Log("ReportResults Error: " + e.ToString() + parameters);
            }
            return ok;
        }

		private bool ProcessReport(XmlNode report, ref int ReportID, ref string Status, ref string ErrorCodes)
		{
			ReportID = 0;
			Status = "";
			ErrorCodes = "";

			if (report.Name != "report")
			{
				Log("ReportResults/ProcessReport Error: Expected XML node name of 'report', not '" + report.Name + "'");
				return false;
			}

			XmlAttributeCollection xac = report.Attributes;
			XmlAttribute repid = xac["reportid"];
			if (repid == null)
			{
				Log("ReportResults/ProcessReport Error: Expected XML attribute of 'reportid' in report element not found");
				return false;
			}
			XmlAttribute stat = xac["status"];
			if (stat == null)
			{
				Log("ReportResults/ProcessReport Error: Expected XML attribute of 'status' in report element not found");
				return false;
			}

			// These need to be available later
			ReportID = System.Convert.ToInt32(repid.Value);
			Status = stat.Value;

			foreach (XmlNode node in report.ChildNodes)
			{
				if (node.Name != "components")
					continue;

				// Only the first "components" child is read; later ones are ignored.
				ProcessComponents(node, ref ErrorCodes);
				break;
			}
			return true;
		}

		private void ProcessComponents(XmlNode nodes, ref string ErrorCodes)
		{
			foreach (XmlNode node in nodes.ChildNodes)
			{
				if (node.Name != "component")
					continue;

				ProcessComponent(node, ref ErrorCodes);
			}
		}

		private void ProcessComponent(XmlNode node, ref string ErrorCodes)
		{
			XmlAttributeCollection xac = node.Attributes;

			XmlAttribute compid = xac["componentid"];
			// A missing componentid is only a warning; the status is still collected.
			if (compid == null)
			{
				Global.LogWarn("ReportResults/ProcessReport/ProcessComponent Warning: Expected XML attribute of 'componentid' in component element not found");
			}

			XmlAttribute stat = xac["status"];
			if (stat == null)
			{
				Global.LogWarn("ReportResults/ProcessReport/ProcessComponent Warning: Expected XML attribute of 'status' in component element not found");
				return;
			}

			if (ErrorCodes.Length > 0)
				ErrorCodes += ", ";

			// Example: statuses "0" and "5" give "0, 5". The parameter holds at most 2000
			// characters, and longer text is cut off.
			ErrorCodes += stat.Value;
        }

        private string Log(string message)
        {
            Global.LogError(message);
            return fail;
        }
    }
}
