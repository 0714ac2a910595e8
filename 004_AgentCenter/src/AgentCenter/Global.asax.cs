using System;
using System.Configuration;
using System.Diagnostics;
using System.Web;

namespace AgentCenter
{
    /// <summary>
    /// The application class of the service: fills the application variables and writes the log.
    /// </summary>
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(Object sender, EventArgs e)
        {
            AppVariables Vars = new AppVariables(Application);
            string server = ConfigurationSettings.AppSettings["DataSource"];
            string extra = ConfigurationSettings.AppSettings["ConnectionString"];
            Vars.DataSource = server;
            Vars.MainCatalog = ConfigurationSettings.AppSettings["MainCatalog"];
            Vars.StagingCatalog = ConfigurationSettings.AppSettings["StagingCatalog"];
            // {0} takes the server and {1} the catalog.
            Vars.MainConnectionString = string.Format(extra, server, Vars.MainCatalog);
            Vars.StagingConnectionString = string.Format(extra, server, Vars.StagingCatalog);
            Vars.TestMode = Convert.ToBoolean(ConfigurationSettings.AppSettings["TestMode"]);
        }

        public static void LogError(string message)
        {
            Log(message, EventLogEntryType.Error);
        }

        public static void LogWarn(string message)
        {
            Log(message, EventLogEntryType.Warning);
        }

        private static void Log(string message, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry("AgentCenter", message, type);
            }
            catch (Exception)
            {
                // A log that cannot be written must not fail the call.
            }
        }
    }
}
