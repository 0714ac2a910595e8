using System;
using System.Web.Services;
using System.Xml;
using DraroRo.AgentCenter;
using DraroRo.Toolkit;
using DraroRo.Toolkit.Security;
using DraroRo.Toolkit.Security.SecureSession;

namespace AgentCenter
{
    /// <summary>
    /// The service the agents call; each method hands its call to the class of its job.
    /// </summary>
    [WebService(Namespace="http://services.example/AgentCenter/")]
    public class Service : WebService
    {
        private SqlConn conn;

        private SqlConn Conn
        {
            get
            {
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

        private string IpAdr
        {
            get { return Context.Request.UserHostAddress; }
        }

        protected override void Dispose(bool disposing)
        {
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
            return global::AgentCenter.PlusVersion.GetPlusVersion(Conn);
        }

        [WebMethod]
        public int InventoryCount(string agentId)
        {
            return new InventoryCount(Conn, agentId).GetInventoryCount();
        }

        /// <summary>
        /// Opens a secure session and answers its id, challenge phrase and server pad.
        /// </summary>
        [WebMethod]
        public XmlNode OpenSession(bool extended, int level, string clientKey)
        {
            Challenge challenge = new Challenge();
            ServerSessionInfo si = new SessionManager(Conn).CreateIt(extended, level, challenge.Index,
                ServerSessionInfo.DefaultExpiration, EncryptionType.Scramble, new CryptoScramble().FullKey, clientKey);
            XmlElement session = MethodBase.BlankDocument("session", 1, MethodBase.ok).DocumentElement;
            session.SetAttribute("id", si.SessionId.ToString());
            session.SetAttribute("challenge", challenge.ChallengePhrase);
            session.SetAttribute("key", si.ServerKey);
            return session;
        }

        /// <summary>
        /// Secures the session when the response answers its challenge; throws otherwise.
        /// </summary>
        [WebMethod]
        public void SecureSession(int sessionId, string response)
        {
            SessionManager sm = new SessionManager(Conn);
            ServerSessionInfo si = sm.RetrieveIt(sessionId);
            if (si.SessionId == 0)
                throw new ApplicationException("Session invalid.");
            new Challenge(si.Challenge, response);
            sm.SecureIt(si);
        }

        [WebMethod]
        public void EndSession(int sessionId)
        {
            SessionManager sm = new SessionManager(Conn);
            sm.RemoveIt(sm.RetrieveIt(sessionId));
        }
    }
}
