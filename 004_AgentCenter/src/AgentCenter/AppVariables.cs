/*
 * Gives typed read and write access to application-wide settings: each property maps to one fixed
 * key in the shared HttpApplicationState, so values set here are seen by every request and every
 * other wrapper over the same state.
 */
using System.Web;

namespace AgentCenter
{
    /// <summary>
    /// Manages the application state items in a way that can be tested.
    /// </summary>
    public class AppVariables
    {
        // Reference to the application variables
        private HttpApplicationState Application;

        public AppVariables(HttpApplicationState Application_)
        {
            Application = Application_;
        }

        public bool TestMode
        {
            // Must be set before it is read, because a missing key yields null and unboxing null
            // to bool throws.
            get { return (bool)Application["TestMode"]; }
            set { Application["TestMode"] = value; }
        }

        public string DataSource
        {
            // The string getters return null for a key that was never set.
            get { return (string)Application["DataSource"]; }
            set { Application["DataSource"] = value; }
        }

        public string MainCatalog
        {
            get { return (string)Application["MainCatalog"]; }
            set { Application["MainCatalog"] = value; }
        }

        public string StagingCatalog
        {
            get { return (string)Application["StagingCatalog"]; }
            set { Application["StagingCatalog"] = value; }
        }

        public string MainConnectionString
        {
            get { return (string)Application["MainConnectionString"]; }
            set { Application["MainConnectionString"] = value; }
        }

        public string StagingConnectionString
        {
            get { return (string)Application["StagingConnectionString"]; }
            set { Application["StagingConnectionString"] = value; }
        }
    }
}
