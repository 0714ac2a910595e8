/*
 * Lets a user move rows of a DataTable between an available list and a selected list by flipping
 * each row's boolean Selected column. The table set through AvailableTable is read through two
 * DataViews: one for Selected = false plus an optional search filter, and one for Selected = true.
 * MultiSelectDataBind binds these views to repAvailable and repSelected. Each select or remove
 * button changes the flag on the chosen rows, accepts the changes, rebuilds and rebinds both
 * views, and stores the table in Session under the key given by SessionName. TotalSelected reads
 * back the count that DisplaySelected writes into lblTotalSelected.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

// DraroRo Namespaces
using DraroRo.PrivoRio;

namespace DraroRo.VELVALIO.Reports.Components
{
	/// <summary>
	/// Summary description for MultiAdvSelect.
	/// </summary>
	public class MultiAdvSelect : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.TextBox txtSearch;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Table tblSearch;
		protected System.Web.UI.WebControls.ImageButton iButSelectAll;
		protected System.Web.UI.WebControls.ImageButton iButRemoveAll;
		protected System.Web.UI.WebControls.ImageButton iButRemove;
		protected System.Web.UI.WebControls.ImageButton iButSelect;
		protected System.Web.UI.WebControls.Button butSearch;
		protected System.Web.UI.WebControls.DataGrid dgSelected;
		protected System.Web.UI.WebControls.Label lblTotalAvailable;
		protected System.Web.UI.WebControls.Label lblAvailableTitle;
		protected System.Web.UI.WebControls.Label lblSelectedTitle;
		protected System.Web.UI.WebControls.Label lblTotalSelected;
		protected System.Web.UI.WebControls.Repeater repSelected;
		protected System.Web.UI.WebControls.DataList dlAvailable;
		protected System.Web.UI.WebControls.Repeater repAvailable;
		protected System.Web.UI.WebControls.Label lblTotalText;

		//Private Variables
		private DataTable dtAvailable = null;
		/// <summary>
		/// Both views stay null until AvailableTable is set with a non-null table;
		/// MultiSelectDataBind checks for null before displaying them.
		/// </summary>
		private DataView dvAvailable = null;
		private DataView dvSelected = null;
		/// <summary>
		/// Row filters over the Selected column, so the table needs a boolean column of that name.
		/// </summary>
		private string SelectedFilter = "Selected = true";
		private string AvailableFilter = "Selected = false";
		/// <summary>
		/// ItemName is the column placed in the search LIKE clause. SessionTxt is the Session key
		/// the table is saved under after each move.
		/// </summary>
		private string ItemName = "";
		private string SessionTxt = "";


		private void Page_Load(object sender, System.EventArgs e)
		{
			// The single select and remove buttons run the client script SelectPostBack before
			// posting back. Their handlers then read the comma-separated row IDs from the
			// SelectList form field.
			this.iButRemove.Attributes.Add("onclick","SelectPostBack('selectedSelect');");
			this.iButSelect.Attributes.Add("onclick","SelectPostBack('availableSelect');");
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
			this.butSearch.Click += new System.EventHandler(this.butSearch_Click);
			this.iButRemoveAll.Click += new System.Web.UI.ImageClickEventHandler(this.iButRemoveAll_Click);
			this.iButRemove.Click += new System.Web.UI.ImageClickEventHandler(this.iButRemove_Click);
			this.iButSelect.Click += new System.Web.UI.ImageClickEventHandler(this.iButSelect_Click);
			this.iButSelectAll.Click += new System.Web.UI.ImageClickEventHandler(this.iButSelectAll_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Programmer Interface
		/// <summary>
		/// Session name for the data.
		/// </summary>
		protected internal string SessionName
		{
			set{SessionTxt = value;}
		}

		/// <summary>
		/// Available search field name. (Used in the SQL query)
		/// </summary>
		protected internal string SearchItemName
		{
			set{ItemName = value;}
		}

		/// <summary> 
		/// Title (Available items search) 
		/// </summary>
		protected internal string Title
		{
			set{this.lblTitle.Text = value;}
		}

		/// <summary> 
		/// Single Button Text
		/// </summary>
		protected internal string ButtonText
		{
			set{this.butSearch.Text = value;}
		}

		/// <summary> 
		/// Available items search criteria.
		/// </summary>
		protected internal string SearchCriteria
		{
			set{this.txtSearch.Text= value;}
			get{return this.txtSearch.Text;}
		}
		
		/// <summary>
		/// Subtitle above the Available Items (ListBox)
		/// </summary>
		protected internal string AvailableSubtitle
		{
			set{this.lblAvailableTitle.Text = value;}
		}

		/// <summary>
		/// Subtitle above the Selected Items (ListBox)
		/// </summary>
		protected internal string SelectedSubtitle
		{
			set{this.lblSelectedTitle.Text = value;}
		}

		/// <summary>
		/// DataTable holding the Available and Selected Records
		/// </summary>
		protected internal DataTable AvailableTable
		{
			get{return this.dtAvailable;}
			// Builds both views at once, so the available view already applies whatever search
			// text is in txtSearch. A null table leaves both views null.
			set
			{
				this.dtAvailable = value;
                this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
                this.dvSelected = this.getDataView(this.dtAvailable, this.SelectedFilter);
			}
		}

		/// <summary>
		/// Total number of values selected.
		/// </summary>
		protected internal int TotalSelected
		{
			// The value reflects the last DisplaySelected call. Empty label text gives 0, and a
			// parse failure is passed to Publish and also gives 0.
			get
			{
				int iSelected = 0;
				if(this.lblTotalSelected.Text.Length > 0)
				{
					try
					{
						iSelected = Convert.ToInt32(this.lblTotalSelected.Text);
					}

					catch(InvalidCastException)
					{
						Publish.PublishMessage("Unable to retrieve selection total from component:" + lblTitle.Text, "ERR", "PLUS Application Reporting");
					}
				
					catch(Exception ex)
					{
						Publish.PublishException(ex, "PLUS Application Reporting");
					}

				}
				return iSelected;
			}
		}

		#endregion

		/// <summary>
		/// The row-state flags keep current and unchanged rows and leave out deleted ones; a null
		/// table gives a null view.
		/// </summary>
		private DataView getDataView(DataTable dtMainTable, string RowFilter)
		{
			DataView dvGetDataR = null;

			if(dtMainTable != null)
				dvGetDataR = new DataView(dtMainTable, RowFilter, null, DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged | DataViewRowState.Added);

			return dvGetDataR;
		}

		private void DisplayAvailable()
		{
			repAvailable.DataSource = this.dvAvailable;
			repAvailable.DataBind();

			// The text contains an HTML non-breaking space entity, so the label must render it as
			// markup.
			lblTotalAvailable.Text =  "Total Available: &nbsp; " + dvAvailable.Count.ToString();
		}

		private void DisplaySelected()
		{
			repSelected.DataSource = this.dvSelected;
			repSelected.DataBind();

			lblTotalSelected.Text = dvSelected.Count.ToString();
		}

		protected internal void MultiSelectDataBind()
		{
			if(this.dvAvailable != null)
				DisplayAvailable();
			if(this.dvSelected != null)
				DisplaySelected();
		}

		/// <summary>
		/// Search text that fails WebUtils.ValidateString or contains an apostrophe is cleared, an
		/// alert is shown, and the list is not rebuilt. Otherwise only the available view is
		/// rebuilt, and the selected list stays as it is.
		/// </summary>
		private void butSearch_Click(object sender, System.EventArgs e)
		{
			string clean = txtSearch.Text;

			// SECURITY
			// Attempt to only allow SQL query search entries
			if(!WebUtils.ValidateString(clean) || clean.IndexOf("'") > -1)
			{
				txtSearch.Text = ""; // Clear Search
				this.Page.RegisterStartupScript("alert", "<script>alert('Invalid search entry.');</script>");
				return;
			}

            this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
			this.DisplayAvailable();
		}

		/// <summary>
		/// Appends a LIKE clause on ItemName when the search box is not blank. For example,
		/// ItemName "Name" and text "abc" give "Selected = false and Name like '%abc%'". Invalid
		/// text is cleared with an alert and only the base filter is returned. The blank check
		/// trims the text, but the untrimmed text is what gets appended.
		/// </summary>
		private string GetAvailableFilter ()
		{
			StringBuilder Filter = new StringBuilder();
			Filter.Append(this.AvailableFilter);
			if(txtSearch.Text.Trim().Length != 0)
			{
				string clean = txtSearch.Text;

				// SECURITY
				// Attempt to only allow SQL query search entries
				if(!WebUtils.ValidateString(clean) || clean.IndexOf("'") > -1)
				{
					txtSearch.Text = ""; // Clear Search
					this.Page.RegisterStartupScript("alert", "<script>alert('Invalid search entry.');</script>");
				}
				else
				{
					Filter.Append(" and ");
					Filter.Append(this.ItemName);
					Filter.Append(" like '%");
					Filter.Append(this.txtSearch.Text);
					Filter.Append("%'");
				}
			}
			return Filter.ToString();
		}

		/// <summary>
		/// Returns "diAvailableS" for the clicked row; otherwise odd rows get "diAvailableA" and
		/// even rows "diAvailable". For example, unclicked row 3 gives "diAvailableA".
		/// </summary>
		private string GetClassName(bool CurrentClickFlag, int RowNumber)
		{
			StringBuilder sbReturnClass = new StringBuilder();
			sbReturnClass.Append("diAvailable");
			if(CurrentClickFlag)
				sbReturnClass.Append("S");
			else
				if(RowNumber % 2 != 0)
				sbReturnClass.Append("A");
			return sbReturnClass.ToString();
		}

		private void iButSelectAll_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			DataRow tmpDataRow = null;
			
			// Once its change is accepted, each row set to Selected drops out of the Selected =
			// false view, so index 0 is always the next row and the loop ends when the view is
			// empty. Because dvAvailable carries the search filter, only rows matching the current
			// search are selected.
			while(this.dvAvailable.Count !=0)
			{
				tmpDataRow = dvAvailable[0].Row;
				tmpDataRow.BeginEdit(); //Begin Editing the data
				tmpDataRow["Selected"]= true; //Select the new added data
				tmpDataRow.EndEdit();//End the data editor
				tmpDataRow.AcceptChanges(); //Accept the changes
			}
			this.dtAvailable.AcceptChanges();

            // Views are rebuilt after the table-wide AcceptChanges and then redisplayed, and the
            // table is saved so Session holds the new selection.
            this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
            this.dvSelected = this.getDataView(this.dtAvailable, this.SelectedFilter);

            this.DisplayAvailable();
            this.DisplaySelected();

            this.Session[this.SessionTxt] = this.dtAvailable;
		}

		private void iButRemoveAll_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			DataRow tmpDataRow = null;
			
			// Same draining loop as select-all. dvSelected has no search filter, so every selected
			// row goes back.
			while(dvSelected.Count !=0)
			{
				tmpDataRow = dvSelected[0].Row;
				tmpDataRow.BeginEdit(); //Begin Editing the data
				tmpDataRow["Selected"]= false;
				tmpDataRow.EndEdit();//End the data editor
				tmpDataRow.AcceptChanges(); //Accept the changes
			}
			this.dtAvailable.AcceptChanges();

            this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
            this.dvSelected = this.getDataView(this.dtAvailable, this.SelectedFilter);

            this.DisplayAvailable();
            this.DisplaySelected();

            this.Session[this.SessionTxt] = this.dtAvailable;			
		}

		private void iButRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// SelectList holds comma-separated IDs: "4,7," yields 4 and 7, and the empty tail is
			// skipped.
			string strSelectList = (string)Request.Form["SelectList"];
			
			//UTILIZED FOR MULTIPLE ROWS BEING SELECTED
			string temp="";
			string CurrentValue;
			DataRow tmpMainDataRow = null;

			int iCompareValue=0;
            DataView dv;
			while(strSelectList.Length !=0)
			{
				iCompareValue = strSelectList.IndexOf(",");
				if(iCompareValue!=-1)
				{
					temp = strSelectList.Substring(0, iCompareValue);
					strSelectList = strSelectList.Substring(iCompareValue +1);
				}
				else
				{
					temp = strSelectList;
					strSelectList = "";
				}
				CurrentValue = temp;
				if(CurrentValue != "")
				{
                    // Apostrophes are doubled so the ID stays inside the quoted literal of the
                    // filter; dv[0] takes the first row with that ID.
                    dv = new DataView(this.dtAvailable, "ID='" + CurrentValue.Replace("'", "''") + "'", null, DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged | DataViewRowState.Added);
					
					tmpMainDataRow = dv[0].Row;
					tmpMainDataRow.BeginEdit(); //Begin Editing the data
					tmpMainDataRow["Selected"]=false;
					tmpMainDataRow.EndEdit();//End the data editor
					tmpMainDataRow.AcceptChanges();
				}//END IF CURRENTVALUE != ""
			}
			this.dtAvailable.AcceptChanges();

            this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
            this.dvSelected = this.getDataView(this.dtAvailable, this.SelectedFilter);

            this.DisplayAvailable();
            this.DisplaySelected();

            this.Session[this.SessionTxt] = this.dtAvailable;
		}

		private void iButSelect_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Mirrors iButRemove_Click, but sets Selected to true for each posted ID.
			string strSelectList = (string)Request.Form["SelectList"];
			
			//UTILIZED FOR MULTIPLE ROWS BEING SELECTED
			string temp="";
			string CurrentValue;
			DataRow tmpMainDataRow = null;

			int iCompareValue=0;
            DataView dv;
			while(strSelectList.Length !=0)
			{
				iCompareValue = strSelectList.IndexOf(",");
				if(iCompareValue!=-1)
				{
					temp = strSelectList.Substring(0, iCompareValue);
					strSelectList = strSelectList.Substring(iCompareValue +1);
				}
				else
				{
					temp = strSelectList;
					strSelectList = "";
				}
				CurrentValue = temp;
				if(CurrentValue != "")
				{
                    dv = new DataView(this.dtAvailable, "ID='" + CurrentValue.Replace("'", "''") + "'", null, DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged | DataViewRowState.Added);
					
					tmpMainDataRow = dv[0].Row;
					tmpMainDataRow.BeginEdit(); //Begin Editing the data
					tmpMainDataRow["Selected"]= true; //Select the new added data
					tmpMainDataRow.EndEdit();//End the data editor
					tmpMainDataRow.AcceptChanges();
				}//END IF CURRENTVALUE != ""
			}
			this.dtAvailable.AcceptChanges();

            this.dvAvailable = this.getDataView(this.dtAvailable, this.GetAvailableFilter());
            this.dvSelected = this.getDataView(this.dtAvailable, this.SelectedFilter);

            this.DisplayAvailable();
            this.DisplaySelected();

            this.Session[this.SessionTxt] = this.dtAvailable;
		}
	}
}
