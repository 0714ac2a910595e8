using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace AgentCenter
{
    /// <summary>
    /// Used to obtain the count of all of the results of all of the reports for this agent
    /// stored in the database.
    /// </summary>
    public class InventoryCount
    {
        DraroRo.Toolkit.SqlConn conn;
        string AgentID;

        /// <summary>
        /// Constructor that takes a database connection and an agent ID
        /// </summary>
        /// <param name="Conn"> The database connection </param>
        /// <param name="agentID"> The agent ID </param>
        public InventoryCount(DraroRo.Toolkit.SqlConn Conn, string agentID)
        {
            conn = Conn;
            AgentID = agentID;
        }

        /// <summary>
        /// Obtains the count of the results of all of the reports for this agent stored in the database.
        /// </summary>
        /// <returns> The count </returns>
        public int GetInventoryCount()
        {
            SqlDataReader reader = null;
            // Stays -1 when no row comes back or the call throws, so callers can tell a failure
            // from a real count of zero.
            int count = -1;
            try
            {
                // Setup the command and the command parameter
                SqlCommand cmd = new SqlCommand("spAgentCenterInventoryCount", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                // The agent ID is passed as VarChar of at most 36 characters; a longer value is
                // truncated to that size.
                SqlParameter param = cmd.Parameters.Add("@AgentID", SqlDbType.VarChar, 36);
                param.Value = AgentID;
                // Execute the command
                reader = cmd.ExecuteReader();
                // Read the returned item
                if (reader.Read())
                {
                    // Only the first row is read; any further rows are ignored.
                    count = reader.GetInt32(reader.GetOrdinal("ItemCount"));
                }
                else
                {
                    Global.LogError("GetInventoryCount Error: Inventory count not returned from database.");
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the caller sees only the -1 result.
                Global.LogError("GetInventoryCount Error: " + e.ToString());
            }
            finally
            {
                // Cleanup
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
            // Return the count
            return count;
        }
    }
}
