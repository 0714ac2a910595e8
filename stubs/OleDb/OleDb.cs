// Stand-in for System.Data.OleDb (OleDbConnection, OleDbCommand, OleDbDataReader), which Mono does
// not implement. The OLE DB connection string loses its Provider= part and the work is handed to
// System.Data.SqlClient, so it reaches the SQL Server stand-in.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal SqlConnection Sql = new SqlConnection();

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		/// <summary>
		/// Write-only here, unlike the real OleDbConnection.ConnectionString, which can be read
		/// back; a string without Provider= is accepted here, where the real class throws.
		/// </summary>
		public string ConnectionString
		{
			set
			{
				StringBuilder s = new StringBuilder();
				foreach (string part in (value == null ? "" : value).Split(';'))
				{
					string key = part.Split('=')[0].Trim().ToLower();
					if (key != "" && key != "provider" && key != "persist security info")
					{
						s.Append(part).Append(';');
					}
				}
				Sql.ConnectionString = s.ToString();
			}
		}

		public ConnectionState State
		{
			get { return Sql.State; }
		}

		public void Open()
		{
			Sql.Open();
		}

		public void Close()
		{
			Sql.Close();
		}
	}

	public class OleDbCommand
	{
		private SqlCommand Sql;

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			Sql = new SqlCommand(commandText, connection == null ? null : connection.Sql);
		}

		public CommandType CommandType
		{
			get { return Sql.CommandType; }
			set { Sql.CommandType = value; }
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(Sql.ExecuteReader());
		}

		public int ExecuteNonQuery()
		{
			return Sql.ExecuteNonQuery();
		}
	}

	public class OleDbDataReader
	{
		private SqlDataReader Sql;

		internal OleDbDataReader(SqlDataReader reader)
		{
			Sql = reader;
		}

		public object this[string name]
		{
			get { return Sql[name]; }
		}

		public bool Read()
		{
			return Sql.Read();
		}

		public void Close()
		{
			Sql.Close();
		}
	}
}
