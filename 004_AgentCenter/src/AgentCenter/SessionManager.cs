using System.Security.Cryptography;
using System.Web;
using System.Data.SqlClient;
using DraroRo.Toolkit.Security.SecureSession;

namespace AgentCenter
{
    /// <summary>
    /// Session information of an agent, derived from ServerSessionInfo.
    /// </summary>
    public class AgentSessionInfo : ServerSessionInfo
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AgentSessionInfo()
        {
        }

        /// <summary>
        /// Full constructor for minting a new object.
        /// </summary>
        public AgentSessionInfo(bool extended, int level, int challenge,
            int expiration, DraroRo.Toolkit.Security.EncryptionType et, string serverkey, string clientkey)
            : base(extended, level, challenge, expiration, et, serverkey, clientkey)
        {
        }
    }

    /// <summary>
    /// Derived Species of SessionInfoManagerSql for agent sessions.
    /// Implements the virtual methods for database access.
    /// </summary>
    public class SessionManager :  SessionInfoManagerSql
    {
        public SessionManager(DraroRo.Toolkit.SqlConn conn)
            : base(conn)
        {
        }

        public override DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo CreateIt(bool extended, int level,
            int challenge, int expiration, DraroRo.Toolkit.Security.EncryptionType et, string serverkey, string clientkey)
        {
            AgentSessionInfo si = new AgentSessionInfo(extended, level,
                challenge, expiration, et, serverkey, clientkey);
            // The session object is built first and then stored as the primary session record.
            CreatePrimary(si);
            return si;
        }

        public override DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo RetrieveIt(int id)
        {
            AgentSessionInfo si = new AgentSessionInfo();

            RetrievePrimary(si, id);

            return si;
        }

        public override void SecureIt(DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo si)
        {
            SecurePrimary(si);
        }

        public override void UpdateIt(DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo si)
        {
            //
            // Agents don't update their session, they just use it.
            //
        }

        public override void EndIt(DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo si)
        {
            EndPrimary(si);
        }

        public override void RemoveIt(DraroRo.Toolkit.Security.SecureSession.ServerSessionInfo si)
        {
            RemovePrimary(si);
        }

        /// <summary>
        /// Expired agent sessions are never cleaned up by this manager.
        /// </summary>
        public override void CheckExpirations()
        {
            //
            // Do nothing
            // 
        }
    }
}
