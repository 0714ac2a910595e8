/*
 * Shows the confirmation step of a deployment wizard: a summary of schedule, manner and
 * notification settings, plus a paged grid of the selected packages. On the first request it takes
 * the deployment id from the page that transferred here, loads or builds the user profile, and
 * reads the deployment dataset cached under that id. It can also refresh each package's selected
 * and applicable counts from PackageSelect before binding. On postbacks the id comes back from the
 * DeployID label, and the grid is rebound by the paging and page-size handlers. The footer buttons
 * and package links move on with Server.Transfer, so the target page can read DeployWizID from
 * this instance.
 */
namespace FenmeFen.VELVALIO.Web
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Caching;
	using DraroRo.PrivoRio;

	public class DW_Confirm : Page
	{
		private const string DefSummarySort = "Name asc";
		private const string Title = "Deployment Confirmation";
		UserProfile UserObj = null;
		PackageSelect PkgObj = null;
		dsDeploy dsDeployData = null;
		/// <summary>
		/// Cleared only when the request arrived from DW_Analysis.aspx; it then stops
		/// UpdateAnalysis from recomputing the counts on the first load.
		/// </summary>
		bool DoAnalysis = true;
		string SqlConnString = "", HelpPage = "DW11";
		DataView dvConfirm = null;
		public DW_Intro sourcepage;
		protected internal string SelectedPackageID = "";
		/// <summary>
		/// Position in the filtered package view of the first row on the current grid page;
		/// CreateDataSource copies from here. For example, page index 2 with page size 6 gives 12.
		/// </summary>
		int startIndex = 0;

		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.Label DeployNamePrefix;
		protected System.Web.UI.WebControls.Label ScheduleInfo;
		protected System.Web.UI.WebControls.Label MannerInfo;
		protected System.Web.UI.WebControls.Label DeployNoteInfo;
		protected System.Web.UI.WebControls.Label RebootNoteInfo;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.DataGrid SummaryGrid;
		protected System.Web.UI.WebControls.Label PackageTotal;
		protected System.Web.UI.WebControls.Label ComputersTotal;
		protected System.Web.UI.WebControls.Label lblNotes;
		protected System.Web.UI.WebControls.LinkButton AnalysisButton;
		protected System.Web.UI.WebControls.TextBox PaginationCount;
		protected System.Web.UI.WebControls.Label StartupPage;
		private bool Debug = false;
		/// <summary>
		/// Default page size, used when the UserPreferences row has no usable ConfirmPagination
		/// value.
		/// </summary>
		private int Pagination = 6;
		/// <summary>
		/// Parses the DeployID label, which keeps its text across postbacks, so this works after
		/// the first request too. It throws if the label is empty or not numeric.
		/// </summary>
		protected internal int DeployWizID
		{
			get { return Convert.ToInt32(DeployID.Text.ToString()); }
		}
		
		protected internal bool DebugFlag
		{
			get { return Debug; }
		}
		/// <summary>
		/// Usable only after Page_Load has created PkgObj and GetData has loaded dsDeployData; it
		/// passes the cached dataset by reference.
		/// </summary>
		protected internal string getBehaviorImages(int PackageTableID)
		{
			return PkgObj.GetBehaviorImages(PackageTableID, ref dsDeployData);
		}

		private bool ShowReboot = true;
		private bool ShowRebootPage = false;
		private string StartPage;
		private int PageItemCount;
		protected System.Web.UI.WebControls.Label ProceedWithoutAllCached;

		/// <summary>
		/// The order matters: FetchValues sets DeployID before GetData reads the cache key from it,
		/// and PkgObj must exist before UpdateAnalysis calls it. On a postback, DeployID comes from
		/// the label's persisted text instead.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			StartPage = StartupPage.Text;
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
			if(!this.Page.IsPostBack)
				FetchValues();
			// Event handlers are attached on every request, because delegate subscriptions do not
			// survive between requests.
			WizFooter1.CloseClick+=new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.BackClick+=new FenmeFen.VELVALIO.WebComponents.BackClickDelegate(WizFooter1_BackClick);
			WizFooter1.FinishClick+=new FenmeFen.VELVALIO.WebComponents.FinishClickDelegate(WizFooter1_FinishClick);
			SummaryGrid.ItemCommand+=new DataGridCommandEventHandler(this.SummaryGrid_ItemCommand);
			SummaryGrid.PageIndexChanged+=new DataGridPageChangedEventHandler(this.SummaryGrid_Page);
			PaginationCount.TextChanged+=new EventHandler(this.PaginationCount_Change);

			PkgObj = new PackageSelect(SqlConnString);
			GetData();
			if(!this.Page.IsPostBack)
			{					
				WizHeader1.IntroTextString = Title;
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
				WizFooter1.FinishButtonVisible = true;
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;
				WizFooter1.NextButtonEnable = false;
				WizFooter1.NextButtonVisible = true;
				WizFooter1.CloseButtonEnable = true;
				// On postbacks nothing is bound here; PaginationCount_Change and SummaryGrid_Page
				// rebind the grid.
				if(DoAnalysis)
					UpdateAnalysis();
				BindConfirmGrid();
			}
		}

		/// <summary>
		/// Under Server.Transfer, Request.FilePath still names the page that transferred, and
		/// Context.Handler is that page's instance, so the branch casts the handler to the matching
		/// type to read its id. If no path matches, DeployID keeps its current text.
		/// </summary>
		private void FetchValues()
		{
			string CurrentPage = this.Page.Request.FilePath.ToString();
			if(CurrentPage == "/Deploy/DW_Analysis.aspx")
			{
				DW_Analysis source = (DW_Analysis)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
				DoAnalysis = false;
			}
			else if(CurrentPage == "/Deploy/DW_DeployNote.aspx")
			{
				DW_DeployNote source = (DW_DeployNote)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
			}
			else if(CurrentPage == "/Deploy/DW_Confirm.aspx")
			{
				DW_Confirm source = (DW_Confirm)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
			}
			else if(CurrentPage == "/Deploy/DW_Licenses.aspx")
			{
				DW_Licenses source = (DW_Licenses)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
			}
			else if(CurrentPage == "/Deploy/DW_Options.aspx")
			{
				DW_Options source = (DW_Options)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
			}
			else if(CurrentPage == "/Deploy/DW_Order.aspx")
			{
				DW_Order source = (DW_Order)Context.Handler;
				this.DeployID.Text = Convert.ToString(source.DeployWizID);
			}

			// The profile is cached per deployment id; on a miss it is rebuilt from the session
			// ids and cached with a 30-minute sliding expiration.
			UserObj = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if(UserObj == null)
			{
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = SqlConnString;
				UserObj.FillProfile();
			
				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), CacheItemPriority.AboveNormal, null);
			}

			Debug = UserObj.Debug;
			StartPage = UserObj.StartPage;
			// StartupPage keeps StartPage across postbacks; Page_Load reads it back first thing.
			StartupPage.Text = StartPage;
			// Limits how many characters the page-size box accepts to the profile's
			// MaxPaginationValue.
			PaginationCount.MaxLength = UserObj.MaxPaginationValue;			
			ShowReboot = UserObj.ShowReboot;

			string Contact_ID = Convert.ToString(Session["Contact_ID"]);

			// Access needs both a non-empty session contact id and UserSecurityAccess; otherwise
			// the request is redirected and ended.
			if(Contact_ID.Length == 0 || !UserObj.UserSecurityAccess)
			{	
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
		}

		/// <summary>
		/// Only one page of rows is bound, so VirtualItemCount gives the grid the full count of
		/// selected packages for its pager.
		/// </summary>
		private void BindConfirmGrid()
		{
			dvConfirm = new DataView (dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
			PageItemCount = dvConfirm.Count;
			SummaryGrid.VirtualItemCount = PageItemCount;

			int priorPagination = Pagination;
			// If the preference row, the column or the cast fails, the prior page size is kept.
			try {Pagination = (Int32) dsDeployData.Tables["UserPreferences"].Rows[0]["ConfirmPagination"];}
			catch { Pagination = priorPagination; }
			PaginationCount.Text = Pagination.ToString();
			SummaryGrid.PageSize = Pagination;
			Double TotalPages;
			// The current page index is clamped to the last page. For example, 13 packages with
			// page size 6 give 13/6 = 2.1667, rounded to 2.17 and ceiled to 3 pages, so an index
			// of 4 becomes 2. With fewer items than the page size, the index resets to 0.
			if(PageItemCount < SummaryGrid.PageSize)
			{
				SummaryGrid.CurrentPageIndex = 0;
			}
			else
			{
				TotalPages = Math.Round(Convert.ToDouble(PageItemCount) / SummaryGrid.PageSize, 2);
				TotalPages = Math.Ceiling(TotalPages);
				if(SummaryGrid.CurrentPageIndex + 1> TotalPages)
					SummaryGrid.CurrentPageIndex = Convert.ToInt32(TotalPages -1);
			}
			startIndex = SummaryGrid.CurrentPageIndex * SummaryGrid.PageSize;
			DataView dvConfirmPage = CreateDataSource();
			SummaryGrid.DataSource = dvConfirmPage;
			SummaryGrid.DataBind();

			// Grid items follow dvConfirmPage's order, so rows index the two alike. Packages whose
			// selected count exceeds the applicable count are shown in red; a missing or
			// non-numeric count counts as 0.
			for(int rows = 0; rows < dvConfirmPage.Count; rows++)
			{
				DataRow dr = dvConfirmPage[rows].Row;
				int PkTotSel, PkTotApp;
				try
				{
					PkTotSel = Convert.ToInt32(dr["TotalSelected"]);
				}
				catch
				{
					PkTotSel = 0;
				}

				try
				{
					PkTotApp = Convert.ToInt32(dr["TotalApplicable"]);
				}
				catch
				{
					PkTotApp = 0;
				}

				if(PkTotSel > PkTotApp)
					SummaryGrid.Items[rows].ForeColor = Color.FromArgb(204,0,51);
			}

			if(!ShowReboot)
				SummaryGrid.Columns[3].Visible = false;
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

		/// <summary>
		/// For each selected package, this finds the first analysis row with the same PackageID and
		/// copies its Selected and Applicable values into TotalSelected and TotalApplicable. A
		/// package with no row gets 0 and 0. The (int) casts need those columns to hold Int32
		/// values. For example, Applicable 5 and Selected 7 later turn that grid row red.
		/// </summary>
		private void UpdateAnalysis()
		{
			dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];
			int applicable = 0, selected = 0;
			DataView dvPackages = new DataView (dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
			DataTable dtDetail = PkgObj.GetConfirmPkgAnalysis(Convert.ToInt32(DeployID.Text), StartPage);
			DataRow dwPackagesDataRow = null;
			for(int rows = 0; rows < dvPackages.Count; rows++)
			{
				applicable = 0;
				selected = 0;
				dwPackagesDataRow = dvPackages[rows].Row;
				string PackageID = dwPackagesDataRow["PackageID"].ToString();
				bool found = false;
				for(int rowsCurrent = 0; rowsCurrent < dtDetail.Rows.Count; rowsCurrent ++)
				{
					DataRow row = dtDetail.Rows[rowsCurrent];
					if(row["PackageID"].ToString() == PackageID)
					{
						applicable = (int) row["Applicable"];
						selected = (int) row["Selected"];
						found = true;
					}
					if(found) break;
				}			

				dwPackagesDataRow.BeginEdit();
				dwPackagesDataRow["TotalSelected"] = selected;
				dwPackagesDataRow["TotalApplicable"] = applicable;
				dwPackagesDataRow.EndEdit();
			}
			// Assigning through the indexer re-inserts the dataset under the same key with default
			// cache settings.
			Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			dwPackagesDataRow = null;
			dvPackages = null;
			dtDetail = null;
		}

		/// <summary>
		/// Needs the dataset to be cached under the current deployment id; the labels read row 0 of
		/// DeployData and ScheduleData.
		/// </summary>
		private void GetData()
		{
			dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];
			
			int computers = 0;
			int groups = 0;
			DataView dvPackages = null;
			DataView dvComputers = null;
			DataView dvGrps = null;
			dvPackages = new DataView(dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
			if(dvPackages != null)
			{
				dvComputers = new DataView(dsDeployData.Tables["Computers"], "Selected=true", null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
				computers = dvComputers.Count;
			
				dvGrps = new DataView(dsDeployData.Tables["Groups"], "Selected=true", null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
				groups = dvGrps.Count;
			}
			PackageTotal.Text = dvPackages.Count.ToString();			
			
			// Targets are counted as selected computers plus selected groups: 3 computers and 2
			// groups show "5".
			ComputersTotal.Text = Convert.ToString(computers + groups);
			DeployNamePrefix.Text = dsDeployData.Tables["DeployData"].Rows[0]["DeploymentPrefix"].ToString();

			string occurence = "";
			// Occurrence "0" means one time; any other value is reported as recurring.
			string IntOccurence = dsDeployData.Tables["ScheduleData"].Rows[0]["Occurrence"].ToString();
			if(IntOccurence == "0")
				occurence = "One time deployment, starting on ";
			else
				occurence = "Recurring deployment, starting on ";
			DateTime dt = (DateTime) dsDeployData.Tables["ScheduleData"].Rows[0]["StartDate"];
			occurence += dt.ToString() + " ";

			// StartType 0, 1 and 2 map to the first three texts; any other value falls through to
			// PLUS UTC time.
			string IntStartType = dsDeployData.Tables["DeployData"].Rows[0]["StartType"].ToString();
			if(IntStartType == "0")
				occurence += "based on Agent UTC Time.";
			else if(IntStartType == "1")
				occurence += "based on Agent Local Time.";
			else if(IntStartType == "2")
				occurence += "based on PLUS Local Time.";
			else
				occurence += "based on PLUS UTC Time.";

			ScheduleInfo.Text = occurence;
			string IntManner = dsDeployData.Tables["DeployData"].Rows[0]["Manner"].ToString();
			if(IntManner == "1")//sequential
				MannerInfo.Text = "Sequential: Deploying to " + dsDeployData.Tables["DeployData"].Rows[0]["ConcurrentDownload"].ToString() + " computers at a time.";
			else
				MannerInfo.Text = "Parallel: Deploying to all computers on a first come first serve basis.";

			///note and reboot pages
			occurence = "";
			// When NotificationData has no rows, the deployment note stays empty.
			if(dsDeployData.Tables["NotificationData"].Rows.Count > 0)
			{
				if(dsDeployData.Tables["NotificationData"].Rows[0]["DeploymentNotify"].ToString() == "Y")
				{
					if(dsDeployData.Tables["NotificationData"].Rows[0]["DeploymentAllowSnooze"].ToString() == "Y")
						occurence = "Notify and allow users to snooze the deployment.";
					else
						occurence = "Notify users of the deployment; users are not allowed to snooze the deployment.";
				}
				else 
					occurence = "Users will not be notified of the deployment.";
			}
			DeployNoteInfo.Text = occurence;

			// This must run before the reboot text is built. When no selected package reboots,
			// CheckNeedReboot sets RebootNotify to "N", and the text then reads "does not require
			// a reboot".
			ShowRebootPage = CheckNeedReboot();
			occurence = "";
			if(dsDeployData.Tables["NotificationData"].Rows.Count > 0)
			{
				if(dsDeployData.Tables["NotificationData"].Rows[0]["RebootNotify"].ToString() == "Y")
				{
					if(dsDeployData.Tables["NotificationData"].Rows[0]["RebootAllowSnooze"].ToString() == "Y")
						occurence = "Notify and allow users to snooze the impending reboot.";
					else
						occurence = "Notify users of the impending reboot; users are not allowed to snooze the reboot.";
				}
				else
				{
					if(ShowRebootPage)
						occurence = "Users will not be notified of the impending reboot.";
					else
						occurence = "The deployment does not require a reboot.";
				}
			}
			RebootNoteInfo.Text = occurence;
			lblNotes.Text = dsDeployData.Tables["DeployData"].Rows[0]["Notes"].ToString();
		}

		/// <summary>
		/// A reboot is needed when any selected package has a non-empty WillReboot value. Otherwise
		/// the reboot notification flag in the dataset is turned off, which changes the in-memory
		/// dataset that GetData took from the cache.
		/// </summary>
		private bool CheckNeedReboot()
		{
			bool NeedReboot = false;
			DataTable dtPackages = null;
			try
			{
				dtPackages = dsDeployData.Tables["Packages"];
				foreach(DataRow dr in dtPackages.Select("Selected = 'True'", "Order_Number ASC"))
				{
					if (dr["WillReboot"].ToString().Length > 0)	//WillReboot Column
						NeedReboot = true;
				}
				if(!NeedReboot)
				{	
					DataTable dt = dsDeployData.Tables["NotificationData"];
					if(dt.Rows.Count > 0)
					{
						DataRow dr = dt.Rows[0];
						dr.BeginEdit();
						dr["RebootNotify"] = "N";
						dr.EndEdit();
					}
				}
			}
			finally
			{
				dtPackages = null;
			}
			return NeedReboot;
		}

		/// <summary>
		/// Builds a table with the same column names and types as Packages, then imports only the
		/// rows of the current page from the selected, ordered view. For example, with 13 rows,
		/// page size 6 and startIndex 12, only row 12 is copied. The bound-check skips positions
		/// past the end.
		/// </summary>
		private DataView CreateDataSource()
		{
			dvConfirm = new DataView (dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
			//limit the number of records to max amount configured in 'Pagination'
			DataTable dsPackagePage = new DataTable();
 			DataTable dtPackages = dsDeployData.Tables["Packages"];
			for (int i = 0; i < dtPackages.Columns.Count; i++)
				dsPackagePage.Columns.Add(new DataColumn(dtPackages.Columns[i].ColumnName, dtPackages.Columns[i].DataType));

			for(int rows = startIndex; rows < startIndex+SummaryGrid.PageSize; rows++ )
			{
				if(rows < dvConfirm.Count)
					dsPackagePage.ImportRow(dvConfirm[rows].Row);
			}

			DataView dvPackagePage = new DataView(dsPackagePage);
			dsPackagePage = null;
			dtPackages = null;
			return dvPackagePage;
		}
	
		/// <summary>
		/// On postbacks UserObj is null, because FetchValues runs only on the first request;
		/// rerunning it there takes the DW_Confirm branch and reloads the profile. The method
		/// returns true, or the exception from SaveUIValues propagates.
		/// </summary>
		private bool SavePreferences()
		{
			if(UserObj == null)
				FetchValues();
			bool saved = false;
			DataRow dwUserPrefDataRow = null;
			try
			{
				dwUserPrefDataRow = dsDeployData.Tables["UserPreferences"].Rows[0];			
				UserObj.SaveUIValues(dwUserPrefDataRow);
				saved = true;
			}
			finally
			{
				dwUserPrefDataRow = null;
			}
			return(saved);
		}

		private void WizFooter1_CloseClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_Cleanup.aspx");
		}

		private void WizFooter1_BackClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_DeployNote.aspx");
		}

		private void WizFooter1_FinishClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_Summary.aspx");
		}

		/// <summary>
		/// A value of zero or less becomes 1. Text that does not parse restores Pagination, which
		/// on a postback is the default 6 again. The new size is written into the cached dataset's
		/// preferences before BindConfirmGrid runs, because BindConfirmGrid reads the page size
		/// back from ConfirmPagination.
		/// </summary>
		private void PaginationCount_Change(object sender, System.EventArgs e)
		{
			int pagecount = 0;
			try
			{
				pagecount = int.Parse(PaginationCount.Text);
				if (pagecount <= 0) 
				{
					pagecount = 1;
					PaginationCount.Text = pagecount.ToString();
				}
				Pagination = pagecount;
			}
			catch
			{
				pagecount = Pagination;
				PaginationCount.Text = Pagination.ToString();
			}

			DataRow dwUserPrefDataRow = null;
			try
			{
				dwUserPrefDataRow = dsDeployData.Tables["UserPreferences"].Rows[0];		
				dwUserPrefDataRow.BeginEdit();
				dwUserPrefDataRow["ConfirmPagination"] = Pagination;
				dwUserPrefDataRow.EndEdit();
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			finally
			{
				dwUserPrefDataRow = null;
			}
			SummaryGrid.PageSize = pagecount;
			SavePreferences();
			BindConfirmGrid();
		}

		/// <summary>
		/// Only "PackageClick" commands are handled; the row's command argument becomes
		/// SelectedPackageID before the transfer.
		/// </summary>
		private void SummaryGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if (e.CommandName == "PackageClick")
			{			
				SelectedPackageID = e.CommandArgument.ToString();
				Server.Transfer("DW_Analysis.aspx");
			}
		}

		/// <summary>
		/// BindConfirmGrid clamps an index past the last page and recomputes startIndex from the
		/// result.
		/// </summary>
		private void SummaryGrid_Page(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			SummaryGrid.CurrentPageIndex =  e.NewPageIndex;
			startIndex = SummaryGrid.CurrentPageIndex * SummaryGrid.PageSize;
			BindConfirmGrid();
		}
	}
}
