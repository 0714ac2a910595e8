/*
 * Holds one user's Deployment Wizard settings, loaded through stored procedures and configuration
 * items, with built-in defaults when a loaded number is zero or a flag is unrecognised.
 * SetStartPage should run before FillProfile so that a group named on the query string can supply
 * the notification numbers. FillProfile runs the security query, then the per-user UI values
 * (which also pull the global defaults), then the deploy ID, and returns false as soon as one of
 * these reports failure. DeployID and ClockPrefType load lazily, with -1 meaning not yet loaded.
 * Errors inside the database calls are published through Publish and become false results rather
 * than exceptions.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DraroRo.PrivoRio
{
	/// <summary>
	/// Summary description for UserProfile.
	/// </summary>
	public class UserProfile
	{
		/// <summary>
		/// Fallback values substituted when a loaded number reads as zero or a flag is neither
		/// "true" nor "false"; the flags are kept as "Y"/"N" text rather than bool.
		/// </summary>
		private const int			DefaultPagination = 100;
		private const int			DefaultClockPreference = 12;
		private const int			DefaultConcurrentDownload = 25;
		private const string		DefaultDeploymentNotifyEnabled = "N";
		private const string		DefaultDeploymentSnoozeEnabled = "Y";
		private const int			DefaultDeploymentSnoozeTimeout = 2;
		private const int			DefaultDeploymentSnoozeDuration = 60;
		private const int			DefaultDeploymentSnoozeLimit = 15;
		private const string		DefaultRebootNotifyEnabled = "Y";
		private const string		DefaultRebootSnoozeEnabled = "Y";
		private const int			DefaultRebootSnoozeTimeout = 2;
		private const int			DefaultRebootSnoozeDuration = 60;
		private const int			DefaultRebootSnoozeLimit = 15;

		/// <summary>
		/// Must hold GUID text, because GetUIValues and SaveUIValues parse it with new Guid; other
		/// text makes those methods return false.
		/// </summary>
		private string    			ContactID;
		private string    			AccountID;
		/// <summary>
		/// Left null by the parameterless constructor; SQLConnectionString can only set it, so it
		/// cannot be read from outside.
		/// </summary>
		private string    			SQLConnString = null;
		private int					ConcurrentDownload = DefaultConcurrentDownload;
		/// <summary>
		/// Captured when the object is constructed, not when the profile is loaded.
		/// </summary>
		private DateTime			dtStartDate = DateTime.Now;

		//User Security
		private bool				SecurityAccess = false;

		//UI Flags
		private bool				ViewIntro = true;

		//Pagination
		private int					PageComputers = DefaultPagination;
		private int					PagePackages = DefaultPagination;
		private int					PageAnalysis = DefaultPagination;
		private int					PageOrdering = DefaultPagination;
		private int					PageConfirm = DefaultPagination;
		private int					PageSummary = DefaultPagination;
		private int					PageCache = DefaultPagination;
		/// <summary>
		/// No method in this class assigns it, so MaxPaginationValue always returns 4.
		/// </summary>
		private int					MaxPagination = 4;

		//Clock
		private int					ClockPreference = -1;

		//Deployment Wizard ID (for reporting on deployments)
		private int					DeployWizID = -1;
		private bool				DebugMode = false;
		
		/// <summary>
		/// After GetPLUSDefaults the flags hold "Y" or "N". The numeric Note fields may come from
		/// the selected group's APS instead of from configuration items.
		/// </summary>
		private string				DeploymentNotifyEnabled = DefaultDeploymentNotifyEnabled;
		private string				DeploymentSnoozeEnabled = DefaultDeploymentSnoozeEnabled;
		private int					DeploymentSnoozeTimeoutNote = DefaultDeploymentSnoozeTimeout;
		private int					DeploymentSnoozeDurationNote = DefaultDeploymentSnoozeDuration;
		private int					DeploymentSnoozeLimitNote = DefaultDeploymentSnoozeLimit;

		private string				RebootNotifyEnabled = DefaultRebootNotifyEnabled;
		private string				RebootSnoozeEnabled = DefaultRebootSnoozeEnabled;
		private int					RebootSnoozeTimeoutNote = DefaultRebootSnoozeTimeout;
		private int					RebootSnoozeDurationNote = DefaultRebootSnoozeDuration;
		private int					RebootSnoozeLimitNote = DefaultRebootSnoozeLimit;

		private string				StartupPage = "";
		/// <summary>
		/// GroupID query value captured by SetStartPage; GetPLUSDefaults converts it to int, so
		/// non-numeric text raises there and is caught by that method's handler.
		/// </summary>
		private string				SelectedGroup;

		/// <summary>
		/// ShowRebootField is never assigned in this class, so ShowReboot always reports true;
		/// StartFromGroup is set only by SetStartPage.
		/// </summary>
		private bool				DeployCreated = false;
		private bool				ShowRebootField = true;
		private bool				StartFromGroup = false;

        #region Constructors
		public UserProfile()
		{	}
		/// <summary>
		/// Stores the identifiers only; nothing is queried until FillProfile, DeployID or
		/// ClockPrefType is used.
		/// </summary>
		public UserProfile(string Account_ID, string Contact_ID, string DBConnString)
		{
			AccountID     = Account_ID;
			ContactID     = Contact_ID;
			SQLConnString = DBConnString;
		}
		#endregion

		#region Properties
        /// <summary>
        /// DebugMode is only stored here; no method in this class reads it.
        /// </summary>
        public bool Debug
        {
            get { return DebugMode; }
            set { DebugMode = value; }
        }

		public string Contact_ID
		{
			get	{ return ContactID; }
			set	{ ContactID = value; }
		}
		public bool DeploymentCreated
		{
			get { return DeployCreated; }
			set { DeployCreated = value; }
		}
		public string Account_ID
		{
			get { return AccountID; }
			set { AccountID = value; }
		}
		/// <summary>
		/// Write-only, so code outside the class cannot read the connection string back.
		/// </summary>
		public string SQLConnectionString
		{
			set	{ SQLConnString = value; }
		}
		/// <summary>
		/// Stays false until the private CheckSecurityAccess finds a View/Access row with Access
		/// "1"; once true it is never reset.
		/// </summary>
		public bool UserSecurityAccess
		{
			get	{ return SecurityAccess; }
		}
		/// <summary>
		/// Comes from the MaxDeployLimit configuration item, or 25 before loading or when that item
		/// reads as zero.
		/// </summary>
		public int ConcurrentDeployment
		{
			get	{ return ConcurrentDownload; }
		}
		public DateTime StartDate
		{
			get	{ return dtStartDate; }
		}
		public bool ViewIntroduction
		{
			get	{ return ViewIntro; }
			set	{ ViewIntro = value; }
		}
		/// <summary>
		/// Page sizes are 100 until GetUIValues loads them; these getters never trigger a load
		/// themselves.
		/// </summary>
		public int ComputerPagination
		{
			get	{ return PageComputers; }
		}
		public int PackagePagination
		{
			get	{ return PagePackages; }
		}
		public int AnalysisPagination
		{
			get	{ return PageAnalysis; }
		}
		public int OrderingPagination
		{
			get	{ return PageOrdering; }
		}
		public int ConfirmationPagination
		{
			get	{ return PageConfirm; }
		}
		public int SummaryPagination
		{
			get	{ return PageSummary; }
		}
		public int CachePagination
		{
			get { return PageCache; }
		}
		public int DeployID
		{
			// The -1 sentinel means not loaded, so the first read runs spUI_GetClientID. If that
			// fails or returns no @ClientID, the value stays -1 and every later read queries
			// again. Setting a value first skips the query.
			get
			{
				if (DeployWizID == -1)
				{
					FillDeployID();
				}
				return DeployWizID;
			}
			set { DeployWizID = value; }
		}
		public int ClockPrefType
		{
			// The first read runs the full GetUIValues load, which also refreshes the page sizes
			// and the PLUS defaults. If no parameter 7 row arrives or the load fails, 12 is
			// stored, so the database is not asked again.
			get
			{
				if (ClockPreference == -1)
				{
					GetUIValues();
				}
				if (ClockPreference == -1)
				{
					ClockPreference = DefaultClockPreference;
				}
				return ClockPreference;
			}
		}
		/// <summary>
		/// Flag text "Y" or "N"; "N" before loading.
		/// </summary>
		public string DeploymentNotificationEnabled
		{
			get { return DeploymentNotifyEnabled; }		
		}
		public string DeploymentSnoozeAllowed
		{
			get { return DeploymentSnoozeEnabled; }
		}
		public int DeploymentSnoozeDuration
		{
			get { return DeploymentSnoozeDurationNote;}
		}
		public int DeploymentSnoozeTimeout
		{
			get	{ return DeploymentSnoozeTimeoutNote; }
		}
		public int DeploymentSnoozeLimit
		{
			get	{ return DeploymentSnoozeLimitNote; }
		}
		public string RebootNotificationEnabled
		{
			get { return RebootNotifyEnabled; }		
		}
		public string RebootSnoozeAllowed
		{
			get { return RebootSnoozeEnabled; }
		}
		public int RebootSnoozeDuration
		{
			get { return RebootSnoozeDurationNote;}
		}
		public int RebootSnoozeTimeout
		{
			get { return RebootSnoozeTimeoutNote;}
		}
		public int RebootSnoozeLimit
		{
			get { return RebootSnoozeLimitNote;}
		}
		public string StartPage
		{
			get { return StartupPage;}
		}
		public int MaxPaginationValue
		{
			get { return MaxPagination; }
		}
		public bool ShowReboot
		{
			get { return ShowRebootField; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Parses the value of the page QueryString Parameter into the StartupPage property 
		/// </summary>
		/// <param name="RequestObj">QueryString from the Calling Page</param>
		public void SetStartPage(System.Collections.Specialized.NameValueCollection RequestObj)
		{
			// A missing page parameter gives "", which leaves StartupPage empty and the group
			// flags untouched.
			string			StartValue = WebUtils.GetRequestData("page", RequestObj);

			if (StartValue != "")
			{
				// Both prefixes are tested only for values of five or more characters. So "grp" or
				// "grpA" never selects a group, while "grpView" (via its first three letters) and
				// "GROUPS" (case is ignored) do.
				if (StartValue.Length >= 5)
				{
					if (StartValue.Substring(0, 5).ToLower() == "group" ||
						StartValue.Substring(0, 3).ToLower() == "grp")
					{
						// GroupID is stored as given, possibly empty; GetPLUSDefaults skips the
						// group lookup when it is empty.
						SelectedGroup    = WebUtils.GetRequestData("GroupID", RequestObj);
						StartFromGroup   = true;
					}
				}
				StartupPage = StartValue;
			}
			StartupPage = StartValue;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Grabs the clientID the Deployment Wizard is authorized to view/perform
		/// </summary>
		private bool FillDeployID()
		{
			bool			result = false;
			SqlParameter	param1;
			SqlParameter[]	ret = null;
			String			strSQLCmd = "spUI_GetClientID";

			// An empty connection string returns false without querying. The check sits outside
			// the try, so a null one raises to the caller instead of being published.
			if (SQLConnString.Length > 0)
			{
				try
				{
					// The procedure gets only this output parameter; the loop below reads the
					// returned value from ret, which DBHelper fills.
					param1 = new SqlParameter("@ClientID", SqlDbType.Int);
					param1.Direction = ParameterDirection.Output;
					DBHelper.ExecuteOutputNonQuery(strSQLCmd, SQLConnString, ref ret, param1);

					// Only output or in-out parameters named @ClientID are read. If none matches,
					// DeployWizID keeps its old value yet the method still reports success. A
					// database NULL makes Convert.ToInt32 throw, which is published and gives
					// false.
					foreach (SqlParameter p in ret)
						if (p != null)
							if
							(
								p.Direction == ParameterDirection.InputOutput ||
								p.Direction == ParameterDirection.Output
							)
							{
								if (p.ParameterName == "@ClientID")
								{
									DeployWizID = Convert.ToInt32(p.Value);
								}
							}
					result = true;
				}
				catch (Exception Exc)
				{ Publish.PublishException(Exc); }
			}
			return result;
		}
		
		/// <summary>
		/// Returns false without querying if the contact, account or connection string is empty; a
		/// null one throws, because Length is read directly. Thanks to &amp;&amp; ordering,
		/// GetUIValues runs only when the security query completes. That success, not the user's
		/// access, decides the outcome, so callers must still check UserSecurityAccess. An already
		/// known DeployID skips spUI_GetClientID.
		/// </summary>
		public bool FillProfile()
		{
			bool     result = false;

			if(ContactID.Length > 0 && 
			   AccountID.Length > 0 && 
			   SQLConnString.Length > 0)
			{
				if (CheckSecurityAccess() && GetUIValues())
				{
					if (DeployWizID == -1)
					{
						result = FillDeployID();
					}
					else
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Rows come as Parameter_ID/Value pairs: 0 is the intro flag, 1 to 6 and 8 are page sizes,
		/// and 7 is the clock preference. SaveUIValues writes the same numbers. Unknown IDs are
		/// ignored.
		/// </summary>
		private bool GetUIValues()
		{
			bool				result = false;
			SqlConnection		MyConnection = null;
			SqlDataReader		MyReader = null;
			SqlParameter		ContactIDParam, WebSitePageParam;
			int					i;
			string				WebPageName = "Deployment Wizard";
			string				cmdString = "spUI_GetPageInfoForUser";

			try
			{
				ContactIDParam     = new SqlParameter("@Contact_ID", SqlDbType.UniqueIdentifier);
				ContactIDParam.Direction = ParameterDirection.Input;
				// Non-GUID text throws FormatException here. It is caught below, so the method
				// returns false, but it still loads the PLUS defaults afterwards.
				ContactIDParam.Value     = new Guid(ContactID.ToString());

				WebSitePageParam   = new SqlParameter("@WebSite_Page", SqlDbType.VarChar, 50);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = Convert.ToString(WebPageName);

				MyConnection = new SqlConnection(SQLConnString);
				MyConnection.Open();
				MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ContactIDParam, WebSitePageParam, null);

				while (MyReader.Read())
				{
					i = Convert.ToInt32(MyReader["Parameter_ID"]);	// Field "Parameter_ID" holds the parameter number,
					switch (i)										//  i.e., the number of the query within the SPROC
					{
						case 0:		// Whether or not to view the modal intro page
							i = Convert.ToInt32(MyReader["Value"]);		// Field "Value" holds the actual parameter value
							// Only 1 and 0 change ViewIntro; any other value keeps the previous
							// setting.
							switch (i)
							{
								case 1:
									ViewIntro = true;
									break;
								case 0:
									ViewIntro = false;
									break;
							}
							break;
						case 1:	// Computer page pagination amount
							// A stored 0 means unset and becomes 100; a negative value is kept as
							// it is.
							PageComputers = Convert.ToInt32(MyReader["Value"]);
							if (PageComputers == 0)
							{
								PageComputers = DefaultPagination;
							}
							break;
						case 2:	// Package page pagination amount
							PagePackages = Convert.ToInt32(MyReader["Value"]);
							if (PagePackages == 0)
							{
								PagePackages = DefaultPagination;
							}
							break;
						case 3:	// Analysis page pagination amount
							PageAnalysis = Convert.ToInt32(MyReader["Value"]);
							if (PageAnalysis == 0)
							{
								PageAnalysis = DefaultPagination;
							}
							break;
						case 4:	// Ordering page pagination amount
							PageOrdering = Convert.ToInt32(MyReader["Value"]);
							if (PageOrdering == 0)
							{
								PageOrdering = DefaultPagination;
							}
							break;
						case 5:	// Confirmation page pagination amount
							PageConfirm = Convert.ToInt32(MyReader["Value"]);
							if (PageConfirm == 0)
							{
								PageConfirm = DefaultPagination;
							}
							break;
						case 6:	// Summary page pagination amount
							PageSummary = Convert.ToInt32(MyReader["Value"]);
							if (PageSummary == 0)
							{
								PageSummary = DefaultPagination;
							}
							break;
						case 7:
							// Zero becomes 12; any other number is kept unchecked.
							ClockPreference = Convert.ToInt32(MyReader["Value"]);
							if (ClockPreference == 0)
							{
								ClockPreference = DefaultClockPreference;
							}
							break;
						case 8:
							PageCache = Convert.ToInt32(MyReader["Value"]);
							if (PageCache == 0)
							{
								PageCache = DefaultPagination;
							}
							break;
						default:
							break;
					}
				}
				// Reached only when every row converted. A non-numeric Value aborts the loop, so
				// earlier rows stay applied and later fields keep their prior values.
				result = true;
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			finally
			{
				// The reader is closed before its connection.
				if (MyReader != null && !MyReader.IsClosed)
				{ MyReader.Close(); }
				if (MyConnection != null && 
					MyConnection.State != ConnectionState.Closed)
				{ MyConnection.Close(); }
			}
			// Runs after the finally block has closed MyConnection, whether or not the load
			// succeeded. It does not affect the returned result.
			GetPLUSDefaults(MyConnection);
			return result;
		}

		/// <summary>
		/// Loads global configuration items and, when a group was chosen, the group's APS numbers.
		/// Any exception stops the remaining assignments, so fields already reached keep their new
		/// values and the rest keep their old ones.
		/// </summary>
		private void GetPLUSDefaults(SqlConnection SqlConnectionObj)
		{
			try
			{
				// A zero MaxDeployLimit falls back to 25.
				ConcurrentDownload = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "MaxDeployLimit"));
				if (ConcurrentDownload == 0)
				{
					ConcurrentDownload = DefaultConcurrentDownload;
				}

				bool			fromGroup = false;

				// Runs only when SetStartPage detected a group prefix. fromGroup records whether
				// the APS supplied the six numeric settings; if so, they win over the
				// configuration items below. The flags are always taken from configuration.
				if (StartFromGroup && SelectedGroup != "")
				{
					// populate deployment notification info from group
					fromGroup = GetGroupInfo(Convert.ToInt32(SelectedGroup));
				}
				// populate deployment notification info from configuration items
				DeploymentNotifyEnabled    = DBHelper.GetConfigItem(SqlConnectionObj, "DeploymentNotificationEnabled").ToString();
				// The comparison ignores case: "True" gives "Y" and "FALSE" gives "N". Any other
				// text also gives "N", the same as the default.
				if (DeploymentNotifyEnabled.ToLower() == "true")
				{
					DeploymentNotifyEnabled = "Y";
				}
				else if (DeploymentNotifyEnabled.ToLower() == "false")
				{
					DeploymentNotifyEnabled = "N";
				}
				else
				{
					DeploymentNotifyEnabled = "N";		
				}

				DeploymentSnoozeEnabled    = DBHelper.GetConfigItem(SqlConnectionObj, "DeploymentSnoozeEnabled").ToString();
				// Unlike the notification flag, unrecognised text here falls back to the default
				// "Y".
				if (DeploymentSnoozeEnabled.ToLower() == "true")
				{
					DeploymentSnoozeEnabled = "Y";
				}
				else if (DeploymentSnoozeEnabled.ToLower() == "false")
				{
					DeploymentSnoozeEnabled = "N";
				}
				else
				{
					DeploymentSnoozeEnabled = DefaultDeploymentSnoozeEnabled;
				}

				// Reboot flags use the same mapping, and unrecognised text gives "Y".
				RebootNotifyEnabled        = DBHelper.GetConfigItem(SqlConnectionObj, "RebootNotificationEnabled").ToString();
				if (RebootNotifyEnabled.ToLower() == "true")
				{
					RebootNotifyEnabled = "Y";
				}
				else if (RebootNotifyEnabled.ToLower() == "false")
				{
					RebootNotifyEnabled = "N";
				}
				else
				{
					RebootNotifyEnabled = DefaultRebootNotifyEnabled;
				}

				RebootSnoozeEnabled        = DBHelper.GetConfigItem(SqlConnectionObj, "RebootSnoozeEnabled").ToString();
				if (RebootSnoozeEnabled.ToLower() == "true")
				{
					RebootSnoozeEnabled = "Y";
				}
				else if (RebootSnoozeEnabled.ToLower() == "false")
				{
					RebootSnoozeEnabled = "N";
				}
				else
				{
					RebootSnoozeEnabled = DefaultRebootSnoozeEnabled;
				}

                // Skipped when GetGroupInfo returned true, so the APS values stay. Each zero from
                // configuration becomes its default; for example, a DeploymentSnoozeDuration of 0
                // becomes 60.
                if(!fromGroup)
				{
					DeploymentSnoozeDurationNote   = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "DeploymentSnoozeDuration"));
					if (DeploymentSnoozeDurationNote == 0)
					{
						DeploymentSnoozeDurationNote = DefaultDeploymentSnoozeDuration;
					}

					// The timeout fields are read from the items named NotificationDuration, not
					// SnoozeTimeout.
					DeploymentSnoozeTimeoutNote    = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "DeploymentNotificationDuration"));
					if (DeploymentSnoozeTimeoutNote == 0)
					{
						DeploymentSnoozeTimeoutNote = DefaultDeploymentSnoozeTimeout;
					}

					DeploymentSnoozeLimitNote      = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "DeploymentSnoozeLimit"));
					if (DeploymentSnoozeLimitNote == 0)
					{
						DeploymentSnoozeLimitNote = DefaultDeploymentSnoozeLimit;
					}

					RebootSnoozeDurationNote       = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "RebootSnoozeDuration"));
					if (RebootSnoozeDurationNote == 0)
					{
						RebootSnoozeDurationNote = DefaultRebootSnoozeDuration;
					}

					RebootSnoozeTimeoutNote        = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "RebootNotificationDuration"));
					if (RebootSnoozeTimeoutNote == 0)
					{
						RebootSnoozeTimeoutNote = DefaultRebootSnoozeTimeout;
					}

					RebootSnoozeLimitNote          = Convert.ToInt32(DBHelper.GetConfigItem(SqlConnectionObj, "RebootSnoozeLimit"));
					if (RebootSnoozeLimitNote == 0)
					{
						RebootSnoozeLimitNote = DefaultRebootSnoozeLimit;
					}
				}
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
		}

		#region GetGroupInfo()
		/// <summary>
		/// Retrieves deployment notification settings
		/// for the selected patch group. If the selected group
		/// has an assigned APS, the group's APS settings for
		/// the deployment notifications are returned.
		/// If the selected patch group does not have an
		/// assigned APS, then nothing is returned, and
		/// the default PLUS settings for the deployment
		/// notifications can be used instead.
		/// </summary>
		/// <param name="GroupID">Group_ID of the selected group</param>
		private bool GetGroupInfo(int GroupID)
		{
			// Returns true only when the group has a non-zero APS_ID and the APS lookup raises
			// nothing. An APS query with no rows still returns true and leaves the six numbers
			// unchanged.
			SqlConnection		MyConnection = null;
			SqlDataReader		MyReader = null;
			SqlParameter		ProxyParam; 
			string				cmdString = "sp_Groups_GetGroupInfo";
			bool				result = true;
			int					apsID = 0;

			try
			{
				ProxyParam	   = new SqlParameter("@Group_ID", SqlDbType.Int);
				ProxyParam.Direction = ParameterDirection.Input;
				ProxyParam.Value     = GroupID;

				MyConnection = new SqlConnection(SQLConnString);
				MyConnection.Open();
				MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ProxyParam);

				// If several rows arrive, the last non-empty APS_ID wins. A NULL is skipped,
				// because its ToString gives "".
				while (MyReader.Read())
				{
					if (MyReader["APS_ID"].ToString() != "")
					{
						apsID = Convert.ToInt32(MyReader["APS_ID"]);
					}
				}

				if (apsID != 0)
				{
					// Closed before reopening because the same variables are reused for the second
					// query; the finally block then closes the second pair.
					MyReader.Close();
					MyConnection.Close();

					cmdString = "spDeploy_APSGetInfo";
					ProxyParam = new SqlParameter("@apsID", SqlDbType.VarChar, 36);
					ProxyParam.Direction = ParameterDirection.Input;
					// The APS ID is sent as decimal text in a 36-character varchar parameter.
					ProxyParam.Value     = Convert.ToString(apsID);

					MyConnection = new SqlConnection(SQLConnString);
					MyConnection.Open();
					MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ProxyParam);
					while (MyReader.Read())
					{
						// Values are taken as stored, without the zero-to-default substitution
						// done in GetPLUSDefaults, and with several rows the last one wins. A NULL
						// column throws and returns false, so GetPLUSDefaults reloads all six from
						// configuration.
						DeploymentSnoozeDurationNote = Convert.ToInt32(MyReader["DeploymentSnoozeDuration"]);
						DeploymentSnoozeTimeoutNote  = Convert.ToInt32(MyReader["DeploymentNotificationDuration"]);
						DeploymentSnoozeLimitNote    = Convert.ToInt32(MyReader["DeploymentSnoozeLimit"]);

						RebootSnoozeDurationNote	 = Convert.ToInt32(MyReader["RebootSnoozeDuration"]);
						RebootSnoozeTimeoutNote      = Convert.ToInt32(MyReader["RebootNotificationDuration"]);
						RebootSnoozeLimitNote        = Convert.ToInt32(MyReader["RebootSnoozeLimit"]);
					}
				}
				else
				{
					result = false;
				}
			}
			catch(Exception Exc)
			{ result = false; Publish.PublishException(Exc); }
			finally
			{
				if (MyReader != null && !MyReader.IsClosed)
				{ MyReader.Close(); }
				if (MyConnection != null && 
					MyConnection.State != ConnectionState.Closed)
				{ MyConnection.Close(); }
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Check to see if user has access to this security page
		/// </summary>
		/// <param name="WebPageName">Web Page</param>
		/// <returns>True if user has access</returns>
		public bool CheckSecurityAccess(string WebPageName)
		{
			// Each call opens its own connection. ContactID is sent as text rather than parsed as
			// a GUID, so any ID format reaches the procedure.
			SqlConnection	MyConnection = null;
			SqlDataReader	MyReader = null;
			SqlParameter	ContactIDParam, WebSitePageParam;
			string			cmdString = "spUS_GetAccessRights";
			bool			pageAccess = false;

			try
			{
				ContactIDParam = new SqlParameter("@Contact_ID", SqlDbType.VarChar, 36);
				ContactIDParam.Direction = ParameterDirection.Input;
				ContactIDParam.Value     = Convert.ToString(ContactID);

				WebSitePageParam = new SqlParameter("@Page", SqlDbType.VarChar, 50);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = Convert.ToString(WebPageName);

				MyConnection = new SqlConnection(SQLConnString);
				MyConnection.Open();
				MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ContactIDParam, WebSitePageParam);

				// Access is granted if any row matches View/Access with Access "1". The match is
				// case-sensitive, and a database error returns false.
				while (MyReader.Read())
				{
					if (MyReader["Action"].ToString() == "View" &&
						MyReader["Control"].ToString() == "Access" &&
						MyReader["Access"].ToString() == "1" )
					{
						pageAccess = true;
					}
				}
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			finally
			{
				if (MyReader != null && !MyReader.IsClosed)
				{ MyReader.Close(); }
				if (MyConnection != null && 
					MyConnection.State != ConnectionState.Closed)
				{ MyConnection.Close(); }
			}
			return pageAccess;
		}
		
		/// <summary>
		/// Check to see if user has access to specific Security Settings
		/// for this web page
		/// </summary>
		/// <param name="WebPageName">Web Page</param>
		/// <param name="ExpectedAction">Action to check</param>
		/// <param name="ExpectedControl">Control to check</param>
		/// <returns>True if user has access.</returns>
		public bool CheckSecurityAccess(string WebPageName, string ExpectedAction, string ExpectedControl)
		{
			// Works like the one-argument overload, but the Action and Control to match come from
			// the caller. Both are compared with exact, case-sensitive equality, and a database
			// error gives false.
			SqlConnection	MyConnection = null;
			SqlDataReader	MyReader = null;
			SqlParameter	ContactIDParam, WebSitePageParam;
			string			cmdString = "spUS_GetAccessRights";
			bool			action = false;
			try
			{
				ContactIDParam = new SqlParameter("@Contact_ID", SqlDbType.VarChar, 36);
				ContactIDParam.Direction = ParameterDirection.Input;
				ContactIDParam.Value     = Convert.ToString(ContactID);

				WebSitePageParam = new SqlParameter("@Page", SqlDbType.VarChar, 50);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = Convert.ToString(WebPageName);

				MyConnection = new SqlConnection(SQLConnString);
				MyConnection.Open();
				MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ContactIDParam, WebSitePageParam);

				while (MyReader.Read())
				{
					if (MyReader["Action"].ToString() == ExpectedAction &&
						MyReader["Control"].ToString() == ExpectedControl &&
						MyReader["Access"].ToString() == "1" )
					{
						action = true;
					}
				}
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			finally
			{
				if (MyReader != null && !MyReader.IsClosed)
				{ MyReader.Close(); }
				if (MyConnection != null && 
					MyConnection.State != ConnectionState.Closed)
				{ MyConnection.Close(); }
			}
			return action;
		}
		
		/// <summary>
		/// Check to see if user has access to this particular web page.
		/// </summary>
		/// <returns>True if the user has access</returns>
		private bool CheckSecurityAccess()
		{
			// Fixed to the Deployment Wizard page. Its return reports only that the query ran; the
			// access answer goes to SecurityAccess, which is never cleared, so a later call with
			// no matching row leaves an earlier true in place.
			SqlConnection		MyConnection = null;
			SqlDataReader		MyReader = null;
			SqlParameter		ContactIDParam;
			SqlParameter		WebSitePageParam;
			string				WebsitePageName = "Deployment Wizard";
			string				cmdString = "spUS_GetAccessRights";
			bool				result = false;

			try
			{
				ContactIDParam = new SqlParameter("@Contact_ID", SqlDbType.VarChar, 36);
				ContactIDParam.Direction = ParameterDirection.Input;
				ContactIDParam.Value     = Convert.ToString(ContactID);

				WebSitePageParam = new SqlParameter("@Page", SqlDbType.VarChar, 50);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = Convert.ToString(WebsitePageName);

				MyConnection = new SqlConnection(SQLConnString);
				MyConnection.Open();
				MyReader = DBHelper.ExecuteDataReader(cmdString, MyConnection, ContactIDParam, WebSitePageParam);

				while (MyReader.Read())
				{
					if (MyReader["Action"].ToString() == "View" &&
						MyReader["Control"].ToString() == "Access" &&
						MyReader["Access"].ToString() == "1" )
					{
						SecurityAccess = true;
					}
				}
				result = true;
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			finally
			{
				if (MyReader != null && !MyReader.IsClosed)
				{ MyReader.Close(); }
				if (MyConnection != null && 
					MyConnection.State != ConnectionState.Closed)
				{ MyConnection.Close(); }
			}
			return result;
		}
        
		/// <summary>
		/// Saves the values passed in to the stored procedure
		/// </summary>
		/// <param name="dr">System.Data.DataRow of UI settings</param>
		public bool SaveUIValues(DataRow dr)
		{
			// Each setting is sent with its own ExecuteNonQuery call. An exception, such as a
			// missing DataRow column, stops the loop, so later settings are not sent and false is
			// returned. The in-memory page sizes are not updated.
			bool			result = false;
			string			WebsitePageName = "Deployment Wizard";
			string			cmdString = "spUI_SavePageInfoForUser";

			try
			{
				SqlParameter ContactIDParam = new SqlParameter("@Contact_ID", SqlDbType.UniqueIdentifier);
				ContactIDParam.Direction = ParameterDirection.Input;
				ContactIDParam.Value     = new Guid(ContactID.ToString());

				SqlParameter WebSitePageParam = new SqlParameter("@WebSite_Page", SqlDbType.VarChar, 100);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = WebsitePageName;

				SqlParameter ParamNumParam = new SqlParameter("@Param_Number", SqlDbType.Int);
				ParamNumParam.Direction = ParameterDirection.Input;

				SqlParameter ParamValueParam = new SqlParameter("@Param_Value", SqlDbType.VarChar, 128);
				ParamValueParam.Direction = ParameterDirection.Input;

				// The same parameter objects are reused on every pass, with only their Value
				// changing.
				for (int i = 1; i <= 8; i++)
				{
					// Jumps over parameter 7 so the stored clock preference is left alone. The
					// loop sends 1 to 6, then 8, which is seven calls; the loop ends once i passes
					// 8.
					if (i == 7) { i = 8; }
					// Execute the stored procedure once for each UI setting, passing
					// in the setting's data

					ParamNumParam.Value = i;
					switch (i)
					{
						case 1:	// Computer page pagination amount
							ParamValueParam.Value = dr["ComputerPagination"].ToString();
							break;
						case 2:	// Package page pagination amount
							ParamValueParam.Value = dr["PackagePagination"].ToString();
							break;
						case 3:	// Analysis page pagination amount
							ParamValueParam.Value = dr["AnalysisPagination"].ToString();
							break;
						case 4:	// Ordering page pagination amount
							ParamValueParam.Value = dr["OrderPagination"].ToString();
							break;
						case 5:	// Confirmation page pagination amount
							ParamValueParam.Value = dr["ConfirmPagination"].ToString();
							break;
						case 6:	// Summary page pagination amount
							ParamValueParam.Value = dr["SummaryPagination"].ToString();
							break;
						case 8:	// Cache page pagination amount
							ParamValueParam.Value = dr["CachePagination"].ToString();
							break;
						default:
							break;
					}

					DBHelper.ExecuteNonQuery(cmdString, SQLConnString, ContactIDParam, WebSitePageParam, ParamNumParam, ParamValueParam);
				}
				result = true;
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			return result;
		}

		/// <summary>
		/// Saves the values passed in to the stored procedure
		/// </summary>
		/// <param name="dr">System.Data.DataRow of UI settings</param>
		public bool SaveUIValues(DataRow dr, int intHourPref)
		{
			// Sends all eight parameters in order, with parameter 7 taken from intHourPref.
			// ClockPrefType keeps its cached value, because it reloads only while it is -1.
			bool			result = false;
			string			WebsitePageName = "Deployment Wizard";
			string			cmdString = "spUI_SavePageInfoForUser";

			try
			{
				SqlParameter ContactIDParam = new SqlParameter("@Contact_ID", SqlDbType.UniqueIdentifier);
				ContactIDParam.Direction = ParameterDirection.Input;
				ContactIDParam.Value     = new Guid(ContactID.ToString());

				SqlParameter WebSitePageParam = new SqlParameter("@WebSite_Page", SqlDbType.VarChar, 100);
				WebSitePageParam.Direction = ParameterDirection.Input;
				WebSitePageParam.Value     = WebsitePageName;

				SqlParameter ParamNumParam = new SqlParameter("@Param_Number", SqlDbType.Int);
				ParamNumParam.Direction = ParameterDirection.Input;

				SqlParameter ParamValueParam = new SqlParameter("@Param_Value", SqlDbType.VarChar, 128);
				ParamValueParam.Direction = ParameterDirection.Input;

				for (int i = 1; i <= 8; i++)
				{
					// Execute the stored procedure once for each UI setting, passing
					// in the setting's data
					ParamNumParam.Value = i;
					switch (i)
					{
						case 1:	// Computer page pagination amount
							ParamValueParam.Value = dr["ComputerPagination"].ToString();
							break;
						case 2:	// Package page pagination amount
							ParamValueParam.Value = dr["PackagePagination"].ToString();
							break;
						case 3:	// Analysis page pagination amount
							ParamValueParam.Value = dr["AnalysisPagination"].ToString();
							break;
						case 4:	// Ordering page pagination amount
							ParamValueParam.Value = dr["OrderPagination"].ToString();
							break;
						case 5:	// Confirmation page pagination amount
							ParamValueParam.Value = dr["ConfirmPagination"].ToString();
							break;
						case 6:	// Summary page pagination amount
							ParamValueParam.Value = dr["SummaryPagination"].ToString();
							break;
						case 7:
							// Sent as text without checking; GetUIValues later turns a stored 0
							// into 12.
							ParamValueParam.Value = intHourPref.ToString();
							break;
						case 8:	// Cache page pagination amount
							ParamValueParam.Value = dr["CachePagination"].ToString();
							break;
						default:
							break;
					}
					DBHelper.ExecuteNonQuery(cmdString, SQLConnString, ContactIDParam, WebSitePageParam, ParamNumParam, ParamValueParam);
				}
				result = true;
			}
			catch (Exception Exc)
			{ Publish.PublishException(Exc); }
			return result;
		}
		#endregion
	}
}
