/*
 * Reads and writes named system-wide settings through two stored procedures, using a SqlConnection
 * supplied by the caller. GetValue returns the Value column of the first row, or the given
 * default. The indexer maps reads to GetValue with an empty default and maps writes to SetValue.
 * Failures are never thrown: both paths catch every exception and only write a trace line, so a
 * caller cannot tell a missing setting from a failed query.
 */
using System;
using System.Data.SqlClient;

namespace ZaltaRix
{
	/// <summary>
	/// Object that will get and setting System Wide Configuration Items in the database
	/// </summary>
	public class SystemConfig
	{
		/// <summary>
		/// This class never opens or closes the connection; the caller owns it and must open it
		/// before any call, or execution throws and the fallback path runs.
		/// </summary>
		SqlConnection conn = null;
		public SystemConfig(SqlConnection openConn)
		{
			conn = openConn;
		}

		public string GetValue(string name, string defaultValue)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;
				cmd.CommandText = "sp_SystemConfig_GetConfigItem";
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				SqlParameter parm = new SqlParameter("@configName", System.Data.SqlDbType.VarChar);
				parm.Value = name;
				cmd.Parameters.Add(parm);	

				// The reader must be closed before the connection can run another command, so
				// it is disposed even when a read fails.
				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					if (reader.Read()) 
					{
						// A NULL Value column makes GetString throw before this assignment, so the
						// catch path returns the default unchanged.
						defaultValue = reader.GetString(reader.GetOrdinal("Value"));
					}
					reader.Close();
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("SystemConfig GetValue Error: name='" + name + ", " + ex.ToString());
			}
			
			return defaultValue;
		}

		public string GetValue(string name)
		{
			return GetValue(name, "");
		}
		
		public void SetValue(string name, string Value)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;
				cmd.CommandText = "sp_SystemConfig_SaveConfigItem";
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				SqlParameter parm = new SqlParameter("@configName", System.Data.SqlDbType.VarChar);
				parm.Value = name;
				cmd.Parameters.Add(parm);	
				parm = new SqlParameter("@value", System.Data.SqlDbType.VarChar);
				parm.Value = Value;
				cmd.Parameters.Add(parm);	

				cmd.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("SystemConfig SetValue Error: name='" + name + ", value= '" + Value + "', " + ex.ToString());
			}
		}

		public string this[string name]			// name indexer definition
		{
			get
			{
				return GetValue(name);
			}
			set
			{
				SetValue(name, value);
			}
		} 
	}
}
