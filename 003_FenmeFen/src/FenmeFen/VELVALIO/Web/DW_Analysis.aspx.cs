/*
 * Shows, inside a deployment wizard, a paged grid of analysis rows for one selected package,
 * reached by Server.Transfer from the packages, confirm or summary page. On the first request
 * FetchValues reads the deploy ID and package ID from the page that transferred here. It also
 * records which page that was and loads the user profile, from the cache or freshly built. Later
 * postbacks rebuild that state from labels and view state. GetData reads the deployment DataSet
 * from the application cache, and CreateDataSource queries the analysis rows and cuts out the
 * current page. The page-size box writes the new size into that cached DataSet and saves it as a
 * user preference, and the Back button transfers to whichever page called this one.
 */
#region -+- Namespace and usings -+-
using System;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DraroRo.PrivoRio;
using FenmeFen.VELVALIO.WebComponents;
#endregion

namespace FenmeFen.VELVALIO.Web{
    public class DW_Analysis : System.Web.UI.Page {
        #region -+- Variables and components -+-
        #region -+- internal help and local variables -+-
        private const string DefSummarySort = "AgentName asc";
        private const string Title = "Associated Vulnerability Analysis";
        public DW_Intro sourcepage = null; // intro page
        private bool Debug = false;
        /// <summary>
        /// Holds "", "Confirm" or "Summary"; it picks both the Back target and whether
        /// CreateDataSource passes StartPage to the query, and it survives postbacks through the
        /// LinkPage label.
        /// </summary>
        private string PageFound = "";
        private string StartPage = "";
        /// <summary>
        /// Index of the first row of the current grid page within the sorted view; CreateDataSource
        /// recomputes it from CurrentPageIndex times PageSize.
        /// </summary>
        private int startIndex = 0;
        /// <summary>
        /// Page size used when the preference row has no usable AnalysisPagination value; it starts
        /// at 100 on every request because the page object is built anew each time.
        /// </summary>
        private int Pagination = 100;
        private int PageItemCount;
        private string SelectedPackageID = "";
        #endregion
        
        #region -+- System Components declarations -+-
        protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
        protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected Label DeployID;
        protected Label HelpLocation;
        protected Label lblSubTitle;
        protected DataGrid dgReportResults;
        protected TextBox PaginationCount;
        protected Label StartupPage;
        protected Label LinkPage;
        #endregion

        #region -+- Database declarations -+-
        private dsDeploy dsDeployData = null;
        private string SqlConnString = "";
        private string HelpPage = "DW3";
        private DataTable dtResults = null;
        private DataView dvResults = null;
        UserProfile UserObj = null;
        PackageSelect PkgObj = null;
        #endregion
        #endregion

        #region -+- Class Public Procedures -+-
        #region -+- Web Form Designer generated code -+-
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent() {
            this.Load += new EventHandler(this.Page_Load);
        }
        #endregion
        
        #region -+- Event handlers -+-
        private void Page_Load(object sender, EventArgs e) {
            // The hidden labels keep their text in view state, so on a postback they restore the
            // caller marker and start page before anything reads them.
            PageFound = LinkPage.Text;
            StartPage = StartupPage.Text;
            // The connection string comes from the appSettings entry named plus; a missing entry
            // makes ToString throw.
            SqlConnString = ConfigurationSettings.AppSettings["plus"].ToString();

            if (!Page.IsPostBack) {
                FetchValues();
                // The package ID can only be read from the transferring page on the first request,
                // so it is kept in view state for postbacks.
                ViewState["SelectedPackageID"] = SelectedPackageID;
            }
            else {
                SelectedPackageID = Convert.ToString(ViewState["SelectedPackageID"]);
            }
            // Handlers are attached on every request, before postback events are raised, so grid
            // paging and page-size changes reach their methods.
            WizFooter1.BackClick += new BackClickDelegate(WizFooter1_BackClick);
            dgReportResults.PageIndexChanged += new DataGridPageChangedEventHandler(dgReportResults_Page) ;
            PaginationCount.TextChanged += new EventHandler(PaginationCount_Change) ;
            PkgObj = new PackageSelect(SqlConnString);
            // GetData runs on every request and needs DeployID.Text, which on postbacks comes back
            // from the label's view state.
            GetData();
            
            if (!Page.IsPostBack) {
                WizHeader1.IntroTextString = Title;
				HelpLocation.Text = "DW14";
                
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
				WizFooter1.FinishButtonVisible = false;
				WizFooter1.FinishButtonEnable = false;
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;
				WizFooter1.NextButtonEnable = false;
				WizFooter1.NextButtonVisible = false;
				WizFooter1.CloseButtonEnable = false;
				WizFooter1.CloseButtonVisible = false;
				
				// The grid is bound here only on the first request; on postbacks the paging and
				// page-size handlers bind it themselves.
				BindGrid();
			}
        }

		#region Data Grid
		private void BindGrid() {
			dgReportResults.DataSource = CreateDataSource();
            dgReportResults.DataBind();
		}
        #endregion

        private void FetchValues() {
            // After Server.Transfer the request path is still that of the page the browser asked
            // for, so it tells which wizard page transferred here, and Context.Handler is that
            // page's instance.
            string PageCalled = Page.Request.FilePath.ToString();

            if (PageCalled == "/Deploy/DW_Packages.aspx") {
                DW_Packages sourcePage = (DW_Packages)Context.Handler;
                DeployID.Text = Convert.ToString(sourcePage.DeployWizID);
                SelectedPackageID = Convert.ToString(sourcePage.SelectedPackageID);
                PageFound = "";
            }
            else if (PageCalled == "/Deploy/DW_Confirm.aspx") {
                DW_Confirm sourcePage = (DW_Confirm)Context.Handler;
                DeployID.Text = Convert.ToString(sourcePage.DeployWizID);
                SelectedPackageID = Convert.ToString(sourcePage.SelectedPackageID);
                PageFound = "Confirm";
            }
            else if (PageCalled == "/Deploy/DW_Summary.aspx") {
                DW_Summary sourcePage = (DW_Summary)Context.Handler;
                DeployID.Text = Convert.ToString(sourcePage.DeployWizID);
                SelectedPackageID = Convert.ToString(sourcePage.SelectedPackageID);
                PageFound = "Summary";
            }
            // If no path matches, PageFound keeps the value read from LinkPage in Page_Load, so
            // calling this again on a postback leaves the Back target unchanged.
            LinkPage.Text = PageFound;

            // The profile is cached under a key built from the deploy ID. On a miss it is built
            // from the session's Account_ID and Contact_ID, which must be present, and kept with a
            // 30-minute sliding expiry at above-normal priority.
            UserObj = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
            if (UserObj == null) {
                UserObj = new UserProfile();
                UserObj.Account_ID = Session["Account_ID"].ToString();
                UserObj.Contact_ID = Session["Contact_ID"].ToString();
                UserObj.SQLConnectionString = SqlConnString;
                UserObj.FillProfile();
                UserObj.Debug = Debug;

                Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                    TimeSpan.FromMinutes(30), CacheItemPriority.AboveNormal, null);
            }

            // The profile's values win over the local ones, so a cache hit replaces Debug and the
            // start page; the start page is copied into StartupPage for later postbacks.
            Debug = UserObj.Debug;
            StartPage = UserObj.StartPage;
            StartupPage.Text = StartPage;
            PaginationCount.MaxLength = UserObj.MaxPaginationValue;
        }
        
		/// <summary>
		/// Parses the label text on each read; empty or non-numeric text throws FormatException.
		/// </summary>
		protected internal int DeployWizID{get{ return Convert.ToInt32(DeployID.Text.ToString());}}
        protected internal bool DebugFlag{get{return Debug;}}
        #endregion

		#region -+- Button event procedures -+-
        private void WizFooter1_BackClick(object sender, EventArgs e) {
            // Example: arriving from DW_Confirm.aspx sets PageFound to Confirm, so Back transfers
            // to DW_Confirm.aspx; an empty marker falls through to DW_Packages.aspx.
            switch (PageFound) {
                case "Summary":
                    Server.Transfer("DW_Summary.aspx");
                    break;
                case "Confirm":
                    Server.Transfer("DW_Confirm.aspx");
                    break;
                default:
                    Server.Transfer("DW_Packages.aspx");
                    break;
            }
        }
        #endregion

        #region Datagrid procedures
        private void dgReportResults_Page(object sender, DataGridPageChangedEventArgs e) {
            dgReportResults.CurrentPageIndex = e.NewPageIndex;
            // CreateDataSource recomputes startIndex from CurrentPageIndex, so what matters is
            // that the page index is set before binding.
            startIndex = dgReportResults.CurrentPageIndex * dgReportResults.PageSize;
            BindGrid();
        }

        private void PaginationCount_Change(object sender, EventArgs e){
            int tmpInt = 0;
            
            try{
              // Non-numeric text reverts the box to Pagination, which is 100 at this point on a
              // postback because only CreateDataSource loads the stored value. Zero or negative
              // values become 1, so "-5" yields a page size of 1.
              tmpInt = int.Parse(PaginationCount.Text);
              if (tmpInt <= 0) {
                  tmpInt = 1;
                  PaginationCount.Text = tmpInt.ToString();
              }
              Pagination = tmpInt;
            }
            catch {
                tmpInt = Pagination;
                PaginationCount.Text = Pagination.ToString();
            }

            DataRow dr = null;
            try{
                // The new size goes into the cached DataSet's preference row and the DataSet is
                // stored again under its key, so the next CreateDataSource reads it back as
                // AnalysisPagination; a missing row throws, and the finally only clears the local.
                dr = dsDeployData.Tables["UserPreferences"].Rows[0];
                dr.BeginEdit();
                dr["AnalysisPagination"] = Pagination;
                dr.EndEdit();
                Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
            }
            finally{
                dr = null;
            }
            dgReportResults.PageSize = tmpInt;
            // SavePreferences stores the edited row through the user profile before the grid is
            // bound again.
            SavePreferences();
            BindGrid();
        }
		#endregion

		/// <summary>
		/// Replaces a "(%last)" marker with the last contact date, dropping the character before
		/// the marker and everything after it. Example: "Last seen (%last)" has the marker at 10,
		/// giving "Last seen", a space and the date, or just "Last seen" when the date is DBNull.
		/// Math.Max keeps a marker at position 0 from giving a negative length.
		/// </summary>
		protected internal string getImageTitle(string Mesg, Object LastContactDate) {
            string tStr = "";

            int p = Mesg.IndexOf("(%last)");
            if (p == -1) {
                tStr = Mesg;
            }
            else {
                if (LastContactDate != System.DBNull.Value) {
                    tStr = Mesg.Substring(0,Math.Max(p-1, 0)) + " " + LastContactDate.ToString();
                }
                else {
                    tStr = Mesg.Substring(0, Math.Max(p-1, 0));
                }
            }
            return tStr;
        }
		
		#region Data procedures
		private void GetData() {
            // Expects the deployment DataSet to be in the cache already under the key built from
            // the deploy ID; a missing entry makes the loop below throw.
            dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];

            bool found = false;
            // Stops at the first package whose ID matches the selected one and uses its name as
            // the subtitle; with no match the subtitle is left as it was.
            for (int i=0; i<dsDeployData.Tables["Packages"].Rows.Count && !found;i++) {
                if (dsDeployData.Tables["Packages"].Rows[i]["PackageID"].ToString() == SelectedPackageID.ToString()) {
                    lblSubTitle.Text = dsDeployData.Tables["Packages"].Rows[i]["PackageName"].ToString();
                    found = true;
                }
            }
        }

		private DataView CreateDataSource() {
            // Coming from Summary or Confirm, the query gets the user's start page and column 4 is
            // shown instead of column 3; from the packages page an empty start page is passed and
            // the two columns swap.
            if (PageFound == "Summary" || PageFound == "Confirm") {
                dtResults = PkgObj.GetPkgAnalysis(Convert.ToInt32(DeployID.Text), SelectedPackageID, StartPage);
                dvResults = new DataView(dtResults, null, DefSummarySort, DataViewRowState.CurrentRows);
                dgReportResults.Columns[3].Visible = (false);
                dgReportResults.Columns[4].Visible = (true);
            }
            else {
                dtResults = PkgObj.GetPkgAnalysis(Convert.ToInt32(DeployID.Text), SelectedPackageID,"");
                dvResults = new DataView(dtResults, null, DefSummarySort, DataViewRowState.CurrentRows);
                dgReportResults.Columns[3].Visible = (true);
                dgReportResults.Columns[4].Visible = (false);
            }

            // Set up the data grid stuff for page count and paging
            PageItemCount = dvResults.Count;
            // The grid gets the full row count through VirtualItemCount while its data source
            // holds only the rows of the current page.
            dgReportResults.VirtualItemCount = PageItemCount;
            int tmpPagination = Pagination;
            try {
                // The stored preference overrides the field; a missing row, DBNull or non-int
                // value falls back to the previous value.
                Pagination = (int)dsDeployData.Tables["UserPreferences"].Rows[0]["AnalysisPagination"];
            }
            catch {
                Pagination = tmpPagination;
            }
            PaginationCount.Text = Pagination.ToString();
            dgReportResults.PageSize = Pagination;

            // Keeps the page index within the last page. Example: 250 rows at 100 per page gives
            // 2.5, ceiling 3 pages, so an index of 5 becomes 2; with fewer rows than one page the
            // index is 0.
            if(PageItemCount < dgReportResults.PageSize) {
                 dgReportResults.CurrentPageIndex = 0;
            }
            else {
                double tmpDouble = Math.Round(Convert.ToDouble(PageItemCount)/dgReportResults.PageSize,2);
                tmpDouble = Math.Ceiling(tmpDouble);
                if (dgReportResults.CurrentPageIndex+1 > tmpDouble) {
                    dgReportResults.CurrentPageIndex = Convert.ToInt32(tmpDouble-1);
                }
            }
            startIndex = dgReportResults.CurrentPageIndex*(dgReportResults.PageSize);

            // Building the new DataView
            DataTable dtResultsTmp = new DataTable();
            DataRow r;
            // The copy table gets the same column names and types so that ImportRow can carry
            // every value across.
            for (int i = 0; i<dtResults.Columns.Count; i++) {
                dtResultsTmp.Columns.Add(new DataColumn(dtResults.Columns[i].ColumnName,dtResults.Columns[i].DataType));
            }
            // Copies the slice in view order. With index 2 and size 100 the loop visits 200 to
            // 299, and the bounds check keeps only rows 200 to 249 of 250.
            for (int j=startIndex;j<startIndex+(dgReportResults.PageSize);j++){
                //Check for out of bounds
                if (j < dvResults.Count) {
                    r = dvResults[j].Row;
                    dtResultsTmp.ImportRow(r);
                }
            }

            DataView tmpdv = new DataView(dtResultsTmp);
            dtResultsTmp = null;
            r = null;
            return tmpdv;
        }

		private bool SavePreferences() {
            // On postbacks Page_Load does not load UserObj, so it is fetched here first.
            if (UserObj == null) {
                FetchValues();
            }
            bool retVal = false;
            DataRow dr = null;
            try {
                dr = dsDeployData.Tables["UserPreferences"].Rows[0];
                UserObj.SaveUIValues(dr);
                // Returns true only when SaveUIValues returns; exceptions are not caught and reach
                // the caller.
                retVal = true;
            }
            finally {
                dr = null;
            }
            return retVal;
        }
        #endregion
        #endregion
    }
}
