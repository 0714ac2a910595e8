// Stands in for Microsoft.ApplicationBlocks.Data.SqlHelper (Data Access Application Block v2),
// which no package registry here serves. Only the four members DBHelper calls: the procedure's
// parameters are discovered (SqlCommandBuilder.DeriveParameters, cached) and the values assigned
// by position; values past the procedure's parameters must be null and are dropped.
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
	public sealed class SqlHelper
	{
		private static Hashtable paramCache = Hashtable.Synchronized(new Hashtable());

		private SqlHelper() {}

		public static SqlDataReader ExecuteReader(SqlConnection connection, string spName, params object[] parameterValues)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			SqlCommand cmd = PrepareCommand(connection, spName, parameterValues);
			bool mustClose = false;
			if (connection.State != ConnectionState.Open)
			{
				connection.Open();
				mustClose = true;
			}
			try
			{
				SqlDataReader dr = cmd.ExecuteReader();
				cmd.Parameters.Clear();
				return dr;
			}
			catch
			{
				if (mustClose) connection.Close();
				throw;
			}
		}

		public static DataSet ExecuteDataset(string connectionString, string spName, params object[] parameterValues)
		{
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				SqlCommand cmd = PrepareCommand(connection, spName, parameterValues);
				DataSet ds = new DataSet();
				new SqlDataAdapter(cmd).Fill(ds);
				cmd.Parameters.Clear();
				return ds;
			}
		}

		public static int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
		{
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				SqlCommand cmd = PrepareCommand(connection, spName, parameterValues);
				connection.Open();
				int retval = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
				return retval;
			}
		}

		public static object ExecuteScalar(string connectionString, string spName, params object[] parameterValues)
		{
			using (SqlConnection connection = new SqlConnection(connectionString))
			{
				SqlCommand cmd = PrepareCommand(connection, spName, parameterValues);
				connection.Open();
				object retval = cmd.ExecuteScalar();
				cmd.Parameters.Clear();
				return retval;
			}
		}

		private static SqlCommand PrepareCommand(SqlConnection connection, string spName, object[] parameterValues)
		{
			if (spName == null || spName.Length == 0) throw new ArgumentNullException("spName");
			SqlCommand cmd = new SqlCommand(spName, connection);
			cmd.CommandType = CommandType.StoredProcedure;
			if (parameterValues == null || parameterValues.Length == 0) return cmd;

			SqlParameter[] commandParameters = GetSpParameterSet(connection, spName);
			int count = parameterValues.Length;
			while (count > commandParameters.Length && parameterValues[count - 1] == null) count--;
			if (count != commandParameters.Length) throw new ArgumentException("Parameter count does not match Parameter Value count.");
			for (int i = 0; i < count; i++)
			{
				object value = parameterValues[i];
				if (value is IDbDataParameter) value = ((IDbDataParameter)value).Value;
				commandParameters[i].Value = (value == null) ? DBNull.Value : value;
				cmd.Parameters.Add(commandParameters[i]);
			}
			return cmd;
		}

		private static SqlParameter[] GetSpParameterSet(SqlConnection connection, string spName)
		{
			string hashKey = connection.ConnectionString + ":" + spName;
			SqlParameter[] cached = (SqlParameter[])paramCache[hashKey];
			if (cached == null)
			{
				using (SqlConnection clonedConnection = (SqlConnection)((ICloneable)connection).Clone())
				{
					SqlCommand cmd = new SqlCommand(spName, clonedConnection);
					cmd.CommandType = CommandType.StoredProcedure;
					clonedConnection.Open();
					SqlCommandBuilder.DeriveParameters(cmd);
					if (cmd.Parameters.Count > 0 && cmd.Parameters[0].Direction == ParameterDirection.ReturnValue) cmd.Parameters.RemoveAt(0);
					cached = new SqlParameter[cmd.Parameters.Count];
					cmd.Parameters.CopyTo(cached, 0);
					cmd.Parameters.Clear();
				}
				paramCache[hashKey] = cached;
			}
			SqlParameter[] clone = new SqlParameter[cached.Length];
			for (int i = 0; i < cached.Length; i++) clone[i] = (SqlParameter)((ICloneable)cached[i]).Clone();
			return clone;
		}
	}
}
