/*
 * Drives a deployment-wizard step where the user picks software packages, grouped by vendor. Every
 * request loads the wizard's dataset from the ASP.NET cache, keyed by the deploy ID, and falls
 * back to PackageSelect to fill it. The page then binds a vendor summary list. Choosing a vendor
 * binds a paged grid of that vendor's packages. Checkbox changes are written into the Packages
 * table's Selected column, the per-vendor Selected count in PackageSummary is updated, and the
 * dataset is stored back in the cache. The footer buttons leave the page with Server.Transfer, and
 * Next first prepares flag data and package order.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FenmeFen.VELVALIO.WebComponents;
using DraroRo.PrivoRio;
using System.Web.Caching;

namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	///	This page allows the user to select premade packages or cache new packages
	/// </summary>
	public class DW_Packages : Page
	{
		#region Local Constants
		/// <summary>
		/// Sort applied to the vendor summary each time SummaryBind runs.
		/// </summary>
		private const string DefSummarySort = "VendorName asc";
		private const string Title = "Package Selection";
		#endregion Local Constants

		#region Constructor and Destructor


		#endregion Constructor and Destructor

		#region "Local Class Objects and Variables"
		//Local class objects and variables
		private DataView dvSummary = null;
		/// <summary>
		/// Vendor-filtered, sorted view of Packages built in BindGrid; its Count is the total used
		/// for paging.
		/// </summary>
		private DataView dvPackages = null;
		/// <summary>
		/// Fetched again on every request by GetData, and re-stored in the cache after each change.
		/// </summary>
		private dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		/// <summary>
		/// Starts at -1 so the first GetTableRowBackground call passes row index 0.
		/// </summary>
		private int RowInt = -1;
		/// <summary>
		/// True when every package of the shown vendor is selected; set in BindGrid and read
		/// through PackageCheck.
		/// </summary>
		private bool MainItemChecked = false;
		private bool Debug;
		private int PageItemCount;
		/// <summary>
		/// Vendor name whose packages are shown. Fields do not survive a postback, so handlers
		/// reload it from the SelectedVendor label.
		/// </summary>
		private string SelectedItem;
		/// <summary>
		/// Read from the StartupPage label on every load and replaced by the profile value on first
		/// load; passed to FillDataSet.
		/// </summary>
		private string StartPage;
		/// <summary>
		/// Only set when FetchValues runs, which is on first load or from SavePreferences.
		/// </summary>
		private UserProfile UserObj;
		private PackageSelect PkgObj = null;
		/// <summary>
		/// Shared by BindGrid and CreateDataSource, so the page slice is cut in the same order as
		/// the full view.
		/// </summary>
		private string strSortOrder = "";

		//Protected class objects and variables
		protected WizHeaders WizHeader1; 
		protected WizFooter WizFooter1;
		
		//Accessors
		protected internal string SelectedPackageID = "";
		/// <summary>
		/// Position in the vendor's filtered view where the current grid page begins; read by
		/// CreateDataSource.
		/// </summary>
		private int startIndex = 0;
		/// <summary>
		/// Fallback page size, kept when the UserPreferences row cannot supply PackagePagination.
		/// </summary>
		private int Pagination = 5;

		/// <summary>
		/// Filled by GetData from the single DeployData row. While non-empty, row checkboxes are
		/// disabled and select-all changes no data.
		/// </summary>
		private string EditTaskID = ""; //If this is defined, we're editing rather than creating
		/// <summary>
		/// Counts ItemDataBound calls in this request, so the first bound item gets no click
		/// script.
		/// </summary>
		private int iCounter = 0;                                          
		#region Labels
		/// <summary>
		/// Carries the deploy wizard ID across postbacks; the cache keys for the profile and the
		/// dataset are built from its text.
		/// </summary>
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.Label SummaryFilter;
		protected System.Web.UI.WebControls.Label SummarySort;
		protected System.Web.UI.WebControls.Label GridFilter;
		protected System.Web.UI.WebControls.Label GridSort;
		/// <summary>
		/// Becomes "true" once any selection is written. Next, Back and the analysis link then call
		/// ResetSelectedData.
		/// </summary>
		protected System.Web.UI.WebControls.Label PackageChangeFlag;
		#endregion Labels
		#region DataListControls
		protected System.Web.UI.WebControls.DataList dlSummary;
		#endregion DataListControls
		#region DataGrids
		protected System.Web.UI.WebControls.DataGrid dgPackages;
		#endregion DataGrids
		#region Textfields
		/// <summary>
		/// User-entered page size; its MaxLength comes from the profile.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox PaginationCount;
		#endregion Textfields
		#region Tables
		protected System.Web.UI.WebControls.Table PaginationTable;
		/// <summary>
		/// Keeps the shown vendor's name between postbacks.
		/// </summary>
		protected System.Web.UI.WebControls.Label SelectedVendor;
		/// <summary>
		/// Keeps the profile's start page between postbacks.
		/// </summary>
		protected System.Web.UI.WebControls.Label StartupPage;
		#endregion Tables
		#endregion

		#region Controls
		#endregion Controls
		#region Event Handlers
		#region Local Evente Handlers
		#region Page_Load
		/// <summary>
		/// FetchValues must run before GetData, because on first load it sets the DeployID text
		/// that GetData's cache key uses. Delegates do not persist between requests, so the
		/// handlers are attached on every load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// On postbacks FetchValues is skipped, so this label is the only source of StartPage.
			StartPage = StartupPage.Text;
			if(!this.Page.IsPostBack)
				FetchValues();
			
			WizFooter1.CloseClick += new CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick += new NextClickDelegate(WizFooter1_NextClick);
			WizFooter1.BackClick += new BackClickDelegate(WizFooter1_BackClick);
			WizFooter1.RefreshClick += new RefreshClickDelegate(WizFooter1_RefreshClick);

			this.dlSummary.ItemCommand += new System.Web.UI.WebControls.DataListCommandEventHandler(this.dlSummary_ItemCommand);
			this.dgPackages.PageIndexChanged +=new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgPackages_Page);
			this.PaginationCount.TextChanged += new System.EventHandler(this.PaginationCount_Change);
			this.dgPackages.ItemDataBound +=new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgPackages_ItemDataBound);

			// Connection string for the "plus" app setting, used by PackageSelect and
			// ResetSelectedData.
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
			PkgObj = new PackageSelect(SqlConnString);

			// Runs before the postback event handlers that fire after Load, so they find the
			// dataset populated.
			GetData();
			
			if (!this.Page.IsPostBack)
			{
				WizHeader1.IntroTextString = Title;

				HelpLocation.Text = "DW2";
				//Buttons
				WizFooter1.RedoButtonEnable = false;
				WizFooter1.RedoButtonVisible = false;

				WizFooter1.RefreshButtonEnable = true;
				WizFooter1.RefreshButtonVisible = true;               

				WizFooter1.CacheButtonEnable = false;
				WizFooter1.CacheButtonVisible = false;

				WizFooter1.AgreeButtonEnable = false;
				WizFooter1.AgreeButtonVisible = false;

				WizFooter1.AgainButtonEnable = false;
				WizFooter1.AgainButtonVisible = false;

				WizFooter1.FinishButtonEnable = false;
				WizFooter1.FinishButtonEnable = false;
				
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;

				WizFooter1.NextButtonEnable = true;
				WizFooter1.NextButtonVisible = true;

				WizFooter1.CloseButtonEnable = true;		

				// Bound only on first load here; on postbacks it is rebound only after a selection
				// change.
				SummaryBind();
			}

		}
		#endregion
		#endregion Local Event Handlers
		#region Local Event Procedures
		/// <summary>
		/// Takes the deploy ID from the page that transferred here, which Context.Handler still
		/// holds after Server.Transfer. The page is cast by request path. For any other path,
		/// DeployID keeps its existing text. It then loads or builds the user profile and enforces
		/// the access check.
		/// </summary>
		private void FetchValues()
		{
			// After Server.Transfer, FilePath still reports the page that was originally
			// requested, which is why it identifies the sender.
			string CurPage; CurPage = this.Page.Request.FilePath.ToString();

			if (CurPage == "/Deploy/DW_Computers.aspx")
			{
				DW_Computers TempPage = (DW_Computers) Context.Handler;
				DeployID.Text = Convert.ToString(TempPage.DeployWizID);
			}
			else if (CurPage == "/Deploy/DW_CacheStatus.aspx")
			{
				DW_CacheStatus TempPage = (DW_CacheStatus) Context.Handler;
				DeployID.Text = Convert.ToString(TempPage.DeployWizID);
			}
			else if (CurPage == "/Deploy/DW_Analysis.aspx")
			{
				DW_Analysis TempPage = (DW_Analysis) Context.Handler;
				DeployID.Text = Convert.ToString(TempPage.DeployWizID);
			} 
			else if (CurPage == "/Deploy/DW_Licenses.aspx")
			{
				DW_Licenses TempPage = (DW_Licenses) Context.Handler;
				DeployID.Text = Convert.ToString(TempPage.DeployWizID);
			}
		
			// The profile is cached per deploy ID; on a miss it is built from the session IDs and
			// filled from the database.
			UserObj = (UserProfile) Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if (UserObj == null)
			{
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
				UserObj.FillProfile();
				// Sliding 30-minute expiration: each read of the entry extends its life.
				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text),UserObj, null,
					System.Web.Caching.Cache.NoAbsoluteExpiration,new TimeSpan(0,30,0),System.Web.Caching.CacheItemPriority.AboveNormal,null);
			}

			Debug = UserObj.Debug;
			StartPage = UserObj.StartPage;
			StartupPage.Text = StartPage;
			// MaxLength limits characters rather than the value, so a limit of 2 allows entries up
			// to 99.
			PaginationCount.MaxLength = UserObj.MaxPaginationValue;
			// A missing contact in the session or a profile without UserSecurityAccess sends the
			// user to the invalid-access page.
			if (Session["Contact_ID"] == null || Session["Contact_ID"].ToString().Length == 0 || !UserObj.UserSecurityAccess)
			{
				this.Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				this.Response.End();
			}

			

		}
		/// <summary>
		/// InitializeComponent attaches ItemCommand and the Load handler before base.OnInit runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Designer support - do not modify
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgPackages.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(dgPackages_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#region Local Deletgates
		#endregion Local Delegates
		#endregion Event Handlers

		#region Local Public Property Procedures
		//Return the current DeployWizard ID (int)
		protected internal int DeployWizID
		{
			// Read after a transfer in the same way FetchValues reads DeployWizID from other
			// pages; throws if the DeployID text is not an integer.
			get 
			{
				return Convert.ToInt32(DeployID.Text.ToString());
			}
		}
		#endregion

		#region Local Public Methods
		/// <summary>
		/// Each call advances RowInt, so successive rows pass 0, 1, 2 and so on to
		/// ReturnRowBackColor.
		/// </summary>
		protected internal string GetTableRowBackground()
		{
			RowInt++;
			return DWUtils.ReturnRowBackColor(RowInt);
		}

		#endregion Local Methods

		#region Local Private Methods
		#region DATA_METHODS
		//Quote a value for use inside a DataView row filter
		private static string FilterValue(string Value)
		{
			// Doubles single quotes so a vendor name containing an apostrophe stays inside the
			// quoted RowFilter literal; null passes through.
			return Value == null ? null : Value.Replace("'", "''");
		}

		//Bind the Summary Datalist to the Packages DataView
		private void SummaryBind()
		{
			// Clears the filter and resets the sort, so every rebind shows all vendors in the
			// default order.
			SummaryFilter.Text = "";
			SummarySort.Text = DefSummarySort;

			// CurrentRows leaves deleted rows out; the Selected counts shown come from
			// UpdateSummaryTable edits.
			dvSummary = new DataView(dsDeployData.Tables["PackageSummary"], SummaryFilter.Text,SummarySort.Text,DataViewRowState.CurrentRows);
			
			
			dlSummary.DataSource = dvSummary;
			dlSummary.DataBind();
		}

		//Bind the Package DataGrid to the Packages DataView
		private void BindGrid()
		{
	
			// Rebuilds the grid for the vendor in SelectedItem. It filters and sorts Packages,
			// clamps the page index, loads the stored page size, binds only the current page's
			// rows, sets MainItemChecked and colours the checked rows.
			string strFilter;
			strFilter = "VendorName = '" + FilterValue(SelectedItem) + "'";
			if (GridSort.Text.Length == 0)
				GridSort.Text = "PackageName ASC";
			strSortOrder = GridSort.Text;
			dvPackages = new DataView(dsDeployData.Tables["Packages"], strFilter,strSortOrder,DataViewRowState.CurrentRows);
			
			PageItemCount = dvPackages.Count;
			// Clamps the page index when the vendor has fewer pages. For example, 12 rows with a
			// page size of 5 give 2.4, which rounds up to 3 pages, so index 3 becomes 2.
			if(PageItemCount < dgPackages.PageSize)
			{
				dgPackages.CurrentPageIndex = 0;
			}
			else
			{
				double Pages = Math.Round(Convert.ToDouble(PageItemCount) / dgPackages.PageSize,2);
				Pages = Math.Ceiling(Pages);
				if((dgPackages.CurrentPageIndex + 1) > Pages)
					dgPackages.CurrentPageIndex = Convert.ToInt32(Pages-1);
			}
			
			// The page start is computed from the current PageSize, which the assignment below may
			// then replace with the stored preference; with 5 per page, page index 2 starts at row 10.
			startIndex = dgPackages.CurrentPageIndex * dgPackages.PageSize;
			// The data source holds only one page of rows, so the pager is given the vendor's full
			// row count here.
			dgPackages.VirtualItemCount = PageItemCount;
			int Save;
			Save = Pagination;
			try 
			{
				// Set by PaginationCount_Change. A missing table or row, or a value that will not
				// cast to int, throws, and the previous page size is kept.
				Pagination = (int)dsDeployData.Tables["UserPreferences"].Rows[0]["PackagePagination"]; 
			}
			catch
			{
				Pagination = Save;
			}
			PaginationCount.Text = Pagination.ToString();
			dgPackages.PageSize = Pagination;
			// CreateDataSource reads startIndex and the PageSize just assigned.
			dgPackages.DataSource = CreateDataSource(SelectedItem);
			dgPackages.Visible = true;
			// Same vendor and sort, narrowed to selected rows; equal non-zero counts mean every
			// package of the vendor is selected.
			strFilter = strFilter + " and Selected=true";
			DataView SelDV;
			SelDV = new DataView(dsDeployData.Tables["Packages"], strFilter, strSortOrder,DataViewRowState.CurrentRows); 

			if (SelDV.Count == dvPackages.Count && SelDV.Count > 0)
			{
				MainItemChecked = true;
				
			}
			else
			{
				MainItemChecked = false;
			}
			
			dgPackages.DataBind();
			// Row checkboxes exist only after DataBind, so disabling them must follow it.
			if (EditTaskID != "")				
				DisableCheckBox();
			// Stores each row's base color so unchecked rows can get it back; the list is kept
			// per session and indexed by row position on this page.
			ArrayList ColorList = new ArrayList();
			for (int i = 0; i < dgPackages.Items.Count; i++)
			{
				ColorList.Add(dgPackages.Items[i].BackColor);

			}
			Session["[OrderGridColorList]"] = ColorList;
			// Every cell of a checked row gets the highlight colour; unchecked rows keep the
			// colour recorded above.
			for (int Counter=0; Counter < dgPackages.Items.Count; Counter++)
			{
				CheckBox ItemCheckBox = (CheckBox)dgPackages.Items[Counter].Cells[0].FindControl("ItemPkgCheckbox");
				if(ItemCheckBox != null && ItemCheckBox.Checked)
				{
					for (int i = 0; i < dgPackages.Items[Counter].Cells.Count; i++)
					{
						dgPackages.Items[Counter].Cells[i].BackColor = Color.FromArgb(10862587);
					}
				}
				
			}	


		}

		//Retrieve the data source
		private void GetData()
		{
			// The dataset is cached per deploy ID. On a miss, FillDataSet loads it, and only a
			// successful fill is cached, with a 30-minute sliding expiration.
			dsDeployData = (dsDeploy) Cache[DWUtils.GetDSTitle(DeployID.Text)]; 
			if (dsDeployData == null)
			{
				if(PkgObj.FillDataSet(ref dsDeployData, Convert.ToInt32(DeployID.Text), StartPage))
					this.Cache.Insert(DWUtils.GetDSTitle(DeployID.Text),dsDeployData, null,
						System.Web.Caching.Cache.NoAbsoluteExpiration,new TimeSpan(0,30,0),System.Web.Caching.CacheItemPriority.AboveNormal,null);
			}

			else
			{
				// A cached dataset with an empty PackageSummary is filled again.
				if (dsDeployData.Tables["PackageSummary"].Rows.Count == 0)
					if(PkgObj.FillDataSet(ref dsDeployData, Convert.ToInt32(DeployID.Text), StartPage))
						Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
					

				// Exactly one DeployData row marks editing of an existing task. This is only
				// checked on the cached path, so a request that fills the dataset leaves
				// EditTaskID empty.
				if (dsDeployData.Tables["DeployData"].Rows.Count == 1)
					EditTaskID = dsDeployData.Tables["DeployData"].Rows[0]["TaskID"].ToString();
			}
		}
		/// <summary>
		/// Locks the selection while editing an existing task by disabling each row's checkbox in
		/// the bound grid.
		/// </summary>
		private void DisableCheckBox()
		{
			DataGrid dgs =  this.dgPackages;
			for (int i = 0; i < dgs.Items.Count; i++)
			{
				CheckBox ItemCheckBox = (CheckBox)dgs.Items[i].Cells[0].FindControl("ItemPkgCheckbox");
				if (ItemCheckBox != null)
					ItemCheckBox.Enabled = false;; 
			}
		}

		//Update Summary Table
		private void UpdateSummaryTable(string SortElement, bool CheckedFlag)
		{
			// Finds the first PackageSummary row whose VendorName equals SortElement and moves its
			// Selected count by one. For example, 3 becomes 4 when checked and 2 when unchecked.
			// No matching vendor leaves the table unchanged.
			bool Finished = false;
			DataRow SummaryDR = null;
			int Selected = 0;
			string sFlds, sSummaryTable;
			sFlds = "VendorName";
			sSummaryTable = "PackageSummary";
			for (int i = 0; i < dsDeployData.Tables[sSummaryTable].Rows.Count && !Finished; i++)
			{
				if (dsDeployData.Tables[sSummaryTable].Rows[i][sFlds].ToString() == SortElement)
				{
					SummaryDR = dsDeployData.Tables[sSummaryTable].Rows[i];
					if (SummaryDR != null)
					{
						SummaryDR.BeginEdit();
						Selected = Convert.ToInt32(SummaryDR["Selected"]);
						if (CheckedFlag)
							Selected++;
						else
							Selected--;
						SummaryDR["Selected"] = Selected;
						SummaryDR.EndEdit();
					}
					Finished = true;
				}
			}

		}

		//Check Rows on the Package Grid
		private void CheckPackageGrid()
		{
			// Saves the posted checkbox states of the rows currently shown. Each row whose state
			// differs from its Packages row's Selected value is updated, and its vendor's summary
			// count follows.
			DataRow PackageDR = null;
			string ItemID;	
			int DataGridRow;
			CheckBox ItemCheckBox;
			bool AtLeastOneChanged = false;
			string sCheckedBox, sDataGrids, sDSTable, sFlds;
			int iDataFld;
			sCheckedBox = "ItemPkgCheckbox";
			sDataGrids = "dgPackages";
			sDSTable = "Packages";
			sFlds = "VendorName";
			// Column 7's text is taken as the row's position in the Packages table, not in the
			// filtered view, so that column must hold this index and be numeric.
			iDataFld = 7;
			for (int i = 0; i < dgPackages.Items.Count; i++) 
			{
				ItemCheckBox = (CheckBox)dgPackages.Items[i].Cells[0].FindControl(sCheckedBox);
				ItemID = dgPackages.Items[i].Cells[iDataFld].Text.ToString();												  
				DataGridRow = Convert.ToInt32(ItemID);
				// Only rows whose state differs are edited, so a summary count moves once per real
				// change.
				if(ItemCheckBox != null && ItemCheckBox.Checked != (bool)dsDeployData.Tables[sDSTable].Rows[DataGridRow]["Selected"])
				{
					if(!AtLeastOneChanged) 
						AtLeastOneChanged = true;
					PackageDR = dsDeployData.Tables[sDSTable].Rows[DataGridRow];
					PackageDR.BeginEdit();
					PackageDR["Selected"] = ItemCheckBox.Checked;
					PackageDR.EndEdit();
			
					UpdateSummaryTable(PackageDR[sFlds].ToString(),ItemCheckBox.Checked);
				}
				
			}	
			// With no change, the cache, the change flag and the summary are left as they were.
			if	(AtLeastOneChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				if (PackageChangeFlag.Text.ToString() != "true")
					PackageChangeFlag.Text = "true";

				// Rebinds the summary so the vendor counts shown match the new selections.
				SummaryBind();		
			}

		}

		//Send the Selected Value to all of the rows in the grid
		private void CheckAllPackageGrid(bool Checked)
		{
			// Applies Checked to every package of the shown vendor, including rows on other grid
			// pages. It then sets the visible checkboxes to match, re-caches, rebinds the summary
			// and colours the checked rows.
			DataRow PackageDR = null;
			string ItemID;	
			int DataGridRow;
			CheckBox ItemCheckBox;
			bool AtLeastOneChanged = false;
			string sCheckedBox, sDataGrids, sDSTable, sFlds;
			int iDataFld;
			sCheckedBox = "ItemPkgCheckbox";
			sDataGrids = "dgPackages";
			sDSTable = "Packages";
			sFlds = "VendorName";
			iDataFld = 7;
			
			string strFilter;
			strFilter = "VendorName = '" + FilterValue(SelectedItem) + "'";
			string strSortOrder;
			strSortOrder = "ReportImpact asc, PackageName asc";
			// Built from the whole Packages table rather than the grid page, which is why off-page
			// rows change too.
			DataView CheckPackageDV = new DataView(dsDeployData.Tables[sDSTable], strFilter, strSortOrder,DataViewRowState.CurrentRows);
			
			
			for (int i = 0; i < CheckPackageDV.Count; i++) 
			{
				PackageDR = CheckPackageDV[i].Row;
				if ((bool)PackageDR["Selected"] != Checked)
				{
					PackageDR.BeginEdit();
					PackageDR["Selected"] = Checked;
					PackageDR.EndEdit();
					if (!AtLeastOneChanged)
						AtLeastOneChanged = true;
					UpdateSummaryTable(PackageDR[sFlds].ToString(),Checked);
					
				}
			}

			
			// The visible checkboxes are updated so the rendered grid matches the data without a
			// rebind.
			for (int i = 0; i < dgPackages.Items.Count; i++) 
			{
				ItemCheckBox = (CheckBox)dgPackages.Items[i].Cells[0].FindControl(sCheckedBox);
				ItemID = dgPackages.Items[i].Cells[iDataFld].Text.ToString();												  
				DataGridRow = Convert.ToInt32(ItemID);
				if(ItemCheckBox != null && ItemCheckBox.Checked != Checked)
					ItemCheckBox.Checked = Checked;

			}	
			if	(AtLeastOneChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				if (PackageChangeFlag.Text.ToString() != "true")
					PackageChangeFlag.Text = "true";
				SummaryBind();
			}

			for (int Counter=0; Counter < dgPackages.Items.Count; Counter++)
			{
				ItemCheckBox = (CheckBox)dgPackages.Items[Counter].Cells[0].FindControl("ItemPkgCheckbox");
				if(ItemCheckBox != null && ItemCheckBox.Checked)
				{
					for (int i = 0; i < dgPackages.Items[Counter].Cells.Count; i++)
					{
						dgPackages.Items[Counter].Cells[i].BackColor = Color.FromArgb(10862587);
					}
				}
				
			}	


		}

		//Check at least 1 package is selected
		private bool IsPackageSelected()
		{
			// Looks across all vendors, so a selection under any vendor is enough.
			bool Found = false;
			DataView dv = null;
			try 
			{
				dv = new DataView(dsDeployData.Tables["Packages"],"Selected=true", "Order_Number asc", DataViewRowState.CurrentRows);
				if (dv != null && dv.Count > 0)
					Found = true;

			}
			finally
			{
				dv = null;
			}
			return Found;
		}
		//Create a new datasource that fits within the pagination constraints
		private System.Data.DataView CreateDataSource(string ItemType)
		{		
			// Builds a detached copy of one grid page. Column names and types are copied, then
			// rows startIndex to startIndex+PageSize-1 of the filtered, sorted view are imported.
			// Indices past the end are skipped: with startIndex 10, PageSize 5 and 12 rows, only
			// rows 10 and 11 are imported.
			string strFilter;
			strFilter = "VendorName = '" + FilterValue(ItemType.ToString()) + "'";
			DataView dvSource = new DataView(dsDeployData.Tables["Packages"], strFilter, this.strSortOrder,DataViewRowState.CurrentRows);
			DataTable dtTable = new DataTable();
			DataTable oldDTTable = dsDeployData.Tables["Packages"];
			
			for (int counter = 0;counter < oldDTTable.Columns.Count;counter ++)
			{
				dtTable.Columns.Add(new DataColumn(oldDTTable.Columns[counter].ColumnName, oldDTTable.Columns[counter].DataType));
			}
			int i;
			for (i = startIndex; i < startIndex + dgPackages.PageSize; i++)
			{
				if (i < dvSource.Count)
				{
					// ImportRow copies the row into the new table, so grid binding never touches
					// dsDeployData rows.
					dtTable.ImportRow(dvSource[i].Row);
				}
			}
			DataView returnMe = new DataView(dtTable);
			// The page slice is cut out in the grid sort order and kept in that order.
			returnMe.Sort = this.strSortOrder;
			
			dtTable = null;
			oldDTTable = null;
			dvSource = null;
			return returnMe;
		}

		//Save User Preferences
		private bool SavePreferences()
		{
			//Get the user profile and check that the user is valid.
			if (UserObj == null)
				this.FetchValues();

			// Copies the first UserPreferences row into the profile through SaveUIValues. Returns
			// true only if that completes; exceptions are not caught and reach the caller.
			bool success = false;
			DataRow dr = null;

			try
			{
				dr = dsDeployData.Tables["UserPreferences"].Rows[0];
				UserObj.SaveUIValues(dr);
				success = true;
			}
			finally
			{
				dr = null;
			}

			return success;
		}
		
		//If we are editing rather than adding, 
		//update the preference pages with current info
		private void UpdateEditDeployData()
		{
			//Parse the deploydata
			string PkgFlags = dsDeployData.Tables["DeployData"].Rows[0]["Flags"].ToString();
			// For an edited task with non-empty Flags and exactly one selected package, copies
			// Flags into that package's PackageFlags. If the deployment name contains the package
			// name, DeploymentPrefix gets the name with it replaced, so "Setup Foo" for package
			// "Foo" becomes "Setup {Package Name}". DeployData must have a row, because it is read
			// before the edit check.
			string Prefix = dsDeployData.Tables["DeployData"].Rows[0]["DeploymentName"].ToString();
			if (EditTaskID != "" && PkgFlags != "")
			{
				//Get the current package
				DataView dv = null;
				DataRow dr = null;
				try 
				{
					dv = new DataView(dsDeployData.Tables["Packages"],"Selected=true", "Order_Number asc", DataViewRowState.CurrentRows);
					if (dv.Count == 1)
					{
						dr = dv[0].Row;
						dr.BeginEdit();
						dr["PackageFlags"] = PkgFlags;
						dr.EndEdit();
				
						//Replace the package name with {Package Name}
						string PackageName = dr["PackageName"].ToString();
						if (Prefix.IndexOf(PackageName) != -1)
						{
							Prefix = Prefix.Replace(PackageName, "{Package Name}");
							dr = dsDeployData.Tables["DeployData"].Rows[0];
							dr.BeginEdit();
							dr["DeploymentPrefix"] = Prefix;
							dr.EndEdit();
						}
					}
				}
				finally
				{
					dv = null;
					dr = null;
				}
			}
		}

		//Determine if any packages in the current subscription are not cached
		//  and return false if one is not cached
		private bool SelectedPackagesCached()
		{
			// Returns false when any selected package, under any vendor, has CacheStatus 'Not
			// Cached'.
			bool Cached = true;
			DataView dv = null;
			try 
			{
				dv = new DataView(dsDeployData.Tables["Packages"],"Selected=true AND CacheStatus='Not Cached'", "Order_Number asc", DataViewRowState.CurrentRows);
				if (dv != null && dv.Count > 0)
					Cached = false;
			}
			finally
			{
				dv = null;
			}
			return Cached;
		}
		#endregion
		#region Event Handlers

		//Close the deployment wizard
		private void WizFooter1_CloseClick(object sender, System.EventArgs e)
		{
			Server.Transfer("DW_Cleanup.aspx");
		
		}

		//Check and Store any Check Changes on the grid
		private void WizFooter1_RefreshClick(object sender, System.EventArgs e)
		{
			// Saves posted checkbox changes without leaving the page.
			CheckPackageGrid();
		}
		//Parse out the summary datatable and packages
		private void WizFooter1_NextClick(object sender, System.EventArgs e)
		{
			// The grid is saved first so the steps below see the latest selection. Each
			// PackageSelect step that returns true is followed by re-caching, so later requests
			// read the updated dataset.
			CheckPackageGrid();
			if	(PackageChangeFlag.Text.ToString() == "true")
			{
				//Reset the state of the user
				DWUtils.ResetSelectedData("Packages", DeployID.Text.ToString(), SqlConnString, ref dsDeployData); 
			}			
			// An empty FlagData table means flag data has not been loaded for this dataset yet;
			// edit data is applied only then.
			if(dsDeployData.Tables["FlagData"].Rows.Count == 0)
			{
				PkgObj.FillFlagData(ref dsDeployData);
				UpdateEditDeployData();
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				
			}
			if (PkgObj.ParseFlagData(ref dsDeployData))
			{	
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			if (PkgObj.OrderSelectedPackages(true, ref dsDeployData))
			{	
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}

			// Server.Transfer ends this request. Without a selection the page renders again with a
			// client alert.
			if(IsPackageSelected())
			{
				Server.Transfer("DW_CacheStatus.aspx");
			}
			else
				Page.RegisterClientScriptBlock("Error", "<script>alert('You must select at least one package to continue.');</script>");
		}
		
		//Move back one page
		private void WizFooter1_BackClick(object sender, System.EventArgs e)
		{
			// Saves and, if anything changed, resets selection-dependent data before returning to
			// the computers step.
			CheckPackageGrid();
			if	(PackageChangeFlag.Text.ToString() == "true")
			{
				//Reset the state of the user
				DWUtils.ResetSelectedData("Packages", DeployID.Text.ToString(), SqlConnString, ref dsDeployData); 
			}			
			Server.Transfer("DW_Computers.aspx");
		}
		#region Summary Datalist Event Handlers
		//If an element in the Panel related Summary Datalist is clicked, show all of the packages in the grid
		private void dlSummary_ItemCommand(object source, System.Web.UI.WebControls.DataListCommandEventArgs e)
		{
			// The grid's posted checkboxes are saved before BindGrid replaces its rows with the
			// clicked vendor's packages; binding first would lose them. CommandArgument holds the
			// vendor name used as the filter.
			SelectedItem = SelectedVendor.Text;
			CheckPackageGrid();
			SelectedItem =  e.CommandArgument.ToString(); 
			SelectedVendor.Text = SelectedItem;
			PaginationTable.Visible = true;
			BindGrid();
		}
		#endregion Summary Datalist Event Handlers
		#region Package Datagrid Event Handlers

		//If an Item related link to a package is checked, show the related Analysis
		private void dgPackages_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// SelectedPackageID is exposed for the analysis page to read after the transfer. Only
			// the AnalysisClick command leaves the page; other commands just save.
			CheckPackageGrid();
			SelectedPackageID = e.CommandArgument.ToString();
			if	(PackageChangeFlag.Text.ToString() == "true")
			{
				//Reset the state of the user
				DWUtils.ResetSelectedData("Packages", DeployID.Text.ToString(), SqlConnString, ref dsDeployData); 
			}			
			if(e.CommandName == "AnalysisClick") 
				Server.Transfer("DW_Analysis.aspx");
		}



		//Link to all Controls of the Package Datagrid to check the row and 
		//Update the Summary Datalist
		protected internal void AllPackageSelect(object source, System.EventArgs e)
		{
			// Handler for the select-all checkbox. While editing, the data is left unchanged and
			// only the row colours are refreshed. Unchecked rows take their colour from the
			// session list by row position, so it relies on the list saved by the last BindGrid.
			SelectedItem = SelectedVendor.Text;
			CheckBox MainCheckBox = (CheckBox) source;
			if(EditTaskID == "")
				CheckAllPackageGrid(MainCheckBox.Checked);
			for (int i = 0; i < dgPackages.Items.Count; i++) 
			{
				MainCheckBox = (CheckBox)dgPackages.Items[i].Cells[0].FindControl("ItemPkgCheckbox");
				if (MainCheckBox.Checked == true)
				{
					for (int j = 0; j < dgPackages.Items[i].Cells.Count; j++)
					{
						dgPackages.Items[i].Cells[j].BackColor = Color.FromArgb(10862587);
					}
				}
				else
				{
					ArrayList List = (ArrayList) Session["[OrderGridColorList]"];

					for (int j = 0; j < dgPackages.Items[i].Cells.Count; j++)
					{
						dgPackages.Items[i].Cells[j].BackColor = (Color)List[i];
					}
				}
			}

		}
		protected internal bool PackageCheck()
		{
			// Lets the grid markup check the select-all box when MainItemChecked was set during
			// binding.
			return MainItemChecked ;
		}
		#endregion Package Datagrid Event Handlers

		#region Textfield Event Handlers

		//Event change the Paging within the datagrid
		private void PaginationCount_Change(object sender, System.EventArgs e)
		{
			// Stores the new page size in the UserPreferences row, re-caches the dataset, copies
			// the preferences into the profile and rebinds. BindGrid reads the page size back from
			// that row, so entering 10 gives a page size of 10, with the page index clamped.
			SelectedItem = SelectedVendor.Text;

			int value = 0;
			try 
			{
				value = int.Parse(PaginationCount.Text);
				// A page size of zero or less becomes 1; text that does not parse keeps the previous
				// page size.
				if(value <= 0)
				{
					value = 1;
					PaginationCount.Text = value.ToString();
				}

				Pagination = value;
			}
			catch 
			{
				value = Pagination;
				PaginationCount.Text = Pagination.ToString();
			}
			DataRow dr = null;
			//Reset the stored value
			try
			{
				dr = dsDeployData.Tables["UserPreferences"].Rows[0];
				//Store the values in the Saved User Preferences
				dr.BeginEdit();
				dr["PackagePagination"] = Pagination;
				dr.EndEdit();
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			finally
			{
				dr = null;
			}
			dgPackages.PageSize = value;
			SavePreferences();
			BindGrid();
		}
		#endregion Textfield Event Handlers

		#region Datagrid Event Handlers
		//PAGING
		private void dgPackages_Page(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// BindGrid clamps NewPageIndex if the vendor has fewer pages than the pager showed.
			SelectedItem = SelectedVendor.Text;
			dgPackages.CurrentPageIndex = e.NewPageIndex;
			startIndex = dgPackages.CurrentPageIndex * dgPackages.PageSize;
			this.BindGrid();
		}
		

		//SORTING
		public void PackagesSortRows(object sender, DataGridSortCommandEventArgs e)
		{
			SelectedItem = SelectedVendor.Text;
			// Always ascending; kept in GridSort so later rebinds and page slices use the same
			// order.
			strSortOrder = e.SortExpression.ToString() + " ASC";
			GridSort.Text = strSortOrder;
			BindGrid();
		}
		
		//BINDING
		private void dgPackages_ItemDataBound(object sender, DataGridItemEventArgs e )
		{
			// Adds a client-side PackageItemCheck() click call to each row checkbox found, except
			// on the first item bound in this request.
			iCounter++;
			if (iCounter > 1)
			{
				CheckBox MainItemCheckBox = (CheckBox)e.Item.Cells[0].FindControl("ItemPkgCheckbox");
				if (MainItemCheckBox != null)
					MainItemCheckBox.Attributes.Add("OnClick","PackageItemCheck()");
			}
		
		}	

		#endregion Datagrid Event Handlers
		public void OnCheckedChanged(object sender,EventArgs e)
		{
			// Recolours rows from their posted checkbox states without changing any data.
			// Unchecked rows get back the colour saved by the last BindGrid, matched by row
			// position.
			ArrayList ColorList = (ArrayList) Session["[OrderGridColorList]"];

			for (int i = 0; i < dgPackages.Items.Count; i++)
			{
				CheckBox ItemCheckBox = (CheckBox)dgPackages.Items[i].Cells[0].FindControl("ItemPkgCheckbox");
				if(ItemCheckBox.Checked)
				{
					for (int j= 0; j < dgPackages.Items[i].Cells.Count; j++)
					{
						dgPackages.Items[i].Cells[j].BackColor = Color.FromArgb(10862587);
					}
				}
				else
				{
					for (int j= 0; j < dgPackages.Items[i].Cells.Count; j++)
					{
						dgPackages.Items[i].Cells[j].BackColor = (Color)ColorList[i];
					}
				}
				
			}	
			
		}


		#endregion Event Handlers
		#endregion Local Private Methods
		#region Local Structures
		#endregion Local Structures
		#region Local Enumeration types
		#endregion Local Enumerations

	}
	#region Local Delegates

	#endregion Local Delegates
}
