/*
 * Keeps one OLE DB connection and two strings set by callers. SQLOLEDBConnect must succeed before
 * ReadSQLValue or ExecuteSQLCommand, since both run on that connection. Every database method
 * swallows exceptions and reports failure as false or an empty string, so callers cannot tell an
 * error from an empty result.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace DalriVan
{
	/// <summary>
	/// Holds the database connection and the server data read at startup.
	/// </summary>
	public class Main
	{
		private OleDbConnection Connection = null;
		private string Server = "";
		private string Serial = "";

		public Main()
		{
		}

		public OleDbConnection SQLConnection
		{
			get { return Connection; }
		}

		public string PLUSServer
		{
			get { return Server; }
			set { Server = value; }
		}

		public string SerialNumber
		{
			get { return Serial; }
			set { Serial = value; }
		}

		public string AppTitle
		{
			get { return "DraroRo Diagnostic Tool"; }
		}

		public bool SQLOLEDBConnect(string ConnectionString)
		{
			try
			{
				// Each call stores a new connection before opening it, so after a failed open the
				// field holds the unopened connection.
				Connection = new OleDbConnection(ConnectionString);
				Connection.Open();
				return (Connection.State == ConnectionState.Open);
			}
			catch
			{
				return false;
			}
		}

		// Returns the named column of the first row, or "" when there is no row or the read fails.
		public string ReadSQLValue(string SQL, string ColumnName, CommandType Type)
		{
			string RESULT = "";
			try
			{
				OleDbCommand GetSQLValue = new OleDbCommand(SQL, Connection);
				GetSQLValue.CommandType = Type;
				OleDbDataReader DReader = GetSQLValue.ExecuteReader();
				if (DReader.Read())
				{
					// A NULL column also gives "", since DBNull converts to an empty string.
					RESULT = DReader[ColumnName].ToString();
				}
				DReader.Close();
			}
			catch
			{
				RESULT = "";
			}
			return RESULT;
		}

		public bool ExecuteSQLCommand(string SQL, CommandType Type)
		{
			try
			{
				OleDbCommand SQLCommand = new OleDbCommand(SQL, Connection);
				SQLCommand.CommandType = Type;
				// The affected-row count is dropped; true means only that no exception was thrown.
				SQLCommand.ExecuteNonQuery();
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
