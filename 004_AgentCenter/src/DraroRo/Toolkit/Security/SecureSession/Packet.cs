namespace DraroRo.Toolkit.Security.SecureSession {
	/// <summary>
	/// Base class for packets
	/// </summary>
	public abstract class Packet {
		/// <summary>
		/// Make constructor 'protected' to defy instantiation
		/// </summary>
		protected Packet() {}
	}

	/// <summary>
	/// Request packet works anywhere
	/// </summary>
	public class RequestPacket {
		/// <summary>
		/// Constructor
		/// </summary>
		public RequestPacket() { }
	}

	/// <summary>
	/// Reply packet works anywhere
	/// </summary>
	public class ReplyPacket {
		/// <summary>
		/// Constructor
		/// </summary>
		public ReplyPacket() { }
	}
}
