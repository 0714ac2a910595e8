/*
 * Wraps ASP.NET application and session state in typed properties, so each key name and cast lives
 * in one place. Properties backed by Application are shared by every session. Those backed by
 * Session belong to one user, including the SqlConnection that is handed to the config classes.
 */
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;

namespace ZaltaRix
{
	/// <summary>
	/// Typed access to application and session variables.
	/// </summary>
	public class Variables
	{
		HttpApplicationState Application;
		HttpSessionState Session;

		public Variables(HttpApplicationState Application_, HttpSessionState Session_)
		{
			Application = Application_;
			Session = Session_;
		}

		public int DefaultLangId
		{
			// A key that was never set comes back as null, and unboxing null to int throws; the
			// string properties just return null instead.
			get { return (int) Application["DefaultLangId"]; }
			set { Application["DefaultLangId"] = value; }
		}

		public string DataSource
		{
			get { return (string) Application["DataSource"]; }
			set { Application["DataSource"] = value; }
		}

		public string MainCatalog
		{
			get { return (string) Application["MainCatalog"]; }
			set { Application["MainCatalog"] = value; }
		}

		public string StagingCatalog
		{
			get { return (string) Application["StagingCatalog"]; }
			set { Application["StagingCatalog"] = value; }
		}

		public string MainConnectionString
		{
			get { return (string) Application["MainConnectionString"]; }
			set { Application["MainConnectionString"] = value; }
		}

		public string StagingConnectionString
		{
			get { return (string) Application["StagingConnectionString"]; }
			set { Application["StagingConnectionString"] = value; }
		}

		/// <summary>
		/// Uses the same key as MainConnectionString, so setting either one changes both.
		/// </summary>
		public string ConnectionString
		{
			get { return (string) Application["MainConnectionString"]; }
			set { Application["MainConnectionString"] = value; }
		}

		public SqlConnection Connection
		{
			// Each user session keeps its own connection object, and nothing here opens or closes
			// it.
			get { return (SqlConnection) Session["Connection"]; }
			set { Session["Connection"] = value; }
		}

		public string UserName
		{
			get { return (string) Session["UserName"]; }
			set { Session["UserName"] = value; }
		}

		public string AccountId
		{
			get { return (string) Session["AccountId"]; }
			set { Session["AccountId"] = value; }
		}

		public string ContactId
		{
			get { return (string) Session["ContactId"]; }
			set { Session["ContactId"] = value; }
		}

		public int LangId
		{
			// Like DefaultLangId, this throws until the session has a LangId stored.
			get { return (int) Session["LangId"]; }
			set { Session["LangId"] = value; }
		}
	}
}
