using System.Data.SqlClient;

namespace DraroRo.Toolkit.Security.SecureSession {
	/// <summary>
	/// Session information contains data that persists throughout the life of the agent.
	/// </summary>
	public abstract class SessionInfo {
		/// <summary>
		/// Protected so that ServerSessionInfo.Load can fill the fields directly.
		/// </summary>
		protected int id_;
		protected bool extended_;
		protected int level_;
		protected int challenge_;
		protected EncryptionType EncryptionType_;
		protected string ServerKey_;
		protected string ClientKey_;
		protected HashType HashType_;
		protected string ServerHash_;
		protected string ClientHash_;
		/// <summary>
		/// Constructor
		/// </summary>
		public SessionInfo() {
			// Id 0 means no persisted session yet.
			id_ = 0;
			// Defaults to release level 1.
			level_ = 1;
			EncryptionType_ = EncryptionType.Scramble;
			HashType_ = HashType.PLC;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public SessionInfo(int id, bool extended, int level, int challenge, EncryptionType et, string serverkey, string clientkey) {
			id_ = id;
			extended_ = extended;
			level_ = level;
			challenge_ = challenge;
			EncryptionType_ = et;
			ServerKey_ = serverkey;
			ClientKey_ = clientkey;
			// The hash type is not a parameter, so every session built this way hashes with PLC.
			HashType_ = HashType.PLC;
		}
		/// <summary>
		/// The unique "serial number" assigned to a unique instance of a session
		/// </summary>
		public int SessionId { 
			get { return id_; } 
			// Settable so that persistence can write back the database-assigned id.
			set { id_ = value; }
		}
		/// <summary>
		/// Whether or not the session supports extended-protocol client/servers
		/// </summary>
		public bool Extended { 
			get { return extended_; } 
		}
		/// <summary>
		/// The common release level is to allow newer agents to work with older servers
		/// </summary>
		public int CommonReleaseLevel { 
			get { return level_; } 
		}
		/// <summary>
		/// Each session is given a challenge for 2-way authentication
		/// </summary>
		public int Challenge { 
			get { return challenge_; } 
		}
		/// <summary>
		/// The right side (c->s), left side (s->c) pad to use
		/// </summary>
		public EncryptionType EncryptionType { 
			get { return EncryptionType_; } 
		}
		/// <summary>
		/// Server pad
		/// </summary>
		public string ServerKey { 
			get { return ServerKey_; } 
		}
		/// <summary>
		/// Client pad
		/// </summary>
		public string ClientKey { 
			get { return ClientKey_; } 
		}
		/// <summary>
		/// The hashing algorithm used to hash passwords received by a particular session
		/// </summary>
		public HashType HashType { 
			get { return HashType_; } 
		}
		/// <summary>
		/// Server hashing key
		/// </summary>
		public string ServerHashKey { 
			get { return ServerHash_; } 
		}
		/// <summary>
		/// Client hashing key
		/// </summary>
		public string ClientHashKey { 
			get { return ClientHash_; } 
		}
	}
}
