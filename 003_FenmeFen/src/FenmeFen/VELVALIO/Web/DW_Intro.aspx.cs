using System;
using System.Data;
using System.Text;
using DraroRo.PrivoRio;
namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	/// Introduction page of the deployment wizard.
	/// </summary>
	public class DW_Intro : System.Web.UI.Page
	{
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders header1;
		protected FenmeFen.VELVALIO.WebComponents.WizIntro intro1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter footer1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		#region Internal Variables
		private dsDeploy dsDeployData = null;
		private Introduction IntroObj = null;
		private UserProfile UserObj = null;
		private PackageSelect PkgObj = null;
		private string SQLConnectionString = "";
		private bool Debug = false;
		private string TaskID = "";
		#endregion
		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Set up the events for the page.
			footer1.CloseClick +=
				new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(this.footer1_CloseClick);
			footer1.NextClick += 
				new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(this.footer1_NextClick);
			
			//Initialize variables
			SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
			bool test = true;
			String strPath = this.Page.Request.FilePath.ToString();
			bool isComputers = false;

			// Server.Transfer from DW_Computers keeps that request path, so this page's code can
			// also run inside a request for DW_Computers.aspx; that case must never transfer back
			// to itself.
			if (strPath == "/Deploy/DW_Computers.aspx")
			{
				isComputers = true;
			}

			FetchValues();

			// SetUserUp may set DeployID from the new profile, so it must run before GetData,
			// which keys the cached dataset on DeployID.Text.
			test = SetUserUp();
			//Get the deployment data
			GetData();
			IntroObj = new Introduction();
			IntroObj.SqlConnectionString = this.SQLConnectionString;
			
			//No state is maintained on this page.  The page should be returned to its
			//initial state regardless of how many times the user reaches it.
			if (test && (Page.IsPostBack==false)) 
			{
				SetupIntroPage();
				LoadDefaults();
				string change = "";
				try 
				{
					// Request["change"] is null when the key is absent, so ToString throws and the
					// catch falls back to an empty string. The same pattern is used for each query
					// value below.
					change = Request["change"].ToString();
				}
				catch
				{
					change = "";
				}
				try
				{
					TaskID = Request["deploymentID"].ToString();
				}
				catch
				{
					TaskID = "";
				}


				// When editing, a form field named KeySelect supplies the task id if the query
				// string has no deploymentID.
				if(change.ToLower() == "true" && TaskID.Length == 0)
				{
					try
					{
						TaskID = Request["KeySelect"].ToString();
					}
					catch
					{
						TaskID = "";
					}
				}

				//Now that we have all the default data loaded we need to check if they are	
				// Editing and also if the migration page must load other data
				if(change.ToLower() == "true" && (TaskID.Length > 0))
				{
					PkgObj = new PackageSelect(SQLConnectionString);
					// The edited dataset is cached only when EditDeployments reports success;
					// otherwise the defaults loaded above stay cached.
					if(PkgObj.EditDeployments(TaskID,ref dsDeployData,Convert.ToInt32(DeployID.Text)))
						//Now that edit happened, put the data in the cache
						Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				}
				else
					DWUtils.LoadEntryData(Request.Form, DeployID.Text,SQLConnectionString);
					
			}

			//Check who is accessing this page
			if (!UserObj.ViewIntroduction && !isComputers)
			{
				// The skip happens only on the first request. A postback from the Next or Close
				// buttons must reach its handler rather than being transferred away.
				if(!Page.IsPostBack)
					Server.Transfer("DW_Computers.aspx");				
			}

		}//Page_Load
		#endregion

		private void FetchValues()
		{
			String strPath = this.Page.Request.FilePath.ToString();
			//Check to see if the values were found when going back to this page or if they were
			//never set
			if (DeployID.Text.Trim().Length == 0 && strPath == "/Deploy/DW_Computers.aspx")
			{
				// Context.Handler is the page that issued Server.Transfer, so the deploy id is
				// read from the calling DW_Computers page. The cast throws if any other handler
				// runs with this path.
				DW_Computers dw = (DW_Computers)Context.Handler;
				DeployID.Text = Convert.ToString(dw.DeployWizID);
			}
		}
		protected internal int DeployWizID
		{
			get {return (Convert.ToInt32(DeployID.Text.ToString()));}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Misc Private Methods
		/// <summary>
		/// Returns true only when a profile exists and grants security access. A missing session
		/// contact or denied access redirects to the error page and ends the response.
		/// </summary>
		private bool SetUserUp()
		{
			//If user object is not gng to be null we can assume that the Page_Load is being hit
			//again and again.  Remember that on deploy we add a cache table.



			bool retValue=false;		
			StringBuilder SBld;
			//Up here check to see if we are in debug mode!!
			if(Debug)
			{
				SBld = new StringBuilder();
				SBld.Append("User data:\r\n");
				SBld.Append("AccountID = ");
				SBld.Append(Session["Account_ID"].ToString());
				SBld.Append("\r\n");
				SBld.Append("ContactID = ");
				SBld.Append(Session["Contact_ID"].ToString());
				SBld.Append("\r\n");
				SBld.Append("Username = ");
				SBld.Append(Request.ServerVariables["LOGON_USER"].ToString());
				SBld.Append("ClientID = ");
				SBld.Append(DeployID.Text.ToString());
				DraroRo.PrivoRio.Publish.PublishMessage(SBld.ToString(),"INFO");
			}

			//Fetch the cached data to see if our deploy id has a user object associated
			// with it.
			if(DeployID.Text.Trim().Length>0)
				UserObj = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];

			//Make a user object and cache the user info to the cached area
			if(UserObj==null)
			{
				if(Debug)
					DraroRo.PrivoRio.Publish.PublishMessage("Creating the user profile","INFO");
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = this.SQLConnectionString;
				UserObj.SetStartPage(Request.Form);
				UserObj.DeploymentCreated = false; 
				// FillProfile supplies DeployID. When it fails, nothing is cached and the method
				// returns false, so the first-request setup in Page_Load is skipped.
				retValue = UserObj.FillProfile();
				
				if(retValue)
				{
					UserObj.Debug = Debug;
					DeployID.Text = UserObj.DeployID.ToString();
					if(Debug)
					{
						SBld = new StringBuilder();						
						SBld.Append("User's deploy id = ");
						SBld.Append(DeployID.Text.ToString());
						DraroRo.PrivoRio.Publish.PublishMessage(SBld.ToString(),"INFO");
					}

					//Set up the page now and put the stuff in the cache system
					Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null,
						System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0,30,0),
						System.Web.Caching.CacheItemPriority.AboveNormal, null);
				}
			}
			else
				retValue = true;

			if(retValue)
			{
				//Convert the boolean to int
				retValue=UserObj.UserSecurityAccess;
				if (Session["Contact_ID"]==null || Session["Contact_ID"].ToString().Length==0 || retValue==false)
				{
					if(Debug)
					{
						SBld = new StringBuilder();
						SBld.Append("L_CID:");
						SBld.Append(Session["Contact_ID"].ToString().Length.ToString());
						SBld.Append(" CID:");
						SBld.Append(Session["Contact_ID"].ToString());
						SBld.Append(" Test:");
						SBld.Append(retValue.ToString());
						DraroRo.PrivoRio.Publish.PublishMessage(SBld.ToString(),"INFO");
					}
					// Response.Redirect with its default endResponse already ends the request; the
					// code after it does not run.
					Response.Redirect("/ErrorMessages/InvalidAccess.asp"); 
					Response.End();
				}
			}

			return retValue;
		}//SetUserUp
		#endregion

		#region Page State
		/// <summary>
		/// Function to setup the global page options
		/// </summary>
		private void SetupIntroPage()
		{
			header1.IntroTextString = IntroObj.PageTitle.ToString();
			HelpLocation.Text = "DW0";
			footer1.RedoButtonEnable = false;
			footer1.RedoButtonVisible = false;
			footer1.RefreshButtonEnable = false;
			footer1.RefreshButtonVisible = false;
			footer1.CacheButtonEnable = false;
			footer1.CacheButtonVisible = false;
			footer1.AgreeButtonEnable = false;
			footer1.AgreeButtonVisible = false;
			footer1.AgainButtonEnable = false;
			footer1.AgainButtonVisible = false;
			footer1.BackButtonEnable = false;
			footer1.FinishButtonEnable = false;
			footer1.NextButtonEnable = true;
			footer1.NextButtonVisible = true;
			footer1.CloseButtonEnable = true;
			if (UserObj !=null)
			{
				// The checkbox means "skip", so it shows the inverse of the stored
				// ViewIntroduction preference.
				intro1.SkipIntro = !UserObj.ViewIntroduction;
				if(Debug)
					Publish.PublishMessage("Checkbox on the introduction page should be checked:" + !UserObj.ViewIntroduction,"INFO");
			}
		}//SetupIntroPage
		#endregion
	
		#region Methods
		/// <summary>
		/// Reuses the dataset cached under this deploy id, or caches an empty one with the same
		/// 30-minute sliding expiration as the profile.
		/// </summary>
		private void GetData()
		{
			dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];
			if (dsDeployData==null)
			{
				dsDeployData = new dsDeploy();
				if (dsDeployData != null)
					Cache.Insert(DWUtils.GetDSTitle(DeployID.Text),dsDeployData, null,
						System.Web.Caching.Cache.NoAbsoluteExpiration,
						new System.TimeSpan(0,30,0),
						System.Web.Caching.CacheItemPriority.AboveNormal,
						null);
			}
		}

		/// <summary>
		/// Function to load more defaults for the deployment data.
		/// </summary>
		private void LoadDefaults()
		{
			// Each step fills its table only when the table is empty, so an edited deployment
			// loaded later or an earlier visit keeps its values.
			SetOption_PageDefaults();
			SetSchedule_PageDefaults();
			SetNotification_PageDefaults();
			SetPagination_Defaults();
		}//LoadDefaults
		
		/// <summary>
		/// Function to set the default data for the Options wizard page
		/// </summary>
		private void SetOption_PageDefaults()
		{
			//Create some objects
			System.Data.DataTable dtOptions = null;
			System.Data.DataRow drOptions = null;
			
			try
			{
				//Get the options page
				dtOptions = this.dsDeployData.Tables["DeployData"];
				if (dtOptions.Rows.Count == 0)
				{
					drOptions = dtOptions.NewRow(); //create a new row
					drOptions["TaskID"]						= "";
					drOptions["DeploymentName"]				= "";
					// The braces are part of the template text stored as the default prefix.
					drOptions["DeploymentPrefix"]			= "Deploying {Package Name}";
					drOptions["StartType"]					= 1;
					drOptions["Manner"]						= 1;
					drOptions["SuspendOnFail"]				= 0; //False - This deployment will not be suspended when one or more of its jobs fail.
					drOptions["PatchAgain"]					= 0; //False - Will not allow for computers to be patched again.
					drOptions["ConcurrentDownload"]			= (this.UserObj.ConcurrentDeployment).ToString();
					// Worked example of the note: an offset of 5 hours behind UTC prints "(UTC
					// -05:00:00)", using the TimeSpan format.
					drOptions["Notes"]						= "Created by " + Request.ServerVariables["LOGON_USER"].ToString() + 
																" on " + this.UserObj.StartDate.ToString() + " (Local) (UTC " + TimeZone.CurrentTimeZone.GetUtcOffset(UserObj.StartDate) + ")";
					drOptions["Flags"]						= "";

					//Add the row to the table
					dtOptions.Rows.Add(drOptions);
				}

				//Rebind the deployment data
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

			}//Try of SetOption_PageDefaults
			finally
			{
				//Unload the tables
				dtOptions = null;
				drOptions = null;
			}

		}//SetOption_PageDefaults

		/// <summary>
		/// Function to set the default data for the Schedule wizard page
		/// </summary>		
		private void SetSchedule_PageDefaults()
		{
			//Create some objects
			System.Data.DataTable dtSchedule = null;
			System.Data.DataRow drSchedule = null;
			
			try
			{
				//Get the options page
				dtSchedule = this.dsDeployData.Tables["ScheduleData"];
				if (dtSchedule.Rows.Count == 0)
				{
					drSchedule = dtSchedule.NewRow(); //create a new row

					drSchedule["StartDate"]					= this.UserObj.StartDate;
					drSchedule["EndDate"]					= System.DBNull.Value;
					drSchedule["Occurrence"]				= 0;
					drSchedule["Frequency"]					= 0;
					drSchedule["Mon"]						= 0;
					drSchedule["Tue"]						= 0;
					drSchedule["Wed"]						= 0;
					drSchedule["Thur"]						= 0;
					drSchedule["Fri"]						= 0;
					drSchedule["Sat"]						= 0;
					drSchedule["Sun"]						= 0;
					drSchedule["Day"]						= 0;
					drSchedule["Weekday"]					= 0;
					drSchedule["WeekendDay"]				= 0;
					drSchedule["DayNumber"]					= 0;
					drSchedule["WeekNumber"]				= 0;
					drSchedule["TimeFrequency"]				= 0;
					drSchedule["TimeType"]					= 0;
					drSchedule["HourPref"]					= this.UserObj.ClockPrefType;

					//Add the row to the table
					dtSchedule.Rows.Add(drSchedule);
				}

				//Rebind the deployment data
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

			}//Try of SetSchedule_PageDefaults
			finally
			{
				//Unload the tables
				dtSchedule = null;
				drSchedule = null;
			}			
		}//SetSchedule_PageDefaults

		/// <summary>
		/// Function to set the default data for the Notification wizard page
		/// </summary>		
		private void SetNotification_PageDefaults()
		{
			//Create some objects
			System.Data.DataTable dtNotification = null;
			System.Data.DataRow drNotification = null;
			
			try
			{
				//Get the options page
				dtNotification = this.dsDeployData.Tables["NotificationData"];
				if (dtNotification.Rows.Count == 0)
				{
					drNotification = dtNotification.NewRow(); //create a new row

					drNotification["DeploymentNotify"]				= this.UserObj.DeploymentNotificationEnabled;
					drNotification["DeploymentMessage"]				= "The download and installation of the patch: (%Package_Name%) is ready to begin. " + 
																	  "If you require any additional information, please contact your DraroRo Update administrator.";
					drNotification["DeploymentUseAgentNotify"]		= "Y";
					drNotification["DeploymentNotificationDuration"]= this.UserObj.DeploymentSnoozeTimeout;
					drNotification["DeploymentAllowSnooze"]			= this.UserObj.DeploymentSnoozeAllowed; 
					drNotification["DeploymentUseAgentSnooze"]		= "Y";
					drNotification["DeploymentSnoozeDuration"]		= this.UserObj.DeploymentSnoozeDuration;
					drNotification["DeploymentSnoozeLimit"]			= this.UserObj.DeploymentSnoozeLimit;

					drNotification["RebootNotify"]					= this.UserObj.RebootNotificationEnabled;
					drNotification["RebootMessage"]					= "To complete the installation of the patch: (%Package_Name%), it is now necessary to reboot your computer. " + 
																	  "If you require any additional information, please contact your DraroRo Update administrator.";
					drNotification["RebootUseAgentNotify"]			= "Y";
					drNotification["RebootNotificationDuration"]	= this.UserObj.RebootSnoozeTimeout;
					drNotification["RebootAllowSnooze"]				= this.UserObj.RebootSnoozeAllowed; 
					drNotification["RebootUseAgentSnooze"]			= "Y";
					drNotification["RebootSnoozeDuration"]			= this.UserObj.RebootSnoozeDuration;
					drNotification["RebootSnoozeLimit"]				= this.UserObj.RebootSnoozeLimit;

					//Add the row to the table
					dtNotification.Rows.Add(drNotification);
				}

				//Rebind the deployment data
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

			}//Try of SetNotification_PageDefaults
			finally
			{
				//Unload the tables
				dtNotification = null;
				drNotification = null;
			}			
		}//SetNotification_PageDefaults

		/// <summary>
		/// Function to set the default data for the Pagination wizard page
		/// </summary>		
		private void SetPagination_Defaults()
		{
			//Create some objects
			System.Data.DataTable dtPagination = null;
			System.Data.DataRow drPagination = null;
			
			try
			{
				//Get the options page
				dtPagination = this.dsDeployData.Tables["UserPreferences"];
				if (dtPagination.Rows.Count == 0)
				{
					drPagination = dtPagination.NewRow(); //create a new row

					drPagination["ComputerPagination"]		= this.UserObj.ComputerPagination;
					drPagination["PackagePagination"]		= this.UserObj.PackagePagination;
					drPagination["AnalysisPagination"]		= this.UserObj.AnalysisPagination;
					drPagination["OrderPagination"]			= this.UserObj.OrderingPagination;
					drPagination["ConfirmPagination"]		= this.UserObj.ConfirmationPagination;
					drPagination["SummaryPagination"]		= this.UserObj.SummaryPagination;
					drPagination["CachePagination"]			= this.UserObj.CachePagination;

					//Add the row to the table
					dtPagination.Rows.Add(drPagination);
				}

				//Rebind the deployment data
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

			}//Try of SetPagination_Defaults
			finally
			{
				//Unload the tables
				dtPagination = null;
				drPagination = null;
			}			
		}//SetPagination_Defaults
		
		#endregion


		#region Event Handlers
		private void footer1_CloseClick(object sender, EventArgs e)
		{
			//Send the user to the cleanup page
			Server.Transfer("DW_Cleanup.aspx");
		}//footer1_CloseClick

		private void footer1_NextClick(object sender, EventArgs e)
		{
			bool retValue = false;
			if(Debug)
				Publish.PublishMessage("ViewIntroduction=" + UserObj.ViewIntroduction.ToString() + 
					"\n\rCheckbox=" + intro1.SkipIntro.ToString(),"INFO");
			// Writes to the database only when the box changed the preference, then keeps the
			// cached profile in step with it.
			if (UserObj.ViewIntroduction != !intro1.SkipIntro)
			{
				//Now lets set the checkbox in the datbase.
				retValue = IntroObj.CheckIntroCheckbox(!intro1.SkipIntro,Session["Contact_ID"].ToString());
				UserObj.ViewIntroduction = !intro1.SkipIntro;
				//Update the Cache
				Cache[DWUtils.GetUserTitle(DeployID.Text)] = UserObj;

				//Write to the log
				if(Debug)
				{
					if(retValue)
						Publish.PublishMessage("Introduction page is now set to " + (!intro1.SkipIntro).ToString(),"INFO");
				}
			}

			//Send the user to the next page of the wizard
			Server.Transfer("DW_Computers.aspx");
		}//footer1_NextClick
		#endregion		
	}//class DW_Intro
}//namespace FenmeFen.VELVALIO.Web
