using System;
using System.Data;
using System.Data.SqlClient;
using DraroRo.NetComponents;

namespace DraroRo.Components.DataAccessLayer
{
	/// <summary>
	/// Static helpers that run a named stored procedure. Database errors are written to the event
	/// log; ExecuteNonQuery then rethrows them, and the readers return null.
	/// </summary>
	public sealed class PLSQL
	{

		public PLSQL()
		{		
		}

		/// <summary>
		///     Execute a SqlCommand that does not return an resultset against the specified SqlConnection 
		///     using the provided commandParameter.
		///</summary>
		///<remarks>
		///     e.g.:  
		///         int result = ExecuteNonQuery(connString, spName, ref commandParameters);
		///</remarks>
		///<param name="SpName">The DB Stored Procedure to execute.</param>
		///<returns>An int representing the number of rows affected by the stored procedure.</returns>
		public static int ExecuteNonQuery(string DbConnectionString, string SpName, ref SqlParameter[] CommandParameters)
		{  
			SqlConnection objDbConnection = null;
			SqlCommand objDbCommand = null;
			int iReturnVal = -1;

			// First do error checking
			if (DbConnectionString == null || DbConnectionString.Length == 0)
				throw(new ArgumentNullException("DbConnectionString"));

			if (SpName == null || SpName.Length == 0)
				throw(new ArgumentNullException("SpName"));

			try 
			{ 
				//Create a connection using the provided parameters
				objDbConnection = new SqlConnection(DbConnectionString);
				// The connection is opened here and always closed in the finally block, so a
				// caller never receives an open connection from this overload.
				objDbConnection.Open();
	
				// Build the sqlcommand structure 
				objDbCommand = new SqlCommand();
				objDbCommand.Connection = objDbConnection;
				objDbCommand.CommandType = CommandType.StoredProcedure;
				objDbCommand.CommandText = SpName;

				// Go through the list of passed in sqlparameters and 
				// add them to the new SqlCommand object, but only if
				// they are not null.  We need to make sure all of the
				// parameters being added have values.
				if (CommandParameters != null)
				{
					foreach (SqlParameter Sp in CommandParameters)
					{
						if (Sp != null)
						{
							// Input and InputOutput parameters whose Value is null are set to
							// DBNull.Value. This mutates the caller's parameter objects, and they
							// keep DBNull afterwards.
							if ((Sp.Direction == ParameterDirection.InputOutput ||
								Sp.Direction == ParameterDirection.Input) &&
								Sp.Value == null)
							{
								Sp.Value = DBNull.Value;
							}

							// A SqlParameter can belong to only one command at a time, so the
							// finally block clears them from this command for the next call.
							objDbCommand.Parameters.Add(Sp);
						}
					}
				}

				iReturnVal = objDbCommand.ExecuteNonQuery();
			}
			catch (Exception exc)
			{
				// Only the exception message is logged, not the stack trace. The error then goes on
				// to the caller, because -1 is also the count of a procedure that sets NOCOUNT.
				SendEventLog.WriteString("PLUS_DL", "DraroRo", exc.Message.ToString(), System.Diagnostics.EventLogEntryType.Error) ;
				throw;
			}
			finally  // Cleanup
			{
				if (objDbCommand != null)
				{
					objDbCommand.Parameters.Clear();
					objDbCommand = null;
				}

				if (objDbConnection != null ) 
				{
				    // Close runs only when the connection is not already closed. It is also
				    // reached when Open itself failed.
				    if (objDbConnection.State != ConnectionState.Closed)
                    {
                        objDbConnection.Close();
                    }
				}
			}
			
			return iReturnVal;
		}


		/// <summary>
		/// Retrieves a SqlDataReader based on a passed in Sql connection object, Stored Procedure
		/// name and Sql parameters.
		/// </summary>
		///<remarks>
		///     e.g.:  
		///         SqlDataReader dr = ExecuteReader(spName, ref conn, commandParameters);
		///</remarks>
		///<param name="SpName">Stored Procedure Name to execute.</param>
		///<param name="DbConnectionObj">Sql connection object.</param>
		///<param name="CommandParameters">Sql parameters for the Stored Procedure.</param>
		///<returns>SqlDataReader</returns>
		public static SqlDataReader ExecuteReader(string SpName, ref SqlConnection DbConnectionObj, SqlParameter[] CommandParameters)
		{
			SqlCommand objDbCommand = null;
			SqlDataReader objDbReader = null;
			
			// First do error checking
			if (DbConnectionObj == null)
				throw(new ArgumentNullException("DbConnectionObj"));

			if (SpName == null || SpName.Length == 0)
				throw(new ArgumentNullException("SpName"));
			
			try
			{
				// Build the sqlcommand structure 
				objDbCommand = new SqlCommand();
				objDbCommand.Connection = DbConnectionObj;
				objDbCommand.CommandType = CommandType.StoredProcedure;
				objDbCommand.CommandText = SpName;

				// Go through the list of passed in sqlparameters and 
				// add them to the new SqlCommand object, but only if
				// they are not null.  We need to make sure all of the
				// parameters being added have values.
				if (CommandParameters != null)
				{
					foreach (SqlParameter Sp in CommandParameters)
					{
						if (Sp != null)
						{
							if ((Sp.Direction == ParameterDirection.InputOutput ||
								Sp.Direction == ParameterDirection.Input) &&
								Sp.Value == null)
							{
								Sp.Value = DBNull.Value;
							}
							
							objDbCommand.Parameters.Add(Sp);
						}
					}
				}
					
					
				// Open the database connection and grab our data
				if (DbConnectionObj.State != ConnectionState.Open )
				{
					DbConnectionObj.Open();
				}
					
				// The reader keeps the connection busy until it is closed. Any other command run
				// on this connection before then fails.
				objDbReader = objDbCommand.ExecuteReader();
			}
			catch (Exception exc)
			{
				SendEventLog.WriteString("PLUS_DL", "DraroRo", exc.Message.ToString(), System.Diagnostics.EventLogEntryType.Error) ;
			}
			finally  // Cleanup
			{
				if (objDbCommand != null)
				{
					objDbCommand = null;
				}
			}
			
			return objDbReader;
		}

	
		// Use this for when there are Sql Parameters to deal with. 
		public static SqlDataReader ExecuteReader(ref SqlConnection DbConnectionObj, string SpName, ref SqlParameter[] CommandParameters)
		{
			SqlCommand objDbCommand = null;
			SqlDataReader objDbReader = null;
			
			// First do error checking
			if (DbConnectionObj == null  )
				throw(new ArgumentNullException("DbConnectionObj"));

			if (SpName == null || SpName.Length == 0)
				throw(new ArgumentNullException("SpName"));
			
			try
			{
				// Build the sqlcommand structure 
				objDbCommand = new SqlCommand();
				objDbCommand.Connection = DbConnectionObj;
				objDbCommand.CommandType = CommandType.StoredProcedure;
				objDbCommand.CommandText = SpName;

				// Go through the list of passed in sqlparameters and 
				// add them to the new SqlCommand object, but only if
				// they are not null.  We need to make sure all of the
				// parameters being added have values.
				if (CommandParameters != null)
				{
					foreach (SqlParameter Sp in CommandParameters)
					{
						if (Sp != null)
						{
							if ((Sp.Direction == ParameterDirection.InputOutput ||
								Sp.Direction == ParameterDirection.Input) &&
								Sp.Value == null)
							{
								Sp.Value = DBNull.Value;
							}
		   
							objDbCommand.Parameters.Add(Sp);
						}
					}
				}
					
					
				// Open the database connection and grab our data
				if (DbConnectionObj.State != ConnectionState.Open)
				{
					DbConnectionObj.Open();
				}
					
				// A failure leaves objDbReader null, so callers must check for null before
				// reading.
				objDbReader = objDbCommand.ExecuteReader();
			}
			catch (Exception exc)
			{
				SendEventLog.WriteString("PLUS_DL", "DraroRo", exc.Message.ToString(), System.Diagnostics.EventLogEntryType.Error) ;
			}
			finally  // Cleanup
			{
				if (objDbCommand != null)
				{
					objDbCommand = null;
				}
			}
			
			return objDbReader;
		}
	}
}
