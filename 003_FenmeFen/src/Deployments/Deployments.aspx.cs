/*
 * Checks the signed-in contact's access rights, fills a grid from a stored procedure filtered by
 * account, contact and language, and lets the user sort, page and choose which columns show.
 * Page_Load builds Variables from Application and Session, runs CheckSecurity, and redirects
 * unless deployment access was granted. On the first request it resets the Session sort state,
 * loads the grid and builds the column checklist. Later, the sort, page and column-update handlers
 * each call PreparePage to refill and rebind the grid. Column visibility is stored per contact as
 * a string with one 'y' or 'n' for each headed column.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using ZaltaRix;
using System.Text;

namespace Deployments
{
	/// <summary>
	/// Page used to view deployed configuration management configurations or deploy an item.
	/// </summary>
	public class DeploymentPage : System.Web.UI.Page
	{
		#region controls
		protected System.Web.UI.WebControls.DataGrid dgDeployments;
		protected System.Web.UI.WebControls.Literal ltlPackagesLabel;
		protected System.Web.UI.WebControls.CheckBoxList cblConfig;
		protected System.Web.UI.WebControls.Button brnConfigUpdate;
		protected System.Web.UI.HtmlControls.HtmlInputHidden txtConfigureState;
		protected System.Web.UI.HtmlControls.HtmlInputButton btnConfig;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divConfig;
		protected System.Web.UI.WebControls.Literal lit;
		#endregion

		#region private members
		protected System.Data.SqlClient.SqlDataAdapter daDeployments;
		protected dsDeployments dsDeploy;
		protected System.Data.SqlClient.SqlCommand sqlCmd;
		ZaltaRix.Variables v;
		System.Data.SqlClient.SqlConnection sqlConn;
		string AccountId;
		string ContactId;
		int LangId;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The connection and IDs are copied into fields so every later step on this request
			// shares them.
			v = new Variables(this.Application, this.Session);
			sqlConn = v.Connection;
			AccountId = v.AccountId;
			ContactId = v.ContactId;
			LangId = v.LangId;

			// Check if you can get to this page
			this.CheckSecurity();
			
			// Only CheckSecurity sets this flag, and it starts false, so a contact with no
			// granting row is redirected.
			if(this.CanAccessDeployments)
			{
				if(IsPostBack == false)
				{
					// Get passed in parameters
					Initialize();

					// Load table widths and tool tips
					PreparePage();
					// GenerateConfig appends checklist items, so it belongs only on the first
					// request.
					GenerateConfig();
				}
				// Runs on every request so the panel's visibility follows the hidden field's
				// current value.
				SetDiv();
			}
			else
			{
				// User does not have access to deployments
				Response.Redirect("/ErrorMessages/InvalidAccess.asp", true);
			}
		}

		private bool CanAccessDeployments = false;
		private bool CanAccessPackages = false;

		#region initialization
		void Initialize()
		{
			// Convert.ToInt32 returns 0 for a missing query value, so an absent LangID keeps the
			// session language; a non-numeric value throws FormatException.
			int tempLangId = Convert.ToInt32(Request.QueryString["LangID"]);
			if(tempLangId!=0)
			{
				v.LangId = tempLangId;
			}
			// SortDescending must be set before it is first read, because its getter unboxes the
			// Session entry.
			this.SortDescending=false;
			this.SortExpression="";
			this.txtConfigureState.Value = "0";
		}

		/// <summary>
		/// Reads rows of Control, Dest_Page and Access for the contact. Only rows whose Control is
		/// "Access" matter, and Dest_Page decides which flag is set. A later row for the same
		/// destination overwrites an earlier one.
		/// </summary>
		void CheckSecurity()
		{
			// first things first, don't let them in unless they can access deployments
			sqlConn.Open();
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandText = "spUS_GetAccessRights";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			System.Data.SqlClient.SqlParameter myParm = new System.Data.SqlClient.SqlParameter("@Contact_ID",System.Data.SqlDbType.NVarChar);
			myParm.Value = ContactId;
			cmd.Parameters.Add(myParm);
			myParm = new System.Data.SqlClient.SqlParameter("@Page",System.Data.SqlDbType.NVarChar);
			myParm.Value = "Global Deployments";
			cmd.Parameters.Add(myParm);
			System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
			while(dr.Read())
			{
				string ctrl = dr.GetString(dr.GetOrdinal("Control"));
				string destPage = dr.GetString(dr.GetOrdinal("Dest_Page"));
				// Any nonzero 16-bit value grants access.
				bool bAccess = dr.GetInt16(dr.GetOrdinal("Access")) != 0;

				switch(ctrl)
				{
					case "Access":
						switch(destPage)
						{
							case "Global Deployments":
								this.CanAccessDeployments = bAccess;
								break;
							case "Packages":
								this.CanAccessPackages = bAccess;
								break;
							default:
								Trace.Write("Deployments page: Access not honored to page '" + destPage + "'");
								break;
						}
						break;
				}
			}
			dr.Close();
			sqlConn.Close();
		}

		/// <summary>
		/// Builds a default of one 'y' per column with non-empty header text, then pads the stored
		/// value to that length. For example, five headed columns give "yyyyy", and a stored "yn"
		/// becomes "ynyyy", so columns missing from the stored string start visible.
		/// </summary>
		private void GenerateConfig()
		{
			// Count the number of columns
			int count = 0;
			foreach(DataGridColumn c in dgDeployments.Columns)
			{
				if(c.HeaderText.Length > 0)
					count++;
			}

			// Populate the state string
			StringBuilder cfgString = new StringBuilder(new string('y', count));

			// Format state data and set control's state
			sqlConn.Open();
			UserConfig cfg = new UserConfig(sqlConn, ContactId);
			string state = cfg.GetValue("DeployCols", cfgString.ToString());
			sqlConn.Close();

			// parse the configuration string for the control state
			int remains = count - state.Length;
			// A stored string longer than count is not trimmed; its extra characters are never
			// read.
			if(remains > 0)
			{
				// Populate the string
				string filler = new string('y', remains);
				state += filler;
			}

			// Set state of configuration
			int j = 0;
			// i counts state characters, one per headed column; j counts all grid columns.
			// Headerless columns therefore use no character and keep their designer visibility.
			int i = 0;
			// Loop through all the columns
			foreach(DataGridColumn c in this.dgDeployments.Columns)
			{
				// Don't modify columns without visible headers
				if(c.HeaderText.Length > 0)
				{
					bool isVis = state[i] == 'y';
					ListItem li = new ListItem(c.HeaderText);
					li.Selected = isVis;
					// Make all columns not selected invisible, all selected visible
					this.dgDeployments.Columns[j].Visible = isVis;
					this.cblConfig.Items.Add(li);
					i++;
				}
				j++;
			}
		}

		/// <summary>
		/// Each checklist item is matched to the first grid column with the same header text. That
		/// column's visibility is set, and a character is appended in checklist order. An item with
		/// no matching header adds no character.
		/// </summary>
		private void SetConfig()
		{
			int iChar = 0;
			System.Text.StringBuilder cfgString = new StringBuilder(this.cblConfig.Items.Count);
			foreach(ListItem li in this.cblConfig.Items)
			{
				string name = li.Text;
				bool selected = li.Selected;
				int iCol = 0;

				// Find this column
				foreach(DataGridColumn c in this.dgDeployments.Columns)
				{
					if(c.HeaderText == name)
					{
						// set this column's visibility
						this.dgDeployments.Columns[iCol].Visible = selected;
						cfgString.Append(selected ? 'y' : 'n');
						break;
					}
					// inc col. counter
					iCol++;
				}
				iChar++;
			}
			// Save configuration
			sqlConn.Open();
			UserConfig cfg = new UserConfig(sqlConn, ContactId);
			// Writes under the same key that GenerateConfig reads, with the connection open around
			// the call.
			cfg["DeployCols"] = cfgString.ToString();
			sqlConn.Close();
		}

		private void SetDiv()
		{
			// "0" means closed; any other value shows the panel.
			if(this.txtConfigureState.Value == "0")
			{
				this.btnConfig.Value = "Configure";
				this.divConfig.Style["DISPLAY"] = "none";
			}
			else
			{
				this.btnConfig.Value = "Close Configure";
				this.divConfig.Style["DISPLAY"] = "block";
			}
		}
		#endregion

		/// <summary>
		/// Property referring to the sort expression used when sorting
		/// a datagrid.
		/// </summary>
		protected string SortExpression
		{
			// Returns null if the Session entry was never set.
			get { return (string)this.Session["SortExpression"]; }
			set { this.Session["SortExpression"] = value; }
		}

		protected bool SortDescending
		{
			// The cast fails if the Session entry was never set, which is why Initialize sets it
			// on first load.
			get { return (bool)this.Session["SortDescending"]; }
			set { this.Session["SortDescending"] = value; }
		}

		#region page functions
		/// <summary>
		/// Prepares the deployments results display
		/// </summary>
		private void PreparePage()
		{
			// Set the packages label
			SetPackagesLabel();

			// Prepare data
			GetDeploymentDataset();

			// Load the deployment grid
			LoadDeployments();
		}

		private void SetPackagesLabel()
		{
			// The tab is a link only when packages access was granted; otherwise it is plain text.
			ltlPackagesLabel.Text = CanAccessPackages ? "<a class=\"TabLink\" href=\"/default.asp?page=pkg\" target=\"_top\">Available Packages</a>" : "<span class=\"TabLink\">Available Packages</span>";
		}

		private void GetDeploymentDataset()
		{
			// Parameters are rebound on each call. Fill opens and closes the connection itself
			// because it is closed at this point.
			this.sqlCmd.Connection = this.sqlConn;
			this.sqlCmd.Parameters["@Account_ID"].Value = this.AccountId;
			this.sqlCmd.Parameters["@Contact_ID"].Value = this.ContactId;
			this.sqlCmd.Parameters["@LangID"].Value = this.LangId;
			this.daDeployments.Fill(this.dsDeploy, this.dsDeploy.Tables[0].TableName);
		}

		/// <summary>
		/// Populates the deployments grid, sorting data if necessary.
		/// </summary>
		private void LoadDeployments()
		{
			// SortExpression is used as a format string whose {0} receives the direction. For
			// example, "Name{0}" with descending set gives "Name DESC". An expression with no
			// placeholder ignores the direction, and an empty one leaves the view unsorted.
			string sortBy = String.Format(this.SortExpression, 
				this.SortDescending ? " DESC" : "");

			// create a data view on the datatable to load to grid
			DataView dv = new DataView();
			dv.Table = this.dsDeploy.Tables[0];
			dv.AllowDelete = false;
			dv.AllowEdit = false;
			dv.AllowNew = false;
			if(sortBy.Length > 0) dv.Sort = sortBy;

			this.dgDeployments.DataSource = dv;
			this.dgDeployments.DataBind();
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.sqlCmd = new System.Data.SqlClient.SqlCommand();
			this.daDeployments = new System.Data.SqlClient.SqlDataAdapter();
			this.dsDeploy = new Deployments.dsDeployments();
			((System.ComponentModel.ISupportInitialize)(this.dsDeploy)).BeginInit();
			this.dgDeployments.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgDeployments_PageIndexChanged);
			this.dgDeployments.SortCommand += new System.Web.UI.WebControls.DataGridSortCommandEventHandler(this.dgDeployments_SortCommand);
			this.dgDeployments.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgDeployments_ItemDataBound);
			this.brnConfigUpdate.Click += new System.EventHandler(this.brnConfigUpdate_Click);
			// 
			// sqlCmd
			// 
			this.sqlCmd.CommandText = "dbo.[spTasks_GetList]";
			this.sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
			this.sqlCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
			this.sqlCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Contact_ID", System.Data.SqlDbType.NVarChar, 36));
			this.sqlCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Account_ID", System.Data.SqlDbType.NVarChar, 36));
			this.sqlCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@LangID", System.Data.SqlDbType.Int, 4));
			// 
			// daDeployments
			// 
			this.daDeployments.SelectCommand = this.sqlCmd;
			// 
			// dsDeploy
			// 
			this.dsDeploy.DataSetName = "dsDeployments";
			this.dsDeploy.Locale = new System.Globalization.CultureInfo("en-US");
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.dsDeploy)).EndInit();

		}
		#endregion

		private void dgDeployments_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index must be set before PreparePage rebinds the grid.
			this.dgDeployments.CurrentPageIndex = e.NewPageIndex;
			PreparePage();
		}

		private void dgDeployments_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
		{
            // Choosing a new column starts ascending; choosing the same column again flips the
            // direction.
            if(this.SortExpression != e.SortExpression)
                this.SortDescending = false;
            else
                this.SortDescending = !this.SortDescending;
            this.SortExpression = e.SortExpression;

			PreparePage();
		}

		private void brnConfigUpdate_Click(object sender, System.EventArgs e)
		{
			SetConfig();
			// SetConfig runs first so the chosen visibility is saved and applied before the grid
			// is rebound.
			PreparePage();
		}

		private void dgDeployments_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Header, footer and pager rows are skipped.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				// Expects the first control in cell 0 to be a LiteralControl. Its text becomes a
				// checkbox whose id and value come from cell 1's text. All checkboxes share the
				// name "cbxdata", so the checked values post together under one field.
				LiteralControl c = (LiteralControl)e.Item.Cells[0].Controls[0];
				string id = e.Item.Cells[1].Text;
				string checkBoxHtml = @"<input type=""checkbox"" id=""cbx" + id + @""" name=""cbxdata"" value=""" + id  + @""">";
				c.Text = checkBoxHtml;
			}
		}
	}
}
