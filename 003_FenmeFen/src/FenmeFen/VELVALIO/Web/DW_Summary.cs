/*
 * Closes out a deployment wizard by creating one deployment per selected package from the wizard's
 * cached dataset, then showing a summary of packages, targets, schedule, manner, notification
 * settings and notes. On first load, FetchValues reads the wizard ID from the page that
 * transferred here and loads or builds the cached user profile. On every request, GetData rebuilds
 * the summary text from the dataset. Also on first load, CreateDeployment saves each package
 * unless the profile says this was already done, and BindSummaryGrid then shows one page of
 * packages. The dataset and profile are shared through the application cache under keys derived
 * from the wizard ID held in the DeployID label.
 */
namespace FenmeFen.VELVALIO.Web {
    using System;
    using System.Configuration;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Diagnostics;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.Caching;

    using DraroRo.PrivoRio;

    /// <summary>
    /// Deployment Summary Step
    /// </summary>
    public class DW_Summary : System.Web.UI.Page {

        #region Constants
        private const string DefSummarySort = "Name asc";
        private const string Title = "Deployment Summary";
        #endregion

        #region Variables
        /// <summary>
        /// Created fresh in Page_Load on every request from the connection string; CreateDeployment
        /// and getBehaviorImages both go through it.
        /// </summary>
        private PackageSelect PkgObj = null;

        private UserProfile UserObj = null;
        private dsDeploy dsDeployData = null;
        private string SqlConnString = "";

        private string HelpPage = "DW12";

        /// <summary>
        /// Filled by reference from SaveDeployments for each package; GoodCount becomes that
        /// package's TotalAssigned value.
        /// </summary>
        private int GoodCount = -1;
        private int BadCount = -1;
        private int PackageTable_ID = -1;
        private DataView dvSummary = null;

        private bool TestFlag = false;
        private string TaskID = "";

        // Flags for whather a deployment was already created
        private bool DeploymentCreated = false;

        protected internal string SelectedPackageID = "";

        private int startIndex = 0;

        public DW_Intro sourcepage;
        
        /// <summary>
        /// Default page size of 6, used until BindSummaryGrid reads the stored SummaryPagination
        /// preference.
        /// </summary>
        private int Pagination = 6;

        //need the start page
        private bool Debug;
        /// <summary>
        /// Fields reset on each request, so the start page is kept in the StartupPage label and
        /// read back from there on postbacks.
        /// </summary>
        private string StartPage;

        //fla for custom deploy
        private bool ShowReboot = true;

        /// <summary>
        /// Number of selected packages across all pages, not just the rows bound to the current
        /// page.
        /// </summary>
        private int PageItemCount;
		
        protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
        protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
        protected System.Web.UI.WebControls.Label HelpLocation;
        protected System.Web.UI.WebControls.Label DeploymentName;
        protected System.Web.UI.WebControls.Label ScheduleInfo;
        protected System.Web.UI.WebControls.Label MannerInfo;
        protected System.Web.UI.WebControls.Label DeployNoteInfo;
        protected System.Web.UI.WebControls.Label RebootNoteInfo;
        protected System.Web.UI.WebControls.DataGrid SummaryGrid;
        protected System.Web.UI.WebControls.Label PackageTotal;
        protected System.Web.UI.WebControls.Label ComputersTotal;
        protected System.Web.UI.WebControls.Label lblNotes;
        protected System.Web.UI.WebControls.LinkButton AnalysisButton;
        protected System.Web.UI.WebControls.LinkButton PackageLink;
        protected System.Web.UI.WebControls.Label PackageText;
        protected System.Web.UI.WebControls.Label Create;
        protected System.Web.UI.WebControls.Label StartupPage;
        protected System.Web.UI.WebControls.TextBox PaginationCount;
        #endregion

        #region Events
        /// <summary>
        /// Order matters here: FetchValues must set DeployID before GetData builds cache keys from
        /// it, and the handlers are attached before ASP.NET raises postback events, which fire
        /// after Load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            StartPage = StartupPage.Text;
            // Reads the "plus" appSettings entry; this call throws if the key is absent.
            this.SqlConnString = ConfigurationSettings.AppSettings["plus"].ToString();

            if (!this.Page.IsPostBack) {
                //Fetch values
                FetchValues();
            }

            // The page object is new on every request, so the handlers must be attached again each
            // time or paging and page-size changes would be ignored.
            WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.AgainClick += new FenmeFen.VELVALIO.WebComponents.AgainClickDelegate(WizFooter1_AgainClick);
			this.SummaryGrid.PageIndexChanged += new DataGridPageChangedEventHandler(SummaryGrid_Page);
			this.PaginationCount.TextChanged += new System.EventHandler(PaginationCount_Change);
			this.PkgObj = new PackageSelect(SqlConnString);

			//Fetch required data for binding the grid
			GetData();

			//When the page first opens, bind the grid and create the deployment
			if (!this.Page.IsPostBack) {
				WizHeader1.IntroTextString = Title;
                HelpLocation.Text = HelpPage;

				// Every footer button except Close is disabled and hidden, because this step
				// offers no way back or forward in the wizard.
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

				WizFooter1.FinishButtonEnable = false;
				WizFooter1.FinishButtonVisible = false;

				WizFooter1.BackButtonEnable = false;
				WizFooter1.BackButtonVisible = false;

				WizFooter1.NextButtonEnable = false;
				WizFooter1.NextButtonVisible = false;

				WizFooter1.CloseButtonEnable = true;
                WizFooter1.CloseButtonOption = true;

				//Create the deployment using the dataset in cache
				//If the deployment is already created, this process
				//will be skipped.
				if (!DeploymentCreated) {
					// DeploymentCreated comes from the cached profile, or is true when arriving
					// from the analysis page, so a reload does not save the packages a second
					// time.
					CreateDeployment();
				}
				//Bind the grid
				BindSummaryGrid();
			}
		}
        #endregion

        #region Methods                
        private void BindSummaryGrid() {
            // Selected packages in deployment order; the same filter and sort are used by
            // CreateDeployment, GetData and CreateDataSource so all four agree on the rows.
            dvSummary = new DataView(dsDeployData.Tables["Packages"], "Selected = true", "Order_Number asc", DataViewRowState.CurrentRows);
            PageItemCount = dvSummary.Count;
            // The grid gets the full count so its pager can work out the page count, while
            // CreateDataSource supplies only the current page's rows.
            this.SummaryGrid.VirtualItemCount = PageItemCount;

            int temp = Pagination;
            try{
                // The unboxing cast needs an int column value; a missing table, missing row,
                // missing column or other type falls back to the previous page size.
                Pagination = (int)dsDeployData.Tables["UserPreferences"].Rows[0]["SummaryPagination"];
            }catch{
                Pagination = temp;
            }
            this.PaginationCount.Text = Pagination.ToString();
            this.SummaryGrid.PageSize = Pagination;

            if(this.PageItemCount < this.SummaryGrid.PageSize)
                this.SummaryGrid.CurrentPageIndex = 0;
            else{
                // Clamps the page index after the page size changes. For 13 items at size 6: 13/6
                // rounds to 2.17, the ceiling is 3, so an index of 3 (a fourth page) drops to 2.
                double c = Math.Round(Convert.ToDouble(this.PageItemCount) / this.SummaryGrid.PageSize, 2);
                c = Math.Ceiling(c);
                if(this.SummaryGrid.CurrentPageIndex + 1 > c)
                    this.SummaryGrid.CurrentPageIndex = Convert.ToInt32(c - 1);
            }
            // The first package index of the current page, which CreateDataSource uses as the
            // start of its slice.
            this.startIndex = this.SummaryGrid.CurrentPageIndex * this.SummaryGrid.PageSize;

            DataView dv = CreateDataSource();
			this.SummaryGrid.DataSource = dv;
			this.SummaryGrid.DataBind();

            // Grid items line up one-to-one with the page slice, so index i addresses the same
            // package in both the view and SummaryGrid.Items.
            for(int i = 0; i < dv.Count; i++) {
                DataRow dr = dv[i].Row;
                try {
                    // A TaskID is written only when SaveDeployments succeeded. Such rows show the
                    // link control (Controls[1]); the others show the plain-text control
                    // (Controls[3]).
                    if(dr["TaskID"].ToString() != ""){
                        this.SummaryGrid.Items[i].Cells[1].Controls[3].Visible = false;
                        this.SummaryGrid.Items[i].Cells[1].Controls[1].Visible = true;
                        LinkButton tempLink = (LinkButton)this.SummaryGrid.Items[i].Cells[1].Controls[1].FindControl("PackageLink");
                        // The guard adds the click script only once, even when the grid is bound
                        // again in the same request.
                        if(tempLink.Attributes.Count == 0)
                            tempLink.Attributes.Add("onClick", "OpenWin('/default.asp?page=deploymentdetail&taskID=" + dr["TaskID"].ToString() + "');");
                        this.SummaryGrid.Items[i].Attributes.Add("TaskID", (string)dr["TaskID"].ToString());
                    } else {
                        this.SummaryGrid.Items[i].Cells[1].Controls[3].Visible = true;
                        this.SummaryGrid.Items[i].Cells[1].Controls[1].Visible = false;
                    }

                    int selected;
                    try{
                        selected = Convert.ToInt32(dr["TotalSelected"]);
                    }catch{
                        selected = 0;
                    }
                    int assigned;
                    try{
                        assigned = Convert.ToInt32(dr["TotalAssigned"]);
                    }catch{
                        assigned = 0;
                    }
                    // Highlights packages that reached fewer targets than were selected. For
                    // example, 10 selected and 8 assigned shows the row in red.
                    if(selected > assigned)
                        this.SummaryGrid.Items[i].ForeColor = Color.FromArgb(204, 0, 51);

                    // Column 5 shows the assigned count, or 0 when TotalAssigned is empty or not
                    // numeric.
                    this.SummaryGrid.Items[i].Cells[5].Text = assigned.ToString();
                } catch{}
            }
            dv = null;

            // The reboot column (index 3) is hidden when the user profile turns off reboot
            // display.
            if(!ShowReboot)
                this.SummaryGrid.Columns[3].Visible = false;
        }

        /// <summary>
        /// Create the deployment using the dataset in cache, save deployment data
        /// </summary>
        private void CreateDeployment() {
            // Each selected package is saved on its own, in Order_Number order.
            dvSummary = new DataView(dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.CurrentRows);

            for (int i = 0; i < dvSummary.Count; i++) {
                DataRow dr = dvSummary[i].Row;

                // Reset before each call so a failed package cannot inherit the previous package's
                // task ID or success flag.
                TestFlag = false;
                TaskID = "";
                PackageTable_ID = (int) dvSummary[i]["PackageTable_ID"];
                try{
					// An exception from the save counts the same as a false result: the row keeps
					// an empty TaskID and the grid shows plain text for it.
					TestFlag = PkgObj.SaveDeployments(ref dsDeployData, ref UserObj, ref GoodCount, ref BadCount, ref TaskID, PackageTable_ID);
                }catch{
                    TestFlag = false;
                }
                // Only a successful save records the task ID and the assigned count that
                // BindSummaryGrid later compares with TotalSelected.
                if(TestFlag) {
                    dr.BeginEdit();
                    dr["TaskID"] = TaskID;
                    dr["TotalAssigned"] = GoodCount;
                    dr.EndEdit();
                }
            }

            //Save the dataview in the cache
            Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

            //Save UI values into user table
            SavePreferences();

            //Mark that the deployment is already created
            DeploymentCreated = true;
            // The flag is stored on the cached profile so FetchValues sees it on a later
            // first-load of this page and skips creating the deployment again.
            UserObj.DeploymentCreated = DeploymentCreated;
            Cache[DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text)] = UserObj;
        }

        /// <summary>
        /// After Server.Transfer, Request.FilePath still names the page that transferred here, and
        /// Context.Handler is that page's instance, which exposes DeployWizID.
        /// </summary>
        private void FetchValues() {
            // check the source page
            string path = this.Page.Request.FilePath.ToString();

            if(path == "/Deploy/DW_Confirm.aspx"){
                DW_Confirm page  =  (DW_Confirm)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
            }
            else if(path=="/Deploy/DW_Licenses.aspx"){
                DW_Licenses page =  (DW_Licenses)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
            }
            else if(path=="/Deploy/DW_Options.aspx"){
                DW_Options page  =  (DW_Options)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
            }
            else if(path=="/Deploy/DW_Order.aspx"){
                DW_Order page    =  (DW_Order)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
            }
            else if(path=="/Deploy/DW_Analysis.aspx"){
                DW_Analysis page      =  (DW_Analysis)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
                // Arriving from the analysis page counts as an already created deployment, so
                // CreateDeployment is skipped.
                DeploymentCreated      =  true;
            }
            else if(path=="/Deploy/DW_DeployNote.aspx"){
                DW_DeployNote page    =  (DW_DeployNote)this.Context.Handler;
                DeployID.Text = Convert.ToString(page.DeployWizID);
            }
			
			
            // The profile is looked up under the wizard's key. If none is found, one is built from
            // the session IDs and cached with a 30-minute sliding expiration, so each access
            // extends its life.
            UserObj = (UserProfile)Cache[DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text)];
			if(UserObj == null) {
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString	= SqlConnString;
				UserObj.FillProfile();
                Cache.Insert(
                                DraroRo.PrivoRio.DWUtils.GetUserTitle(DeployID.Text),
                                UserObj,
                                null,
                                Cache.NoAbsoluteExpiration,
                                TimeSpan.FromMinutes(30), 
                                System.Web.Caching.CacheItemPriority.Default, 
                                null
                            );

			}
            Debug = UserObj.Debug;

            StartPage = UserObj.StartPage;
            StartupPage.Text = StartPage;

            // Limits how many characters can be typed into the page-size box.
            PaginationCount.MaxLength = UserObj.MaxPaginationValue;
            DeploymentCreated = UserObj.DeploymentCreated;
			ShowReboot = UserObj.ShowReboot;

            //ckech for valid access
            if((Session["Contact_ID"] == null)
                || ((Session["Contact_ID"].ToString()).Length == 0)
                || (UserObj.UserSecurityAccess == false)) {
                // Users without a contact ID in the session, or without security access in the
                // profile, are sent to the invalid-access page.
                Response.Redirect("/ErrorMessages/InvalidAccess.asp");
                Response.End();
            }
        }

        #region Properties
            /// <summary>
            /// Parses the label text as an int; Convert.ToInt32 throws a FormatException on
            /// non-numeric text.
            /// </summary>
            protected internal int DeployWizID {
                get {
                    return Convert.ToInt32(DeployID.Text.ToString());
                }
            }

            protected internal bool DebugFlag {
                get {
                    return Debug;
                }
            }
        #endregion

        /// <summary>
        /// Delegates to PackageSelect, passing the shared dataset by reference.
        /// </summary>
        protected internal string getBehaviorImages(int PackageTableID) {
            return PkgObj.GetBehaviorImages(PackageTableID, ref dsDeployData);
        }
        #region Databinds
            /// <summary>
            /// Fetches data from the cache and inserts into elements on page
            /// </summary>
            private void GetData() {
                // The wizard dataset is shared by key with the other wizard pages; every table
                // read below comes from this cached instance.
                dsDeployData = (dsDeploy) Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)];

                //Initialize variables
                string DeployPackages = "";
                DataView dv = null;
                DataView dvG = null;
                int numComputer = 0;
                int numGroup = 0;
                DataRow dr = null;

                //Loop through selected packages
                DataView dvPackages = new DataView(dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.CurrentRows);
                if (dvPackages != null) {
                    //Get selected computers
                    dv = new DataView(dsDeployData.Tables["Computers"], "Selected=true", null, DataViewRowState.CurrentRows);
                    numComputer = dv.Count;

                    //Get selected groups
                    dvG = new DataView(dsDeployData.Tables["Groups"], "Selected=true", null, DataViewRowState.CurrentRows);
                    numGroup = dvG.Count;
                }

                //Loop through packages
				for (int i = 0; i < dvPackages.Count; i++) {
					dr = dvPackages[i].Row;
					string id = dr["PackageID"].ToString();
                    //add a comma to the package list if this isn't the last package
                    if(i == dvPackages.Count - 1)
					    DeployPackages += dr["PackageName"].ToString();
                    else
                        DeployPackages = DeployPackages + dr["PackageName"].ToString() + ", ";

                    dr.BeginEdit();
                    dr["TotalSelected"] = Convert.ToString(numComputer + numGroup);
                    dr.EndEdit();
                }

                DataRow DeployData = dsDeployData.Tables["DeployData"].Rows[0];
                DeployData.BeginEdit();
                // Rebuilt from DeploymentPrefix each time, so repeated requests do not stack
                // names. For example, "Deploy {Package Name}" with A and B becomes "Deploy A, B".
                DeployData["DeploymentName"] = DeployData["DeploymentPrefix"].ToString().Replace("{Package Name}", DeployPackages);
                DeployData.EndEdit();
                //master cache the modified dataset (there may be a better way to do this)
                Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;

                PackageTotal.Text = (dvPackages.Count).ToString();
                ComputersTotal.Text = Convert.ToString(numComputer + numGroup);

                //Shorten Deployment Name
                string DeploymentNameText = dsDeployData.Tables["DeployData"].Rows[0]["DeploymentName"].ToString();
                // Names over 75 characters are cut to 75 and given "...", and the result is
                // HTML-encoded before display.
                if (DeploymentNameText.Length > 75) {
                    DeploymentNameText = DeploymentNameText.Substring(0, 75) + "...";
                }
                DeploymentName.Text = Server.HtmlEncode(DeploymentNameText);

                //Schedule Info
                string ScheduleInfoText = "";
                // An Occurrence of "0" means one-time; any other value is shown as recurring.
                string Occurance = dsDeployData.Tables["ScheduleData"].Rows[0]["Occurrence"].ToString();
                //One time only
                if (Occurance == "0") {
                    ScheduleInfoText = "One time deployment, starting on ";
                }
                //Recurring
                else {
                    ScheduleInfoText = "Recurring deployment, starting on ";
                }
                DateTime dt = ((DateTime)dsDeployData.Tables["ScheduleData"].Rows[0]["StartDate"]);
                // DateTime.ToString uses the current culture's date and time format.
                ScheduleInfoText += dt.ToString() + " ";

                //Time Zont info
                string StartInfo = dsDeployData.Tables["DeployData"].Rows[0]["StartType"].ToString();
                // StartType values 0, 1 and 2 are named cases; any other value falls through to
                // the last text.
                if (StartInfo == "0") {
                    ScheduleInfoText += "based on Agent UTC Time.";
                } else if (StartInfo == "1") {
                    ScheduleInfoText += "based on Agent Local Time.";
                } else if(StartInfo == "2") {
                    ScheduleInfoText += "based on PLUS Local Time.";
                } else {
                    ScheduleInfoText += "based on PLUS UTC Time.";
                }
                ScheduleInfo.Text = ScheduleInfoText;

                //Manner Info
                string MannerInfoText ="";
                string Manner = dsDeployData.Tables["DeployData"].Rows[0]["Manner"].ToString();
                //Sequential
                if(Manner == "1"){
                    MannerInfoText = "Sequential: Deploying to " + Server.HtmlEncode(dsDeployData.Tables["DeployData"].Rows[0]["ConcurrentDownload"].ToString()) + " computers at a time.";
                }else{
                    MannerInfoText = "Parallel: Deploying to all computers on a first come first serve basis.";
                }
                MannerInfo.Text = MannerInfoText;

                //Deployment Notification
                ScheduleInfoText = "";
                // With no notification row, the label stays empty.
                if(dsDeployData.Tables["NotificationData"].Rows.Count > 0) {
                    if(dsDeployData.Tables["NotificationData"].Rows[0]["DeploymentNotify"].ToString() == "Y") {
                        if(dsDeployData.Tables["NotificationData"].Rows[0]["DeploymentAllowSnooze"].ToString() == "Y") {
                            ScheduleInfoText = "Notify and allow users to snooze the deployment.";
                        } else {
                            ScheduleInfoText = "Notify users of the deployment; users are not allowed to snooze the deployment.";
                        }
                    }else{
                        ScheduleInfoText = "Users will not be notified of the deployment.";
                    }
                }
                DeployNoteInfo.Text = ScheduleInfoText;

                //Reboot Notification
				bool NeedReboot = this.CheckNeedReboot();
                ScheduleInfoText = "";
                if(dsDeployData.Tables["NotificationData"].Rows.Count > 0) {
                    if(dsDeployData.Tables["NotificationData"].Rows[0]["RebootNotify"].ToString() == "Y") {
						if(dsDeployData.Tables["NotificationData"].Rows[0]["RebootAllowSnooze"].ToString() == "Y") {
                            ScheduleInfoText = "Notify and allow users to snooze the impending reboot.";
                        }else{
                            ScheduleInfoText = "Notify users of the impending reboot; users are not allowed to snooze the reboot.";
                        }
					} else if(NeedReboot) {
						ScheduleInfoText = "Users will not be notified of the impending reboot.";
                    } else {
                        ScheduleInfoText = "The deployment does not require a reboot.";
                    }
                }
                RebootNoteInfo.Text = ScheduleInfoText;

				//Show Notes
				lblNotes.Text = Server.HtmlEncode(dsDeployData.Tables["DeployData"].Rows[0]["Notes"].ToString());
            }
        #endregion

        /// <summary>
        /// Saves the UI data into the user table
        /// </summary>
        private bool SavePreferences() {
            // On postbacks FetchValues has not run, so the profile is loaded here before saving.
            if(UserObj == null){
                FetchValues();
            }
            bool Success = false;

            DataRow DeployRow = null;
            try {
                //Save the settings
                DeployRow = dsDeployData.Tables["UserPreferences"].Rows[0];
                // The unboxing cast needs HourPref stored as an int.
                int HourPref = (int) dsDeployData.Tables["ScheduleData"].Rows[0]["HourPref"];

                UserObj.SaveUIValues(DeployRow, HourPref);

                Success = true;
            } finally {
                DeployRow = null;
            }

            return Success;
        }

		private bool CheckNeedReboot() {
			bool ret = false;
			DataTable RebootPackages = null;
			DataView Preferences = null;

			try {
				RebootPackages = dsDeployData.Tables["Packages"];
				// Counts selected packages with a non-null WillReboot value; any such package
				// means a reboot is needed.
				Preferences = new DataView(RebootPackages, "Selected=True AND WillReboot IS NOT NULL", "Order_Number ASC", DataViewRowState.CurrentRows);

				if (Preferences.Count > 0) {
					ret = true;
				}

                if(!ret) {
                    // With no rebooting package, any stored reboot notification is switched off in
                    // the dataset itself.
                    DataTable tt = dsDeployData.Tables["NotificationData"];
                    if(tt.Rows.Count > 0) {
					    DataRow NotifyRow = tt.Rows[0];
					    NotifyRow.BeginEdit();
					    NotifyRow["RebootNotify"] = "N";
					    NotifyRow.EndEdit();
                    }
                }
			} finally {
				RebootPackages = null;
				Preferences = null;
            }
            
			return ret;
		}
        
        /// <summary>
        /// Copies the Packages schema into a new table and imports only the current page's rows.
        /// For startIndex 12, page size 6 and 13 rows, only row 12 is copied.
        /// </summary>
        private DataView CreateDataSource() { 
            dvSummary = new DataView(dsDeployData.Tables["Packages"], "Selected = true", "Order_Number asc", DataViewRowState.CurrentRows);
            DataTable dt = new DataTable();

            DataTable tt = dsDeployData.Tables["Packages"];
            for (int i = 0; i < tt.Columns.Count; i++){
                dt.Columns.Add(new DataColumn(tt.Columns[i].ColumnName, tt.Columns[i].DataType));
            }

            // The bounds check stops the last page from reading past the end of the view.
            for (int i = this.startIndex; i < this.startIndex + this.SummaryGrid.PageSize; i++){
                if(i < dvSummary.Count)
                    dt.ImportRow(dvSummary[i].Row);
            }

            DataView dv = new DataView(dt);
            dt = null;
            tt = null;

            return dv;
        }
        
        /// <summary>
        /// Sends the request on to the cleanup page on the server side; the browser URL does not
        /// change.
        /// </summary>
        private void WizFooter1_CloseClick(object sender, System.EventArgs e) {
            Server.Transfer("DW_Cleanup.aspx");
        }
        private void WizFooter1_AgainClick(object sender, System.EventArgs e) {
            Server.Transfer("DW_Intro.aspx");
        }
        /// <summary>
        /// Values of zero or less become 1. Non-numeric text falls back to Pagination, which on a
        /// postback still holds its initial 6, because BindSummaryGrid has not run yet in this
        /// request.
        /// </summary>
        private void PaginationCount_Change(object sender, EventArgs e){
            int temp = 0;
            try{
                temp = Int32.Parse(this.PaginationCount.Text);
                if(temp <= 0) {
                        temp = 1;
                        this.PaginationCount.Text = temp.ToString();
                }
                Pagination = temp;
            }catch{
                temp = Pagination;
                this.PaginationCount.Text = Pagination.ToString();
            }

            DataRow DeployRow = null;
            try {
                //Save the settings
                DeployRow = dsDeployData.Tables["UserPreferences"].Rows[0];
                DeployRow.BeginEdit();
                // The stored preference is written first because BindSummaryGrid reads its page
                // size from SummaryPagination, not from the text box.
                DeployRow["SummaryPagination"] = Pagination;
                DeployRow.EndEdit();

                Cache[DraroRo.PrivoRio.DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
            } finally {
                DeployRow = null;
            }
            this.SummaryGrid.PageSize = temp;
            // Persists the UI values through the profile; an exception there stops the grid from
            // being rebound.
            SavePreferences();

            BindSummaryGrid();
        }
        private void SummaryGrid_Page(object sender, DataGridPageChangedEventArgs e) {
            // BindSummaryGrid recomputes startIndex after clamping the index, so the value set on
            // the next line is only provisional.
            this.SummaryGrid.CurrentPageIndex = e.NewPageIndex;

            startIndex = this.SummaryGrid.CurrentPageIndex * this.SummaryGrid.PageSize;
            BindSummaryGrid();
        }
        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent attaches Page_Load before base.OnInit runs the rest of
        /// initialization.
        /// </summary>
        override protected void OnInit(EventArgs e) {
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
        private void InitializeComponent(){    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
