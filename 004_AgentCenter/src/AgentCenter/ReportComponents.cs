using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace AgentCenter
{
	///Handles report component requests
	public class ReportComponents : MethodBase
	{
		private DraroRo.Toolkit.SqlConn conn;
		private string AgentID;	// Agent that sent the request

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="conn_"></param> Connection to the data base
        /// <param name="AgentID_"></param> Agent that sent the request
        /// <param name="version_"></param> The version of the call being used
        /// <param name="testmode_"></param> Indicates whether to use test mode or not
		public ReportComponents(DraroRo.Toolkit.SqlConn conn_, string AgentID_, int version_, bool testmode_)
            :base(version_, testmode_)
		{
			conn = conn_;
            AgentID = AgentID_;
		}

        /// <summary>
        /// Returns the name used for the report components xml node.
        /// </summary>
        public static string NodeName { get { return "reports"; } }
        /// <summary>
        /// Returns the maximun version for the report components xml node.
        /// </summary>
        public static int MaxVersion { get { return 1; } }
        /// <summary>
        /// Gets the generic failed XmlNode.
        /// </summary>
        public static XmlNode Failed { get { return Failure(NodeName); } }

        public override string GetNodeName()
        {
            return NodeName;
        }

        public override int GetMaxVersion()
        {
            return MaxVersion;
        }

        public XmlNode GetReportComponents()
        {
            // Make sure the agentID is valid
            if (AgentID == null || AgentID.Length == 0)
            {
                Log("ReportComponents.GetReportComponents: Null or empty Agent ID.");
                // Return a failed node
                return FailedNode();
            }

            // Setup a new document, by default the status will be OK
            NewDocument();

            Defs defs = new Defs();

            // Get the report components for this agent from the database
            // Setup the command and the command parameter
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn.Connection;
            cmd.CommandType = CommandType.StoredProcedure;
            // The same parameter serves both the components query and the mandatory status update
            // below.
            SqlParameter param = cmd.Parameters.Add("@AgentID", SqlDbType.VarChar, 36);
            param.Value = AgentID;

            SqlDataReader reader = null;
            ReportSet rs = new ReportSet(Doc);

            try
            {
                cmd.CommandText = TestMode ? "spAgentCenterReportComponents_Test" : "spAgentCenterReportComponents";
                // Execute the command
                reader = cmd.ExecuteReader();
                // If there were any available
                if (reader.HasRows)
                {
                    // Get some references to the various columns in the result set
                    int reportid = reader.GetOrdinal("reportid");
                    int componentid = reader.GetOrdinal("componentid");
                    int componentname = reader.GetOrdinal("ComponentName");
                    int componentdef = reader.GetOrdinal("ComponentDef");
                    int definitionxml = reader.GetOrdinal("definition");
                    // Read each of the rows
                    while (reader.Read())
                    {
                        // Read some values from the current row
                        int rptid = reader.GetInt32(reportid);
                        int compid = reader.GetInt32(componentid);
                        string compname = reader.GetString(componentname);
                        string defxml = reader.IsDBNull(definitionxml) ? "" : reader.GetString(definitionxml);
                        // When no stored definition exists, the component markup is normalised and
                        // queued so the fixed form is cached for later requests.
                        if (defxml.Length <= 0)
						{
							// GetString throws if ComponentDef is NULL, which fails the whole
							// request.
							defxml = ReportComponentsFixup.Fix(reader.GetString(componentdef));
							defs.Add(compid, defxml);
						}
						// Rows for the same report must come back next to each other; a report ID
						// that shows up again after another one starts a second report element.
						rs.AddComponent(rptid, compid, compname, defxml);
					}
					// The last report is held in ReportSet until flushed, so without this call it
					// would be left out of the answer.
					rs.flush();
                }
                else
                {
                    // Close the reader
                    reader.Close();
                    // Stamp the mandatory reports
                    cmd.CommandText = "spAgentCenterUpdateMandatoryStatus";
                    cmd.ExecuteNonQuery();
                    // Return a done document
                    NewDocument(done);
                }
            }
            catch (Exception e)
            {
                Log("GetReportComponents Error: " + e.ToString());
                // Return a failed node
                return Failed;
            }
            finally
            {
                // Cleanup
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }

			// Caching runs after the reader is closed, so the same connection is free for it.
			Cache(defs);
			return Doc.DocumentElement;
        }

        private void Cache(Defs defs)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn.Connection;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "spAgentCenterReportComponentCache";
            SqlParameter rcid = cmd.Parameters.Add("@rcid", SqlDbType.Int);
            SqlParameter definition = cmd.Parameters.Add("@definition", SqlDbType.VarChar);

            try
            {
                // Exceptions are logged and the loop stops, so definitions after the failing one
                // are not cached; the answer sent to the agent is unaffected.
                foreach (Def d in defs)
                {
                    rcid.Value = d.Id;
                    definition.Value = d.Definition;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Log("Cache Error: " + e.ToString());
            }
        }

        private void Log(string message)
        {
            Global.LogError(message);
        }
    }

    public class ReportSet
    {
        private XmlDocument doc;
        private XmlNode root;
        private XmlElement report;
        private int rid;

        public ReportSet(XmlDocument document)
        {
            doc = document;
            root = doc.DocumentElement;
            report = null;
        }

        public void AddComponent(int reportid, int componentid, string type, string def)
        {
            // A change of report ID closes the current report and starts a new one.
            if (report == null || reportid != rid)
                NewReport(reportid);

            // Add an item node
            XmlElement item = doc.CreateElement("item");
            item.SetAttribute("type", type);
            item.SetAttribute("componentid", componentid.ToString());
            // Setup the child nodes
            XmlDocumentFragment frag = doc.CreateDocumentFragment();
            try
            {
                // Invalid markup fails only this item and marks its report failed; the other items
                // are still sent.
                frag.InnerXml = def;
            }
            catch(Exception e)
            {
                report.SetAttribute("status", "failed");
                item.SetAttribute("componenterror", "true");
                Log("Report #" + reportid + " Component #" + componentid + "Error: " + e.ToString());
            }
            item.AppendChild(frag);
            // Piece together the nodes
            report.AppendChild(item);
        }

        public void flush()
        {
            if (report == null)
                return;
            // Reports are attached to the root only when finished, in the order they were started.
            root.AppendChild(report);
            report = null;
        }

        private void NewReport(int reportid)
        {
            flush();
            // Create the list of components
            rid = reportid;
            report = doc.CreateElement("report");
            report.SetAttribute("reportid", reportid.ToString());
            report.SetAttribute("status", "ok");
        }

        private void Log(string message)
        {
            Global.LogError(message);
        }
    }

    public class Def
    {
        private int id_;
        private string def_;

        public Def(int id, string def)
        {
            id_ = id;
            def_ = def;
        }

        public int Id
        {
            get { return id_; }
        }

        public string Definition
        {
            get { return def_; }
        }
    }

    public class Defs : System.Collections.CollectionBase
    {
        public int Add(int id, string def)
        {
            Def d = new Def(id, def);
            return List.Add(d);
        }

        public int Add(Def def)
        {
            return List.Add(def);
        }

        public void Remove(int index)
        {
            List.RemoveAt(index);
        }

        public Def this[int index]
        {
            get
            {
                return (Def)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
    } 
}
