using System;
using System.Data.SqlClient;

namespace DraroRo.Toolkit.Security.SecureSession {
	/// <summary>
	/// Server implementation of session handling.
	/// </summary>
	public class ServerSessionInfo : SessionInfo {
		/// <summary>
		/// Default number of seconds a session is active without activity
		/// </summary>
		public const int DefaultExpiration = 300;
		/// <summary>
		/// Three different states of a session
		/// </summary>
		public enum SessionState {
			/// <summary>open but not yet secured, operable until time expires</summary>
			Open = 1,
			/// <summary>secured, operable and can be extended</summary>
			Secure = 2,
			/// <summary>ended; no encryption, no operations, only useful for logging/cleanup</summary>
			Closed = 3,
		}
		/// <summary>
		/// Starts Open; within this class only Load changes it.
		/// </summary>
		protected SessionState state_;
		protected System.DateTime expires_;
		protected int expiration_;
		public ServerSessionInfo() {
			state_ = SessionState.Open;
			// Set through the property so that expires_ is stamped as well.
			Expiration = DefaultExpiration;
		}
		/// <summary>
		/// The id is passed as 0; CreatePrimary assigns the real one. The hash fields stay unset
		/// until Load.
		/// </summary>
		public ServerSessionInfo(bool extended, int level, int challenge, int expiration, EncryptionType et, string serverkey, string clientkey) : base(0, extended, level, challenge, et, serverkey, clientkey) {
			state_ = SessionState.Open;
			Expiration = expiration;
		}
		/// <summary>
		/// The session state
		/// </summary>
		public SessionState State { 
			get { return state_; } 
		}
		/// <summary>
		/// How long until the session expires
		/// </summary>
		public int Expiration { 
			get { return expiration_; } 
			// Every set restarts the clock from now: 300 means five minutes from the set, and 0
			// means already expired.
			set {
				expiration_ = value; 
				expires_ = System.DateTime.Now.AddSeconds(expiration_);
			}
		}
		/// <summary>
		/// When the session expires
		/// </summary>
		public System.DateTime Expires { 
			get { return expires_; } 
		}
		/// <summary>
		/// Load a session from database
		/// </summary>
		public void Load(SqlDataReader dr) {
			// Column names must match the result set exactly. GetString and the other typed
			// getters throw on NULL.
			id_ = dr.GetInt32(dr.GetOrdinal("SessionId"));
			extended_ = dr.GetBoolean(dr.GetOrdinal("extended"));
			// The cast accepts any integer, even one outside the three defined states.
			state_ = (SessionState)dr.GetInt32(dr.GetOrdinal("state"));
			level_ = dr.GetInt32(dr.GetOrdinal("release"));
			challenge_ = dr.GetInt32(dr.GetOrdinal("challenge"));
			// expires_ comes from the row, but expiration_ is left as it was.
			expires_ = dr.GetDateTime(dr.GetOrdinal("expires"));
			this.EncryptionType_ = (EncryptionType)dr.GetInt32(dr.GetOrdinal("EncryptionType"));
			this.ServerKey_ = dr.GetString(dr.GetOrdinal("ServerKey"));
			this.ClientKey_ = dr.GetString(dr.GetOrdinal("ClientKey"));
			this.HashType_ = (HashType)dr.GetInt32(dr.GetOrdinal("HashType"));
			this.ServerHash_ = dr.GetString(dr.GetOrdinal("ServerHash"));
			this.ClientHash_ = dr.GetString(dr.GetOrdinal("ClientHash"));
		}
	}
}
