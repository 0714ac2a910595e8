/*
 * Drives one step of a multi-page deployment wizard, where the user edits the deployment name, the
 * start-time basis, sequential or parallel rollout, the concurrent download limit, two patch flags
 * and notes. On the first request, FetchValues reads the wizard ID from the page that used
 * Server.Transfer to get here and loads or caches the user profile. GetData then loads a cached
 * dsDeploy, and SetupPage copies its DeployData and ScheduleData rows into the controls. On a
 * footer or Change click, PageDone validates the controls, writes them back into the row and
 * re-caches the dataset before transferring to the next page. The wizard ID survives postbacks
 * only as the text of the DeployID label, and both cache keys are derived from it.
 */
namespace FenmeFen.VELVALIO.Web
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.Caching;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;
	using DraroRo.PrivoRio;
	using System.Globalization;
	

	/// <summary>
	/// Both cached objects are keyed by DeployID.Text, so any code that reads them must run after
	/// DeployID has been filled.
	/// </summary>
	public class DW_Options : System.Web.UI.Page
	{
		#region Class Global Variables
		/// <summary>
		/// Null on every postback until FetchValues runs, which GetData triggers only when the
		/// dataset cache entry is missing.
		/// </summary>
		private UserProfile UserObj = null;
		private dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		/// <summary>
		/// Replaced in SetupPage by ScheduleData.HourPref; only 24 selects the 24-hour display, and
		/// any other value gives the 12-hour display.
		/// </summary>
		private int ClockPref = 12;
		private const string DefSummarySort = "Name asc";
		#endregion

		#region Class Global Variables
		private const string Title = "Deployment Options";
		private string HelpPage = "DW5";
		#endregion

		#region Class Components
		public DW_Intro sourcepage;
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.Button btnChange;
		protected System.Web.UI.WebControls.Label lblDeployName;
		protected System.Web.UI.WebControls.Label DeployNameError;
		protected System.Web.UI.WebControls.Label lblLocalTime;
		protected System.Web.UI.WebControls.Label lblUTCTime;
		protected System.Web.UI.WebControls.Label lblManner;
		protected System.Web.UI.WebControls.Label MannerError;
		protected System.Web.UI.WebControls.Label lblNotes;
		protected System.Web.UI.WebControls.Label NotesError;
		protected System.Web.UI.WebControls.Label SavedDeployTo;
		protected System.Web.UI.WebControls.TextBox txtNotes;
		protected System.Web.UI.WebControls.TextBox txtDeployTo;
		protected System.Web.UI.WebControls.TextBox txtDeployName;
		protected System.Web.UI.WebControls.RadioButtonList StartTime;
		protected System.Web.UI.WebControls.RadioButton Sequential;
		protected System.Web.UI.WebControls.RadioButton Parallel;
		protected System.Web.UI.WebControls.TableCell SequentialCellText;
		protected System.Web.UI.WebControls.TableCell ParallelCellText;
		protected System.Web.UI.WebControls.Table TableOptions;
		protected System.Web.UI.WebControls.CheckBox SuspendOnFailureCheckbox;
		protected System.Web.UI.WebControls.CheckBox PatchThePatchedCheckbox;
	    protected DraroRo.PrivoRio.PackageSelect PkgObj;
		protected System.Web.UI.WebControls.Label SuspendOnFailureLabel;
		protected System.Web.UI.WebControls.Label PatchThePatchedLabel;
		#endregion

	    public DW_Options()
		{
		}

		#region Class Methods
		/// <summary>
		/// Order matters here: FetchValues must set DeployID before GetData builds its cache key.
		/// On postback, DeployID keeps its text from view state.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e){
			if(! Page.IsPostBack) { FetchValues(); }
			// Handlers attached in code do not persist between requests, so they are wired on
			// every load, before ASP.NET raises postback events such as clicks and CheckedChanged.
			WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick += new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(WizFooter1_NextClick);
			WizFooter1.BackClick += new FenmeFen.VELVALIO.WebComponents.BackClickDelegate(WizFooter1_BackClick);
			WizFooter1.FinishClick += new FenmeFen.VELVALIO.WebComponents.FinishClickDelegate(WizFooter1_FinishClick);
			btnChange.Click += new System.EventHandler(this.btnChange_Click);
			Parallel.CheckedChanged +=new EventHandler(Manner_CheckChanged);
			Sequential.CheckedChanged += new EventHandler(Manner_CheckChanged);
			SuspendOnFailureCheckbox.CheckedChanged += new EventHandler(SuspendOnFailureCheckbox_CheckChanged);
			
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
			// Runs on every request, so dsDeployData is never null by the time the validation and
			// save handlers run.
			GetData();
			if(! Page.IsPostBack){
				WizHeader1.IntroTextString = Title;
				SetupPage();
				HelpLocation.Text = HelpPage;
				WizFooter1.RedoButtonEnable = false;
				WizFooter1.RedoButtonVisible = false;
				WizFooter1.RefreshButtonEnable = false;
				WizFooter1.RefreshButtonVisible = false;
				WizFooter1.CacheButtonEnable = false;
				WizFooter1.CacheButtonVisible = false;
				WizFooter1.AgreeButtonEnable = false;
				WizFooter1.AgreeButtonVisible = false;
				WizFooter1.AgainButtonEnable = false;
				WizFooter1.AgainButtonVisible = false;
				WizFooter1.FinishButtonEnable = true;
				WizFooter1.FinishButtonEnable = true;
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;
				WizFooter1.NextButtonEnable = true;
				WizFooter1.NextButtonVisible = true;
				WizFooter1.CloseButtonEnable = true;
				// Default limit that SuspendOnFailureCheckbox_CheckChanged restores when the box
				// is unchecked with no earlier value saved.
				SavedDeployTo.Text  = "25";
                //Checks whether or not the new patch checkboxes should be enabled
				SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
				PkgObj = new PackageSelect(SqlConnString);
                string hasWindowsPackages = PkgObj.Get6_1Checkboxes();
				// When Get6_1Checkboxes returns null, both patch options and their labels are
				// hidden. The stored SuspendOnFail and PatchAgain values are still loaded and
				// saved through the hidden controls.
				if(hasWindowsPackages == null)
				{
					this.SuspendOnFailureCheckbox.Visible = false;
					this.PatchThePatchedCheckbox.Visible = false;
					this.SuspendOnFailureLabel.Visible = false;
					this.PatchThePatchedLabel.Visible = false;
				}
			}
		}
		#endregion
			
		#region Class Constructor
		/// <summary>
		/// The cached profile lives for 30 minutes after its last access (a sliding expiration). On
		/// a miss, it is rebuilt from the Account_ID and Contact_ID in session.
		/// </summary>
		private void FetchValues(){
			bool f = false;
			string strLoc = Page.Request.FilePath.ToString();
			// The wizard ID is handed over through Server.Transfer. Request.FilePath still holds the
			// source page and Context.Handler is that page's instance, so each cast must match the
			// path.
			if(strLoc == @"/Deploy/DW_Licenses.aspx"){
				DW_Licenses myLocation = (DW_Licenses) Context.Handler;
				DeployID.Text = Convert.ToString(myLocation.DeployWizID);
			}else if(strLoc == @"/Deploy/DW_Schedule.aspx"){
				DW_Schedule myLocation = (DW_Schedule) Context.Handler;
				DeployID.Text = Convert.ToString(myLocation.DeployWizID);
			}else if(strLoc == @"/Deploy/DW_Order.aspx"){
				DW_Order myLocation = (DW_Order) Context.Handler;
				DeployID.Text = Convert.ToString(myLocation.DeployWizID);
			}
			UserObj = (UserProfile) Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if (UserObj == null){
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
				UserObj.FillProfile();
				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text),UserObj,null,Cache.NoAbsoluteExpiration , TimeSpan.FromMinutes(30),CacheItemPriority.Default,null);
			}
			//Get the Global Debug Flag
			Debug = UserObj.Debug;
			// Access is denied when Contact_ID is missing or empty, or when the profile's
			// UserSecurityAccess is false. The user is then redirected to the invalid-access page.
			f = UserObj.UserSecurityAccess;
			if (((Session["Contact_ID"] == null) || (Session["Contact_ID"].ToString().Length == 0) || (f == false))) {
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
		}
		#endregion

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Class Properies
		/// <summary>
		/// Convert.ToInt32 throws FormatException when DeployID is empty or not numeric. This page
		/// reads the same property from its source pages in FetchValues.
		/// </summary>
		protected internal int DeployWizID
		{
			get{return System.Convert.ToInt32(DeployID.Text.ToString());}
		}
		protected internal bool DebugFlag
		{	get{ return (Debug); }	}
		#endregion
			
		#region Misc Function
		/// <summary>
		/// On a cache miss, a new dsDeploy is filled through FillDataSet and cached for 30 minutes
		/// of inactivity, but only if the fill succeeded.
		/// </summary>
		private void GetData(){
			dsDeployData = (dsDeploy) Cache[DWUtils.GetDSTitle(DeployID.Text)];
			if (dsDeployData == null){
				dsDeployData = new dsDeploy();
				if(UserObj == null){ FetchValues(); }
				if(FillDataSet()){
					Cache.Insert(DWUtils.GetDSTitle(DeployID.Text),dsDeployData,null,Cache.NoAbsoluteExpiration , TimeSpan.FromMinutes(30),CacheItemPriority.Default,null);
				}
			}
		}
			
		/// <summary>
		/// Returns false after publishing the exception if either table has no row 0 or a field
		/// cannot be converted. The controls set before the failure keep their new values.
		/// </summary>
		private bool SetupPage(){
			bool f = true;
			//Assures that on exit that these objects are properly freed and no memory leaks occur
			DataRow drDeployData = null;
			DataRow drScheduleData = null;
			try{
				drDeployData = dsDeployData.Tables["DeployData"].Rows[0];
				drScheduleData = dsDeployData.Tables["ScheduleData"].Rows[0];
				txtDeployName.Text  = drDeployData["DeploymentPrefix"].ToString();
				DateTime tmpTime = Convert.ToDateTime(drScheduleData["StartDate"]);
				ClockPref  = Convert.ToInt32(drScheduleData["HourPref"]);
				// Example: en-US gives "M/d/yyyy h:mm:ss tt". With HourPref 24, "h:" becomes "H:",
				// giving "M/d/yyyy H:mm:ss tt". A de-DE "dd.MM.yyyy HH:mm:ss" with 12-hour
				// preference becomes "dd.MM.yyyy hh:mm:ss tt".
				CultureInfo culInfo = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
				string strTimeFormat = culInfo.DateTimeFormat.ShortDatePattern.ToString() + " " + culInfo.DateTimeFormat.LongTimePattern.ToString();
				if(ClockPref == 24){
					if(strTimeFormat.IndexOf("hh:") != -1){strTimeFormat = strTimeFormat.Replace("hh:","HH:");}
					if(strTimeFormat.IndexOf("h:") != -1){strTimeFormat = strTimeFormat.Replace("h:","H:");}
					lblLocalTime.Text = tmpTime.ToString(strTimeFormat);
					// ToUniversalTime treats the stored start date as server-local time when
					// converting it.
					lblUTCTime.Text = tmpTime.ToUniversalTime().ToString(strTimeFormat);
				}else{
					if(strTimeFormat.IndexOf("HH:") != -1){strTimeFormat = strTimeFormat.Replace("HH:","hh:");}
					if(strTimeFormat.IndexOf("H:") != -1){strTimeFormat = strTimeFormat.Replace("H:","h:");}
					if(strTimeFormat.IndexOf("tt") == -1){strTimeFormat = strTimeFormat + " tt";}
					lblLocalTime.Text = tmpTime.ToString(strTimeFormat);
					lblUTCTime.Text = tmpTime.ToUniversalTime().ToString(strTimeFormat);
				}
				
				//Removes the UTC Time and Custom Time including the underlying Ack's if they exist
				if(StartTime.Items.Count == 4){
					StartTime.Items.RemoveAt(3);
					StartTime.Items.RemoveAt(2);
				}
				//Sets the proper radio button as the checked one.
				int tmpStartType = System.Convert.ToInt32(drDeployData["StartType"]);
				// StartType 0 maps to AgentUTC and any other value maps to AgentLocal. FillDataSet
				// writes these back as 0 and 1.
				if(tmpStartType == 0){
					StartTime.SelectedValue = "AgentUTC";
				}else{
					StartTime.SelectedValue = "AgentLocal";
				}
				// Manner 0 means parallel, which disables the download limit box. Any other value
				// is treated as sequential.
				if(System.Convert.ToInt32(drDeployData["Manner"]) == 0){
					Sequential.Checked = false;
					SequentialCellText.Enabled = false;
					txtDeployTo.Enabled = false;
					Parallel.Checked = true;
					ParallelCellText.Enabled = true;
				}else{
					Sequential.Checked = true;
					SequentialCellText.Enabled = true;
					txtDeployTo.Enabled = true;
					Parallel.Checked = false;
					ParallelCellText.Enabled = false;
				}
				// Only the string "0" leaves the box unchecked. A DBNull value converts to an
				// empty string, so it checks the box.
				if(drDeployData["SuspendOnFail"].ToString() == "0")
				{
					SuspendOnFailureCheckbox.Checked = false;
				}
				else
				{
					SuspendOnFailureCheckbox.Checked = true;
				}
				if(drDeployData["PatchAgain"].ToString() == "0")
				{
					PatchThePatchedCheckbox.Checked = false;
				}
				else
				{
					PatchThePatchedCheckbox.Checked	= true;
				}
				txtDeployTo.Text = drDeployData["ConcurrentDownload"].ToString();
				txtNotes.Text = drDeployData["Notes"].ToString();
			}catch(Exception caughtException){
				Publish.PublishException(caughtException);
				f = false;
			}
			finally{
				drDeployData = null;
				drScheduleData = null;
			}
			return(f);
		}
		
		/// <summary>
		/// With an empty DeployData table, this adds one default row: sequential rollout, AgentUTC
		/// start, both flags off, the profile's concurrent limit, and a note naming LOGON_USER and
		/// the profile start date. Otherwise it copies the controls into row 0. On a postback cache
		/// miss, GetData first adds the default row, and PageDone's later call then overwrites it
		/// with the posted values.
		/// </summary>
		private bool FillDataSet(){
			bool f = true;
			//Assures that on exit that these objects are properly freed and no memory leaks occur
			DataTable dtDeployData = null;
			DataRow drDeployData = null;
			try{
				dtDeployData = dsDeployData.Tables["DeployData"];
				if(dtDeployData.Rows.Count == 0){
					drDeployData = dtDeployData.NewRow();
					drDeployData["DeploymentName"] = "";
					drDeployData["DeploymentPrefix"] = "Deploying {Package Name}";
					drDeployData["StartType"] = 0;
					drDeployData["Manner"] = 1;
					drDeployData["SuspendOnFail"] = 0;
					drDeployData["PatchAgain"] = 0;
					drDeployData["ConcurrentDownload"] = UserObj.ConcurrentDeployment.ToString();
					drDeployData["Notes"] = "Created by " + Request.ServerVariables["LOGON_USER"].ToString() + " on " + UserObj.StartDate.ToString();
					dtDeployData.Rows.Add(drDeployData);
				}else{
					drDeployData = dtDeployData.Rows[0];
					drDeployData.BeginEdit();
					drDeployData["DeploymentPrefix"] = txtDeployName.Text;
					switch(StartTime.SelectedValue){						
						case("AgentLocal"):
							drDeployData["StartType"] = 1;
							break;
						default:
							drDeployData["StartType"] = 0;
							break;
					}
					// In parallel mode, ConcurrentDownload is not written, so the row keeps its
					// previous limit.
					if(Parallel.Checked){
						drDeployData["Manner"] = 0;
					}else{
						drDeployData["Manner"] = 1;
						drDeployData["ConcurrentDownload"] = txtDeployTo.Text;
					}

					if(SuspendOnFailureCheckbox.Checked)
					{
						drDeployData["SuspendOnFail"] = 1;
					}
					else
					{
						drDeployData["SuspendOnFail"] = 0;
					}
					if(PatchThePatchedCheckbox.Checked)
					{
						drDeployData["PatchAgain"] = 1;
					}
					else
					{
						drDeployData["PatchAgain"] = 0;
					}

					drDeployData["Notes"] = txtNotes.Text;
					drDeployData.EndEdit();
				}
			}catch(Exception caughtException){
				Publish.PublishException(caughtException);
				f = false;
			}
			finally{
				dtDeployData = null;
				drDeployData = null;
			}
			return(f);
		}
		
		/// <summary>
		/// Every check runs even after one has failed, so each bad field gets its label turned red
		/// and its message set in a single pass.
		/// </summary>
		private bool ValidatePage(){
			bool f = true;
			if(txtDeployName.Text == ""){
				f = false;
				lblDeployName.ForeColor = System.Drawing.Color.Red;
				DeployNameError.Text = "The Deployment Name can not be blank.";
			}else if(txtDeployName.Text.Length > 255){
				f = false;
				lblDeployName.ForeColor = System.Drawing.Color.Red;
				DeployNameError.Text = "The Deployment Name may not exceed 255 characters.";
			}
			try{
				// Encodes the name as UTF-16 and decodes it again, then compares the trimmed
				// result with the trimmed input. Any mismatch or exception rejects the name.
				UnicodeEncoding encoding = new UnicodeEncoding();
				string strTemp = "";		
				byte[] newBytes = encoding.GetBytes(txtDeployName.Text);
				char[] newChars = encoding.GetChars(newBytes);
				foreach (char newChar in newChars){ strTemp = strTemp + newChar.ToString(); }
				if (txtDeployName.Text.Trim() != strTemp.Trim()){
					f = false;
					lblDeployName.ForeColor = System.Drawing.Color.Red;
					DeployNameError.Text = "The Deployment Name may only contain Unicode characters.";
				}
			}catch(Exception){
				f = false;
				lblDeployName.ForeColor = System.Drawing.Color.Red;
				DeployNameError.Text = "The Deployment Name may only contain Unicode characters.";
			}
			bool u = true;
			// Only checked in sequential mode. Text that int.Parse rejects sets the Manner error.
			// A value of 0 also fails, but sets no message.
			if(Sequential.Checked){
				try{
					int tmpConcurrentDLCnt = int.Parse(txtDeployTo.Text);
					if(tmpConcurrentDLCnt == 0) {u = false;}
				}catch{
					u = false;
					lblManner.ForeColor = System.Drawing.Color.Red;
					MannerError.Text = "The Sequential Deployment Limit must be a valid number.";
				}
			}
			bool h = true;			
			
			if(txtNotes.Text.Length > 2048){
				h = false;
				lblNotes.ForeColor = System.Drawing.Color.Red;
				NotesError.Text = "The Deployment Notes may not exceed 2048 characters.";
			}
			return (f && u && h);
		}
		
		/// <summary>
		/// Returns false and leaves the cache untouched when validation or FillDataSet fails, so
		/// the navigation handlers keep the user on this page with the errors shown.
		/// </summary>
		private bool PageDone(){
			//First verify that the inputted data is valid
			bool f = ValidatePage();
			//If all the data is of valid format then insert it into the data set
			if (f){
				try{
					// Setting the entry through the Cache indexer stores it without the 30-minute
					// sliding expiration that GetData uses.
					if (FillDataSet()) {
						//Put the modified dataset to back into the cache
						Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
					}else{f = false;}
				}catch(Exception caughtException) {
					f = false;
					Publish.PublishException(caughtException);
				}
			}
			return(f);
		}
		#endregion
		
		#region WizFooter Functions
		/// <summary>
		/// Transfers to cleanup without validating or saving the edits.
		/// </summary>
		private void WizFooter1_CloseClick(object sender, EventArgs e) {
			Server.Transfer("DW_Cleanup.aspx");
		}

		private void WizFooter1_NextClick(object sender, EventArgs e) {
			if(PageDone()){ Server.Transfer("DW_Order.aspx"); }
		}
		
		private void WizFooter1_BackClick(object sender, EventArgs e) {
			if(PageDone()){ Server.Transfer("DW_Licenses.aspx"); }
		}
		
		private void WizFooter1_FinishClick(object sender, EventArgs e) {
			if(PageDone()){ Server.Transfer("DW_Confirm.aspx"); }
		}
		#endregion
			
		#region Misc Functions
		/// <summary>
		/// Saves first so that edits made on this page survive the trip to the schedule page.
		/// </summary>
		private void btnChange_Click(object sender, EventArgs e){
			if(PageDone()){Server.Transfer("DW_Schedule.aspx");}
		}
		
		/// <summary>
		/// Keeps the limit box and the caption cells in step with the radio buttons, matching the
		/// states that SetupPage sets on first load.
		/// </summary>
		private void Manner_CheckChanged(object sender, EventArgs e){
			if(Parallel.Checked){
				txtDeployTo.Enabled = false;
				SequentialCellText.Enabled = false;
				ParallelCellText.Enabled = true;
			}else{
				txtDeployTo.Enabled = true;
				SequentialCellText.Enabled = true;
				ParallelCellText.Enabled = false;
			}
		}
		
		/// <summary>
		/// Checking the box saves the current limit in the SavedDeployTo label and forces the limit
		/// to 1. Unchecking restores the saved value. Example: limit 10, checked, gives 1 and saves
		/// "10"; unchecked, it gives 10 again. If the page opened with the box already checked,
		/// unchecking gives "25".
		/// </summary>
		private void SuspendOnFailureCheckbox_CheckChanged(object sender, EventArgs e)
		{
			if(SuspendOnFailureCheckbox.Checked)
			{
				SavedDeployTo.Text = txtDeployTo.Text;
				txtDeployTo.Text = "1";
			}
			else
			{
				txtDeployTo.Text = SavedDeployTo.Text;
			}
			
		}
		#endregion	
		#region Class Data
		/// <summary>
		/// Set from the profile only when FetchValues runs and exposed through DebugFlag; it stays
		/// false on postbacks that find the dataset cached.
		/// </summary>
		private bool Debug;
		#endregion
	}
}
