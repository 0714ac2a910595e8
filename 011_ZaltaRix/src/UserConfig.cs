/*
 * Reads and writes named settings for one contact through two stored procedures; every call passes
 * the contact id fixed at construction as @Contact_ID. A lookup returns the Value column of the
 * first row. It falls back to the supplied default (empty for GetValue(name) and the indexer) when
 * no row comes back or anything throws. Writes send the value as NVarChar, while the name and id
 * go as VarChar. All exceptions are caught and traced, never rethrown.
 */
using System;
using System.Data.SqlClient;

namespace ZaltaRix
{
	/// <summary>
	/// Object that will get and setting per-user Configuration Items in the database
	/// </summary>
	public class UserConfig
	{
		SqlConnection conn = null;
		string contactId = "";

		public UserConfig(SqlConnection openConn, string contactId_)
		{
			conn = openConn;
			contactId = contactId_;
		}
		/// <summary>
		/// The session's ContactId is copied once, so a later change to the session does not reach
		/// this instance.
		/// </summary>
		public UserConfig(SqlConnection openConn, Variables v)
		{
			conn = openConn;
			contactId = v.ContactId;
		}

		public string GetValue(string name, string defaultValue)
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				cmd.Connection = conn;
				cmd.CommandText = "spUserConfig_GetValue";
				cmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter parm = new SqlParameter("@Contact_ID", System.Data.SqlDbType.VarChar);
				parm.Value = contactId;
				cmd.Parameters.Add(parm);	

				parm = new SqlParameter("@KeyName", System.Data.SqlDbType.VarChar);
				parm.Value = name;
				cmd.Parameters.Add(parm);	

				using (SqlDataReader reader = cmd.ExecuteReader())
				{
					if (reader.Read()) 
					{
						defaultValue = reader.GetString(reader.GetOrdinal("Value"));
					}
					reader.Close();
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("UserConfig GetValue Error: name='" + name + ", " + ex.ToString());
			}
			
			// The caller's default comes back when no row matched, when the Value column is NULL,
			// or when the connection or procedure fails.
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
				cmd.CommandText = "spUserConfig_SetValue";
				cmd.CommandType = System.Data.CommandType.StoredProcedure;

				SqlParameter parm = new SqlParameter("@Contact_ID", System.Data.SqlDbType.VarChar);
				parm.Value = contactId;
				cmd.Parameters.Add(parm);	

				parm = new SqlParameter("@KeyName", System.Data.SqlDbType.VarChar);
				parm.Value = name;
				cmd.Parameters.Add(parm);	
				
				parm = new SqlParameter("@KeyValue", System.Data.SqlDbType.NVarChar);
				parm.Value = Value;
				cmd.Parameters.Add(parm);	

				cmd.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("UserConfig SetValue Error: name='" + name + ", value= '" + Value + "', " + ex.ToString());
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
