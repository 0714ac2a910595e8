using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace AgentCenter
{
    /// <summary>
    /// Used to obtain the release version of the whole Plus system from the database.
    /// </summary>
    public class PlusVersion
    {
        /// <summary>
        /// Obtains the release version of the whole Plus system from the database.
        /// </summary>
        /// <param name="conn"> The database connection </param>
        /// <returns> The release version of the whole Plus system.</returns>
        public static string GetPlusVersion(DraroRo.Toolkit.SqlConn conn)
        {
            SqlDataReader reader = null;
            // Stays empty when the config item is missing or the call fails, so callers cannot
            // tell a failure from an empty value.
            string version = "";
            try
            {
                // Setup the command and the command parameter
                SqlCommand cmd = new SqlCommand("sp_SystemConfig_GetConfigItem", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter param = cmd.Parameters.Add("@configName", SqlDbType.VarChar, 100);
                // The version is stored as a system configuration item under this fixed name.
                param.Value = "PLUS_Version";
                // Execute the command
                reader = cmd.ExecuteReader();
                // Read the returned item
                if (reader.Read())
                {
                    // GetString throws on a NULL value, and that exception is logged and swallowed
                    // below.
                    version = reader.GetString(reader.GetOrdinal("Value"));
                }
                else
                {
                    Global.LogError("GetPlusVersion Error: Version not returned from database.");
                }
            }
            catch (Exception e)
            {
                Global.LogError("GetPlusVersion Error: " + e.ToString());
            }
            finally
            {
                // Cleanup
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
            // Return the version
            return version;
        }
    }
}
