/*
 * Drives one step of a deployment wizard in which the user ticks computers and groups. The working
 * dataset is cached under a key built from the DeployID label, and each change is written back to
 * that cache. Two summary DataLists show rows of the shared CompGroupItems table. Clicking one of
 * those rows stores its key in SelectedValue, and BindGrid then shows one page of either the
 * groups grid (keys "0" and "1") or the computers grid (any other key, used as an operating-system
 * short name). Before any rebind or navigation, CheckGroupGrid and CheckCompGrid copy row
 * checkboxes into the dataset and adjust the summary counts. Hidden labels carry the deploy id,
 * the selection, the filter and sort text and the change flags across postbacks.
 */
using System;
using System.Drawing;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FenmeFen.VELVALIO.WebComponents;
using DraroRo.PrivoRio;

namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	/// Fields are rebuilt on every request, so state that must outlive a postback is kept in label
	/// text, which persists through view state, or in the cache and Session.
	/// </summary>
	public class DW_Computers : System.Web.UI.Page
	{
		// Constant Values
		private const string DefSummarySort	= "sort desc, name asc";
		private const string Title = "Computers/Groups Selection";

		// Header
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;

		// DataList and DataGrid
		protected System.Web.UI.WebControls.DataList		dlComputerSummary;
		protected System.Web.UI.WebControls.DataList		dlGroupSummary;
		protected System.Web.UI.WebControls.DataGrid		dgComputers;
		protected System.Web.UI.WebControls.DataGrid		dgGroups;

		// Utility Labels
		protected System.Web.UI.WebControls.Label		DeployID;
		/// <summary>
		/// Holds the help key for the page, set once on first load.
		/// </summary>
		protected System.Web.UI.WebControls.Label		HelpLocation;
		/// <summary>
		/// SummaryFilter and SummarySort are overwritten on every SummaryBind. After it runs they
		/// hold the groups-list expressions.
		/// </summary>
		protected System.Web.UI.WebControls.Label		SummaryFilter;
		protected System.Web.UI.WebControls.Label		SummarySort;
		/// <summary>
		/// Once set, GridFilter and GridSort are reused as-is by GetFilter and GetSort. BindGrid
		/// clears them so that a new selection rebuilds them.
		/// </summary>
		protected System.Web.UI.WebControls.Label		GridFilter;
		protected System.Web.UI.WebControls.Label		GridSort;
		/// <summary>
		/// Becomes "true" after any group or computer selection changes and stays so for the life
		/// of the page. Next and Back test these flags to reset the stored selection and clear the
		/// package tables.
		/// </summary>
		protected System.Web.UI.WebControls.Label		GroupChangeFlag;
		protected System.Web.UI.WebControls.Label		CompChangeFlag;

		// User Controls
		protected System.Web.UI.WebControls.CheckBox		MainCompCheckbox;
		protected System.Web.UI.WebControls.TextBox			PaginationCount;
		protected System.Web.UI.WebControls.Table			PaginationTable;
		protected System.Web.UI.WebControls.Label			TypeLabel;
		/// <summary>
		/// Last summary key clicked. Page_Load copies it into SelectedItem on every request so that
		/// paging, select-all and binding pick the right grid.
		/// </summary>
		protected System.Web.UI.WebControls.Label			SelectedValue;
		protected System.Web.UI.WebControls.Label			ContactID;
		/// <summary>
		/// One-based position of the summary item last clicked.
		/// </summary>
		protected System.Web.UI.WebControls.Label			LastGroupClicked;

		#region FIELDS

		/// <summary>
		/// Created in Page_Load from the connection string. It provides the page title and fills
		/// the dataset.
		/// </summary>
		private ComputerSelect CompObj = null;
		/// <summary>
		/// Null at the start of every request. Only FetchValues loads it, from the cache or from
		/// Session values.
		/// </summary>
		private UserProfile		UserObj = null;

		// Data Views for Summary Headers and Bodies
		private System.Data.DataView	dvCompSummary = null;
		private System.Data.DataView	dvGroupSummary = null;
		/// <summary>
		/// Despite its name, holds the full filtered view of whichever grid is being shown, groups
		/// or computers. Its Count drives paging and the header-checkbox test.
		/// </summary>
		private System.Data.DataView	dvComputers = null;

		// Data Class
		private dsDeploy dsDeployData = null;

		// Variables
		private string		SqlConnString	= "";
		/// <summary>
		/// Starts at -1 so that the first GetTableRowBackground call passes index 0.
		/// </summary>
		private int			RowInt			= -1;
		/// <summary>
		/// Set by the bind methods when every row of the filtered view is selected and there is at
		/// least one row. GroupCheck reads it to render the header checkbox.
		/// </summary>
		private bool		MainItemChecked = false;
		/// <summary>
		/// Offset of the first row of the current page within the filtered, sorted view.
		/// CreateDataSource copies rows starting here.
		/// </summary>
		private int			startIndex		= 0;
		/// <summary>
		/// Page size kept when the UserPreferences row has no usable value.
		/// </summary>
		private int			Pagination		= 7;
		/// <summary>
		/// Counts ItemDataBound calls across both grids and is never reset within a request. Only
		/// the very first bound item in the request takes the early return.
		/// </summary>
		private int			iCounter = 0;
		private bool		Debug = false;
		private string		SelectedItem = "";

		#endregion

		/// <summary>
		/// The order matters. Posted event fields and the saved selection are read first, and the
		/// handlers are attached on every request because control events fire after Load. GetData
		/// must run before SummaryBind or the select-all methods touch dsDeployData.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			#region PARAMETER INTIALIZATION

			bool		Event					= false;
			string		EventTargetParameter	= "";
			string		EventArgumentParameter	= "";

			// The raw posted form text is searched for the field name before the field is read, so
			// when the field is absent the parameter stays empty.
			if (this.Request.Form.ToString().IndexOf("EventTarget") > 0)
			{
				EventTargetParameter = this.Request.Form["EventTarget"].ToString().Trim();
				// A non-empty target marks a script-raised event. Event then suppresses the
				// first-load path even when the request is not a postback.
				if (EventTargetParameter.Length > 0 ) 
					Event = true;
			}

			if (this.Request.Form.ToString().IndexOf("EventArgument") > 0)
				EventArgumentParameter = this.Request.Form["EventArgument"].ToString().Trim();

			// Restoring the selection here, before any handler runs, lets BindGrid, UpdatePaging
			// and CreateDataSource choose between the groups grid and the computers grid.
			SelectedItem = SelectedValue.Text;
			#endregion

			// FetchValues runs only on the initial request, because it reads the page that
			// transferred here. On later postbacks DeployID comes from label view state and
			// UserObj stays null.
			if(!Page.IsPostBack && !Event)
				FetchValues();
		
			// Attach Event Handlers
			WizFooter1.CloseClick		+= new CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick		+= new NextClickDelegate(WizFooter1_NextClick);
			WizFooter1.BackClick		+= new BackClickDelegate(WizFooter1_BackClick);
			WizFooter1.RefreshClick		+= new RefreshClickDelegate(WizFooter1_RefreshClick);

			dgComputers.PageIndexChanged	+= new System.Web.UI.WebControls.DataGridPageChangedEventHandler(DataGrid_Page);
			dgGroups.PageIndexChanged		+= new System.Web.UI.WebControls.DataGridPageChangedEventHandler(DataGrid_Page);
			PaginationCount.TextChanged		+= new System.EventHandler(PaginationCount_Change);

			dlComputerSummary.ItemCommand	+= new DataListCommandEventHandler(dlCompSummary_ItemCommand);
			dlGroupSummary.ItemCommand		+= new DataListCommandEventHandler(dlGroupSummary_ItemCommand);

			dgComputers.ItemDataBound		+= new DataGridItemEventHandler(dgComputers_ItemDataBound);
			dgGroups.ItemDataBound			+= new DataGridItemEventHandler(dgGroups_ItemDataBound);

			// Reads appSettings key "plus". A missing key makes ToString throw before any data is
			// loaded.
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();

			if (CompObj == null) {CompObj = new ComputerSelect(SqlConnString);}

			GetData();

			// First Time Page is Loaded
			if(!Page.IsPostBack && !Event)
			{
				#region FIRST LOAD UI
				// Setting top (heading) text - Computer Selection
				WizHeader1.IntroTextString = CompObj.PageTitle;

				// Setting Help Location - DW1
				HelpLocation.Text = "DW1";
			
				// Setting Footer Text
				WizFooter1.RedoButtonEnable			= false;
				WizFooter1.RedoButtonVisible		= false;
				// Back and Next are enabled and shown, Refresh is enabled and shown, and Close is
				// enabled. Redo, Cache, Agree and Again are disabled and hidden, and Finish is
				// disabled.
				WizFooter1.RefreshButtonEnable		= true;
				WizFooter1.RefreshButtonVisible		= true;
				WizFooter1.CacheButtonEnable		= false;
				WizFooter1.CacheButtonVisible		= false;
				WizFooter1.AgreeButtonEnable		= false;
				WizFooter1.AgreeButtonVisible		= false;
				WizFooter1.AgainButtonEnable		= false;
				WizFooter1.AgainButtonVisible		= false;
				WizFooter1.FinishButtonEnable		= false;
				WizFooter1.FinishButtonEnable		= false;
				WizFooter1.BackButtonEnable			= true;
				WizFooter1.BackButtonVisible		= true;
				WizFooter1.NextButtonEnable			= true;
				WizFooter1.NextButtonVisible		= true;
				WizFooter1.CloseButtonEnable		= true;

				SummaryBind();
				#endregion
			}
			else
			{
				//Main Group Header Checkbox
				#region SELECT ALL
				if (EventTargetParameter.Length > 0)
				{
					// The target is compared case-sensitively with each header checkbox name. The
					// argument is parsed by Convert.ToBoolean, so text other than "true" or
					// "false" throws FormatException.
					if (EventTargetParameter == "MainGroupCheckBox")
						CheckAllGroupGrid(System.Convert.ToBoolean(EventArgumentParameter));
					else if (EventTargetParameter == "MainCompCheckbox")
						CheckAllCompGrid(System.Convert.ToBoolean(EventArgumentParameter));
				}
				#endregion
			}
		}
	
		#region Init and Helper Functions
		/// <summary>
		/// Method Fetches Form or Querystring Values Based on Page Calling
		/// </summary>
		private void FetchValues()
		{	
			#region FETCH DEPLOYID

			// During Server.Transfer the request path still names the calling page, and
			// Context.Handler is that page's instance. For example, a transfer from DW_Packages
			// copies its DeployWizID. Any other path leaves DeployID unchanged.
			string strPage = Page.Request.FilePath.ToString();

			if (strPage == "/Deploy/DW_Intro.aspx")
			{
				DW_Intro pg = (DW_Intro) Context.Handler;
				DeployID.Text = System.Convert.ToString(pg.DeployWizID);
			}
			else if (strPage == "/Deploy/DW_Packages.aspx")
			{
				DW_Packages pg = (DW_Packages) Context.Handler;
				DeployID.Text = System.Convert.ToString(pg.DeployWizID);
			}
			#endregion

			#region FETCH USERPROFILE INFO
			if (UserObj == null) 
			{
				// Profiles are cached under a key built from the deploy id, with a 30-minute
				// sliding expiration, so reuse within that window skips FillProfile.
				UserObj = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
				
				if (UserObj == null)
				{
					UserObj = new UserProfile();
					
					// Session must already hold Account_ID and Contact_ID here. A missing entry
					// makes ToString throw before the access check below runs.
					UserObj.Account_ID	= Session["Account_ID"].ToString();
					UserObj.Contact_ID	= Session["Contact_ID"].ToString();
					UserObj.SQLConnectionString	= System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
					UserObj.FillProfile();

					//Store in the cache for the duration of the users session
					Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), System.Web.Caching.CacheItemPriority.AboveNormal, null);
				}
			}

			Debug				= UserObj.Debug;
			ContactID.Text		= UserObj.Contact_ID;
			// MaxLength limits the number of characters typed, not the numeric value. A value of
			// 2, for example, still allows page sizes up to 99.
			PaginationCount.MaxLength = UserObj.MaxPaginationValue;
			#endregion

			#region USER SECURITY
			// Access is refused when the session has no contact id or the profile denies access.
			// The redirect stops further processing of the page.
			if (Session["Contact_ID"] == null || Session["Contact_ID"].ToString().Length==0 || 
				!UserObj.UserSecurityAccess)
			{
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
			#endregion
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires Page_Load before base.OnInit, so the Load handler is attached
		/// ahead of the Load phase.
		/// </summary>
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

		#region Render Helper Functions
		/// <summary>
		/// This method will return the current Deploy ID in Int Form
		/// </summary>
		protected internal int DeployWizID
		{get{return System.Convert.ToInt32(DeployID.Text.ToString());}}

		/// <summary>
		/// An empty LastDate returns Mesg unchanged. Otherwise the text from the character before
		/// "(%last)" onward is replaced by a space and the date. For example, "Seen on (%last)
		/// here" gives "Seen on &lt;date&gt;", which drops " here". A non-empty LastDate that does
		/// not parse throws FormatException.
		/// </summary>
		protected internal string getImageTitle(string Mesg, string LastDate)
		{
			DateTime dtResult;
			string result = "";
			if(LastDate=="")
				result = Mesg;
			else
			{
				dtResult = System.Convert.ToDateTime(LastDate);
				int iPos = Mesg.IndexOf("(%last)");
				if(iPos == -1)
					result = Mesg;
				else
					result = Mesg.Substring(0,Math.Max(iPos-1, 0)) + " " + dtResult.ToString();
			}
			return result;
		}

		/// <summary>
		/// Replaces the seven-character "(%last)" with the date. When the placeholder is not at the
		/// start, the text resumes eight characters after it, so the next character is dropped as
		/// well. For example, "Seen (%last) ok" gives "Seen &lt;date&gt;ok". A message that is
		/// exactly "(%last)" becomes just the date.
		/// </summary>
		protected internal string getCompToolTip(string Message, DateTime LastContactDate)
		{
			int pos;
			pos = Message.IndexOf("(%last)");
			if(pos>=0 && Message.Length>7)
			{
				if(pos == 0)
					Message = LastContactDate.ToString() + Message.Substring(7);
				else
					Message = Message.Substring(0,pos) + LastContactDate.ToString() + Message.Substring(Math.Min(pos+8, Message.Length));
			}
			else if(pos==0 && Message.Length ==7)
				Message = LastContactDate.ToString();

			return Message;
		}

		/// <summary>
		/// Each call advances the shared counter, so successive rows get successive indexes 0, 1, 2
		/// and so on, and ReturnRowBackColor turns each index into a colour.
		/// </summary>
		protected internal string GetTableRowBackground()
		{
			RowInt = ++RowInt;
			return DWUtils.ReturnRowBackColor(RowInt);
		}
		#endregion


		#region DataView Informational Functions
		/// <summary>
		/// Both lists are views over the one CompGroupItems table. Types 0 and 1 go to the computer
		/// summary and type 2 to the group summary. Deleted rows are left out by the row-state
		/// mask.
		/// </summary>
		private void SummaryBind()
		{
			//Compuer Groups
			SummaryFilter.Text	 = "Type = 0 or Type = 1";
			SummarySort.Text	 = DefSummarySort;

			//CompGroupItems Table is shared by both Summary Tables
			dvCompSummary = new DataView(dsDeployData.Tables["CompGroupItems"], SummaryFilter.Text, SummarySort.Text, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

			dlComputerSummary.DataSource		= dvCompSummary;
			dlComputerSummary.DataBind();

			//Groups
			SummaryFilter.Text	 = "Type = 2";
			SummarySort.Text	 = DefSummarySort;

			dvGroupSummary = new DataView(dsDeployData.Tables["CompGroupItems"], SummaryFilter.Text, SummarySort.Text, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			dlGroupSummary.DataSource			= dvGroupSummary;
			dlGroupSummary.DataBind();
		}

		/// <summary>
		/// Keeps the page index inside the new item count. For example, 20 rows at page size 7
		/// gives 20/7=2.857, rounded to 2.86 and ceilinged to 3 pages, so an index of 4 is pulled
		/// back to 2 and startIndex becomes 14. A count below the page size forces page 0.
		/// </summary>
		private void UpdatePaging(int PageItemTotal)
		{
			double number;
			double cil;

			if(SelectedItem =="0" || SelectedItem =="1")
			{
				if (PageItemTotal < dgGroups.PageSize) 
					dgGroups.CurrentPageIndex = 0;
				else 
				{
					number = Math.Round((double)((double)PageItemTotal/dgGroups.PageSize), 2);
					cil = Math.Ceiling(number);

					if (dgGroups.CurrentPageIndex + 1 > cil)
						dgGroups.CurrentPageIndex =  System.Convert.ToInt32(cil - 1);
				}

				startIndex = dgGroups.CurrentPageIndex * dgGroups.PageSize;
				dgGroups.VirtualItemCount = PageItemTotal;
			}
			else
			{
				if (PageItemTotal < dgComputers.PageSize) 
					dgComputers.CurrentPageIndex = 0;
				else 
				{
					number = Math.Round((double)((double)PageItemTotal/dgComputers.PageSize), 2);
					cil = Math.Ceiling(number);

					if (dgComputers.CurrentPageIndex + 1 > cil)
						dgComputers.CurrentPageIndex =  System.Convert.ToInt32(cil - 1);
				}

				startIndex = dgComputers.CurrentPageIndex * dgComputers.PageSize;
				dgComputers.VirtualItemCount = PageItemTotal;
			}

			// A missing preference row, or a null or non-int value, makes the cast throw. The
			// catch then keeps the previous page size.
			int oldPagination = Pagination;
			try
			{
				Pagination = (int)dsDeployData.Tables["UserPreferences"].Rows[0]["ComputerPagination"];
			}
			catch
			{
				Pagination = oldPagination;
			}

			PaginationCount.Text = Pagination.ToString();

			// PageSize is reassigned only after the clamp and startIndex above have used the
			// earlier size.
			dgComputers.PageSize = Pagination;
			dgGroups.PageSize = Pagination;
		}

		/// <summary>
		/// The checkboxes of the grid about to be replaced are saved into the dataset first,
		/// because DataBind discards the current items.
		/// </summary>
		private void BindGrid()
		{
			string	NewFilter			= "";
			string	NewSort				= "";

			#region INITIALIZE FILTER/SORT TEXTBOXES

			GridFilter.Text		 = "";
			GridSort.Text		 = "";

			CheckGroupGrid();
			CheckCompGrid();
			#endregion

			string sType = SelectedItem;

			PaginationTable.Visible = true;

			#region DATAVIEW

			// "0" selects system groups and "1" selects custom groups. Any other key is treated as
			// an operating-system short name for the computers grid.
			if (sType =="0" || sType =="1")
			{
				#region GROUP TABLE
				TypeLabel.Text = "Groups";
			
				if (sType =="0")
				{
					NewFilter			 = GetFilter(false,"System");
					dgGroups.Columns[1].HeaderImageUrl = "/images/icons/enabled_system_group.gif";
					dgGroups.Columns[1].HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				}
				else if (sType =="1")
				{
					NewFilter			= GetFilter(false,"Custom");
					dgGroups.Columns[1].HeaderImageUrl = "/images/icons/enabled_user_group.gif";
					dgGroups.Columns[1].HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
				}

				NewSort              = GetSort(false);

				// The full filtered view is needed for its count. The grid itself is later bound
				// only to the current page's rows.
				dvComputers			 = new DataView(dsDeployData.Tables["Groups"], NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
				dgGroups.DataSource	 = dvComputers;

				UpdatePaging(dvComputers.Count);

				// Replaces the data source with a table of copies holding the rows from startIndex
				// up to one page size.
				dgGroups.DataSource	 = CreateDataSource(NewFilter, NewSort);

				dgComputers.Visible  = false;

				if(!dgGroups.Visible)
				{
					dgGroups.Visible = true;
				}

				// The header checkbox is ticked only when the selected count equals the filtered
				// count and is above zero. For example, 5 of 5 ticks it, while 0 of 0 leaves it
				// unticked.
				NewFilter   += " and Selected=true";

				DataView dvCheckedComputer = new DataView(dsDeployData.Tables["Groups"], NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				if (dvCheckedComputer.Count == dvComputers.Count 
					&& dvCheckedComputer.Count > 0)
				{
					MainItemChecked = true;
				}
				else
				{
					MainItemChecked = false;
				}
			
				dgGroups.DataBind();

				// Row colours are recorded before highlighting, so that OnCheckedChanged can
				// restore each unchecked row by its position. Both branches record the same value.
				ArrayList	OrderList = new ArrayList(); 
				for (int iCounter = 0; iCounter < dgGroups.Items.Count; iCounter++)
				{
					if (iCounter % 2 == 0)
					{
						OrderList.Add(dgGroups.Items[iCounter].BackColor);
					}
					else
					{
						OrderList.Add(dgGroups.Items[iCounter].BackColor);
					}
				}
				// The item colours are stored in Session state for the current user.
				// OnCheckedChanged reads them back by item position to restore unchecked rows.
				Session["[OrderGridColorList]"] = OrderList;

				// Every cell of a checked row gets the fixed highlight colour. The captured list
				// above keeps the unhighlighted colours.
				for (int iCounter = 0; iCounter < dgGroups.Items.Count; iCounter++)
				{
					CheckBox cblistCheckbox	= (CheckBox)(dgGroups.Items[iCounter].Cells[0]).FindControl("ItemGroupCheckbox");
					if(cblistCheckbox != null && cblistCheckbox.Checked)
					{
						for (int cellcounter=0; cellcounter < dgGroups.Items[iCounter].Cells.Count; cellcounter++)
						{
							dgGroups.Items[iCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
						}
					}
				}
				#endregion
			}
			else
			{
				#region COMPUTERS TABLE
				TypeLabel.Text = "Computers";
				// sType holds the operating-system short name taken from the summary key.
				NewFilter            = GetFilter(true, sType);
				NewSort              = GetSort(true);

				dvComputers			 = new DataView(dsDeployData.Tables["Computers"], NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
				UpdatePaging(dvComputers.Count);

				dgComputers.DataSource	 = dvComputers;

				dgComputers.DataSource	 = CreateDataSource(NewFilter, NewSort);

				dgGroups.Visible	 = false;

				if (!dgComputers.Visible)
					dgComputers.Visible = true;

				NewFilter   += " and Selected=true";
			
				// The same test as for groups, applied to the Computers table: all rows selected
				// and at least one.
				DataView		dvCheckedComputer = new DataView(dsDeployData.Tables["Computers"], NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			
				if (dvCheckedComputer.Count == dvComputers.Count 
					&& dvCheckedComputer.Count > 0)
					MainItemChecked = true;
				else
					MainItemChecked = false;
			
				dgComputers.DataBind();
						
				// Same colour capture as for groups, stored under the same Session key, so the
				// list always matches the grid bound last.
				ArrayList	OrderList = new ArrayList(); 
				for (int iCounter = 0; iCounter < dgComputers.Items.Count; iCounter++)
					OrderList.Add(dgComputers.Items[iCounter].BackColor);
				Session["[OrderGridColorList]"] = OrderList;

				for (int iCounter = 0; iCounter < dgComputers.Items.Count; iCounter++)
				{
					CheckBox cblistCheckbox	= (CheckBox)(dgComputers.Items[iCounter].Cells[0]).FindControl("ItemCompCheckbox");
					if(cblistCheckbox != null && cblistCheckbox.Checked)
						for (int cellcounter=0; cellcounter < dgComputers.Items[iCounter].Cells.Count; cellcounter++)
							dgComputers.Items[iCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
				}
				#endregion
			}
			#endregion
		}
		#endregion
			
		#region Data Functions
		/// <summary>
		/// The dataset is cached per deploy key with a 30-minute sliding expiration. On a miss it
		/// is filled, and it is cached only when FillDataSet reports success. A cached set whose
		/// CompGroupItems table is empty is filled again and stored back.
		/// </summary>
		private void GetData()
		{
			dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];
			if(dsDeployData == null)
			{
				if (CompObj.FillDataSet(ref dsDeployData, System.Convert.ToInt32(DeployID.Text), ContactID.Text))
					Cache.Insert(DWUtils.GetDSTitle(DeployID.Text), dsDeployData, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}
			else
			{
				if(dsDeployData.Tables["CompGroupItems"].Rows.Count == 0)
				{
					if (CompObj.FillDataSet(ref dsDeployData, System.Convert.ToInt32(DeployID.Text), ContactID.Text))
						Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				}
						
			}
		}

		/// <summary>
		/// Adjusts by one the Selected count on the first CompGroupItems row whose Sort value
		/// matches the key. Group types map case-insensitively, "System" to "0" and "Custom" to
		/// "1", and computers use their operating-system short name directly. For example, ticking
		/// a custom group adds 1 to the row whose Sort is "1". When no row matches, nothing
		/// changes.
		/// </summary>
		private void UpdateSummaryTable(bool CompFlag, string TheType, bool CheckedFlag)
		{
			//Get Summary Table
			string	SearchType = "";
			bool FoundRow=false;
			int iData;
			string strDataSearch = "Sort";

			DataRow	drSummary = null;

			if(CompFlag == false)
			{
				if(TheType.ToUpper() == "SYSTEM")
					SearchType = "0";
				else if(TheType.ToUpper() =="CUSTOM")
					SearchType = "1";
			}
			else
				SearchType = TheType;

			for(int counter=0; counter < dsDeployData.Tables["CompGroupItems"].Rows.Count && FoundRow == false; counter++)
			{
				if(dsDeployData.Tables["CompGroupItems"].Rows[counter][strDataSearch].ToString() == SearchType)
				{
					drSummary = dsDeployData.Tables["CompGroupItems"].Rows[counter];
					if(drSummary != null)
					{
						drSummary.BeginEdit();
						iData = System.Convert.ToInt32(drSummary["Selected"]);
						if(CheckedFlag)
							iData = iData +1;
						else
							iData = iData -1;
						drSummary["Selected"] = iData;
						drSummary.EndEdit();
					}
					FoundRow = true;
				}

			}
		}

		/// <summary>
		/// Cell 5 holds a row position in the Groups table, used as an index and not as a key
		/// lookup, so the text must be an integer within range. Only rows that differ from the
		/// dataset are written, so calling this again counts nothing twice. It acts only when the
		/// groups grid was visible in the posted page.
		/// </summary>
		private void CheckGroupGrid()
		{
			DataRow		Row					= null;

			bool		ItemChanged			= false;
			string		GroupKey			= "";
			int			GroupKeyNumber;
			CheckBox	GroupCheckbox;
		
			if(dgGroups.Visible)
			{
				for(int index = 0; index < dgGroups.Items.Count; index++)
				{
					GroupCheckbox		= (CheckBox)(dgGroups.Items[index].Cells[0]).FindControl("ItemGroupCheckbox");
					GroupKey			= dgGroups.Items[index].Cells[5].Text.ToString();
					GroupKeyNumber		= System.Convert.ToInt32(GroupKey);
					
					if (GroupCheckbox != null)
					{
						if (GroupCheckbox.Checked != (bool)dsDeployData.Tables["Groups"].Rows[GroupKeyNumber]["Selected"])
						{
							if(ItemChanged == false)
								ItemChanged = true;
						
							Row = dsDeployData.Tables["Groups"].Rows[GroupKeyNumber];
							Row.BeginEdit();
							Row["Selected"] = GroupCheckbox.Checked;
							Row.EndEdit();

							UpdateSummaryTable(false, Row["GroupType"].ToString(), GroupCheckbox.Checked);
						}
					}
				}
				
			}

			// After a change the dataset is stored back in the cache, the change flag is raised
			// and the summaries are rebound so their counts show the new totals.
			if(ItemChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				
				if(GroupChangeFlag.Text.ToString() != "true")
					GroupChangeFlag.Text = "true";

				SummaryBind();
			}
		}
			
		/// <summary>
		/// Sets Selected on every row of the filtered view across all pages, not just the visible
		/// page, and adjusts the summary once per changed row. Only the checkboxes of the current
		/// page are set directly; the rebind below restores highlighting and the header state.
		/// </summary>
		private void CheckAllGroupGrid(bool Checked)
		{
			DataRow		Row					= null;
			string		GroupKey			= "";
			CheckBox	GroupCheckbox;
			bool		ItemChanged			= false;			

			if(dgGroups.Visible)
			{
				string	Filter		= "";
				string	Sort		= "";

				// Any key other than "0" is treated as custom groups.
				if(SelectedItem =="0")
					Filter			= GetFilter(false,"System");
				else
					Filter			= GetFilter(false,"Custom");

				Sort = GetSort(false);

				DataView dvOrderGroups = new DataView(dsDeployData.Tables["Groups"], Filter, 
					Sort, DataViewRowState.Unchanged |
					DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				for (int counter = 0; counter < dvOrderGroups.Count; counter++)
				{
					Row = dvOrderGroups[counter].Row;
				
					if ((bool)Row["Selected"] != Checked)
					{
						Row.BeginEdit();
						Row["Selected"] = Checked;
						Row.EndEdit();

						if(ItemChanged == false)
							ItemChanged = true;

						UpdateSummaryTable(false, Row["GroupType"].ToString(), Checked);
					}
				}

				for(int index = 0; index < dgGroups.Items.Count; index++)
				{
					GroupCheckbox		= (CheckBox)(dgGroups.Items[index].Cells[0]).FindControl("ItemGroupCheckbox");
					GroupKey			= dgGroups.Items[index].Cells[5].Text.ToString();
					int number = System.Convert.ToInt32(GroupKey);
					
					if (GroupCheckbox.Checked != Checked)
						GroupCheckbox.Checked = Checked;
				}
			}

			if(ItemChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				
				if(GroupChangeFlag.Text.ToString() != "true")
					GroupChangeFlag.Text = "true";

				SummaryBind();
			}

			string	GridFilterText		= "";
			string	GridSortText		= "";

			// The header image set by BindGrid decides System or Custom. GetFilter returns the
			// stored GridFilter text whenever it is non-empty, so that argument matters only when
			// the label is empty.
			if(dgGroups.Columns[1].HeaderImageUrl == "/images/icons/enabled_system_group.gif")
			{
				GridFilterText			= GetFilter(false,"System");

				dgGroups.Columns[1].HeaderImageUrl = "/images/icons/enabled_system_group.gif";
				dgGroups.Columns[1].HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			}
			else
			{
				GridFilterText			= GetFilter(false,"Custom");

				dgGroups.Columns[1].HeaderImageUrl = "/images/icons/enabled_user_group.gif";
				dgGroups.Columns[1].HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
			}

			GridSortText			= GetSort(false);
			
			dvComputers				= new DataView(dsDeployData.Tables["Groups"], GridFilterText, GridSortText, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

			UpdatePaging(dvComputers.Count);

			DataView dv				= CreateDataSource(GridFilterText, GridSortText);
			
			dgGroups.DataSource		= dv;

			dgComputers.Visible		= false;

			if (!dgGroups.Visible)
				dgGroups.Visible	 = true;

			GridFilterText   += " and Selected=true";
			
			DataView		dvCheckedGroups			= new DataView(dsDeployData.Tables["Groups"], GridFilterText, GridSortText, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			
			if (dvCheckedGroups.Count == dvComputers.Count 
				&& dvCheckedGroups.Count > 0)
				MainItemChecked = true;
			else
				MainItemChecked = false;
			
			dgGroups.DataBind();

			for (int itemCounter = 0; itemCounter < dgGroups.Items.Count; itemCounter++)
			{
				CheckBox cblistCheckbox	= (CheckBox)(dgGroups.Items[itemCounter].Cells[0]).FindControl("ItemGroupCheckbox");
				if(cblistCheckbox.Checked)
					for (int cellcounter=0; cellcounter < dgGroups.Items[itemCounter].Cells.Count; cellcounter++)
						dgGroups.Items[itemCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
			}
		}
			
		/// <summary>
		/// Cell 7 holds the row position in the Computers table. The same compare-then-write rule
		/// applies, and each change moves the count of that operating system's summary row.
		/// </summary>
		private void CheckCompGrid()
		{
			DataRow		Row					= null;

			bool		ItemChanged			= false;
			string		ComputerKey			= "";
			int 		CompKeyNumber;
			CheckBox	ComputerCheckbox;
		
			if(dgComputers.Visible)
			{
				for(int index = 0; index < dgComputers.Items.Count; index++)
				{
					ComputerCheckbox	= (CheckBox)(dgComputers.Items[index].Cells[0]).FindControl("ItemCompCheckbox");
					ComputerKey			= dgComputers.Items[index].Cells[7].Text.ToString();
					CompKeyNumber		= System.Convert.ToInt32(ComputerKey);
					
					if (ComputerCheckbox != null)
					{
						if (ComputerCheckbox.Checked != (bool)dsDeployData.Tables["Computers"].Rows[CompKeyNumber]["Selected"])
						{
							if(ItemChanged == false)
								ItemChanged = true;
						
							Row = dsDeployData.Tables["Computers"].Rows[CompKeyNumber];
							Row.BeginEdit();
							Row["Selected"] = ComputerCheckbox.Checked;
							Row.EndEdit();
							UpdateSummaryTable(true, Row["OperatingSystem_ShortName"].ToString(), ComputerCheckbox.Checked);
						}
					}
				}
				
			}

			if(ItemChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				
				if(CompChangeFlag.Text.ToString() != "true")
					CompChangeFlag.Text = "true";

				SummaryBind();
			}
		}

		/// <summary>
		/// Rows whose Status is "Disabled" are never changed. DisabledCount counts disabled rows on
		/// the current page only, using the text of cell 3, so they can be left out of the
		/// header-checkbox comparison.
		/// </summary>
		private void CheckAllCompGrid(bool Checked)
		{
			DataRow		Row					= null;
			string		CompKey				= "";
			CheckBox	CompCheckbox;
			bool		ItemChanged			= false;
			string		GridFilterText		= "";
			string		GridSortText		= "";
			int			DisabledCount		= 0;

			if(dgComputers.Visible)
			{
				string	Filter		= "";
				string	Sort		= "";

				Filter				= GetFilter(true, SelectedItem);
				Sort				= GetSort(true);

				DataView dvOrderComputers = new DataView(dsDeployData.Tables["Computers"], Filter, 
					Sort, DataViewRowState.Unchanged |
					DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				for (int keyCounter = 0; keyCounter < dvOrderComputers.Count; keyCounter++)
				{
					Row = dvOrderComputers[keyCounter].Row;

					if(Row["Status"].ToString() != "Disabled")
					{
						if ((bool)Row["Selected"] != Checked)
						{
							Row.BeginEdit();
							Row["Selected"] = Checked;
							Row.EndEdit();
						
							if(ItemChanged == false)
								ItemChanged = true;

							UpdateSummaryTable(true, Row["OperatingSystem_ShortName"].ToString(), Checked);
						}
					}
				}

				for(int index = 0; index < dgComputers.Items.Count; index++)
				{
					if(dgComputers.Items[index].Cells[3].Text == "Disabled")
						DisabledCount++;
					else
					{
						CompCheckbox		= (CheckBox)(dgComputers.Items[index].Cells[0]).FindControl("ItemCompCheckbox");
						CompKey				= dgComputers.Items[index].Cells[7].Text.ToString();
						int number			= System.Convert.ToInt32(CompKey);
					
						if (CompCheckbox != null && CompCheckbox.Checked != Checked)
							CompCheckbox.Checked = Checked;
					}
				}
			}

			if(ItemChanged)
			{
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
				
				if(CompChangeFlag.Text.ToString() != "true")
					CompChangeFlag.Text = "true";

				SummaryBind();
			}

			// The empty type is used only when GridFilter is empty. Otherwise the stored filter
			// for the current selection is reused.
			GridFilterText			= GetFilter(true,"");
			GridSortText			= GetSort(true);
			
			dvComputers				= new DataView(dsDeployData.Tables["Computers"], GridFilterText, GridSortText, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

			UpdatePaging(dvComputers.Count);

			DataView dv				= CreateDataSource(GridFilterText, GridSortText);
			
			dgComputers.DataSource		= dv;

			dgGroups.Visible		= false;

			if (!dgComputers.Visible)
				dgComputers.Visible	 = true;

			// Disabled rows are left out of the checked count.
			GridFilterText   += " and Selected=true and Status<>'Disabled'";
			
			DataView		dvCheckedComputers			= new DataView(dsDeployData.Tables["Computers"], GridFilterText, GridSortText, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

			// For example, a single page of 10 rows with 2 disabled and 8 selected gives 8 ==
			// 10-2, so the header is ticked.
			if (dvCheckedComputers.Count == dvComputers.Count-DisabledCount 
				&& dvCheckedComputers.Count > 0)
				MainItemChecked = true;
			else
				MainItemChecked = false;
			
			dgComputers.DataBind();

			for (int itemCounter = 0; itemCounter < dgComputers.Items.Count; itemCounter++)
			{
				CheckBox cblistCheckbox	= (CheckBox)(dgComputers.Items[itemCounter].Cells[0]).FindControl("ItemCompCheckbox");
				if(cblistCheckbox.Checked)
					for (int cellcounter=0; cellcounter < dgComputers.Items[itemCounter].Cells.Count; cellcounter++)
						dgComputers.Items[itemCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
			}
		}
		#endregion

		#region DataList/Grid Helper Functions

		#region _DataGrid Functions_
		/// <summary>
		/// Groups are checked first, and computers only when no group is selected. The result is
		/// true when any row in either table is selected.
		/// </summary>
		private bool IsComputerSelected()
		{
			bool IsSomeSelected = false;

			DataView dvSelected = null;
			
			try
			{
				#region GROUPS
				dvSelected = new DataView(dsDeployData.Tables["Groups"], "Selected=true", "GroupID asc", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

				//Check if any groups are selected.
				if (dvSelected != null && dvSelected.Count > 0)
					IsSomeSelected = true;
				#endregion
				#region COMPUTERS
				//Check if any computers are selected.
				if (!IsSomeSelected)
				{
					dvSelected = new DataView(dsDeployData.Tables["Computers"], "Selected=true", "AgentID asc", DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

					if (dvSelected != null && dvSelected.Count > 0)
						IsSomeSelected = true;
				}
				#endregion
			}
			finally
			{
				dvSelected = null;
			}

			return IsSomeSelected;
		}

		/// <summary>
		/// Copies one page into a new table with the same column names and types. For example, with
		/// startIndex 14, PageSize 7 and 20 rows, rows 14 to 19 are imported. The returned view has
		/// no filter or sort, so the rows keep the order of the sorted source view. Since the grid
		/// holds copies, edits reach the dataset only through the row-position cells.
		/// </summary>
		private DataView CreateDataSource(string NewFilter, string NewSort)
		{
			DataTable	newDataTable	= new DataTable();

			DataView dvResult	= null;
			DataTable		dataTab			= null;

			#region ADD COLUMNS AND PAGE ROWS TO DATATABLE
			if(SelectedItem =="0" || SelectedItem =="1")
			{
				dvResult = new DataView(dsDeployData.Tables["Groups"], 
					   NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
				dataTab = dsDeployData.Tables["Groups"];
			
				for (int colCounter = 0; colCounter < dataTab.Columns.Count; colCounter++)
					newDataTable.Columns.Add(new DataColumn(dataTab.Columns[colCounter].ColumnName, dataTab.Columns[colCounter].DataType));

				for (int rowCounter = startIndex; rowCounter < (startIndex + dgGroups.PageSize); rowCounter++) 
					if (rowCounter < dvResult.Count)
						newDataTable.ImportRow(dvResult[rowCounter].Row);
			}
			else
			{
				dvResult = new DataView(dsDeployData.Tables["Computers"], 
					NewFilter, NewSort, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
				dataTab = dsDeployData.Tables["Computers"];
			
				for (int colCounter = 0; colCounter < dataTab.Columns.Count; colCounter++)
					newDataTable.Columns.Add(new DataColumn(dataTab.Columns[colCounter].ColumnName, dataTab.Columns[colCounter].DataType));

				for (int rowCounter = startIndex; rowCounter < (startIndex + dgComputers.PageSize); rowCounter++) 
					if (rowCounter < dvResult.Count)
						newDataTable.ImportRow(dvResult[rowCounter].Row);
			}
			#endregion

			DataView newdataView = new DataView(newDataTable);

			newDataTable = null;
			dataTab		 = null;
			dvResult	 = null;

			return newdataView;
		}

		/// <summary>
		/// Single quotes are doubled for the DataView expression. For example, "O'X" becomes
		/// "OperatingSystem_ShortName = 'O''X'". The result is stored in GridFilter so later calls
		/// in the same view reuse it.
		/// </summary>
		private string GetFilter(bool IsComputers, string ItemType)
		{
			string result = "";

			result = GridFilter.Text.Trim();
			if (result.Length == 0)
			{
				if (IsComputers)
					result = "OperatingSystem_ShortName = '" + ItemType.Replace("'", "''") + "'";
				else
					result = "GroupType = '" + ItemType.Replace("'", "''") + "'";

				GridFilter.Text = result;
			}
			return result;
		}

		/// <summary>
		/// Same reuse rule as GetFilter, defaulting to ascending by name.
		/// </summary>
		private string GetSort(bool IsComputers)
		{
			string result = "";

			result = GridSort.Text.Trim();
			if (result.Length == 0)
			{
				if (IsComputers)
					result = "AgentName asc";
				else
					result = "GroupName asc";

				GridSort.Text = result;
			}
			return result;
		}
		#endregion

		#region _DataGrid Events_
		/// <summary>
		/// Rows whose cell 3 reads "Disabled" get a disabled checkbox. The others get a client-side
		/// onclick handler that calls ComputerItemCheck.
		/// </summary>
		private void dgComputers_ItemDataBound(object sender,DataGridItemEventArgs e)
		{
			bool bigP2PRow	     = e.Item.Cells[0].Visible;
			if (iCounter++ == 0)
				return;
			else
			{
				CheckBox	cblistCheckbox;

				//Disable Disabled
				if(e.Item.Cells[3].Text == "Disabled")
				{
					((WebControl)((CheckBox)(e.Item.Cells[0]).FindControl("ItemCompCheckbox"))).Enabled = false;
				}
				else
				{
					//Attach Item-Level Handlers
					cblistCheckbox = (CheckBox)(e.Item.Cells[0]).FindControl("ItemCompCheckbox");
					if (cblistCheckbox != null) 
						((WebControl)cblistCheckbox).Attributes.Add("OnClick","ComputerItemCheck(this)");
				}
			}
		}
		
		/// <summary>
		/// Same as the computers handler but for group rows, using GroupItemCheck.
		/// </summary>
		private void dgGroups_ItemDataBound(object sender,DataGridItemEventArgs e)
		{
			// e.Item is the Datagrid item
			bool bigP2PRow	     = e.Item.Cells[0].Visible;
			if (iCounter++ == 0)
			{
				return;
			}
			else
			{
				CheckBox	cblistCheckbox;

				//Disable Disabled
				if(e.Item.Cells[3].Text == "Disabled")
				{
					((WebControl)((CheckBox)(e.Item.Cells[0]).FindControl("ItemGroupCheckbox"))).Enabled = false;
				}
				else
				{
					//Attach Item-Level Handlers
					cblistCheckbox = (CheckBox)(e.Item.Cells[0]).FindControl("ItemGroupCheckbox");
					if (cblistCheckbox != null) 
						((WebControl)cblistCheckbox).Attributes.Add("OnClick","GroupItemCheck(this)");
				}
			}
		}
		#endregion

		#region _DataList Events_
		/// <summary>
		/// The command argument is the summary key. It is saved in SelectedValue so that later
		/// postbacks such as paging and select-all bind the same grid.
		/// </summary>
		private void dlCompSummary_ItemCommand(object sender, DataListCommandEventArgs e)
		{
	
			#region DISPLAY LINKCLICKS
			if (e.CommandName == "DisplayClick")
			{
				string	KeyHolder;
				//Type of Entry to Show
				KeyHolder				 = e.CommandArgument.ToString();
				SelectedItem			 = KeyHolder;
				SelectedValue.Text		 = SelectedItem;

				//if click on a different header make sure preserve position
				//information on page as a whole
				LastGroupClicked.Text = System.Convert.ToString(e.Item.ItemIndex + 1);
			
				BindGrid();
			}
			#endregion
		}
		
		/// <summary>
		/// Identical to the computer summary handler, so a group row's key takes the same path into
		/// BindGrid.
		/// </summary>
		private void dlGroupSummary_ItemCommand(object sender, DataListCommandEventArgs e)
		{
			#region DISPLAY LINKCLICKS
			if (e.CommandName == "DisplayClick")
			{
				string	KeyHolder;
				//Type of Entry to Show
				KeyHolder				 = e.CommandArgument.ToString();
				SelectedItem			 = KeyHolder;
				SelectedValue.Text		 = SelectedItem;

				//if click on a different header make sure preserve position
				//information on page as a whole
				LastGroupClicked.Text = System.Convert.ToString(e.Item.ItemIndex + 1);

				BindGrid();
			}
			#endregion
		}
		#endregion

		#region _Events, Properties, and SubClasses_
		/// <summary>
		/// Checked rows get the highlight colour, and unchecked rows get back the colour captured
		/// at the last BindGrid. The Session list must belong to the same grid and hold at least as
		/// many entries as it has items, or the cast or index throws.
		/// </summary>
		public void OnCheckedChanged(object sender, EventArgs e)
		{
			ArrayList OrderList = (ArrayList)Session["[OrderGridColorList]"];
			if(dgGroups.Visible)
			{
				for (int iCounter = 0; iCounter < dgGroups.Items.Count; iCounter++)
				{
					CheckBox cblistCheckbox = (CheckBox) dgGroups.Items[iCounter].Cells[0].FindControl("ItemGroupCheckbox");

					if(cblistCheckbox.Checked)
					{
						for (int cellcounter=0; cellcounter < dgGroups.Items[iCounter].Cells.Count; cellcounter++)
						{
							dgGroups.Items[iCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
						}
					}
					else
					{
						for (int cellcounter=0; cellcounter < dgGroups.Items[iCounter].Cells.Count; cellcounter++)
						{
							dgGroups.Items[iCounter].Cells[cellcounter].BackColor = (Color)OrderList[iCounter];
						}
					}
				}
			}
			else
			{
				for (int iCounter = 0; iCounter < dgComputers.Items.Count; iCounter++)
				{
					CheckBox cblistCheckbox = (CheckBox) dgComputers.Items[iCounter].Cells[0].FindControl("ItemCompCheckbox");

					if(cblistCheckbox.Checked)
					{
						for (int cellcounter=0; cellcounter < dgComputers.Items[iCounter].Cells.Count; cellcounter++)
						{
							dgComputers.Items[iCounter].Cells[cellcounter].BackColor = Color.FromArgb(10862587);
						}
					}
					else
					{
						for (int cellcounter=0; cellcounter < dgComputers.Items[iCounter].Cells.Count; cellcounter++)
						{
							dgComputers.Items[iCounter].Cells[cellcounter].BackColor = (Color)OrderList[iCounter];
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the attribute text for the header checkbox. It is meaningful only after a bind
		/// method has set MainItemChecked in this request.
		/// </summary>
		protected internal string GroupCheck()
		{
			string result = "";

			if (MainItemChecked)
				result = "checked";
			return result;
		}
		#endregion

		#endregion

		#region Wiz Header/Footer Event Functions
		private void WizFooter1_CloseClick(object sender, EventArgs e)
		{
			//can use same header for deleting (instead of closing)
			//becuase of the genertic system
			Server.Transfer("DW_Cleanup.aspx");
		}
		/// <summary>
		/// Saves checkbox states into the dataset and summary counts without rebinding the grid.
		/// </summary>
		private void WizFooter1_RefreshClick(object sender, EventArgs e)
		{
			CheckGroupGrid();
			CheckCompGrid();
		}
		/// <summary>
		/// Pending checkbox states are saved first. A raised flag resets the stored selection for
		/// that table and empties the package tables, which are built from the selection, before
		/// the dataset is cached again.
		/// </summary>
		private void WizFooter1_NextClick(object sender, EventArgs e)
		{
			CheckGroupGrid();
			CheckCompGrid();

			if(GroupChangeFlag.Text.ToString() == "true")
			{
				DWUtils.ResetSelectedData("Groups", DeployID.Text.ToString(), SqlConnString, ref dsDeployData);
				DataTable dt;
				dt = dsDeployData.Tables["Packages"];
				dt.Rows.Clear();

				dt = dsDeployData.Tables["PackageSummary"];
				dt.Rows.Clear();

				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
						
			if(CompChangeFlag.Text.ToString() == "true")
			{
				DWUtils.ResetSelectedData("Computers", DeployID.Text.ToString(), SqlConnString, ref dsDeployData);
				
				DataTable dt;
				dt = dsDeployData.Tables["Packages"];
				dt.Rows.Clear();

				dt = dsDeployData.Tables["PackageSummary"];
				dt.Rows.Clear();

				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}

			// Server.Transfer ends this request's processing. Without a selection the page is
			// re-rendered with a client alert instead.
			if (IsComputerSelected())
			{
				Server.Transfer("DW_Packages.aspx");
			}
			else
			{
				const string strScript = "<script>alert('You must select at least one computer or group to continue.');</script>";
				Page.RegisterClientScriptBlock("Error", strScript);
			}
		}
		/// <summary>
		/// Same save and reset steps as Next, but the transfer back to the intro page happens
		/// whether or not anything is selected.
		/// </summary>
		private void WizFooter1_BackClick(object sender, EventArgs e)
		{
			CheckGroupGrid();
			CheckCompGrid();

			if(GroupChangeFlag.Text.ToString() == "true")
			{
				DWUtils.ResetSelectedData("Groups", DeployID.Text.ToString(), SqlConnString, ref dsDeployData);
				DataTable dt;
				dt = dsDeployData.Tables["Packages"];
				dt.Rows.Clear();
				dt = dsDeployData.Tables["PackageSummary"];
				dt.Rows.Clear();
			
				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
						
			if(CompChangeFlag.Text.ToString() == "true")
			{
				DWUtils.ResetSelectedData("Computers", DeployID.Text.ToString(), SqlConnString, ref dsDeployData);
				DataTable dt;
				dt = dsDeployData.Tables["Packages"];
				dt.Rows.Clear();

				dt = dsDeployData.Tables["PackageSummary"];
				dt.Rows.Clear();

				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}

			Server.Transfer("DW_Intro.aspx");
		}
		#endregion

		#region Body Event Functions

		/// <summary>
		/// The new size is written to the UserPreferences row before BindGrid, because UpdatePaging
		/// reads the page size back from that row. A missing row throws out of this handler.
		/// </summary>
		private void PaginationCount_Change(object sender, EventArgs e)
		{
			int number = 0;

			try
			{
				number = int.Parse(PaginationCount.Text);

				// Zero or less is raised to 1. Text that does not parse reverts to the current page size.
				if (number < 1)
				{
					number = 1;
					PaginationCount.Text = number.ToString();
				}

				Pagination = number;
			}
			catch
			{
				number = Pagination;
				PaginationCount.Text = Pagination.ToString();
			}

			DataRow Row = null;

			try
			{
				Row = dsDeployData.Tables["UserPreferences"].Rows[0];

				Row.BeginEdit();
				Row["ComputerPagination"] = Pagination;
				Row.EndEdit();

				Cache[DWUtils.GetDSTitle(DeployID.Text)] = dsDeployData;
			}
			finally
			{
				Row = null;
			}

			dgGroups.PageSize = number;
			dgComputers.PageSize = number;

			SavePreferences();

			BindGrid();
		}
		#endregion

		/// <summary>
		/// The new index and offset are set before BindGrid. UpdatePaging may still clamp the index
		/// and recompute startIndex.
		/// </summary>
		private void DataGrid_Page(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			if(SelectedItem=="0" || SelectedItem =="1")
			{
				dgGroups.CurrentPageIndex = e.NewPageIndex;
				startIndex = dgGroups.CurrentPageIndex * dgGroups.PageSize;
				BindGrid();
			}
			else
			{
				dgComputers.CurrentPageIndex = e.NewPageIndex;
				startIndex = dgComputers.CurrentPageIndex * dgComputers.PageSize;
				BindGrid();
			}
		}
		
		/// <summary>
		/// Saves the user's preferences
		/// </summary>
		private bool SavePreferences()
		{
			// UserObj is null on postbacks, so FetchValues is called to load the profile. That
			// call also repeats the DeployID lookup and the access check.
			if (UserObj == null) {FetchValues();}

			bool result = false;

			DataRow	tempRow = null;

			// The result is true only when SaveUIValues returns. Any exception propagates after
			// the finally block.
			try 
			{
				tempRow = dsDeployData.Tables["UserPreferences"].Rows[0];
				UserObj.SaveUIValues(tempRow);
				result = true;
			} 
			finally 
			{
				tempRow = null;
			}

			return result;
		}
	}
}
