using System;
using System.Data;
using System.Data.SqlClient;
using DraroRo.Components.DataAccessLayer;
using Microsoft.ApplicationBlocks.Data;

namespace DraroRo.PrivoRio
{
	// DBHelper class - Simple class containing a varity of helper functions for ADO.NET 
	public sealed class DBHelper
	{
		public DBHelper(){}

        #region type helpers
        // IN Parameter Helpers ///////////////////////////////////////////////////
        public static SqlParameter GetDateTimeInputParameter(string ParamName, object theDate)
        {
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.DateTime);
            tmpDBParm.Direction = ParameterDirection.Input;
            // A DBNull argument leaves Value unset, which AttachParameters later turns into
            // DBNull; a C# null argument throws NullReferenceException on GetType. The cast throws
            // InvalidCastException for anything that is not a boxed DateTime.
            if (theDate.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                tmpDBParm.Value = (DateTime)theDate;
            }//if (theDate.GetType() != ...
            return tmpDBParm;
        }//GetDateTimeInputParameter

        public static SqlParameter GetIntInputParameter(string ParamName, object IntValue)
        {
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.Int);
            tmpDBParm.Direction = ParameterDirection.Input;
            if (IntValue.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                // Only a boxed int unboxes here; a boxed long, short or string throws
                // InvalidCastException rather than converting.
                tmpDBParm.Value = (int)IntValue;
            }//if (IntValue.GetType() != ...
            return tmpDBParm;
        }//GetIntInputParameter

        public static SqlParameter GetUnicodeStringInputParameter(string ParamName, object Value)
        {
            
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.NVarChar);
            tmpDBParm.Direction = ParameterDirection.Input;
            if (Value.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                tmpDBParm.Value = Value.ToString();
                // Size is the string's current length, so an empty string gets size 0, which lets
                // the provider infer the size; for non-empty values the parameter is sized
                // exactly, and the SQL type length follows each value rather than the column.
                tmpDBParm.Size = Value.ToString().Length;
            }//if (Value.GetType() != ...
            return tmpDBParm;
        }//GetUnicodeStringInputParameter

        public static SqlParameter GetUnicodeStringInputParameter(string ParamName, int size, object Value)
        {

            // With an explicit size, a longer value is truncated to size characters when sent,
            // with no error.
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.NVarChar, size);
            tmpDBParm.Direction = ParameterDirection.Input;
            if (Value.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                tmpDBParm.Value = Value.ToString();
            }//if (Value.GetType() != ...
            return tmpDBParm;
        }//GetUnicodeStringInputParameter

        public static SqlParameter GetStringInputParameter(string ParamName, int size, object Value)
        {
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.VarChar, size);
            tmpDBParm.Direction = ParameterDirection.Input;
            if (Value.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                tmpDBParm.Value = Value.ToString();

            }//if (Value.GetType() != ...
            return tmpDBParm;

        }//GetStringInputParameter

        public static SqlParameter GetStringInputParameter(string ParamName, object Value)
        {
            SqlParameter tmpDBParm = new SqlParameter(ParamName, SqlDbType.VarChar);
            tmpDBParm.Direction = ParameterDirection.Input;
            if (Value.GetType() != System.Type.GetType(@"System.DBNull"))
            {
                tmpDBParm.Value = Value.ToString();
                tmpDBParm.Size = Value.ToString().Length;
            }//if (Value.GetType() != ...
            return tmpDBParm;

        }//GetStringInputParameter
        #endregion //type helpers


        // Fill a dsDeploy data table (strongly-typed dataset)
        public static bool FillDataTableofDsDeploy(string sqlSpName, string DbConnectionString, 
                                                    ref dsDeploy dsData, string TableName, 
                                                    params object[]parameters)
        {
			SqlConnection dbConnObj = null;
			SqlDataAdapter adapter = null;
            bool blnReturn = false;
            try
            {
                // A null data set is replaced, and because dsData is passed by ref the caller
                // receives the new instance even if the fill later fails.
                if (dsData == null) { dsData = new dsDeploy(); }

                dbConnObj = new SqlConnection( DbConnectionString );
                adapter = new SqlDataAdapter( sqlSpName, dbConnObj );
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                // Add parameters
                if (parameters != null)
                {
                    // Each element must be a SqlParameter; anything else makes Parameters.Add
                    // throw, which is caught below and reported as false.
                    for (int i = 0; i < parameters.GetLength(0); i++)
                    {
                        adapter.SelectCommand.Parameters.Add(parameters[i]);                    
                    }//for (int i = 0; i ...
                }//if (parameters != null)

                // The computed column expression is set before Fill so each loaded row shows the
                // operating system name, or the short name when the name is null, with "-" and the
                // service pack appended only when ServicePack is non-empty. Example: "Windows XP"
                // with "SP2" gives "Windows XP-SP2"; with an empty ServicePack it gives "Windows
                // XP". The table name match ignores case, but the Tables lookup uses the name as
                // given.
                if(TableName.ToUpper().ToString() == "COMPUTERS")
                {
                    dsData.Tables[TableName].Columns["Platform_Info"].Expression =
                        "IIF (LEN(ServicePack) > 0, ISNULL (OperatingSystem_Name, OperatingSystem_ShortName) + '-' + ServicePack, ISNULL (OperatingSystem_Name, OperatingSystem_ShortName) )";
                }
                adapter.Fill(dsData.Tables[TableName]);
				dbConnObj.Close();
                blnReturn = true;
            }
            catch (Exception e) 
            {
                Publish.PublishException(e);     
           
                // Cleanup
				if( dbConnObj != null && dbConnObj.State != System.Data.ConnectionState.Closed )
				{
					dbConnObj.Close();
				}//if (dbConnObj.State ...
			}//try/catch
            return blnReturn;
		}//FillDataTableofDsDeploy


		// Get account ID
		public static string GetAccountID(SqlConnection SqlConnectionObj)
		{
			string accID = "";
			SqlDataReader rs = null;

			try
			{
				//execute the sp
				rs = SqlHelper.ExecuteReader(SqlConnectionObj, "sp_Accounts_GetAccountInfo");
                // Only the first row is read; with no rows the result is an empty string, the same
                // as on any caught error.
                if (rs.Read()) 
                {
                    accID = Convert.ToString(rs["Account_ID"]);
                }//if (rs.Read())
			}//try
			catch(Exception e)
			{
                Publish.PublishException(e);                  
			}//catch(Exception e)
            finally
            {
                // Always close resources
                if (rs != null)
                {
                    if (!(rs.IsClosed))
                    {
                        rs.Close();
                    }
                }
            }//finally
			return accID;
		}//GetAccountID


		// Get Contact ID
		public static string GetContactID(SqlConnection SqlConnectionObj, string Username, string AccountID)
		{
			string conID ="";
			SqlDataReader rs = null;

			try
			{
				// Set SQL Param values
				SqlParameter prmUsername = new SqlParameter("@user", SqlDbType.NVarChar,512);
				prmUsername.Direction = ParameterDirection.Input;
				prmUsername.Value = Username;

				SqlParameter prmAccount = new SqlParameter("@accountID", SqlDbType.VarChar, 36);
				prmAccount.Direction = ParameterDirection.Input;
				prmAccount.Value = AccountID;

				// Run SP with Params
				rs = SqlHelper.ExecuteReader(SqlConnectionObj,"spContacts_GetID", prmUsername, prmAccount);
				// Every row is read and the last ID wins, so when several rows match, the final
				// row's ID is returned; no rows gives an empty string.
				while (rs.Read())
				{
                    conID = Convert.ToString(rs["ID"]);
				}

			}//try
			catch(Exception e)
			{
                Publish.PublishException(e);                  
			}//catch(Exception e)
            finally
            {
                // Always close resources
                if (rs != null)
                {
                    if (!(rs.IsClosed))
                    {
                        rs.Close();
                    }
                }
            }//finally
            return conID;
		}//getContactID


		// GetConfigItem - Connection to DB passed in as parameter along with configName
		public static string GetConfigItem(SqlConnection SqlConnectionObj, string ItemName)
		{
			SqlDataReader DR = null;
            SqlParameter prmConfigName;
            string sqlSp = "sp_SystemConfig_GetConfigItem";
			string returnStr = null;

            try
            {
          
                // build sql paramter
                // Params
                prmConfigName = new SqlParameter("@configName", SqlDbType.VarChar, 50);
                prmConfigName.Direction = ParameterDirection.Input;
                prmConfigName.Value = ItemName;


                // The trailing null becomes an extra parameter array entry passed to SqlHelper.
                DR = ExecuteDataReader(sqlSp, SqlConnectionObj, prmConfigName, null);
                // The last row with a non-empty Value wins; empty values never overwrite an
                // earlier one, and null is returned if no row has a value or the call fails.
                while (DR.Read())
                {
                    if (DR["Value"].ToString() != @"")
                    {
                        returnStr = DR["Value"].ToString();
                    }
                }//while (DR.Read())
			}//try
			catch(Exception e)
			{
                Publish.PublishException(e);                  
			}//catch(Exception e)
            finally
            {
                // Always close resources
                if (DR != null)
                {
                    if (!(DR.IsClosed))
                    {
                        DR.Close();
                    }
                }
                // This method closes the caller's connection even though the caller supplied it,
                // so the connection must be reopened for further use.
                if (SqlConnectionObj != null)
                {
                    if (SqlConnectionObj.State != System.Data.ConnectionState.Closed)
                    {
                        SqlConnectionObj.Close();
                    }
                }
            }//finally
            return returnStr;
		}//GetConfigItem


        // SqlHelper

        public static SqlDataReader ExecuteDataReader (string sqlSpName, SqlConnection SqlConnectionObj, params object[] parameters)
        {
                return SqlHelper.ExecuteReader( SqlConnectionObj, sqlSpName, parameters );            
        }

        #region "Helper functions" Ported from the Enterprise Library formerly named Data Access Application Block, which was ported from the SqlHelper class in the IBuySpy Portal

        /// <summary>
		/// Prepare a command for execution
		/// </summary>
		/// <param name="command">SqlCommand object</param>
		/// <param name="connection">SqlConnection object</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>    
		/// <param name="commandType">Command type, e.g. stored procedure</param>
		/// <param name="commandText">Command text, e.g. Select * from Products</param>
        /// <param name="commandParameters">SqlParameters to use in the command</param>
		private static void PrepareCommand(ref SqlCommand command, ref SqlConnection connection, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText, SqlParameter[] commandParameters)
		{
			if (command == null) 
				throw new ArgumentNullException("command");
			if (commandText == null || commandText.Length == 0) 
				throw new ArgumentNullException("commandText");

			// Connect Timeout is appended only when the connection is closed, because
			// ConnectionString may only be changed on a closed connection. Example:
			// "Server=a;Database=b" with a timeout of 15 becomes "Server=a;Database=b;Connect
			// Timeout=15"; a later entry for the same keyword overrides an earlier one. Each call
			// on the same object appends again, so the string grows each time it is reopened.
			if (connection.State != ConnectionState.Open)
			{
                // Zero or negative leaves the connection string's own timeout in place; callers
                // reject only zero, so negative values reach here and are silently ignored.
                if (ConnectionTimeout > 0)
                {
                   connection.ConnectionString = connection.ConnectionString + ";Connect Timeout=" + ConnectionTimeout.ToString();
                }//if (ConnectionTimeout > 0) 

				connection.Open();
			}//if (connection...
            
            // A non-positive CommandTimeout keeps the command's default (30 seconds for
            // SqlCommand) rather than setting 0, which would mean no limit.
            if (CommandTimeout > 0)
            {
                command.CommandTimeout = CommandTimeout;
            }
            
            command.Connection = connection;
			command.CommandText = commandText;
			command.CommandType = commandType;
            
            if (commandParameters != null)
			{
			    AttachParameters(ref command, commandParameters);
			}//if (commandParameters != null)

			return;
		}//


        /// <summary>
		/// Prepare a command for execution
		/// </summary>
		/// <param name="command">SqlCommand object</param>
		/// <param name="connection">SqlConnection object</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>    
        /// <param name="transaction">SqlTransaction object</param>
		/// <param name="commandType">Command type, e.g. stored procedure</param>
		/// <param name="commandText">Command text, e.g. Select * from Products</param>
		/// <param name="commandParameters">SqlParameters to use in the command</param>
		/// <param name="mustCloseConnection"><c>true</c> if the connection was opened by the method, otherwose is false.</param>
        private static void PrepareCommand(ref SqlCommand command, ref SqlConnection connection, int ConnectionTimeout, int CommandTimeout, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters, out bool mustCloseConnection)
		{
			if (command == null) 
				throw new ArgumentNullException("command");
			if (commandText == null || commandText.Length == 0) 
				throw new ArgumentNullException("commandText");

			// If the provided connection is not open, we will open it
			if (connection.State != ConnectionState.Open)
			{
                if (ConnectionTimeout > 0)
                {
                    connection.ConnectionString = connection.ConnectionString + ";Connect Timeout=" + ConnectionTimeout.ToString();
				}//if (ConnectionTimeout > 0)
				
                // The flag records whether this call opened the connection, so the callers close
                // only what they opened and leave an already-open connection as they received it.
                mustCloseConnection = true;
                connection.Open();
			}//if (conn.state ...
			else
			{
				mustCloseConnection = false;
			}//if...else

            if (CommandTimeout > 0)
            {
                command.CommandTimeout = CommandTimeout;
            }

			// Associate the connection with the command
			command.Connection = connection;
            command.CommandText = commandText;
		    if (transaction != null)
			{
		        // A committed or rolled-back transaction has a null Connection; using it would
		        // fail later with a less clear error, so it is rejected before execution.
		        if (transaction.Connection == null)
		            throw new ArgumentException("The transaction was rollbacked or commited, please provide an open transaction.", "transaction");
					
				command.Transaction = transaction;
			}//if (transation != null)
			command.CommandType = commandType;

            if (commandParameters != null)
			{
			    AttachParameters(ref command, commandParameters);
			}//if(commandParameters ...

			return;
		}//private static voind PrepareCommand


		/// <summary>
		/// internal function to add parameters to a command
		/// </summary>
		/// <param name="command">SqlCommand object we want to add parameters to</param>
		/// <param name="commandParameters">array of SqlParameters to be added to command</param>
		private static void AttachParameters(ref SqlCommand command, SqlParameter[] commandParameters)
		{
			if (command == null) throw new ArgumentNullException("command");
			if (commandParameters != null)
			{
				foreach (SqlParameter p in commandParameters)
				{
					// Null entries in the array are skipped, so callers may pass optional
					// parameters as null placeholders.
					if (p != null)
					{
						// Check for derived output value with no value assigned
						if ( (p.Direction == ParameterDirection.InputOutput ||
							p.Direction == ParameterDirection.Input) &&
							(p.Value == null))
						{
							p.Value = DBNull.Value;
						}

						command.Parameters.Add(p);
					}//if (p != null)
				}//foreach (SqlParameter p in commandParameters)
			}//if (commandParameters != null)
			return;
		}//AttachParameters

		/// <summary>
		/// Execute a SqlCommand (that returns a resultset) against the specified SqlConnection 
		/// without parameters.
		/// </summary>
		/// 
		/// <param name="connectionString">A valid connection string for a SqlConnection</param>
		/// <param name="ConnectionTimeout">Connection timeout (seconds)</param>
        /// <param name="CommandTimeout">Command timeout (seconds)</param>
        /// <param name="commandType">Command type: stored procedure / sql</param>
        /// <param name="commandText">Stored procedure name or T-SQL command</param>
		/// <returns>A DataSet containing the results</returns>
        public static DataSet ExecuteDataset(string connectionString, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText)
        {
            return ExecuteDataset (connectionString, ConnectionTimeout, CommandTimeout, commandType, commandText, (SqlParameter[]) null);

        }//		ExecuteDataset


		/// <summary>
		/// Execute a SqlCommand (that returns a resultset) against the specified SqlConnection 
		/// using the provided parameters.
		/// </summary>
        /// 
		/// <param name="connectionString">A valid connection string for a SqlConnection</param>
		/// <param name="ConnectionTimeout">Connection timeout (seconds)</param>
        /// <param name="CommandTimeout">Command timeout (seconds)</param>
        /// <param name="commandType">Command type: stored procedure / sql</param>
		/// <param name="commandText">Command text: SP Name or T-SQL command</param>
        /// <param name="commandParameters">Array of SqlParameters used to execute the command</param>
		/// <returns>A DataSet containing the results</returns>
        public static DataSet ExecuteDataset(string connectionString, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			if (connectionString == null || connectionString.Length == 0) 
				throw new ArgumentNullException("connectionString");
            // Zero is rejected outright while negative values pass and are then ignored in
            // PrepareCommand, so only zero counts as invalid.
            if (ConnectionTimeout == 0)
                throw new ArgumentOutOfRangeException("ConnectionTimeout");

                
            // The using block disposes the connection even when Fill throws, which the inner
            // overload does not guarantee since its close follows Fill with no finally.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                return ExecuteDataset(connection, ConnectionTimeout, CommandTimeout, commandType, commandText, commandParameters);
            }//using The connection is automatically closed at the end of the Using block, 
             //even if a return statement is reached.
             //http://msdn2.microsoft.com/en-us/library/yh598w02(VS.80).aspx
             //SqlHelper.ExecuteDataset uses the using block to dispose of the SqlConnection object after execution completes 
             //http://msdn2.microsoft.com/en-us/library/vstudio/a2f9s6d8(v=vs.100).aspx

		}//ExecuteDataset
        

        /// <summary>
		/// Execute a SqlCommand (that returns a resultset) against the specified SqlConnection 
        /// using the provided parameters.
		/// </summary>
		/// <param name="connection">A valid SqlConnection</param>
		/// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>    
        /// <param name="commandType">Command type: stored procedure / sql</param>
        /// <param name="commandText">Stored procedure name or T-SQL command</param>
		/// <param name="commandParameters">Array of SqlParameters used to execute the command</param>
		/// <returns>A DataSet containing the results</returns>
        public static DataSet ExecuteDataset(SqlConnection connection, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			if (connection == null) throw new ArgumentNullException("connection");

			// Create a command and prepare it for execution
			SqlCommand cmd = new SqlCommand();
			bool mustCloseConnection = false;

            
            // The command-timeout check comes before PrepareCommand so nothing is opened when the
            // argument is invalid.
            if (CommandTimeout == 0)
                throw new ArgumentOutOfRangeException("CommandTimeout");

            PrepareCommand (ref cmd, ref connection, ConnectionTimeout, CommandTimeout, (SqlTransaction) null, commandType, commandText, commandParameters, out mustCloseConnection);

			// Create the DataAdapter & DataSet
			using(SqlDataAdapter da = new SqlDataAdapter(cmd))
			{
				DataSet ds = new DataSet();

				// Fill the DataSet using default values for DataTable names, etc
				da.Fill(ds);

				// Detach the SqlParameters from the command object, so they can be used again
				cmd.Parameters.Clear();

				// Runs only if Fill succeeds; on an exception a connection this call opened is
				// left open unless an outer using block disposes it.
				if (mustCloseConnection)
					connection.Close();

				// Return the dataset
				return ds;
			}//using
		}//ExecuteDataset

		/// <summary>
		/// Execute a stored procedure via a SqlCommand (that returns a resultset) against the specified
		/// SqlConnection using the provided parameters.
		/// </summary>
		/// <param name="connectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Connection timeout (seconds)</param>
        /// <param name="CommandTimeout">Command timeout (seconds)</param>
		/// <param name="spName">The name of the stored prcedure</param>
		/// <param name="parameterValues">An array of SqlParameters used to execute the stored procedure</param>
		/// <returns>A DataSet containing the results</returns>
        public static DataSet ExecuteDataset(string connectionString, int ConnectionTimeout, int CommandTimeout, string spName, params SqlParameter[] parameterValues)
		{
            if (connectionString == null || connectionString.Length == 0)
                throw new ArgumentNullException("connectionString");

            if (spName == null || spName.Length == 0)
                throw new ArgumentNullException("spName");
            if (ConnectionTimeout == 0)
                throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0)
                throw new ArgumentOutOfRangeException("CommandTimeout");

			// If we receive parameter values, we need to figure out where they go
			if ((parameterValues != null) && (parameterValues.Length > 0))
			{
				return ExecuteDataset(connectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, spName, 
                                        parameterValues);
			}
			else
			{
				return ExecuteDataset(connectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, spName);
			}//if...else (parameterValues...

		}//ExecuteDataset


		// execute a data table
        public static DataTable ExecuteDataTable(string sqlSpName, string DbConnectionString, 
                                                    int ConnectionTimeout, int CommandTimeout,  
                                                    params SqlParameter[] parameters)
        {
            // Tables[0] throws IndexOutOfRangeException when the procedure returns no result set.
            return ExecuteDataset(DbConnectionString, ConnectionTimeout, CommandTimeout, sqlSpName,
                                    parameters).Tables[0];
        }//ExecuteDataTable

        public static DataTable ExecuteDataTable(string sqlSpName, string DbConnectionString, params SqlParameter[] parameters)
        {
            return SqlHelper.ExecuteDataset(DbConnectionString, sqlSpName, parameters).Tables[0];
        }//ExecuteDataTable

        // fill a simple data table
        public static bool FillSimpleDataTable(string sqlSpName, string DbConnectionString, ref DataTable dtData, params SqlParameter[] parameters)
        {
            try
            {
                dtData = ExecuteDataTable(sqlSpName, DbConnectionString, parameters);
                return true;
            }
            catch (Exception e)
            {
                Publish.PublishException(e);
                return false;
            }
        }//FillSimpleDataTable

        
        // execute data row
		public static DataRow ExecuteDataRow(string SqlSpName, string DbConnectionString,
                                                int ConnectionTimeout, int CommandTimeout,  
                                                params SqlParameter[] parameters)
		{
			DataTable dtbResults;
			dtbResults = ExecuteDataTable(SqlSpName, DbConnectionString, ConnectionTimeout, CommandTimeout, parameters);
			// Null signals an empty first result set; callers must check before reading columns.
			if ( dtbResults.Rows.Count > 0 )
			    return dtbResults.Rows[0];
			
            return null;
        }//ExecuteDataRow

        
        // execute data row
        public static DataRow ExecuteDataRow(string sqlSpName, string DbConnectionString, params SqlParameter[] parameters)
        {
            DataTable dtbResults;
            dtbResults = ExecuteDataTable(sqlSpName, DbConnectionString, parameters);
            if (dtbResults.Rows.Count > 0)
                return dtbResults.Rows[0];
            return null;
        }//ExecuteDataRow


        /// <summary>
        /// Execute a stored procedure via a SqlCommand (that returns no resultset) against the specified 
        /// SqlConnection using the provided parameters.
        /// </summary>
        /// <param name="connectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>
        /// <param name="spName">The name of the stored procedure</param>
        /// <param name="parameterValues">An array of SqlParameters used to execute the stored procedure</param>
        /// <returns>An int representing the number of rows affected by the command</returns>
        public static int ExecuteNonQuery(string connectionString, int ConnectionTimeout, int CommandTimeout, string spName, 
                                            params SqlParameter[] parameterValues)
        {
            // Unlike the dataset overloads, neither timeout is checked, so zero is accepted and
            // means "keep the defaults" in PrepareCommand.
            if (connectionString == null || connectionString.Length == 0)
                throw new ArgumentNullException("connectionString");
            if (spName == null || spName.Length == 0)
                throw new ArgumentNullException("spName");

            // If we receive parameter values, we need to figure out where they go
            if ((parameterValues != null) && (parameterValues.Length > 0))
            {
                return ExecuteNonQuery(connectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, spName, 
                                        parameterValues);
            }
            else
            {
                return ExecuteNonQuery(connectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, spName);
            }//if...else (parameterValues...
        }//ExecuteNonQuery


		/// <summary>
		/// Execute a SqlCommand (that returns no resultset) against the specified SqlConnection 
		/// without parameters.
		/// </summary>
		/// <param name="connectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Connection timeout (seconds)</param>
        /// <param name="CommandTimeout">Command timeout (seconds)</param>
        /// <param name="commandType">Command type: stored procedure / sql</param>
        /// <param name="commandText">Stored procedure name or T-SQL command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
        public static int ExecuteNonQuery(string connectionString, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText)
        {
            return ExecuteNonQuery(connectionString, ConnectionTimeout, CommandTimeout, commandType, commandText, 
                                    (SqlParameter[]) null);
        }//ExecuteNonQuery

		/// <summary>
		/// Execute a SqlCommand (that returns no resultset) against the specified SqlConnection 
		/// using the provided parameters.
		/// </summary>
		/// <param name="connectionString">A valid connection string for a SqlConnection</param>
		/// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>    
        /// <param name="commandType">Command type: stored procedure / sql</param>
		/// <param name="commandText">Command text: SP Name or T-SQL command</param>
		/// <param name="commandParameters">An array of SqlParamters used to execute the command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
		public static int ExecuteNonQuery(string connectionString, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText, 
                                            params SqlParameter[] commandParameters)
		{
			if (connectionString == null || connectionString.Length == 0) 
				throw new ArgumentNullException("connectionString");

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                return ExecuteNonQuery(connection, ConnectionTimeout, CommandTimeout, commandType, commandText, 
                                        commandParameters);
            }//using

		}//ExecuteNonQuery


        /// <summary>
		/// Execute a SqlCommand (that returns no resultset) against the specified SqlConnection 
		/// using the provided parameters.
		/// </summary>
		/// <param name="connection">A valid SqlConnection</param>
		/// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command</param>    
        /// <param name="commandType">Command type: stored procedure / sql</param>
		/// <param name="commandText">Stored procedure name or T-SQL command</param>
		/// <param name="commandParameters">An array of SqlParamters used to execute the command</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
		public static int ExecuteNonQuery(SqlConnection connection, int ConnectionTimeout, int CommandTimeout, CommandType commandType, string commandText,
                                            params SqlParameter[] commandParameters)
		{
			if (connection == null) 
				throw new ArgumentNullException("connection");

			// Create a command and prepare it for execution
			SqlCommand cmd = new SqlCommand();
			bool mustCloseConnection = false;
			
            PrepareCommand (ref cmd, ref connection, ConnectionTimeout, CommandTimeout, (SqlTransaction) null, commandType, commandText, commandParameters, out mustCloseConnection);

			// Finally, execute the command
			int retval = cmd.ExecuteNonQuery();

			// Detach the SqlParameters from the command object, so they can be used again
			cmd.Parameters.Clear();
			// The connection is closed only if this call opened it; if ExecuteNonQuery throws, the
			// close is skipped and only the caller's using block disposes it.
			if (mustCloseConnection)
				connection.Close();
			return retval;
		}//ExecuteNonQuery


        /// <summary>
		/// Execute a stored procedure that returns no resultset against the specified database, 
		/// assigning the values based on parameter order.
		/// </summary>
		/// <remarks>
		/// This method provides no access to output parameters or the stored procedure's return value parameter
		/// </remarks>
		/// <param name="sqlSpName">Stored procedure name</param>
		/// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
		/// <param name="parameters">The values or SqlParameters used to execute the stored procedure</param>
		public static void ExecuteNonQuery(string sqlSpName, string DbConnectionString, params Object[] parameters)
		{
            // no return vale
            SqlHelper.ExecuteNonQuery(DbConnectionString, sqlSpName, parameters);
		}//ExecuteNonQuery

				
        /// <summary>
		/// Execute a stored procedure (that returns output parameters) against the specified database 
		/// using the provided parameters.
		/// </summary>
		/// <param name="SqlSpName">The name of the stored prcedure</param>
        /// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
		/// <param name="SqlParams">SqlParameter array that receives the parameters, including the output parameters</param>
		/// <param name="Parameters">The SqlParameters used to execute the stored procedure</param>
		/// <returns>An int representing the number of rows affected by the command</returns>
        public static int ExecuteOutputNonQuery(string SqlSpName, string DbConnectionString, ref SqlParameter[] SqlParams, params SqlParameter[] Parameters)
        {
            // get the SqlParameter array from params parameters to be used as out SqlCommand parameters
            SqlParams = Parameters;
            // SqlParams is replaced with the caller's Parameters array, so output values are read
            // from the same SqlParameter objects the caller passed in.
            int tmpInt = DraroRo.Components.DataAccessLayer.PLSQL.ExecuteNonQuery(DbConnectionString, SqlSpName, ref SqlParams);
            return tmpInt;
        }//ExecuteOutputNonQuery
        
        /// <summary>
		/// Execute a stored procedure (that returns a 1x1 resultset) against the specified database 
		/// using the provided parameters.
		/// </summary>
		/// <param name="sqlSpName">Stored procedure name</param>
		/// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
		/// <param name="parameters">The values or SqlParameters used to execute the stored procedure</param>
		/// <returns>An object containing the value in the 1x1 resultset</returns>
		public static object ExecuteScalar(string sqlSpName, string DbConnectionString, params Object[] parameters)
		{
			return SqlHelper.ExecuteScalar(DbConnectionString, sqlSpName, parameters);
		}//ExecuteScalar
		        

        /// <summary>
        /// This sql function wraps the System.Data.SqlClient.SqlDataReader ExecuteReader function.
        /// </summary>
        /// <param name="SqlSpName">String containing the name of the SQL stored procedure to reference.</param>
        /// <param name="SqlConnectionObj">SqlConnection object that the SQL database we are referencing.</param>
        /// <param name="SqlParams">Out parameter of SQLParameter[] containing the output parameters you want the SP to return.</param>
        /// <param name="Parameters">The parameters that can be passed to the SQL stored procedure.  Do not include "out" parameters.</param>
        /// <returns>System.Data.SqlClient.SqlDataReader object containing the recordset returned by the SQL stored procedure you are calling.  You must call the dataReaderObject.Close() method after using this object.</returns>
        public static SqlDataReader ExecuteOutputReader(string SqlSpName, 
                                                    ref SqlConnection SqlConnectionObj, 
                                                    ref SqlParameter[] SqlParams, 
                                                    params SqlParameter[] Parameters)
        {
            // get the SqlParameter array from params parameters to be used as out SqlCommand parameters
            SqlParams = Parameters;
            // Run the SP
            return DraroRo.Components.DataAccessLayer.PLSQL.ExecuteReader(ref SqlConnectionObj, SqlSpName, 
                                                                            ref SqlParams);
        }//ExecuteOutputReader

        /// <summary>
        /// This sql function wraps the System.Data.SqlClient.SqlDataReader ExecuteReader function.
        /// </summary>
        /// <param name="SqlSpName">String containing the name of the SQL stored procedure to reference.</param>
        /// <param name="DbConnectionString">String containing the connection string for the SQL database we are referencing.</param>
		/// <param name="SqlParams">Out parameter of SQLParameter[] containing the output parameters you want the SP to return.</param>
		/// <param name="Parameters">The parameters that can be passed to the SQL stored procedure.  Do not include "out" parameters.</param>
        /// <returns>System.Data.SqlClient.SqlDataReader object containing the recordset returned by the SQL stored procedure you are calling.  You must call the dataReaderObject.Close() method after using this object.</returns>
        public static SqlDataReader ExecuteOutputReader(string SqlSpName, 
                                                    string DbConnectionString, 
                                                    ref SqlParameter[] SqlParams, 
                                                    params SqlParameter[] Parameters)
        {
			// create a connection object to return later
			SqlConnection SqlConnectionObj = new SqlConnection(DbConnectionString);
			// The new connection is passed by ref, so the returned reader may depend on it; the
			// caller must close the reader as the summary says, and nothing here closes this
			// connection.
			return ExecuteOutputReader(SqlSpName, ref SqlConnectionObj, ref SqlParams, Parameters);
        }//ExecuteOutputReader

        public static bool ExecuteBoolOutputReader(string SqlSpName,
                                                        string DbConnectionString,
                                                        params SqlParameter[] Parameters)
        {
            bool boolReturn = false;
            SqlConnection SqlConnectionObj = new SqlConnection(DbConnectionString);
            //execute the reader
            SqlDataReader dr = DraroRo.Components.DataAccessLayer.PLSQL.ExecuteReader(SqlSpName, ref SqlConnectionObj, 
                                                                                        Parameters);
            // Only the first column of the first row counts; no row gives false. A failure before
            // Close leaves the reader and connection open since there is no finally block.
            if (dr.Read())
            {
                boolReturn = Convert.ToBoolean(dr[0]);
            }//if (dr.Read())

            dr.Close();
            SqlConnectionObj.Close();
            return boolReturn;
        }//ExecuteBoolOutputReader
        

        /// <summary>
		/// Execute a SqlCommand that returns a boolean value.
        /// "command.ExecuteReader();" is expected to return a data reader with first column being the 
        /// boolean value expected.
		/// </summary>
		/// <param name="SqlSpName">Stored procedure name</param>
		/// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command.</param>
        /// <param name="Parameters">An array of SqlParamters used to execute the command</param>
        /// <returns>bool value representing the function result.</returns>
        public static bool ExecuteOutputBool(string SqlSpName, 
                                                string DbConnectionString, 
                                                int ConnectionTimeout, int CommandTimeout, 
                                                params SqlParameter[] Parameters)
        {
            bool boolReturn = false; ;
            // These checks repeat in the overloads called below; they are here so bad arguments
            // fail before any connection object is built.
            if (SqlSpName == null || SqlSpName.Length == 0) throw new ArgumentNullException("SqlSpName");
            if (DbConnectionString == null || DbConnectionString.Length == 0) throw new ArgumentNullException("connectionString");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");

            // If we receive parameter values, we need to figure where they go.
            if ((Parameters != null) && (Parameters.Length > 0))
            {
                boolReturn = ExecuteOutputBool(DbConnectionString, ConnectionTimeout, CommandTimeout, 
                                                CommandType.StoredProcedure, SqlSpName, Parameters);
            }//if ((Parameters != null)...
            else
            {
                boolReturn = ExecuteOutputBool(DbConnectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, SqlSpName);
            }//if...else parameters length > 0

            return boolReturn;
        }//ExecuteOutputBool

        public static bool ExecuteOutputBool(string DbConnectionString, 
                                                int ConnectionTimeout, int CommandTimeout, 
                                                CommandType CmdType, 
                                                string CmdText)
        {
            return ExecuteOutputBool(DbConnectionString, ConnectionTimeout, CommandTimeout, CmdType, 
                                        CmdText, (SqlParameter[]) null);
        }//ExecuteOutputBool

        
        public static bool ExecuteOutputBool(string DbConnectionString, 
                                                int ConnectionTimeout, int CommandTimeout, 
                                                CommandType CmdType, string CmdText, 
                                                params SqlParameter[] Parameters)
        {
            bool boolReturn = false; 
            SqlConnection SqlConnectionObj = null;

            if (CmdText == null || CmdText.Length == 0) throw new ArgumentNullException("CommandText");
            if (DbConnectionString == null || DbConnectionString.Length == 0) throw new ArgumentNullException("ConnectionString");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");
            

            try
            {
                //create connection object
                SqlConnectionObj = new SqlConnection(DbConnectionString);
                boolReturn = ExecuteOutputBool(SqlConnectionObj, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (SqlConnectionObj != null)
                {
                    if (SqlConnectionObj.State != System.Data.ConnectionState.Closed)
                    {
                        SqlConnectionObj.Close();
                    }
                }
            }//finally
            return boolReturn;
        }//ExecuteOutputBool

        
        /// <summary>
        /// Returns false both when the first column is false and when there is no row at all.
        /// Convert.ToBoolean accepts bit, numeric (non-zero is true) and "True"/"False" strings; a
        /// DBNull first column throws.
        /// </summary>
        public static bool ExecuteOutputBool(SqlConnection Connection, int ConnectionTimeout, int CommandTimeout,
            CommandType CmdType, string CmdText, params SqlParameter[] Parameters)
        {
            if (Connection == null) throw new ArgumentNullException("Connection");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");;
             
            // Create a command and prepare it for execution
            SqlCommand Command = null;
            SqlDataReader dr = null;
            bool boolReturn = false;

            try
            {
                Command = new SqlCommand();
                PrepareCommand(ref Command, ref Connection, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
                dr = Command.ExecuteReader();
                if (dr.Read())
                {
                    boolReturn = Convert.ToBoolean(dr[0]);
                }//if (dr.Read())
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                // The caller's connection is closed here regardless of who opened it.
                if (Connection != null)
                {
                    if (Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }//finally

            return boolReturn;
        }//ExecuteOutputBool


        /// <summary>
		/// Execute a SqlCommand that returns an integer value.
        /// "command.ExecuteReader();" is expected to return a data reader with first column being the 
        /// int, or integer value.
		/// </summary>
		/// <param name="SqlSpName">Stored procedure name</param>
		/// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command.</param>
        /// <param name="Parameters">An array of SqlParamters used to execute the command</param>
        /// <returns>int value representing the function result.</returns>
        public static int ExecuteOutputInt32(string SqlSpName,
                                                string DbConnectionString,
                                                int ConnectionTimeout, int CommandTimeout, 
                                                params SqlParameter[] Parameters)
        {
            // -1 is returned when the single row is missing, so it doubles as the "no result"
            // value.
            int tmpInt = -1;
            if (SqlSpName == null || SqlSpName.Length == 0) 
                throw new ArgumentNullException("SqlSpName");
            if (DbConnectionString == null || DbConnectionString.Length == 0)
                throw new ArgumentNullException("connectionString");
            if (ConnectionTimeout == 0)
                throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0)
                throw new ArgumentOutOfRangeException("CommandTimeout");
            
            // If we receive parameter values, we need to figure where they go.
            if ((Parameters != null) && (Parameters.Length > 0))
            {
                tmpInt = ExecuteOutputInt32(DbConnectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, SqlSpName, 
                                            Parameters);
            }//if ((Parameters != null)...
            else
            {
                tmpInt = ExecuteOutputInt32(DbConnectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, 
                                            SqlSpName);
            }//if...else parameters length > 0

            return tmpInt;
        }//ExecuteOutputInt32

        public static int ExecuteOutputInt32(string DbConnectionString,
                                                int ConnectionTimeout, int CommandTimeout, 
                                                CommandType CmdType, 
                                                string CmdText)
        {
            return ExecuteOutputInt32(DbConnectionString, ConnectionTimeout, CommandTimeout, CmdType, CmdText, 
                                        (SqlParameter[]) null);
        }//ExecuteOutputInt32

        public static int ExecuteOutputInt32(string DbConnectionString, 
                                                int ConnectionTimeout, int CommandTimeout, 
                                                CommandType CmdType, string CmdText, 
                                                params SqlParameter[] Parameters)
        {
            int tmpInt = -1; 
            SqlConnection SqlConnectionObj = null;

            if (CmdText == null || CmdText.Length == 0) throw new ArgumentNullException("CommandText");
            if (DbConnectionString == null || DbConnectionString.Length == 0) throw new ArgumentNullException("ConnectionString");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");
            
            try
            {
                //create connection object
                SqlConnectionObj = new SqlConnection(DbConnectionString);
                tmpInt = ExecuteOutputInt32(SqlConnectionObj, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (SqlConnectionObj != null)
                {
                    if (SqlConnectionObj.State != System.Data.ConnectionState.Closed)
                    {
                        SqlConnectionObj.Close();
                    }
                }
            }//finally
            return tmpInt;
        }//ExecuteOutputInt32

        
        /// <summary>
        /// Returns -1 when the reader yields no row, so -1 is also the "no result" marker; a
        /// procedure that legitimately returns -1 is indistinguishable from an empty result.
        /// Convert.ToInt32 throws on a DBNull first column, and that is rethrown as a plain
        /// Exception.
        /// </summary>
        public static int ExecuteOutputInt32(SqlConnection Connection, int ConnectionTimeout, int CommandTimeout,
            CommandType CmdType, string CmdText, params SqlParameter[] Parameters)
        {
            if (Connection == null) throw new ArgumentNullException("Connection");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");;
             
            // Create a command and prepare it for execution
            SqlCommand Command = null;
            SqlDataReader dr = null;
            int intReturn = -1;

            try
            {
                Command = new SqlCommand();
                PrepareCommand(ref Command, ref Connection, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
                dr = Command.ExecuteReader();
                if (dr.Read())
                {
                    intReturn = Convert.ToInt32(dr[0]);
                }//if (dr.Read())
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                // As in the string variant, the connection is always closed on exit, even if the
                // caller opened it before the call.
                if (Connection != null)
                {
                    if (Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }//finally

            return intReturn;
        }//ExecuteOutputInt32

        
        /// <summary>
		/// Execute a SqlCommand that returns a string value.
        /// "command.ExecuteReader();" is expected to return a data reader with first column being the 
        /// expected string content.
		/// </summary>
		/// <param name="SqlSpName">Stored procedure name</param>
		/// <param name="DbConnectionString">A valid connection string for a SqlConnection</param>
        /// <param name="ConnectionTimeout">Timeout in seconds to establish the connection</param>
        /// <param name="CommandTimeout">Timeout in seconds to execute the command.</param>
        /// <param name="Parameters">An array of SqlParamters used to execute the command</param>
        /// <returns>string value representing the function result.</returns>
        public static string ExecuteOutputString(string SqlSpName,
                                                string DbConnectionString,
                                                int ConnectionTimeout, int CommandTimeout,
                                                params SqlParameter[] Parameters)
        {
            // Empty string is the result both for no row and for a null first column.
            string strReturn = "";
            if (SqlSpName == null || SqlSpName.Length == 0) throw new ArgumentNullException("SqlSpName");
            if (DbConnectionString == null || DbConnectionString.Length == 0) throw new ArgumentNullException("connectionString");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");

            // If we receive parameter values, we need to figure where they go.
            if ((Parameters != null) && (Parameters.Length > 0))
            {
                strReturn = ExecuteOutputString(DbConnectionString, ConnectionTimeout, CommandTimeout,
                                                    CommandType.StoredProcedure, SqlSpName, Parameters);
            }//if ((Parameters != null)...
            else
            {
                strReturn = ExecuteOutputString(DbConnectionString, ConnectionTimeout, CommandTimeout, CommandType.StoredProcedure, 
                                                    SqlSpName);
            }//if...else parameters.length > 0

            return strReturn;
        }//ExecuteOutputString

        public static string ExecuteOutputString(string DbConnectionString, int ConnectionTimeout, int CommandTimeout, 
                                                 CommandType CmdType,  string CmdText)
        {
            return ExecuteOutputString(DbConnectionString, ConnectionTimeout, CommandTimeout, CmdType, CmdText, (SqlParameter[]) null);
        }//ExecuteOutputString

        public static string ExecuteOutputString(string DbConnectionString, int ConnectionTimeout, int CommandTimeout, 
                                                 CommandType CmdType, string CmdText, params SqlParameter[] Parameters)
        {
            string strReturn = ""; 
            SqlConnection SqlConnectionObj = null;

            if (CmdText == null || CmdText.Length == 0) throw new ArgumentNullException("CommandText");
            if (DbConnectionString == null || DbConnectionString.Length == 0) throw new ArgumentNullException("ConnectionString");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");
            
            try
            {
                //create connection object
                SqlConnectionObj = new SqlConnection(DbConnectionString);
                // Any exception from the connection-level overload is rethrown with only its
                // message and inner exception, so the original stack trace and exception type are
                // lost to callers; the finally block still closes the connection.
                strReturn = ExecuteOutputString(SqlConnectionObj, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (SqlConnectionObj != null)
                {
                    if (SqlConnectionObj.State != System.Data.ConnectionState.Closed)
                    {
                        SqlConnectionObj.Close();
                    }
                }
            }//finally

            return strReturn;
        }//ExecuteOutputString

        /// <summary>
        /// Reads the first column of the first row as text; returns an empty string when the result
        /// has no rows, and Convert.ToString turns a DBNull first column into an empty string too,
        /// so callers cannot tell "no row" from "empty value".
        /// </summary>
        public static string ExecuteOutputString(SqlConnection Connection, int ConnectionTimeout, int CommandTimeout,
                                                    CommandType CmdType, string CmdText, params SqlParameter[] Parameters)
        {
            if (Connection == null) throw new ArgumentNullException("Connection");
            if (ConnectionTimeout == 0) throw new ArgumentOutOfRangeException("ConnectionTimeout");
            if (CommandTimeout == 0) throw new ArgumentOutOfRangeException("CommandTimeout");;
             
            // Create a command and prepare it for execution
            SqlCommand Command = null;
            SqlDataReader dr = null;
            string strReturn = "";

            try
            {
                Command = new SqlCommand();
                // This PrepareCommand overload has no mustCloseConnection flag, so the finally
                // block below closes the connection whether or not this method opened it,
                // including connections the caller passed in already open.
                PrepareCommand(ref Command, ref Connection, ConnectionTimeout, CommandTimeout, CmdType, CmdText, Parameters);
                dr = Command.ExecuteReader();
                if (dr.Read())
                {
                    strReturn = Convert.ToString(dr[0]);
                }//if (dr.Read())
            }//try
            catch (Exception e)
            {
                throw new Exception(e.Message, e.InnerException);
            }//catch
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                // Closing here also closes a caller-owned connection; a caller that reuses the
                // connection must expect it to come back closed.
                if (Connection != null)
                {
                    if (Connection.State != System.Data.ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }//finally

            return strReturn;
        }//ExecuteOutputString
        #endregion //"Helper functions" Ported from the Enterprise Library formerly named Data Access Application Block, which was ported from the SqlHelper class in the IBuySpy Portal

	}//DBHelper class
}
