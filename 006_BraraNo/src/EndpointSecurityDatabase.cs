/*
 * Wraps four stored procedures in internal methods that the endpoint security service calls. Two
 * look up a string by MAC or IP address, one reads an agent's status, and one returns an agent's
 * attribute rows. Each method builds its parameters and runs the procedure through the inherited
 * ExecuteScalar or ExecuteDataSet. Each treats a nonzero return code as failure, though they
 * report that failure in different ways.
 */
using System;
using System.Windows;
using System.Data;
using System.Data.SqlClient;
using RalreTra;

namespace BraraNo
{
    public class EndpointSecurityDatabase : Database
    {
        #region Constructors

        internal EndpointSecurityDatabase()
        {
        }

        #endregion


        #region Public internal Methods

        internal string SearchByMacAddress(string macAddress)
        {                                         
            SqlParameterBuilder parameters = new SqlParameterBuilder();
            int retval = 0;
            string errMsg = null;

            parameters.CreateString("@macAddress", 50, macAddress);

            // On a nonzero return code the message in errMsg is dropped and an empty string is
            // returned. On success the scalar is cast to string and trimmed.
            String commandString = (String)ExecuteScalar(out retval, out errMsg, "spEPS_SearchByMacAddress", parameters);
            if (retval != 0)
                return "";

            return commandString.Trim();
        }


        internal string SearchByIpAddress(string ipAddress)
        {
            SqlParameterBuilder parameters = new SqlParameterBuilder();
            int retval = 0;
            string errMsg = null;
            
            parameters.CreateString("@ipAddress", 50, ipAddress);

            String commandString = (String)ExecuteScalar(out retval, out errMsg, "spEPS_SearchByIpAddress", parameters);
            if (retval != 0)
                return "";

            return commandString.Trim();
        }


        internal string Status(Guid agentID)
        {
            SqlParameterBuilder parameters = new SqlParameterBuilder();
            int retval = 0;
            string errMsg = "";

            parameters.CreateGuid("@agentID", agentID);

            String commandString = (String)ExecuteScalar(out retval, out errMsg, "spEPS_Status", parameters);

            // Unlike the search methods, a failure is reported inside the result, as "ERROR "
            // followed by the trimmed procedure message.
            return retval == 0 ?
                commandString.Trim() :
                "ERROR " + errMsg.Trim();
        }


        internal DataTable Attributes(Guid agentID)
        {
            SqlParameterBuilder parameters = new SqlParameterBuilder();
            int retval = 0;
            string errMsg = "";

            parameters.CreateGuid("@agentID", agentID);


            DataSet ds = ExecuteDataSet(out retval, out errMsg, "spEPS_Attributes", parameters);
            

            // Here a failure throws an exception carrying the procedure's message. On success only
            // the first table of the result set is returned.
            if (retval != 0)
                throw new Exception(errMsg);

            return ds.Tables[0];
        }

        #endregion
    }
}
