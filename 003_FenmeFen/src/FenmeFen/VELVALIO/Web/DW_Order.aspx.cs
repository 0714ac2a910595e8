/*
 * Shows the packages selected for a deployment in a paged grid and lets the user change the order
 * they deploy in. On the first request, FetchValues reads the deployment ID from the page that
 * transferred here and loads the user profile. GetData then takes the shared dsDeploy dataset from
 * the application Cache, keyed by DWUtils.GetDSTitle(DeployID), and refills it through
 * PackageSelect when it is missing or has no packages. The First, Last, Up and Down handlers
 * rewrite Order_Number on rows of that cached dataset, store it back in Cache and call
 * BindOrderGrid, which pages the selected rows and re-checks the rows held in the session
 * selection list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DraroRo.PrivoRio;
namespace FenmeFen.VELVALIO.Web
{

	/// <summary>
	///		Summary description for DW_Order.
	/// </summary>
	///
	public class DW_Order : System.Web.UI.Page
	{

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent only hooks Load, so every other handler is attached in Page_Load on
		/// each request.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Declared Members
		PackageSelect  PkgObj = null;
		UserProfile UserObj = null;
		/// <summary>
		/// The same object stays in the application Cache, so row edits made here change the cached
		/// copy that the other wizard pages read.
		/// </summary>
		dsDeploy dsDeployData = null;
		string SqlConnString = "";
		string HelpPage = "DW7";
		DataView dvSelectedPackages = null;
		/// <summary>
		/// Position in the sorted selected-package view of the first row on the current grid page;
		/// CreateDataSource starts importing rows here.
		/// </summary>
		int startIndex = 0;
		/// <summary>
		/// Default page size, replaced in BindOrderGrid by the OrderPagination user preference when
		/// that value can be read.
		/// </summary>
		int Pagination = 12;
		/// <summary>
		/// TaskID of the first DeployData row; when it is non-empty, BindOrderGrid disables the
		/// selection checkboxes.
		/// </summary>
		string EditTaskID = "";
		bool ShowReboot = true;
		int PageItemCount;

		/// <summary>
		/// Counts ItemDataBound calls across the whole request, so only the first call (the header
		/// item of the first bind) is skipped.
		/// </summary>
		int iCounter = 0;
		#endregion
		#region Protected Members

		private const string DefSummarySort = "Name asc";
		private const string Title = "Package Deployment Order and Behavior";
		#endregion

		#region Public Members
		public DW_Intro sourcepage;
		#endregion


		#region Wizard Window Fields
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.DataGrid dgSPackages;
		protected System.Web.UI.WebControls.ImageButton FirstButton;
		protected System.Web.UI.WebControls.ImageButton UpButton;
		protected System.Web.UI.WebControls.ImageButton DownButton;
		protected System.Web.UI.WebControls.ImageButton LastButton;
		protected System.Web.UI.WebControls.Label PackageID;
		protected System.Web.UI.WebControls.TextBox PaginationCount;


		#endregion


		#region UI Events
		private void Page_Load(object sender, System.EventArgs e)
		{

			if( !Page.IsPostBack )
			{
				FetchValues( );
			}
			// Control events are raised after Load on a postback, so attaching the handlers here
			// is still in time for them to run.
			dgSPackages.ItemCommand += new DataGridCommandEventHandler( this.dgSPackages_ItemCommand );

			this.FirstButton.Click +=new ImageClickEventHandler(this.FirstButton_Click);
			this.UpButton.Click +=new ImageClickEventHandler(this.UpButton_Click);
			this.DownButton.Click +=new ImageClickEventHandler(this.DownButton_Click);
			this.LastButton.Click +=new ImageClickEventHandler(this.LastButton_Click);

			WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(WizFooter1_CloseClick);
			WizFooter1.NextClick += new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(WizFooter1_NextClick);
			WizFooter1.BackClick += new FenmeFen.VELVALIO.WebComponents.BackClickDelegate(WizFooter1_BackClick);
			WizFooter1.FinishClick += new FenmeFen.VELVALIO.WebComponents.FinishClickDelegate(WizFooter1_FinishClick);
			WizFooter1.RedoClick+=new FenmeFen.VELVALIO.WebComponents.RedoClickDelegate(WizFooter1_RedoClick);

			dgSPackages.PageIndexChanged += new DataGridPageChangedEventHandler( this.dgSPackages_Page );
			this.PaginationCount.TextChanged+=new EventHandler(this.PaginationCount_Change);
			dgSPackages.ItemDataBound+=new DataGridItemEventHandler(this.dgSPackages_ItemDataBound);

			// Reads the "plus" appSettings entry; ToString throws if that key is missing.
			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString( );
			PkgObj = new PackageSelect( SqlConnString );

			// On the first request this runs after FetchValues, because GetData keys the cache by
			// DeployID.Text. On a postback the label keeps its text through view state.
			GetData( );
			if( !Page.IsPostBack )
			{
				// Set WizHeader values
				WizHeader1.IntroTextString = Title;

				//Set Footers
				HelpLocation.Text = "DW7";
				WizFooter1.RedoButtonEnable = true;
				WizFooter1.RedoButtonVisible = true;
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

				ArrayList	OrderSelectList = new ArrayList();
				// A fresh, empty selection list is placed in session on every first load, so row
				// selections from an earlier visit are dropped.
				Session[ "[OrderSelectList]" ] = OrderSelectList;

				// Binds only on the first request; on postbacks the grid is rebuilt from view
				// state, and each event handler rebinds after changing data.
				BindOrderGrid();
			}
		}


		private void BindOrderGrid()
		{

			// Selected packages sorted by ascending Order_Number; the page count is taken from
			// this view, not from the whole table.
			this.dvSelectedPackages = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected = true", "Order_Number asc" , DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			PageItemCount = dvSelectedPackages.Count;
			dgSPackages.VirtualItemCount = PageItemCount;
			int	TmpPagination = Pagination;
			try
			{
				// The cast throws if the table, row or column is missing or the value is DBNull or
				// not an int. The catch then keeps the value in effect before this line.
				Pagination = (int) this.dsDeployData.Tables[ "UserPreferences" ].Rows[ 0 ][ "OrderPagination" ];
			}
			catch
			{
				// If it didn't find the value, it's because it's never been set or that the dataset doesn't have a value for it
				// set it back to the default value
				Pagination = TmpPagination;
			}
			PaginationCount.Text = Pagination.ToString( );
			dgSPackages.PageSize = Pagination;

			// Pulls CurrentPageIndex back onto the last page when rows have dropped away. Example:
			// 25 rows at page size 12 gives 2.0833, rounded to 2.08 and then up to 3 pages. An
			// index of 3 is set to 2, and an index of 1 stays.
			if( PageItemCount < dgSPackages.PageSize )
			{
				dgSPackages.CurrentPageIndex = 0;
			}
			else
			{
				double doubledgSPackagesSummaryPageSize = Math.Round( Convert.ToDouble( PageItemCount ) / dgSPackages.PageSize, 2 );
				doubledgSPackagesSummaryPageSize = Math.Ceiling( doubledgSPackagesSummaryPageSize );

				if( dgSPackages.CurrentPageIndex + 1 > doubledgSPackagesSummaryPageSize )
				{
					dgSPackages.CurrentPageIndex = Convert.ToInt32( doubledgSPackagesSummaryPageSize-1 );
				}
			}
			// Must be set before CreateDataSource, which imports rows starting at this position.
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			dgSPackages.DataSource = CreateDataSource( );
			dgSPackages.DataBind( );

			if(ShowReboot==false)
			{
				// Hides the fifth grid column when the user profile turns off reboot display.
				dgSPackages.Columns[4].Visible = false;
			}
			if( EditTaskID != "" )
			{
				// To ensure the wizard isn't stepped into an invalid state
				DisableCheckBox( );
			}
			// Get the colors of all rows, so I can re-color luter
			ArrayList OrderGridColorList = new ArrayList();
			// Saves each item's own BackColor before any cells are highlighted, so SelectChanged
			// can restore it by item position.
			for(int i=0;i<dgSPackages.Items.Count;++i)
			{
				OrderGridColorList.Add(dgSPackages.Items[i].BackColor);
			}
			Session[ "[OrderGridColorList]" ] = OrderGridColorList;

			// Click/Reclick any items that were selected on paginatin change
			ArrayList	OrderSelectList = (ArrayList)Session["[OrderSelectList]"];
			// Re-checks and highlights the rows whose cell 7 text is in the session's selection list.
			// This keeps a selection across rebinds and page changes.
			for(int ItemCount=0;ItemCount<dgSPackages.Items.Count;++ItemCount)
			{
				// Cell 0 holds the checkbox and cell 7 holds the key stored in the session
				// selection list. Matching is a plain string compare.
				CheckBox objCheckBox = (CheckBox)dgSPackages.Items[ ItemCount ].Cells[ 0 ].FindControl("cbxSelection");
				string	TableID = dgSPackages.Items[ ItemCount ].Cells[ 7 ].Text;
				objCheckBox.Checked = false;

				for(int i=0;i<OrderSelectList.Count;++i)
				{
					if(OrderSelectList[i].ToString() == TableID)
					{
						objCheckBox.Checked = true;
						// Color the 'selected row' for storing the colors in the ArrayList for coloring
						for(int j=0;j<dgSPackages.Items[ ItemCount ].Cells.Count;++j)
						{
							// It was seleceted, lets highlite it
							dgSPackages.Items[ ItemCount ].Cells[j].BackColor = Color.LightSteelBlue;
						}
						// Stops after the first match, because one match is enough to check and
						// color the row.
						break;
					}
				}
			}
		}


		#endregion







		#region Internal Properties
		/// <summary>
		/// Holds the CommandArgument stored by dgSPackages_ItemCommand just before the transfer to
		/// DW_Behavior.aspx.
		/// </summary>
		protected internal string PackageWizID
		{

			get
			{
				return PackageID.Text;
			}
		}

		#endregion

		#region External (Public) Properties

		protected internal int DeployWizID
		{
			get
			{
				// Throws FormatException if the label is empty or not numeric, such as before
				// FetchValues has set it.
				return Convert.ToInt32( this.DeployID.Text.ToString( ) );
			}
		}

		bool Debug = false;
		protected internal bool DebugFlag
		{
			get
			{
				return Debug;
			}
		}

		/// <summary>
		/// PackageTableID is used as a row position in the Packages table, not as a key value. The
		/// result is true when "-c" is not found in that row's SelectedFlags.
		/// </summary>
		protected internal bool IsChainable( int PackageTableID )
		{
			bool result = false;
			StringBuilder SelectedFlags = new StringBuilder();
			SelectedFlags.Append( this.dsDeployData.Tables[ "Packages" ].Rows[ PackageTableID ][ "SelectedFlags" ].ToString( ) );
			if( DWUtils.SearchForFlaginFlagText( "-c", SelectedFlags.ToString( ) ) == false )
			{
				result = true;
			}

			return result;
		}

		#endregion

		#region Externally (Public) Accessible methods

		protected internal string getBehaviorImages(int PackageTableID)
		{
			// Passes the dataset by ref, so the call can replace the reference this page holds.
			return PkgObj.GetBehaviorImages( PackageTableID, ref  this.dsDeployData  );
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Called by BindOrderGrid when an existing task is being edited, after the grid items
		/// exist.
		/// </summary>
		private void DisableCheckBox( )
		{
			// To ensure the wizard isn't stepped into an invalid state
			// While it wouldn't create an issue, there is the posibility that a user could exit out and not rectify this situation
			// DW will blowup since it's expecting to find selected items in the order table.

			for( int i = 0;i<dgSPackages.Items.Count;++i )
			{
				CheckBox	cbxSelection = ( CheckBox )dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );
				if( cbxSelection != null )
					cbxSelection.Enabled = false;
			}

		}

		private void GetData( )
		{
			this.dsDeployData = ( dsDeploy ) Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ];
			// FillDataSet needs UserObj.StartPage, so the profile is loaded first whenever the
			// dataset is missing or has no packages.
			if( this.UserObj == null && ( this.dsDeployData == null || this.dsDeployData.Tables[ "Packages" ].Rows.Count == 0 ) )
			{
				FetchValues( );
			}
			if( this.dsDeployData == null )
			{
				// On success the refilled dataset is cached. If it fails, the dataset may still be
				// null and the TaskID read below will throw.
				if( PkgObj.FillDataSet( ref this.dsDeployData, Convert.ToInt32( DeployID.Text ), UserObj.StartPage ) == true )
				{
					// Everything is good, just cache it for later processing
					this.Cache.Insert( DWUtils.GetDSTitle( this.DeployID.Text ), dsDeployData );
				}
			}
			else
			{
				// Make sure that there are packages to operate on
				if( this.dsDeployData.Tables[ "Packages" ].Rows.Count == 0 )
				{
					// retrieve the packages, if there are any packages there.
					if( PkgObj.FillDataSet( ref this.dsDeployData, Convert.ToInt32( DeployID.Text ), UserObj.StartPage ) == true )
					{
						// Everything is good, just cache it for later processing
						this.Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
					}
				}

			}
			// Requires a DeployData table with at least one row.
			EditTaskID = this.dsDeployData.Tables[ "DeployData" ].Rows[ 0 ][ "TaskID" ].ToString();

		}

		/// <summary>
		/// Builds a table with the same columns as Packages and copies in only one page of rows.
		/// Example: startIndex 12, page size 12 and 20 selected rows gives positions 12 to 19. The
		/// bound grid therefore holds just one page, while VirtualItemCount holds the full count.
		/// </summary>
		private DataView CreateDataSource( )
		{
			this.dvSelectedPackages = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected = true", "Order_Number asc" , DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			DataTable dtPage = new DataTable( );
			DataTable dtPackages = this.dsDeployData.Tables[ "Packages" ];

			// Same columns as the package table
			for( int i = 0; i < dtPackages.Columns.Count; i++ )
			{
				dtPage.Columns.Add( new DataColumn( dtPackages.Columns[ i ].ColumnName, dtPackages.Columns[ i ].DataType ) );
			}

			// Only the rows of the current page
			for( int i = startIndex; i < startIndex + dgSPackages.PageSize; i++ )
			{
				if( i < dvSelectedPackages.Count )
				{
					dtPage.ImportRow( dvSelectedPackages[ i ].Row );
				}
			}

			DataView dvPage = new DataView( dtPage );
			dtPage = null;
			dtPackages = null;
			return dvPage;
		}

		/// <summary>
		/// Any exception from reading the preferences row or from SaveUIValues propagates, because
		/// there is no catch. The method returns true only when both steps succeed.
		/// </summary>
		private bool SavePreferences( )
		{
			if( this.UserObj == null )
			{
				FetchValues( );
			}
			bool result = false;
			DataRow dr = null;
			try
			{
				dr = this.dsDeployData.Tables[ "UserPreferences" ].Rows[ 0 ];
				UserObj.SaveUIValues( dr );
				result = true;
			}
			finally
			{
				dr = null;
			}
			return result;
		}


		private void FetchValues( )
		{
			// After Server.Transfer the request path still names the page that transferred here,
			// and Context.Handler is that page's instance, so its DeployWizID can be read.
			string strPath = Page.Request.FilePath.ToString();

			if(strPath== "/Deploy/DW_Options.aspx")
			{
				DW_Options sourcepage = (DW_Options) Context.Handler;
				this.DeployID.Text = Convert.ToString(sourcepage.DeployWizID );
			}
			else if(strPath== "/Deploy/DW_Behavior.aspx")
			{
                DW_Behavior sourcepage = (DW_Behavior)Context.Handler;
				this.DeployID.Text = Convert.ToString(sourcepage.DeployWizID );
				// Restores the grid page saved by dgSPackages_ItemCommand before it opened
				// DW_Behavior.aspx.
				this.dgSPackages.CurrentPageIndex = (int)Session["OrderStartIndex"];
			}
			else if(strPath== "/Deploy/DW_DeployNote.aspx")
			{
				DW_DeployNote sourcepage = (DW_DeployNote) Context.Handler;
				this.DeployID.Text = Convert.ToString(sourcepage.DeployWizID );
			}


			// See if there's a cached version of the UI preferences for this session, otherwise, look it up in the database.
			this.UserObj = ( UserProfile ) Cache[ DWUtils.GetUserTitle( this.DeployID.Text ) ];
			if( this.UserObj == null )
			{
				UserObj = new UserProfile( );
                UserObj.Account_ID = Session["Account_ID"].ToString();
                UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString( );
				UserObj.FillProfile( );
                base.Cache.Insert(DWUtils.GetUserTitle(this.DeployID.Text), this.UserObj, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(30), System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}
            this.Debug = this.UserObj.Debug;
			// Limits the number of characters the user can type into the page-size box.
			this.PaginationCount.MaxLength = this.UserObj.MaxPaginationValue;
			this.ShowReboot = this.UserObj.ShowReboot;

            // This line is to preven non-authnenticated users - this seems redundnant...
            if ((Session["Contact_ID"] == null) || (Session["Contact_ID"].ToString().Length == 0 || UserObj.UserSecurityAccess==false))
            {
                // Response.End stops the request here, so nothing after this call runs for a user
                // without access.
                Response.Redirect("/ErrorMessages/InvalidAccess.asp");
                Response.End();
            }
		}
		#endregion

		#region Wizard Window events

		/// <summary>
		/// Server.Transfer leaves this page as Context.Handler for the target, which is how
		/// FetchValues reads DeployWizID on this page too.
		/// </summary>
		private void WizFooter1_CloseClick( object sender, System.EventArgs e )
		{
			Server.Transfer( "DW_Cleanup.aspx" );
		}

		private void WizFooter1_NextClick( object sender, System.EventArgs e )
		{
			Server.Transfer( "DW_DeployNote.aspx" );
		}

		private void WizFooter1_BackClick( object sender, System.EventArgs e )
		{
			Server.Transfer( "DW_Options.aspx" );
		}

		private void WizFooter1_FinishClick( object sender, System.EventArgs e )
		{
			Server.Transfer( "DW_Confirm.aspx" );
		}

		#endregion

		#region SummaryList Grid Events and methods


		/// <summary>
		/// Sets the new page and then rebinds, which clamps the index if the page no longer exists.
		/// </summary>
		private void dgSPackages_Page( object sender, DataGridPageChangedEventArgs e )
		{
			dgSPackages.CurrentPageIndex = e.NewPageIndex;
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			BindOrderGrid( );
		}

		/// <summary>
		/// Validates the typed page size, stores it in the cached UserPreferences row and rebinds.
		/// Example: "0" or "-3" becomes 1, while "abc" or a value too large for int is caught. On a
		/// postback, Pagination still holds its initial value here, because BindOrderGrid has not
		/// run yet in this request.
		/// </summary>
		private void PaginationCount_Change( object sender, EventArgs e )
		{
			int NewPageCount = 0;
			try
			{
				NewPageCount = int.Parse( PaginationCount.Text );
				if( NewPageCount <= 0 )
				{
					// If the user set it to zero (or blank) set it back to 1
					NewPageCount = 1;
					PaginationCount.Text = NewPageCount.ToString( );
				}
				Pagination = NewPageCount;

			}
			catch
			{
				// The user set it to an invalid value, either by entering a string, or just set it a very large number
				NewPageCount = Pagination;
				PaginationCount.Text = Pagination.ToString( );
			}

			DataRow dr = null;
			try
			{
				dr = this.dsDeployData.Tables[ "UserPreferences" ].Rows[ 0 ];
				dr.BeginEdit( );
				// BindOrderGrid reads the page size back from this column, so this write decides
				// the size actually used.
				dr[ "OrderPagination" ] = Pagination;
				dr.EndEdit( );
				// Re-Cache
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;

			}
			finally
			{
				dr = null;
			}
			dgSPackages.PageSize = NewPageCount;
			// The return value is ignored, and exceptions from SaveUIValues are not caught here.
			SavePreferences( );
			BindOrderGrid( );
		}


		/// <summary>
		/// Moves every checked row on the current page to the front of the orderable range, in grid
		/// order. Cell 6 holds the row's position in the Packages table and cell 1 its Order_Number
		/// at the last bind.
		/// </summary>
		private void FirstButton_Click( object sender, System.Web.UI.ImageClickEventArgs e )
		{
			// Put all selected items at the beginning of the list.
			CheckBox	objCheckBox;

			string		TableArray, _strDG_ID;
			int			TableIndex, _intDG_ID;
			int			firstOrdered_index = 1; // Minimum OrderNum has to be at least 1
			bool		bCacheChg = false;
			DataRow		dr = null; // Declares a collection of columns.
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			DataView orderByDataView = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected=true", "Order_Number asc", DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			// Gives the lowest Order_Number that rows can be moved to; each checked row placed
			// there raises it by one.
			firstOrdered_index = PkgObj.GetFirstOrderableNumber( ref orderByDataView );


			for( int i = 0; i < dgSPackages.Items.Count; i++ )
			{
				objCheckBox = ( CheckBox ) dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );

				if( objCheckBox.Checked == true )
				{
					_strDG_ID = dgSPackages.Items[ i ].Cells[ 6 ].Text.ToString( );
					_intDG_ID = Convert.ToInt32( _strDG_ID );

					TableArray = dgSPackages.Items[ i ].Cells[ 1 ].Text.ToString( );
					TableIndex = Convert.ToInt32( TableArray );

					// Example: with orders 1 to 5 and a front of 1, a checked row at 4 pushes the
					// rows at 1 to 3 to 2 to 4, takes 1, and the front becomes 2.
					if( TableIndex != firstOrdered_index )
					{
						// Shift downwards
						DataRow[] shiftRows = new DataRow[ Math.Max( 0, TableIndex - firstOrdered_index ) ];
						// Rows are copied out first because the view re-sorts as Order_Number
						// changes, which would move positions mid-loop. View position ii holds
						// order ii+1 only while numbers run unbroken from 1.
						for( int ii = firstOrdered_index - 1; ii < TableIndex - 1; ii++ )
						{
							shiftRows[ ii - firstOrdered_index + 1 ] = orderByDataView[ ii ].Row;
						}
						for( int ii = firstOrdered_index - 1; ii < TableIndex - 1; ii++ )
						{
							dr = shiftRows[ ii - firstOrdered_index + 1 ];
							dr.BeginEdit( );
							dr[ "Order_Number" ] = ii + 2;
							dr.EndEdit( );
						}
						dr = this.dsDeployData.Tables[ "Packages" ].Rows[ _intDG_ID ];
						dr.BeginEdit( );
						dr[ "Order_Number" ] = firstOrdered_index;
						dr.EndEdit( );
						firstOrdered_index++;
					}
					else
					{
						firstOrdered_index++;
					}
					// Changed the order, need to change the 'master' cached version
					bCacheChg = true;
				}
			}
			if( bCacheChg == true )
			{
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
			}

			BindOrderGrid( );
		}

		/// <summary>
		/// Moves every checked row on the current page to the end of the orderable range, working
		/// from the bottom item up so the last checked row ends last.
		/// </summary>
		private void LastButton_Click( object sender, System.Web.UI.ImageClickEventArgs e )
		{
			// Put the item at the end of the list.

			CheckBox	objCheckBox;
			string		TableArray, _strDG_ID;
			int			TableIndex, _intDG_ID;
			int			lastOrdered_index = 1; // Minimum OrderNum has to be at least 1
			bool		bCacheChg = false;
			DataRow		dr = null; // Declares a collection of columns.
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			DataView orderByDataView = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected=true", "Order_Number asc", DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			lastOrdered_index = PkgObj.GetLastOrderableNumber( ref orderByDataView );

			for( int i = dgSPackages.Items.Count - 1; i >= 0; i-- )
			{
				objCheckBox = ( CheckBox ) dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );

				if( objCheckBox.Checked == true )
				{
					_strDG_ID = dgSPackages.Items[ i ].Cells[ 6 ].Text.ToString( );
					_intDG_ID = Convert.ToInt32( _strDG_ID );

					TableArray = dgSPackages.Items[ i ].Cells[ 1 ].Text.ToString( );
					TableIndex = Convert.ToInt32( TableArray );

					if( TableIndex != lastOrdered_index )
					{
						// Walks view positions TableIndex to last-1, meaning orders TableIndex+1
						// to last when numbers run from 1, and lowers each by one. Example: orders
						// 1 to 5, last 5, and a checked row at 2 gives orders 3 to 5 the values 2
						// to 4, and the checked row then takes 5.
						for( int ii = TableIndex; ii <= lastOrdered_index - 1; ii++ )
						{
							dr = orderByDataView[ii].Row;
							dr.BeginEdit( );
							dr[ "Order_Number" ] = ii;
							dr.EndEdit( );
						}
						dr = this.dsDeployData.Tables[ "Packages" ].Rows[ _intDG_ID ];
						dr.BeginEdit( );
						dr[ "Order_Number" ] = lastOrdered_index;
						dr.EndEdit( );
						lastOrdered_index--;

					}
					else
					{
						lastOrdered_index--;
					}

					// Changed the order, need to change the 'master' cached version
					bCacheChg = true;
				}
			}
			if( bCacheChg == true )
			{
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
			}

			BindOrderGrid( );
		}

		/// <summary>
		/// Swaps each checked row with the row one place ahead of it. Checked rows already at the
		/// front stay put, and the front moves past them so a checked block at the top is left as
		/// it is.
		/// </summary>
		private void UpButton_Click( object sender, System.Web.UI.ImageClickEventArgs e )
		{
			CheckBox	objCheckBox;

			string TableArray, _strDG_ID;
			int TableIndex, _intDG_ID, iChangeOrderId;
			int firstOrdered_index = 1; // Minimum OrderNum has to be at least 1
			DataRow dr = null; // Declares a collection of columns.
			bool found = false, bCacheChg = false;
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			DataView orderByDataView = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected=true", "Order_Number asc", DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			firstOrdered_index = PkgObj.GetFirstOrderableNumber( ref orderByDataView );

			for( int i = 0; i < dgSPackages.Items.Count; i++ )
			{
				objCheckBox = ( CheckBox ) dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );

				if( objCheckBox.Checked == true )
				{
					_strDG_ID = dgSPackages.Items[ i ].Cells[ 6 ].Text.ToString( );
					_intDG_ID = Convert.ToInt32( _strDG_ID );

					TableArray = dgSPackages.Items[ i ].Cells[ 1 ].Text.ToString( );
					TableIndex = Convert.ToInt32( TableArray );

					if( TableIndex != firstOrdered_index )
					{
						// Example: a checked row at 4 looks for the row at 3, which gets 4 while
						// the checked row gets 3. Rows with an empty Order_Number are never
						// matched.
						iChangeOrderId = TableIndex - 1;
						found = false;
						for( int ii = 0; ii < orderByDataView.Count && !found; ii++ )
						{
							if( orderByDataView[ ii ][ "Order_Number" ].ToString( ) != "" && Convert.ToInt32( orderByDataView[ ii ][ "Order_Number" ] ) == iChangeOrderId )
							{
								dr = orderByDataView[ ii ].Row;
								dr.BeginEdit( );
								dr[ "Order_Number" ] = TableIndex;
								dr.EndEdit( );

								dr = this.dsDeployData.Tables[ "Packages" ].Rows[ _intDG_ID ];
								dr.BeginEdit( );
								dr[ "Order_Number" ] = iChangeOrderId;
								dr.EndEdit( );

								found = true;
							}
						}
					}
					else
					{
						firstOrdered_index++;
					}
					// Changed the order, need to change the 'master' cached version
					bCacheChg = true;
				}
			}
			if( bCacheChg == true )
			{
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
			}

			BindOrderGrid( );
		}

		/// <summary>
		/// Swaps each checked row with the row one place behind it, working from the bottom item
		/// up. A checked row lower down moves first, so a checked row above it swaps into the order
		/// number just freed.
		/// </summary>
		private void DownButton_Click( object sender, System.Web.UI.ImageClickEventArgs e )
		{
			CheckBox	objCheckBox;

			string TableArray, _strDG_ID;
			int TableIndex, _intDG_ID, lastOrdered_index = 1, iChangeOrderId;
			DataRow dr = null; // Declares a collection of columns.
			bool found = false, bCacheChg = false;
			startIndex = dgSPackages.CurrentPageIndex * dgSPackages.PageSize;
			DataView orderByDataView = new DataView( this.dsDeployData.Tables[ "Packages" ], "Selected=true", "Order_Number asc", DataViewRowState.ModifiedCurrent | DataViewRowState.CurrentRows);
			int firstOrdered_index = PkgObj.GetFirstOrderableNumber( ref orderByDataView );
			lastOrdered_index = PkgObj.GetLastOrderableNumber( ref orderByDataView );

			for( int i = dgSPackages.Items.Count - 1; i >= 0; i-- )
			{
				objCheckBox = ( CheckBox ) dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );

				if( objCheckBox.Checked == true )
				{
					_strDG_ID = dgSPackages.Items[ i ].Cells[ 6 ].Text.ToString( );
					_intDG_ID = Convert.ToInt32( _strDG_ID );

					TableArray = dgSPackages.Items[ i ].Cells[ 1 ].Text.ToString( );
					TableIndex = Convert.ToInt32( TableArray );

					if( TableIndex != lastOrdered_index )
					{
						iChangeOrderId = TableIndex + 1;
						found = false;
						for( int ii = 0; ii < orderByDataView.Count && !found; ii++ )
						{
							if( orderByDataView[ ii ][ "Order_Number" ].ToString( ) != "" && Convert.ToInt32( orderByDataView[ ii ][ "Order_Number" ] ) == iChangeOrderId )
							{
								dr = orderByDataView[ ii ].Row;
								dr.BeginEdit( );
								dr[ "Order_Number" ] = TableIndex;
								dr.EndEdit( );

								dr = this.dsDeployData.Tables[ "Packages" ].Rows[ _intDG_ID ];
								dr.BeginEdit( );
								dr[ "Order_Number" ] = iChangeOrderId;
								dr.EndEdit( );
								found = true;
							}
						}
					}
					else
					{
						// A checked row already last keeps its place, and the limit moves up so a
						// checked block at the end stays together.
						lastOrdered_index--;
					}
					// Changed the order, need to change the 'master' cached version
					bCacheChg = true;
				}
			}

			if( bCacheChg == true )
			{
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
			}

			BindOrderGrid( );
		}

		/// <summary>
		/// For "Change", stores the package argument and the current grid page before opening
		/// DW_Behavior.aspx, which comes back through FetchValues.
		/// </summary>
		private void dgSPackages_ItemCommand( object source, DataGridCommandEventArgs e )
		{
			if( e.CommandName == "Change" )
			{
				//Variables
				PackageID.Text = e.CommandArgument.ToString();
				Session["OrderStartIndex"] = dgSPackages.CurrentPageIndex;

				// Open DW_Behavior
				Server.Transfer( "DW_Behavior.aspx" );
			}
		}
		#endregion

		/// <summary>
		/// Copies each package's Dup flag columns back over SelectedFlags, CustomFlags and
		/// DisplayedFlags, then clears the session selection. PackageSelect renumbers the selected
		/// packages, and the dataset is re-cached only when that call reports success.
		/// </summary>
		private void WizFooter1_RedoClick(object sender, System.EventArgs e)
		{
			// Reset the dataset and then bind
			DataRow dr = null; // Declares a collection of columns.
			for(int i=0;i<this.dsDeployData.Tables[ "Packages" ].Rows.Count;++i)
			{
				dr = dsDeployData.Tables[ "Packages" ].Rows[i];
				dr.BeginEdit();
				dr[ "SelectedFlags" ] = dr[ "DupSelectedFlags" ];
				dr[ "CustomFlags" ] = dr[ "DupCustomFlags" ];
				dr[ "DisplayedFlags" ] = dr[ "DupDisplayedFlags" ];
				dr.EndEdit();
			}
			ArrayList	OrderSelectList = (ArrayList)Session[ "[OrderSelectList]" ];
			OrderSelectList.Clear();
			if( this.PkgObj.OrderSelectedPackages(true, ref this.dsDeployData) == true )
			{
				Cache[ DWUtils.GetDSTitle( this.DeployID.Text ) ] = this.dsDeployData;
			}
			// Rebind
			BindOrderGrid();
		}
		/// <summary>
		/// Rebuilds the session selection from the checked rows on the current page only, so rows
		/// checked on other pages are dropped. Unchecked rows get the item colors saved at the last
		/// BindOrderGrid, looked up by item position.
		/// </summary>
		public void SelectChanged(object sender, EventArgs e)
		{
			ArrayList	OrderSelectList = (ArrayList)Session[ "[OrderSelectList]" ];
			ArrayList OrderGridColorList = (ArrayList)Session[ "[OrderGridColorList]" ];
			OrderSelectList.Clear();
			for(int i=0;i<dgSPackages.Items.Count;++i)
			{
				CheckBox	objCheckBox;
				objCheckBox = ( CheckBox ) dgSPackages.Items[ i ].Cells[ 0 ].FindControl( "cbxSelection" );
				if(objCheckBox.Checked)
				{
					// Color the 'selected row'
					for(int j=0;j<dgSPackages.Items[ i ].Cells.Count;++j)
					{
						// It was seleceted, lets highlite it
						dgSPackages.Items[ i ].Cells[j].BackColor = Color.LightSteelBlue;
					}
					OrderSelectList.Add(dgSPackages.Items[ i ].Cells[ 7 ].Text);
				}
				else
				{
					// Restore it to it's original color
					for(int j=0;j<dgSPackages.Items[ i ].Cells.Count;++j)
					{
						dgSPackages.Items[ i ].Cells[j].BackColor = (Color)OrderGridColorList[i];
					}

				}
			}

		}
		/// <summary>
		/// Adds a client-side click call to OrderItemCheck on each row checkbox.
		/// </summary>
		private void dgSPackages_ItemDataBound( object sender, DataGridItemEventArgs e)
		{
			//Prevent error on first bind
			if(iCounter++ > 0)
			{
				CheckBox objCheckBox;
				objCheckBox = e.Item.Cells[ 0 ].FindControl( "cbxSelection" ) as CheckBox;
				if(objCheckBox != null)
				{
					objCheckBox.Attributes.Add("OnClick","OrderItemCheck(this);");
				}
			}
		}
	}
}
