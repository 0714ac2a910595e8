/*
 * Checks a contact's access to a group through a SQL Server stored procedure; the contact id must
 * parse as a GUID, and access is granted only when the scalar result is 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace LorviVio
{
    public class Security
    {
        public Security()
        {
        }

        public static bool hasGroupAccess(SqlConnection conn, string contactID, int groupID)
        {
            try
            {
                int access = 0;
                SqlCommand c = new SqlCommand();
                c.CommandText = "spUS_CheckComputerAccess";
                c.CommandType = CommandType.StoredProcedure;
                c.Connection = conn;

                Guid g = new Guid(contactID);

                c.Parameters.Add(new SqlParameter("@Contact_ID", new Guid(contactID)));
                c.Parameters.Add(new SqlParameter("@Group_ID", SqlDbType.Int));
                c.Parameters["@Group_ID"].Value = groupID;

                // Any failure lands in the catch and counts as no access: a string that is not a
                // GUID, a null or non-numeric result, or a database error.
                access = int.Parse(c.ExecuteScalar().ToString());

                return (access == 1)? true : false;

            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
