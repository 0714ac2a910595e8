/*
 * Exposes the web methods the agents call; each builds the object for its job with the shared
 * connection and returns its result. Conn creates the SqlConn on first use from the application's
 * main connection string and calls Open on every access; Dispose closes it. TestMode and the
 * caller's address are read on each call.
 */
using System.Web.Services;
using System.Xml;
using DraroRo.AgentCenter;
using DraroRo.Toolkit;

namespace AgentCenter
{
    /// <summary>
    /// The service the agents call; each method hands its call to the class of its job.
    /// </summary>
    [WebService(Namespace="http://services.example/AgentCenter/")]
    public class Service : WebService
    {
        /// <summary>
        /// One connection per service instance, shared by every call made on it.
        /// </summary>
        private SqlConn conn;

        private SqlConn Conn
        {
            get
            {
                // Created only once per instance; later accesses reuse it.
                if (conn == null)
                    conn = new SqlConn(new AppVariables(Application).MainConnectionString);
                conn.Open();
                return conn;
            }
        }

        private bool TestMode
        {
            get { return new AppVariables(Application).TestMode; }
        }

        /// <summary>
        /// The address the request came from, passed to the jobs that record it.
        /// </summary>
        private string IpAdr
        {
            get { return Context.Request.UserHostAddress; }
        }

        protected override void Dispose(bool disposing)
        {
            // conn is null unless a method touched Conn, so nothing is closed then.
            if (conn != null)
                conn.Close();
            base.Dispose(disposing);
        }

        [WebMethod]
        public XmlNode SystemProfile(int version, XmlNode systemprofile)
        {
            return new SystemProfile(Conn, version, TestMode).GetSystemProfile(IpAdr, systemprofile);
        }

        [WebMethod]
        public XmlNode ReportComponents(string agentId, int version)
        {
            return new ReportComponents(Conn, agentId, version, TestMode).GetReportComponents();
        }

        [WebMethod]
        public string ReportResults(string agentId, XmlNode reportresults)
        {
            return new ReportResults(Conn, agentId, TestMode).GetReportResults(reportresults);
        }

        [WebMethod]
        public string SystemConfig(string agentId, string config)
        {
            return new SystemConfig(Conn, agentId, TestMode).SendEncodedSystemConfigToServer(IpAdr, config);
        }

        [WebMethod]
        public XmlNode UniqueCheck(XmlNode validate)
        {
            return new UniqueCheck(Conn, TestMode).Execute(validate);
        }

        [WebMethod]
        public XmlNode UniqueCommit(XmlNode commit)
        {
            return new UniqueCommit(Conn, TestMode).Execute(commit);
        }

        [WebMethod]
        public XmlNode VersionInfo(int version)
        {
            return new VersionInfo(Conn, version, TestMode).GetVersionInfo();
        }

        [WebMethod]
        public string PlusVersion()
        {
            // global:: is needed because inside Service the name PlusVersion means this method,
            // not the class.
            return global::AgentCenter.PlusVersion.GetPlusVersion(Conn);
        }

        [WebMethod]
        public int InventoryCount(string agentId)
        {
            // InventoryCount is the only job here built without TestMode.
            return new InventoryCount(Conn, agentId).GetInventoryCount();
        }
    }
}
