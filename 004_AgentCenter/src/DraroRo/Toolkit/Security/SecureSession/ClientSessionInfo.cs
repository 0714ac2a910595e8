using System.Data.SqlClient;

namespace DraroRo.Toolkit.Security.SecureSession {
	/// <summary>
	/// Client implementation of session handling
	/// </summary>
	public class ClientSessionInfo : SessionInfo {
		/// <summary>
		/// Relies on the base defaults: id 0, level 1, Scramble encryption, PLC hashing.
		/// </summary>
		public ClientSessionInfo() {
		}
	}
}
