using System.Data;
using System.Data.SqlClient;

namespace DraroRo.Toolkit {
	/// <summary>
	/// A database connection that opens itself when it is used.
	/// </summary>
	public class SqlConn {
		SqlConnection conn_;

		public SqlConn(string connectionString) {
			this.conn_ = new SqlConnection(connectionString);
		}

		/// <summary>
		/// The open connection; it is opened again when a user has closed it.
		/// </summary>
		public SqlConnection Connection {
			get {
				this.Open();
				return(this.conn_);
			}
		}

		public void Open() {
			if(this.conn_.State != ConnectionState.Open) this.conn_.Open();
		}

		public void Close() {
			this.conn_.Close();
		}
	}
}
