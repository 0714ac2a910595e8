/*
 * Sets up application-wide settings and per-session identity for the web application. At startup
 * it builds the main and staging connection strings from app settings and sends Trace output to
 * the event log. Each new session opens the main database to look up the account and the logged-on
 * user's contact, then repeats the lookup through DBHelper on the "plus" connection and stores
 * those IDs in Session. Every request is screened first: a path with a backslash, or one that
 * changes when normalized, is rejected as 404.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using DraroRo.PrivoRio;

namespace FenmeFen
{
	public class Global : System.Web.HttpApplication
	{ 

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
		/// <summary>
		/// The constructor only creates the designer component container. Configuration is done in
		/// Application_Start.
		/// </summary>
		public Global()
		{
			InitializeComponent();
		}	
		
		protected void Application_Start(Object sender, EventArgs e)
		{
			// SetVariables runs before SetTrace, so the configuration is already stored even if
			// adding the event-log listener fails.
			SetVariables();
			SetTrace();
		}

		private void SetVariables()
		{
			// The instance is built from Application with no session, so the values set here are
			// application-wide. Session_Start reads DefaultLangId and ConnectionString back
			// through a new instance.
			ZaltaRix.Variables Vars = new ZaltaRix.Variables(Application, null);
			// Set Lang
			Vars.DefaultLangId = 1033;

			// Obtain Connection String
			string server = System.Configuration.ConfigurationSettings.AppSettings["DataSource"];
			Vars.DataSource = server;
			string database = System.Configuration.ConfigurationSettings.AppSettings["MainCatalog"];
			string database2 = System.Configuration.ConfigurationSettings.AppSettings["StagingCatalog"];
			string extra = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"];
			// The ConnectionString setting is a format string: {0} takes the DataSource server and
			// {1} the catalog. One template therefore yields both the main and the staging string.
			Vars.MainConnectionString = string.Format(extra, server, database);
			Vars.StagingConnectionString = string.Format(extra, server, database2);
			// Sessions connect through ConnectionString, which points at the main catalog, not
			// staging.
			Vars.ConnectionString =  Vars.MainConnectionString;

		}

		private void SetTrace()
		{
			// Trace output goes to the Windows event log under the PLUpdateServer source. The
			// listener is added once for each application start.
			System.Diagnostics.EventLogTraceListener traceOut = new System.Diagnostics.EventLogTraceListener("PLUpdateServer");
			System.Diagnostics.Trace.Listeners.Add(traceOut);		

		}

		protected void Session_Start(Object sender, EventArgs e)
		{

			// Passing Session here lets per-session values such as LangId, UserName and the IDs be
			// set alongside the application-wide ones.
			ZaltaRix.Variables Vars = new ZaltaRix.Variables(Application, Session);
			// Set Language
			Vars.LangId = Vars.DefaultLangId;
			// Obtain User
			string user = Request.ServerVariables["LOGON_USER"].ToString();
			Vars.UserName = user;
			System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
			conn.ConnectionString = Vars.ConnectionString;
			Vars.Connection = conn;
			// The connection must be open before the two lookups run their readers on it. The
			// account lookup comes first because its result is a parameter of the contact lookup.
			conn.Open();
			// Obtain Account
			string accountId = GetAccountId(conn);
			Vars.AccountId = accountId;
			// Obtain Contact
			Vars.ContactId = GetContactId(conn, user, accountId);
			// The connection object remains stored in Vars.Connection after it is closed.
			conn.Close();


			//Set Account ID
			System.Data.SqlClient.SqlConnection openConn = null;
			string acntId="";
			string contactId = "";
			// This second lookup uses the "plus" connection string and writes
			// Session["Account_ID"] and Session["Contact_ID"]. If anything throws, the error is
			// published and those keys stay unset.
			try  
			{
				openConn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["plus"]) ;
				acntId = DBHelper.GetAccountID(openConn);
				contactId = DBHelper.GetContactID(openConn, Request.ServerVariables["LOGON_USER"].ToString(), acntId.ToString()) ;

				Session["Account_ID"] = acntId;
				Session["Contact_ID"] = contactId;

			}
			catch (Exception err) 
			{
				Publish.PublishException(err);
				
			}
			finally 
			{
				// openConn is null if its constructor threw, and it may already be closed, so both
				// cases are checked before Close.
				if ( openConn != null ) 
				{
					if( openConn.State != System.Data.ConnectionState.Closed ) 
					{
						openConn.Close();
					}
				}
			}		



		}

		/// <summary>
		/// Runs the account-info procedure with no parameters and returns Account_ID from the first
		/// row. It returns an empty string when no row comes back, and it leaves the caller's
		/// connection open.
		/// </summary>
		private string GetAccountId(System.Data.SqlClient.SqlConnection openConn )
		{
			string AccountId = "";
			System.Data.SqlClient.SqlCommand openCmd = new System.Data.SqlClient.SqlCommand() ;
			openCmd.Connection = openConn ;
			openCmd.CommandText = "sp_Accounts_GetAccountInfo";
			openCmd.CommandType = System.Data.CommandType.StoredProcedure ;



			System.Data.SqlClient.SqlDataReader reader = openCmd.ExecuteReader() ;
			if ( reader.Read() ) 
			{
				AccountId = reader.GetString( reader.GetOrdinal( "Account_ID" )) ;
			}
			reader.Close() ;

			return AccountId;	
		}

		/// <summary>
		/// Returns the ID column of the first row matching the user and account, or an empty string
		/// when there is none. The reader is closed so the same connection can run another command.
		/// </summary>
		private string GetContactId(System.Data.SqlClient.SqlConnection openConn, string UserName, string AccountId )
		{
			string contactId = "";
			System.Data.SqlClient.SqlCommand openCmd = new System.Data.SqlClient.SqlCommand() ;
			openCmd.Connection = openConn ;
			openCmd.CommandText = "spContacts_GetID";
			openCmd.CommandType = System.Data.CommandType.StoredProcedure ;

			System.Data.SqlClient.SqlParameter param ;
			param = openCmd.Parameters.Add( new System.Data.SqlClient.SqlParameter("@user", System.Data.SqlDbType.VarChar ) ) ;
			param.Value = UserName ;
			param = openCmd.Parameters.Add( new System.Data.SqlClient.SqlParameter("@accountID", System.Data.SqlDbType.NVarChar ) ) ;
			param.Value = AccountId ;

			System.Data.SqlClient.SqlDataReader reader = openCmd.ExecuteReader() ;
			if ( reader.Read() ) 
			{
				contactId = reader.GetString( reader.GetOrdinal( "ID" )) ;
			}
			reader.Close() ;

			return contactId;	
		}



		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
			// The first half of the test descirbed in KB 
			// http://support.microsoft.com/support/kb/articles/q147/2/22.asp
			// Half of the KB looks for forward slashes which can't get in the URL (IIS or ASP?)
			// and the NTFS ADS route has apparently been fixed, so we'll use this thing
			if (Request.Path.IndexOf('\\') >= 0 || System.IO.Path.GetFullPath(Request.PhysicalPath) != Request.PhysicalPath)
			{
                // The HttpException with status 404 makes ASP.NET answer Not Found instead of
                // serving the request.
                throw new HttpException(404, "Path Not Found");
			}
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_Error(Object sender, EventArgs e)
		{
		}

		protected void Session_End(Object sender, EventArgs e)
		{
		}

		protected void Application_End(Object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
