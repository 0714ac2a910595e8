/*
 * Defines the operations a store of server sessions offers: create, fetch by id, mark secured,
 * update, end, remove and sweep expired entries. The SQL variant keeps a connection wrapper and
 * offers protected helpers that each run one stored procedure with the session fields as typed
 * parameters. For creation, the helper reads the new id back from an output parameter. Only
 * subclasses can call these helpers. The in-memory variant routes RemoveIt through its own Remove,
 * keyed by id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DraroRo.Toolkit.Security.SecureSession {
	/// <summary>
	/// Abstract class so we can switch implementations easily
	/// </summary>
	public abstract class SessionInfoManager {
		/// <summary>
		/// Creates a session for the current context
		/// </summary>
		public abstract ServerSessionInfo CreateIt(bool extended, int level, int challenge, int expiration, EncryptionType et, string serverkey, string clientkey);
		/// <summary>
		/// Retrieves a session from persistance
		/// </summary>
		public abstract ServerSessionInfo RetrieveIt(int id);
		/// <summary>
		/// Turns a session into a secured one
		/// </summary>
		public abstract void SecureIt(ServerSessionInfo session);
		/// <summary>
		/// Updates a session
		/// </summary>
		public abstract void UpdateIt(ServerSessionInfo session);
		/// <summary>
		/// End an already secured, now communicating session
		/// </summary>
		public abstract void EndIt(ServerSessionInfo session);
		/// <summary>
		/// End and remove a session
		/// </summary>
		public abstract void RemoveIt(ServerSessionInfo session);
		/// <summary>
		/// Visits memory and kills off expired sessions
		/// </summary>
		public abstract void CheckExpirations();
	}

	/// <summary>
	/// Abstract class for persisting with a database
	/// </summary>
	public abstract class SessionInfoManagerSql : SessionInfoManager {
		private SqlConn conn_;
		/// <summary>
		/// The wrapper is held for the manager's lifetime, and every helper builds its command on
		/// Connection.Connection.
		/// </summary>
		public SessionInfoManagerSql(SqlConn conn) {
			conn_ = conn;
		}
		protected SqlConn Connection { 
			get { return conn_; } 
		}
		protected void CreatePrimary(ServerSessionInfo si) {
			// SessionId is zeroed first, so a session whose insert fails keeps id 0 instead of an
			// earlier id.
			si.SessionId = 0;
			SqlCommand cmd = new SqlCommand("spSecureSessionCreate", Connection.Connection);
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			SqlParameter p;
			p = cmd.Parameters.Add("@extended", System.Data.SqlDbType.Bit);
			p.Value = si.Extended;
			// Release level and challenge are sent as TinyInt, so their values must fit that SQL
			// type's 0..255 range.
			p = cmd.Parameters.Add("@release", System.Data.SqlDbType.TinyInt);
			p.Value = si.CommonReleaseLevel;
			p = cmd.Parameters.Add("@challenge", System.Data.SqlDbType.TinyInt);
			p.Value = si.Challenge;
			// Creation sends the lifetime in seconds, while SecurePrimary and EndPrimary send the
			// absolute Expires time.
			p = cmd.Parameters.Add("@expiration", System.Data.SqlDbType.Int);
			p.Value = si.Expiration;
			p = cmd.Parameters.Add("@EncryptionType", System.Data.SqlDbType.TinyInt);
			p.Value = (int)si.EncryptionType;
			p = cmd.Parameters.Add("@ServerKey", System.Data.SqlDbType.VarChar);
			p.Value = si.ServerKey;
			p = cmd.Parameters.Add("@ClientKey", System.Data.SqlDbType.VarChar);
			p.Value = si.ClientKey;
			// Output parameter that the procedure fills with the new session's id. It is read back
			// after execution.
			p = cmd.Parameters.Add("@SessionId", System.Data.SqlDbType.Int);
			p.Direction = System.Data.ParameterDirection.Output;
			p.Value = 0;
			cmd.ExecuteNonQuery();
			si.SessionId = (int)p.Value;
		}
		protected void RetrievePrimary(ServerSessionInfo si, int id) {
			// If the procedure returns no row, Load is skipped and si keeps SessionId 0, which
			// lets the caller tell that the id was not found.
			si.SessionId = 0;
			SqlDataReader dr = null;
			try {
				SqlCommand cmd = new SqlCommand("spSecureSessionGet", Connection.Connection);
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				SqlParameter p;
				p = cmd.Parameters.Add("@SessionId", System.Data.SqlDbType.Int);
				p.Value = id;
				dr = cmd.ExecuteReader();
				if(dr.HasRows) {
					dr.Read();
					si.Load(dr);
				}
			} finally {
				// The reader is closed on every path, including when Load throws on a missing
				// column or a null value.
				if(dr != null && !dr.IsClosed) dr.Close();
			}
		}
		protected void SecurePrimary(ServerSessionInfo si) {
			SqlCommand cmd = new SqlCommand("spSecureSessionSecure", Connection.Connection);
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			SqlParameter p;
			p = cmd.Parameters.Add("@SessionId", System.Data.SqlDbType.Int);
			p.Value = si.SessionId;
			p = cmd.Parameters.Add("@expires", System.Data.SqlDbType.DateTime);
			p.Value = si.Expires;
			p = cmd.Parameters.Add("@EncryptionType", System.Data.SqlDbType.TinyInt);
			p.Value = (int)si.EncryptionType;
			p = cmd.Parameters.Add("@ServerKey", System.Data.SqlDbType.VarChar);
			p.Value = si.ServerKey;
			p = cmd.Parameters.Add("@ClientKey", System.Data.SqlDbType.VarChar);
			p.Value = si.ClientKey;
			p = cmd.Parameters.Add("@HashType", System.Data.SqlDbType.TinyInt);
			p.Value = (int)si.HashType;
			p = cmd.Parameters.Add("@ServerHash", System.Data.SqlDbType.VarChar);
			p.Value = si.ServerHashKey;
			p = cmd.Parameters.Add("@ClientHash", System.Data.SqlDbType.VarChar);
			p.Value = si.ClientHashKey;
			cmd.ExecuteNonQuery();
		}
		protected void EndPrimary(ServerSessionInfo si) {
			SqlCommand cmd = new SqlCommand("spSecureSessionEnd", Connection.Connection);
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			SqlParameter p;
			p = cmd.Parameters.Add("@SessionId", System.Data.SqlDbType.Int);
			p.Value = si.SessionId;
			p = cmd.Parameters.Add("@expires", System.Data.SqlDbType.DateTime);
			p.Value = si.Expires;
			cmd.ExecuteNonQuery();
		}
		protected void RemovePrimary(ServerSessionInfo si) {
			// Setting Expiration to 0 moves Expires to the current time, so the end call that
			// follows records the session as expiring now. Swapping these two lines would store
			// the old expiry instead.
			si.Expiration = 0;
			EndPrimary(si);
		}
	}

	/// <summary>
	/// Abstract class for persisting in memory
	/// </summary>
	public abstract class SessionInfoManagerMem : SessionInfoManager {
		/// <summary>
		/// The next serial id as used by the abstract class
		/// </summary>
		protected abstract int NextId { get; }
		/// <summary>
		/// Constructor
		/// </summary>
		public SessionInfoManagerMem() {
		}
		protected void Add(object obj) {
		}
		protected object this[int id] { 
			get { return 0; } 
		}
		protected void Remove(int id) {
		}
		/// <summary>
		/// Removal is keyed by the session's id alone.
		/// </summary>
		public override void RemoveIt(ServerSessionInfo si) {
			Remove(si.SessionId);
		}
		public override void CheckExpirations() {
		}
	}
}
