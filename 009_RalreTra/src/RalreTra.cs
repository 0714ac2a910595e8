/*
 * Runs SQL Server stored procedures on behalf of derived classes. DatabaseConfiguration builds one
 * connection string for the whole process, reads it from the local machine registry with a
 * localhost default, and caches it; each Database instance makes its single SqlConnection from
 * that string. Callers fill a SqlParameterBuilder, which always carries @ResultCode and
 * @ResultText in/out parameters, and pass it to ExecuteDataSet, ExecuteNonQuery or ExecuteScalar.
 * Each of these adds the parameters to a stored-procedure command, runs it, reads the two output
 * values back from the builder and records them as the instance's ResultCode and ResultText.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;

public class DatabaseConfiguration
{
	/// <summary>
	/// Connection string shared by all callers in the process; an empty value means it has not been
	/// resolved yet.
	/// </summary>
	private static string m_ConnectionString = "";

	public static string ConnectionString()
	{
		string functionReturnValue = null;
		string l_ServerName = null;
		string l_DatabaseName = null;
		RegistryKey l_RegistryKey = null;

		try
		{
			// The registry is read while the cached value is blank or whitespace, which is
			// normally only the first call; later calls return the cached string.
			if (m_ConnectionString.Trim().Length == 0)
			{

				l_ServerName = "localhost";
				l_DatabaseName = "PLUS";

				// The key is opened read-only, and a missing key yields null, so the localhost
				// integrated-security default is used.
				l_RegistryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Draroro.com\Gravitix", false);
				string l_Default = "data source=" + l_ServerName + ";initial catalog=" + l_DatabaseName + ";integrated security=SSPI;";
				// When the key exists but has no sNetConnect value, GetValue returns l_Default, so
				// the default applies here too. A registry value replaces the whole connection
				// string, not just the server or database part.
				m_ConnectionString = l_RegistryKey == null ? l_Default : l_RegistryKey.GetValue("sNetConnect", l_Default).ToString();
			}

			functionReturnValue = m_ConnectionString;
		}
		catch (Exception ex)
		{
			throw ex;
		}

		return functionReturnValue;
	}


}

namespace RalreTra
{
public class Database : IDisposable
{
	/// <summary>
	/// One connection is shared by every Execute call on this instance, and each call opens and
	/// closes it around its command. Calls on one instance therefore must not overlap, since
	/// opening an already open SqlConnection throws.
	/// </summary>
	protected SqlConnection p_SqlConnection;

	#region " Delegates. Events "
	/// <summary>
	/// Uses for reporting about status
	/// </summary>
	public class StatusEventArgs : EventArgs
	{
		private string caption = "";
		public StatusEventArgs(string caption)
		{
			this.caption = caption;
		}

		/// <summary>
		/// Gets string with status status
		/// </summary>
		public string Caption
		{
			get { return caption; }
		}
	}
	public delegate void StatusDelegate(object sender, StatusEventArgs statusEventArgs);
	#endregion


	#region " Events "
	/// <summary>
	/// Backing delegate for OnStatusChange; it stays null until a handler is added.
	/// </summary>
	private StatusDelegate _StatusChange;
	/// <summary>
	/// Generated on any status changed
	/// </summary>
	public event StatusDelegate OnStatusChange
	{
		add
		{
			_StatusChange += value;
		}
		remove
		{
			_StatusChange -= value;
		}
	}
	#endregion

	#region " Properties "
	/// <summary>
	/// Outcome of the most recent call that reached PersistResults; it stays 0 and empty until such
	/// a call completes.
	/// </summary>
	private int m_ResultCode = 0;
	public int ResultCode
	{
		get { return m_ResultCode; }
	}

	private string m_ResultText = "";
	public string ResultText
	{
		get { return m_ResultText; }
	}
	#endregion

	#region " Methods "
	/// <summary>
	/// Uses the cached connection string; the connection is created closed and is opened only
	/// inside the Execute methods.
	/// </summary>
	public Database()
	{
		p_SqlConnection = new SqlConnection(DatabaseConfiguration.ConnectionString());
	}

	/// <summary>
	/// Builds a connection string from explicit parts and replaces p_SqlConnection with a
	/// connection made from it. Each argument is trimmed, so none may be null. For example, ("",
	/// "Sales", "", "x") gives DataSource localhost with integrated security, and the password is
	/// ignored because the username is blank.
	/// </summary>
	private void Init(string server, string database, string username, string password)
	{
		server = server.Trim();
		database = database.Trim();
		username = username.Trim();
		password = password.Trim();

		string sSql = "";
		if (server.Length == 0)
		{
			server = "localhost";
		}
		SqlConnectionStringBuilder connectionStringBuilder = new SqlConnectionStringBuilder();
		connectionStringBuilder.DataSource = server;
		connectionStringBuilder.InitialCatalog = database;
		if (username.Trim().Length == 0)
		{
			connectionStringBuilder.IntegratedSecurity = true;
		}
		else
		{
			connectionStringBuilder.UserID = username;
			connectionStringBuilder.Password = password;
		}
		sSql = connectionStringBuilder.ConnectionString;
		p_SqlConnection = new SqlConnection(sSql);
	}
	#endregion

	#region " Protected Members "

	protected DataSet ExecuteDataSet(out int resultCode, out string resultText, string storedProcedureName)
	{
		DataSet dataSet = ExecuteDataSet(out resultCode, out resultText, storedProcedureName, new SqlParameterBuilder());
		return dataSet;
	}

	protected DataSet ExecuteDataSet(out int resultCode, out string resultText, string storedProcedureName, SqlParameterBuilder sqlParameterBuilder)
	{
		DataSet dataSet = new DataSet();
		ExecuteDataSet(out resultCode, out resultText, dataSet, storedProcedureName, sqlParameterBuilder);
		if (resultCode != 0)
		{
			return new DataSet();
		}
		dataSet.Tables[0].TableName = "Results";
		return dataSet;
	}

	protected DataSet ExecuteDataSet(out int resultCode, out string resultText, DataSet dataSet, string storedProcedureName)
	{
		return ExecuteDataSet(out resultCode, out resultText, dataSet, storedProcedureName, new SqlParameterBuilder());
	}

	/// <summary>
	/// Fill opens and closes the connection itself when it is closed, so no explicit Open is
	/// needed. Exceptions from Fill propagate to the caller, and PersistResults is then not
	/// reached.
	/// </summary>
	protected DataSet ExecuteDataSet(out int resultCode, out string resultText, DataSet dataSet, string storedProcedureName, SqlParameterBuilder sqlParameterBuilder)
	{
		int i = 0;

		SqlCommand sqlCommand = new SqlCommand(storedProcedureName, p_SqlConnection);
		sqlCommand.CommandType = CommandType.StoredProcedure;

		SqlDataAdapter dataAdapter = new SqlDataAdapter(sqlCommand);
		for (i = 0; i <= sqlParameterBuilder.Parameters.Length - 1; i++)
		{
			dataAdapter.SelectCommand.Parameters.Add(sqlParameterBuilder.Parameters[i]);
		}

		DumpDataAdapter(dataAdapter);

		// Output parameter values are available only after the result reader closes, which Fill
		// does before returning; that is why the result code is read after this call.
		dataAdapter.Fill(dataSet, "Results");
		resultCode = sqlParameterBuilder.ResultCode;
		resultText = sqlParameterBuilder.ResultText;

		PersistResults(resultCode, resultText);

		return dataSet;
	}

	protected void ExecuteNonQuery(out int resultCode, out string resultText, string storedProcedureName)
	{
		ExecuteNonQuery(out resultCode, out resultText, storedProcedureName, new SqlParameterBuilder());
	}

	/// <summary>
	/// Unlike the other Execute methods, this one catches failures: resultCode becomes -1 and
	/// resultText the exception message. PersistResults is skipped in that case, so the ResultCode
	/// and ResultText properties keep the previous call's values.
	/// </summary>
	protected void ExecuteNonQuery(out int resultCode, out string resultText, string storedProcedureName, SqlParameterBuilder sqlParameterBuilder)
	{
		int i = 0;

		SqlCommand sqlCommand = new SqlCommand(storedProcedureName, p_SqlConnection);
		sqlCommand.CommandType = CommandType.StoredProcedure;

		for (i = 0; i <= sqlParameterBuilder.Parameters.Length - 1; i++)
		{
			sqlCommand.Parameters.Add(sqlParameterBuilder.Parameters[i]);
		}

		try {
			DumpSqlCommand(sqlCommand);

			p_SqlConnection.Open();
			sqlCommand.ExecuteNonQuery();

			resultCode = sqlParameterBuilder.ResultCode;
			resultText = sqlParameterBuilder.ResultText;
			PersistResults(resultCode, resultText);
		}
		catch (Exception Ex)
		{
			resultCode = -1;
			resultText = Ex.Message;
		}
		finally
		{
			// Runs on both success and failure, so the shared connection is closed before the next
			// call.
			p_SqlConnection.Close();
		}
	}

	protected System.Object ExecuteScalar(out int resultCode, out string resultText, string storedProcedureName)
	{
		return ExecuteScalar(out resultCode, out resultText, storedProcedureName, new SqlParameterBuilder());
	}

	/// <summary>
	/// Returns the first column of the first row, or null when the procedure returns no rows.
	/// Exceptions are not caught: the finally block closes the connection and the exception then
	/// reaches the caller.
	/// </summary>
	protected System.Object ExecuteScalar(out int resultCode, out string resultText, string storedProcedureName, SqlParameterBuilder sqlParameterBuilder)
	{
		int i = 0;

		SqlCommand sqlCommand = new SqlCommand(storedProcedureName, p_SqlConnection);
		sqlCommand.CommandType = CommandType.StoredProcedure;
		for (i = 0; i <= sqlParameterBuilder.Parameters.Length - 1; i++)
		{
			sqlCommand.Parameters.Add(sqlParameterBuilder.Parameters[i]);
		}

		try
		{
			DumpSqlCommand(sqlCommand);

			p_SqlConnection.Open();
			System.Object functionReturnValue = sqlCommand.ExecuteScalar();
			resultCode = sqlParameterBuilder.ResultCode;
			resultText = sqlParameterBuilder.ResultText;
			PersistResults(resultCode, resultText);

			return functionReturnValue;
		}
		finally
		{
			p_SqlConnection.Close();
		}
	}

	private void DumpSqlCommand(SqlCommand sqlCommand)
	{
	}

	private void DumpDataAdapter(SqlDataAdapter dataAdapter)
	{
	}


	/// <summary>
	/// Copies the latest outcome into the instance's ResultCode and ResultText properties.
	/// </summary>
	private void PersistResults(int resultCode, string resultText)
	{
		m_ResultCode = resultCode;
		m_ResultText = resultText;
	}


	/// <summary>
	/// Raising OnStatusChange event
	/// </summary>
	protected void RaiseStatusChange(string caption)
	{
		StatusEventArgs e = new StatusEventArgs(caption);

		// With no handlers attached, the status change is dropped.
		if (_StatusChange != null)
		{
			_StatusChange(this, e);
		}
	}
	#endregion

	#region " Public Members "

	public sealed class SqlParameterBuilder
	{
		ArrayList m_ArrayList = new ArrayList();
		SqlParameter m_ResultCode = null;
		SqlParameter m_ResultText = null;

		public SqlParameterBuilder()
		{
			m_ResultCode = CreateInt32("@ResultCode", 0, true);
			m_ResultText = CreateString("@ResultText", 500, "", true);
		}

		public int ResultCode
		{
			// Reads the value the procedure wrote back after execution; before execution this is
			// the initial 0.
			get { return (int)m_ResultCode.Value; }
		}

		public string ResultText
		{
			get { return (string)m_ResultText.Value; }
		}

		public SqlParameter CreateDateTime(string ParamName, DateTime val)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.DateTime);
			SqlParam.Direction = ParameterDirection.Input;
			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val;
			}
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateDateTime(string ParamName)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.DateTime);
			SqlParam.Direction = ParameterDirection.Input;
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateInt32(string ParamName)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.Int);
			SqlParam.Direction = ParameterDirection.Input;
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateInt32(string ParamName, int val)
		{
			return CreateInt32(ParamName, val, false);
		}

		public SqlParameter CreateInt32(string ParamName, int val, bool output)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.Int);
			if (output)
			{
				SqlParam.Direction = ParameterDirection.InputOutput;
			}
			else
			{
				SqlParam.Direction = ParameterDirection.Input;
			}

			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val;
			}
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateString(string ParamName, int size, System.Object val)
		{
			return CreateString(ParamName, size, val, false);
		}

		/// <summary>
		/// The value is sent as its ToString text in a varchar of the given size. val must not be
		/// null, because GetType is called on it.
		/// </summary>
		public SqlParameter CreateString(string ParamName, int size, System.Object val, bool output)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.VarChar, size);
			if (output)
			{
				SqlParam.Direction = ParameterDirection.InputOutput;
			}
			else
			{
				SqlParam.Direction = ParameterDirection.Input;
			}

			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val.ToString();
			}

			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateString(string ParamName, System.Object val)
		{
			return CreateString(ParamName, val, false);
		}

		/// <summary>
		/// The size comes from the text length; for example, val 12345 becomes "12345" with Size 5.
		/// When output is true, that size also limits how much text the procedure can return.
		/// </summary>
		public SqlParameter CreateString(string ParamName, System.Object val, bool output)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.VarChar);
			if (output)
			{
				SqlParam.Direction = ParameterDirection.InputOutput;
			}
			else
			{
				SqlParam.Direction = ParameterDirection.Input;
			}

			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val.ToString();
				SqlParam.Size = val.ToString().Length;
			}

			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateUnicodeString(string ParamName, int size, System.Object val)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.NVarChar, size);
			SqlParam.Direction = ParameterDirection.Input;

			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val.ToString();
			}

			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateGuid(string ParamName, System.Guid val)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.UniqueIdentifier);
			SqlParam.Direction = ParameterDirection.Input;
			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val;
			}
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateBoolean(string ParamName, bool val)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.Int);
			SqlParam.Direction = ParameterDirection.Input;
			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = val;
			}
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		public SqlParameter CreateBoolean(string ParamName)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.Int);
			SqlParam.Direction = ParameterDirection.Input;
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		/// <summary>
		/// val must be text that the System.Guid constructor accepts, otherwise a FormatException
		/// is thrown here.
		/// </summary>
		public SqlParameter CreateUniqueIdentifier(string ParamName, string val)
		{
			SqlParameter SqlParam = new SqlParameter(ParamName, SqlDbType.UniqueIdentifier);
			SqlParam.Direction = ParameterDirection.Input;
			SqlParam.Size = 16;

			if (val.GetType() != System.Type.GetType("System.DBNull"))
			{
				SqlParam.Value = new System.Guid(val);
			}
			m_ArrayList.Add(SqlParam);
			return SqlParam;
		}

		/// <summary>
		/// Builds a new array on each call, but it holds the same SqlParameter objects, so values
		/// the procedure writes back can be read through the builder afterward.
		/// </summary>
		public SqlParameter[] Parameters
		{
			get
			{
				int i = 0;

				SqlParameter[] SqlParameters = new SqlParameter[m_ArrayList.Count];
				foreach (SqlParameter SqlParam in m_ArrayList.ToArray())
				{
					SqlParameters.SetValue(SqlParam, i++);
				}
				return SqlParameters;
			}
		}
	}
	#endregion

	#region " IDisposable Members "

	/// <summary>
	/// Any exception thrown while disposing the connection is swallowed.
	/// </summary>
	public void Dispose()
	{
		try
		{
			p_SqlConnection.Dispose();
		}
		catch
		{
		}
	}

	#endregion

}

}
