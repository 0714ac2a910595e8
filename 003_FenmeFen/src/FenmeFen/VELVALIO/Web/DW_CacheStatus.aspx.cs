/*
 * Shows the packages selected for one deployment wizard run with their cache status in a paged
 * grid, and lets the user request caching of those still marked Not Cached. On the first request
 * Page_Load calls FetchValues, which takes the deploy ID from the query string or from the wizard
 * page that transferred here and loads the user profile. GetData then loads the package DataSet
 * from the ASP.NET cache or the database, and RefreshPackageData binds the grid. Between
 * postbacks, state lives in hidden labels (DeployID, CacheButtonClicked, StartupPage) and in cache
 * entries keyed by the deploy ID. While the refresh checkbox is on, a meta refresh reloads the
 * page every 30 seconds, passing page, size and clicked flag back to FetchValues.
 */
namespace FenmeFen.VELVALIO.Web
{
	using System;
	using System.Configuration;
	using System.Diagnostics;
	using System.Data;
	using System.Data.SqlClient;
	using System.Drawing;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;

	using DraroRo.PrivoRio;

	public class DW_CacheStatus : System.Web.UI.Page
	{
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.Label lblSubTitle;
		protected System.Web.UI.WebControls.DataGrid dgPackages;
		protected System.Web.UI.WebControls.TextBox PaginationCount;
		protected System.Web.UI.WebControls.Label StartupPage;
		protected System.Web.UI.WebControls.Label CacheButtonClicked;
		protected System.Web.UI.WebControls.CheckBox RefreshCheck;
		/// <summary>
		/// Selected rows of the Packages table, sorted by report impact and then by name; built
		/// once per request in GetData and used as the source for paging.
		/// </summary>
		private System.Data.DataView dvPackages = null;
		private const string Title = "Package Cache Status";
		/// <summary>
		/// Package DataSet shared with other wizard pages through the cache entry keyed by
		/// DWUtils.GetDSTitle(deploy ID); the pagination handler writes its edits back to that
		/// entry.
		/// </summary>
		private DraroRo.PrivoRio.dsDeploy dsDeployData = null;
		protected System.Web.UI.WebControls.Label CacheWarning;
		private string SqlConnString = "";
		private bool Debug;
		private int PageItemCount;
		private string HelpPage = "DW13";
		/// <summary>
		/// Index in dvPackages of the first row shown on the current grid page; CreateDataSource
		/// copies PageSize rows starting here.
		/// </summary>
		private int startIndex = 0;
		/// <summary>
		/// Page size used when the UserPreferences row has no readable CachePagination value.
		/// </summary>
		private int Pagination = 12;
		/// <summary>
		/// Whether caching was already requested; carried across postbacks by the
		/// CacheButtonClicked label and across auto-refreshes by the Clicked query parameter.
		/// </summary>
		private bool ClickedCacheButton = false;
		private string StartPage;
		private DraroRo.PrivoRio.PackageSelect PkgObj = null;
    private DraroRo.PrivoRio.UserProfile UserObj = null;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Read from the label before FetchValues, so postbacks keep the start page; on a first
			// request FetchValues replaces it with the profile value.
			StartPage = this.StartupPage.Text;
			if (!this.Page.IsPostBack) 
				this.FetchValues();

			// InitializeComponent wires only Load, so these handlers are attached on every
			// request; postback events fire after Load and find them in place.
			this.WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate( this.WizFooter1_CloseClick );
			this.WizFooter1.NextClick += new FenmeFen.VELVALIO.WebComponents.NextClickDelegate( this.WizFooter1_NextClick );
			this.WizFooter1.BackClick += new FenmeFen.VELVALIO.WebComponents.BackClickDelegate( this.WizFooter1_BackClick );
			this.WizFooter1.RefreshClick += new FenmeFen.VELVALIO.WebComponents.RefreshClickDelegate( this.WizFooter1_RefreshClick );
			this.WizFooter1.CacheClick += new FenmeFen.VELVALIO.WebComponents.CacheClickDelegate( this.WizFooter1_CacheClick );
			this.dgPackages.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgPackages_Page);
			this.PaginationCount.TextChanged += new EventHandler(this.PaginationCount_Change);
			this.RefreshCheck.CheckedChanged += new EventHandler(this.RefreshCheck_CheckedChanged);

			// Must follow FetchValues, because PackageSelect and GetData both rely on
			// DeployID.Text being set.
			this.SqlConnString = ConfigurationSettings.AppSettings["plus"].ToString();
			this.PkgObj = new DraroRo.PrivoRio.PackageSelect(this.SqlConnString);
			this.GetData();

			if ( !this.Page.IsPostBack ) 
			{
				this.WizHeader1.IntroTextString = DW_CacheStatus.Title;
				this.HelpLocation.Text = this.HelpPage;
				this.WizFooter1.RedoButtonEnable = false;
				this.WizFooter1.RedoButtonVisible = false;
				this.WizFooter1.RefreshButtonEnable = true;
				this.WizFooter1.RefreshButtonVisible = true;
				this.WizFooter1.CacheButtonTip = "Click to update cache for all of the Not Cached packages.";
				// ClickedCacheButton was restored by GetData from the label that FetchValues
				// filled, so after a cache request each auto-refresh keeps the button disabled;
				// otherwise the user's Cache_Package permission decides.
				if(!this.ClickedCacheButton) 
				{
					if(this.UserObj.CheckSecurityAccess("Deployment Wizard", "Button", "Cache_Package"))
						this.WizFooter1.CacheButtonEnable = true;
					else 
					{
						this.WizFooter1.CacheButtonEnable = false;
						this.WizFooter1.CacheButtonTip = "Access Denied to update cache for all of the Not Cached packages.";
					}
				}
				else
				{
					this.WizFooter1.CacheButtonEnable = false;
				}
				this.WizFooter1.CacheButtonVisible = true;
				this.WizFooter1.AgreeButtonEnable = false;
				this.WizFooter1.AgreeButtonVisible = false;
				this.WizFooter1.AgainButtonEnable = false;
				this.WizFooter1.AgainButtonVisible = false;
				this.WizFooter1.FinishButtonEnable = false;
				this.WizFooter1.FinishButtonVisible = true;
				this.WizFooter1.BackButtonEnable = true;
				this.WizFooter1.BackButtonVisible = true;
				this.WizFooter1.NextButtonEnable = true;
				this.WizFooter1.NextButtonVisible = true;
				this.WizFooter1.CloseButtonEnable = true;
				// On first load this binds the grid and writes the subtitle; on postbacks the
				// event handlers do the binding.
				this.RefreshPackageData();
			}
		}

		/// <summary>
		/// Resolves the deploy ID and user profile, reached from Page_Load on first requests and
		/// from SavePreferences when UserObj is null. A query-string DeployID is honoured only
		/// while the label is still empty. With Server.Transfer the request FilePath still names
		/// the calling page, so the ID is read from that page's DeployWizID and the clicked flag is
		/// cleared. Without session IDs or security access the request is redirected.
		/// </summary>
		private void FetchValues() 
		{
			string thisPage = this.Page.Request.FilePath.ToString();

			// This branch serves the auto-refresh URL built by CheckRefresh, and it checks the
			// refresh box again so reloading continues.
			if (DeployID.Text == "" && this.Request.QueryString["DeployID"] != null) 
			{
				DeployID.Text			= Convert.ToInt32(this.Request.QueryString["DeployID"]).ToString();
				this.RefreshCheck.Checked = true;

				try 
				{ 
					// Example: Page=2 and Size=12 give startIndex 24. Text that does not convert,
					// or a size the grid rejects, throws and falls back to page 0.
					this.dgPackages.CurrentPageIndex	= Convert.ToInt32(this.Request.QueryString["Page"]); 
					this.dgPackages.PageSize			= Convert.ToInt32(this.Request.QueryString["Size"]); 
					this.startIndex = this.dgPackages.CurrentPageIndex * this.dgPackages.PageSize;
				} 
				catch 
					{ 
					this.dgPackages.CurrentPageIndex = 0; 
					} 

				try
				{ 
					// Convert.ToBoolean yields false for a missing value; any text other than true
					// or false throws and is treated as false.
					this.ClickedCacheButton = Convert.ToBoolean(this.Request.QueryString["Clicked"]); 
					CacheButtonClicked.Text = this.ClickedCacheButton.ToString();
				} 
				catch 
				{ 
					this.ClickedCacheButton = false;
					CacheButtonClicked.Text = "false";
				}

			}

			if(thisPage == "/Deploy/DW_Computers.aspx") 
			{
				DW_Computers c = (DW_Computers) this.Context.Handler;
				DeployID.Text = Convert.ToString(c.DeployWizID);
			}
				
			else if(thisPage == "/Deploy/DW_Packages.aspx") 
			{
				DW_Packages p = (DW_Packages) this.Context.Handler;
				DeployID.Text = Convert.ToString(p.DeployWizID);
				this.ClickedCacheButton = false;
				CacheButtonClicked.Text = this.ClickedCacheButton.ToString();
			}
			else if(thisPage == "/Deploy/DW_Licenses.aspx") 
			{
				DW_Licenses l = (DW_Licenses) this.Context.Handler;
				DeployID.Text = Convert.ToString(l.DeployWizID);
				this.ClickedCacheButton = false;
				CacheButtonClicked.Text = this.ClickedCacheButton.ToString();
			}
			// The profile is cached per deploy ID with a 30-minute sliding expiration, so other
			// wizard pages reuse it instead of calling FillProfile again.
			UserObj = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if(UserObj == null) 
			{
				if (Session["Account_ID"] == null || Session["Contact_ID"] == null) 
				{ 
					Response.Redirect("/ErrorMessages/InvalidAccess.asp"); 
					Response.End(); 
				} 
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = ConfigurationSettings.AppSettings["plus"].ToString();
				UserObj.FillProfile();
				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 30, 0), System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}
			this.Debug = UserObj.Debug;
			this.StartPage = UserObj.StartPage;
			StartupPage.Text = StartPage;
			// Limits how many characters the pagination box accepts.
			this.PaginationCount.MaxLength = UserObj.MaxPaginationValue;

			// Invalid access if Account or Contact ID not specified
			if (Session["Contact_ID"] == null || Session["Contact_ID"].ToString().Length == 0 || ! UserObj.UserSecurityAccess) 
			{ 
				Response.Redirect("/ErrorMessages/InvalidAccess.asp"); 
				Response.End(); 
			} 
			// End validate account and contact ids.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		protected internal int DeployWizID 
		{
			// Read by the next wizard page after Server.Transfer; throws if the label is empty or
			// not numeric.
			get {	return Convert.ToInt32(DeployID.Text.ToString());}
		}

		/// <summary>
		/// Runs on every request. A fresh DataSet is cached only when FillDataSet reports success.
		/// The clicked flag is then restored from its label, with unreadable text treated as false.
		/// </summary>
		private void GetData() 
		{
			this.dsDeployData = (dsDeploy) Cache[DWUtils.GetDSTitle(DeployID.Text)];
			if(this.dsDeployData == null) 
			{
				if(this.PkgObj.FillDataSet( ref this.dsDeployData, Convert.ToInt32(DeployID.Text), StartPage)) 
					Cache.Insert(DWUtils.GetDSTitle(DeployID.Text), this.dsDeployData, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 30, 0), System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}

			if(this.dvPackages == null) 
			{
				string selectCond = "Selected='true'";
				string sort = "ReportImpact asc, PackageName asc";
				this.dvPackages = new DataView(dsDeployData.Tables["Packages"], selectCond, sort, System.Data.DataViewRowState.CurrentRows);
			}

			try 
			{
				this.ClickedCacheButton = Convert.ToBoolean(this.CacheButtonClicked.Text);
			} 
			catch 
			{
				this.ClickedCacheButton = false;
			}
		}

		/// <summary>
		/// Loads a fresh DataSet and copies changed CacheStatus and icon values into the rows of
		/// dsDeployData, leaving the other columns alone. If the fill fails, the existing data is
		/// rebound unchanged. It then binds the grid, updates the subtitle and emits the refresh
		/// tag.
		/// </summary>
		private void RefreshPackageData() 
		{ 
			DraroRo.PrivoRio.dsDeploy newdsDeploy = new DraroRo.PrivoRio.dsDeploy();
			if(this.PkgObj.FillDataSet( ref newdsDeploy, Convert.ToInt32(DeployID.Text), StartPage)) 
			{ 
				for(int i = 0; i < dvPackages.Count; i++) 
				{ 
					DataRow oldRow = this.dvPackages[i].Row; 
					string packageID = oldRow["PackageID"].ToString();
					string cacheStatus = oldRow["CacheStatus"].ToString();

					DataTable newPkgTable = newdsDeploy.Tables["Packages"];
					// Only a row with the same PackageID and a different status matches; for
					// example, an old 'Not Cached' row for package 17 takes the values of a new
					// 'Cached' row for 17.
					DataView matchingRows = new DataView(newPkgTable, "PackageID='" + packageID + "' AND CacheStatus <> '" + cacheStatus + "'", null, System.Data.DataViewRowState.CurrentRows);
					if(matchingRows != null && matchingRows.Count > 0) 
					{ 
						oldRow.BeginEdit(); 
						oldRow["CacheStatus"] = matchingRows[0]["CacheStatus"];
						oldRow["CacheStatus_Icon"] = matchingRows[0]["CacheStatus_Icon"]; 
						oldRow.EndEdit(); 
						// Accepting the edit leaves the row Unchanged, so it does not show up as a
						// pending modification.
						oldRow.AcceptChanges();
					} 
					matchingRows = null;
					oldRow = null;
				} 
			} 
			newdsDeploy = null;
			this.BindGrid(); 
			this.SelectedPackagesCached(); 
			this.CheckRefresh();  
		} 

		/// <summary>
		/// When the checkbox is on, writes a meta refresh into the response that reloads this page
		/// after 30 seconds with the current deploy ID, page index, page size and clicked flag. The
		/// ID is URL-encoded and the whole attribute value HTML-encoded. It always returns an empty
		/// string.
		/// </summary>
		private string CheckRefresh() 
		{ 
			string strReturn = ""; 
			if(this.RefreshCheck != null && this.RefreshCheck.Checked) 
			{ 
				Response.Write("<META http-equiv=refresh content=" + '"' + HttpUtility.HtmlEncode("30;URL=/Deploy/DW_CacheStatus.aspx?DeployID=" + HttpUtility.UrlEncode(this.DeployID.Text) + "&Page=" + this.dgPackages.CurrentPageIndex.ToString() + "&Size=" + this.dgPackages.PageSize.ToString() + "&Clicked=" + this.ClickedCacheButton.ToString()) + '"' + ">"); 
			} 
			return strReturn; 
		} 

		/// <summary>
		/// Copies only the current page's rows into an empty clone of the Packages schema; for
		/// example, 30 rows with startIndex 24 and PageSize 12 copy rows 24 to 29, six in all.
		/// </summary>
		private DataView CreateDataSource() 
		{ 
			DataTable dt = this.dsDeployData.Tables["Packages"].Clone(); 
			for(int i = startIndex; i < startIndex + dgPackages.PageSize; i ++) 
			{ 
				if(i < dvPackages.Count) 
				{ 
					dt.ImportRow(dvPackages[i].Row); 
				} 
			} 
			DataView dv = new DataView(dt);
			dt = null;
			return dv;
		} 

		/// <summary>
		/// Clamps the page index before binding. With 30 rows and PageSize 12, 30/12 = 2.5 rounds
		/// up to 3 pages, so an index of 5 becomes 2; with fewer rows than one page, the index
		/// becomes 0. startIndex is computed with the page size in effect before the preference
		/// value below is applied.
		/// </summary>
		private void BindGrid() 
		{ 
			this.PageItemCount = this.dvPackages.Count;
			if(PageItemCount < dgPackages.PageSize) 
			{
				dgPackages.CurrentPageIndex = 0;
			}
			else
			{
				double DgPageCount = Math.Round(Convert.ToDouble(PageItemCount)/dgPackages.PageSize, 2);
				DgPageCount = Math.Ceiling(DgPageCount);
				if(dgPackages.CurrentPageIndex + 1 > DgPageCount) 
				{
					dgPackages.CurrentPageIndex = Convert.ToInt32(DgPageCount-1);
				}
			}

			this.startIndex = dgPackages.CurrentPageIndex * dgPackages.PageSize;
			this.dgPackages.VirtualItemCount = this.PageItemCount;

			int CurPagination = Pagination;

			try
			{
				// A missing row or a DBNull value throws here, and the previous page size is kept.
				this.Pagination = (Int32)this.dsDeployData.Tables["UserPreferences"].Rows[0]["CachePagination"];
			}
			catch
			{
				this.Pagination = CurPagination;
			}

			this.PaginationCount.Text = this.Pagination.ToString();
			this.dgPackages.PageSize = this.Pagination;

			this.dgPackages.DataSource = this.CreateDataSource(); 
			this.dgPackages.DataBind(); 
		} 

		/// <summary>
		/// Counts selected rows and selected Cached rows and writes the subtitle. A running
		/// replication overrides the counts; otherwise the text reads, for example, 3 of 5 packages
		/// have been cached, followed by a hint when fewer are cached than the grid shows on its
		/// current page.
		/// </summary>
		private void UpdateDisplay() 
		{ 
			DataView tempView = null;
			try 
			{ 
				tempView = new DataView(this.dsDeployData.Tables["Packages"], "Selected=true", "Order_Number asc", System.Data.DataViewRowState.CurrentRows); 
				int totalSelectedCount = tempView.Count; 
				tempView = null; 

				tempView = new DataView(this.dsDeployData.Tables["Packages"], "Selected=true AND CacheStatus='Cached'", "Order_Number asc", System.Data.DataViewRowState.CurrentRows); 
				int cachedCount = tempView.Count; 
				if(tempView == null) 
				{ 
					this.lblSubTitle.Text = "All " + totalSelectedCount + " packages have been cached."; 
				} 
				else if(this.PkgObj.ReplicationIsRunning()) 
				{ 
						this.lblSubTitle.Text = "Replication is currently running - packages cannot be cached until replication is completed."; 
				} 
				else 
				{
					if(cachedCount == 1)
						this.lblSubTitle.Text = cachedCount.ToString() + " of " + totalSelectedCount + " package has been cached.";
					else
						this.lblSubTitle.Text = cachedCount.ToString() + " of " + totalSelectedCount + " packages have been cached.";

					if (cachedCount < dgPackages.Items.Count) 
					{
						if (this.ClickedCacheButton) 
						{
							this.lblSubTitle.Text += " Now requesting the remaining packages.";
						} 
						else 
						{
							this.lblSubTitle.Text += " Click Update Cache to request the remaining packages.";
						}
					}
						
				}

			}
			finally 
			{ 
				tempView = null; 
			} 
		}

		private void SelectedPackagesCached() 
		{ 
			this.UpdateDisplay(); 
		} 

		/// <summary>
		/// Gathers the IDs of selected Not Cached rows into space-separated batches of about 4000
		/// characters at most and calls CachePackage once per batch. The last batch goes out on the
		/// last row. Any failed batch makes the final alert an error; with no Not Cached rows
		/// nothing is sent and no alert appears.
		/// </summary>
		private void CachePackages() 
		{ 
			string pkgIDLine = "";
			bool requestSent = false;
			bool success = true;
			bool status = true;
			DataView notCachedView = null; 
			int cnt = this.dgPackages.Items.Count;
			// The click handler has already set ClickedCacheButton, so the subtitle shows the "Now
			// requesting" wording.
			this.UpdateDisplay();
			try 
			{ 
				notCachedView = new DataView(this.dsDeployData.Tables["Packages"], "Selected=true AND CacheStatus='Not Cached'", "Order_Number asc", System.Data.DataViewRowState.CurrentRows); 
				if(notCachedView != null ) 
				{ 
					for(int i = 0; i < notCachedView.Count; i++ ) 
					{ 
						DataRow tempRow = notCachedView[i].Row; 
						string pkgID = tempRow["PackageID"].ToString(); 
						// Each ID adds its own length plus one separator; when the next ID would
						// pass 4000, the current line is sent and a new line starts with that ID
						// alone.
						if(pkgIDLine.Length + (pkgID.Length+1) <= 4000) 
						{ 
							pkgIDLine += " " + pkgID; 
						} 
						else 
						{ 
							success = this.PkgObj.CachePackage(pkgIDLine);
							requestSent = true; 
							pkgIDLine = pkgID; 
						}
						if(i == notCachedView.Count-1) 
						{ 
							success = this.PkgObj.CachePackage(pkgIDLine);
							requestSent = true; 
						}  
						tempRow = null; 
						if(!success) 
						{ 
							status = false;
						} 
					} 
				}  
				if(requestSent) 
				{ 
					if(!status) 
					{ 
						this.Page.RegisterClientScriptBlock("Notify", "<script>alert('An error occured attempting to cache the selected Not Cached packages.');</script>"); 
					} 
					else 
					{ 
							this.Page.RegisterClientScriptBlock("Notify", "<script>alert('All Not Cached packages have been requested. The caching of your packages may take some time depending on how many packages you have selected.');</script>"); 
					} 
				} 
			} 
			finally 
			{ 
				notCachedView = null; 
			} 
		}

		/// <summary>
		/// Sends the UserPreferences row to the profile through SaveUIValues. On postbacks UserObj
		/// is null, so FetchValues reloads it from the cache first. Returns true on success;
		/// exceptions are not caught and reach the caller.
		/// </summary>
		private bool SavePreferences()
		{
			if(this.UserObj == null) 
				this.FetchValues();

			bool success = false;
			DataRow uiRow = null;
			try
			{
				uiRow= this.dsDeployData.Tables["UserPreferences"].Rows[0];
				this.UserObj.SaveUIValues(uiRow);
				success = true;
			}
				
			finally 
			{ 
				uiRow = null; 
			} 
			return success;
		}

		private void WizFooter1_CloseClick( object sender, System.EventArgs e )
		{
			this.Server.Transfer("DW_Cleanup.aspx");
		}

		private void WizFooter1_RefreshClick( object sender, System.EventArgs e )
		{
			this.RefreshPackageData();
			this.BindGrid();
			this.CheckRefresh();
		}

		private void WizFooter1_NextClick( object sender, System.EventArgs e )
		{
			this.Server.Transfer("DW_Licenses.aspx");
		}

		private void WizFooter1_BackClick( object sender, System.EventArgs e )
		{
			this.Server.Transfer("DW_Packages.aspx");
		}

		private void RefreshCheck_CheckedChanged(object sender, System.EventArgs e) 
		{ 
			this.CheckRefresh(); 
		} 

		/// <summary>
		/// The flag goes into both the field and its label so it outlives this postback and appears
		/// in the refresh URL; the refresh box is turned on so the status updates arrive
		/// automatically.
		/// </summary>
		private void WizFooter1_CacheClick( object sender, System.EventArgs e )
		{
			this.ClickedCacheButton = true;
			this.CacheButtonClicked.Text = "true";
			this.WizFooter1.CacheButtonEnable = false;
			this.RefreshCheck.Checked = true;
			CachePackages();
			CheckRefresh();
		}

		private void dgPackages_Page(Object sender, DataGridPageChangedEventArgs e) 
		{ 
			this.dgPackages.CurrentPageIndex = e.NewPageIndex; 
			// BindGrid recomputes startIndex after clamping the new index against the row count.
			this.startIndex = dgPackages.CurrentPageIndex * this.dgPackages.PageSize; 
			this.CheckRefresh(); 
			this.BindGrid(); 
		}

		/// <summary>
		/// Applies a page size typed by the user. Zero or a negative value becomes 1, and text that
		/// is not a number restores the current size; for example, 0 gives 1 and abc keeps 12. The
		/// value is stored in the preferences row, written back to the cache, saved to the profile,
		/// and the grid is rebound.
		/// </summary>
		private void PaginationCount_Change(Object sender, System.EventArgs e)
		{
			int newValue = 0;
			try
			{
				newValue = int.Parse(PaginationCount.Text);
				if(newValue <= 0)
				{
					newValue = 1; 
					PaginationCount.Text = newValue.ToString();
				}
				this.Pagination = newValue;
			}
			catch
			{
				newValue = this.Pagination;
				this.PaginationCount.Text = this.Pagination.ToString();
			}

			DataRow comRow = null;
			try
			{
				comRow = this.dsDeployData.Tables["UserPreferences"].Rows[0];
				comRow.BeginEdit();
				comRow["CachePagination"] = this.Pagination;
				comRow.EndEdit();
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			finally 
			{ 
				comRow = null; 
			} 
			dgPackages.PageSize = newValue;
			this.SavePreferences();
			this.CheckRefresh(); 
			this.BindGrid();
			
		}
	}
}
