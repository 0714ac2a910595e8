using System;
using System.Configuration; 
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DraroRo.VELVALIO.Reports.Components;
using DraroRo.PrivoRio;

namespace DraroRo.VELVALIO.Reports
{
	/// <summary>
	/// Report viewer. The result table is cached in session under "ResultTable" plus the deploy id
	/// held in lblCID.
	/// </summary>
	public class Reports : System.Web.UI.Page
	{
		protected Header UCHeader = new Header();
		protected Footer UCFooter = new Footer();
		protected System.Web.UI.WebControls.DataGrid dgReports;
		
		/// <summary>
		/// These settings are read when the page object is built. A missing key throws on ToString,
		/// and a non-numeric timeout throws FormatException.
		/// </summary>
		string SQLConnString = ConfigurationSettings.AppSettings["plus"].ToString(); 
		Reporting ReportObj = null;
		int Report_ID = 0;
		protected System.Web.UI.WebControls.Label lblCID;
		UserProfile UserObj = null; 	//user session variables
		DataView dvReports = null;	//datatable for grid
		protected System.Web.UI.WebControls.Label SortColumn;
		protected System.Web.UI.WebControls.Label SortOrder;
		string Title = "";			//Holds the Title of the report for export purpose
		DataTable dtReports = null;		//Holds the data returned from the database 
		bool ReadNew = false;			//If change in Title, read Session variables again
		protected System.Web.UI.WebControls.Label lblReportDate;
		int ConnTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportConnTimeout"].ToString());
		int CmdTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportCmdTimeout"].ToString());
		string BrowserTimeFormat = "";

		//----------------------------------------------------------------------------------------
		//Page_Load
		//----------------------------------------------------------------------------------------
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			//The Footer eventhanlders are assigned for when the footer control button are clicked
			//----------------------------------------------------------------------------------
			UCFooter.ViewPrintClick += new Components.lbutViewPrint_Delegate(this.UCFooter_ViewPrintClick);
            UCFooter.ExportToFile += new Components.btnExport_Delegate(this.UCFooter_ExportToFile);
			UCFooter.CloseClick +=new Components.btnClose_Delegate(this.UCFooter_CloseClick);
			// Both the local and the UTC choice go to one handler, which reads
			// PLUSLocalTimeSelected.
			UCFooter.SelPLUSLocalChanged +=new Components.SelPLUSLocal_Delegate(this.UCFooter_DisplayDateChanged);
			UCFooter.SelPLUSUTCChanged +=new Components.SelPLUSUTC_Delegate(this.UCFooter_DisplayDateChanged);

			//Grid Sorting: This handles the sorting of the grid
			//----------------------------------------------------------------------------------
			dgReports.SortCommand += new DataGridSortCommandEventHandler(this.dgReports_SortCommand);
			
			// Must run before the security check and before any session key is built, because it
			// fills lblCID on the first load.
			ReadNew = GetUserProfile();

			// Check Security
			if (!UserObj.CheckSecurityAccess("Reports Configuration Page"))
			{
				// Server.Transfer ends the current response, so the return is only a guard.
				Server.Transfer("/ErrorMessages/AccessDenied.aspx");
				return;
			}

			ReportObj = new Reporting(SQLConnString,ConnTimeout,CmdTimeout);
			Report_ID = WebUtils.QSGetInt32Value("ID", Request.QueryString);
			// Hidden, but its text stays in view state and is reused as the session key suffix on
			// postbacks.
			lblCID.Visible = false;
            
			// Uses the parent culture: for "en-US" that is "en".
			Title = ReportObj.GetReportListTitle(Report_ID, System.Globalization.CultureInfo.CurrentCulture.Parent.LCID);
			UCHeader.SetDefaults("Application Reporting",Title,ReportObj.TitleImage);
			UCHeader.DateTimeVisible = true;

			UCFooter.GenerateButtonEnable = false;		// true=show, false=hide
			UCFooter.ViewPrintableLinkEnable = true;
			UCFooter.ExportButtonEnable = true;
			UCFooter.ExportButtonAltText = "Export the selected report.";
			UCFooter.CloseButtonEnable = true;
			UCFooter.CloseButtonAltText = "Close the report window.";
			
			try
			{
				//Building the String Format for the report date.
				System.Globalization.CultureInfo ci1 = new System.Globalization.CultureInfo(Request.ServerVariables["HTTP_ACCEPT_LANGUAGE"].ToString());
				BrowserTimeFormat = ci1.DateTimeFormat.ShortDatePattern.ToString() + " " + ci1.DateTimeFormat.LongTimePattern.ToString();
			}
			catch
			{
				BrowserTimeFormat = "";
			}

			//Initially show the grid control
			if (!Page.IsPostBack)
			{
				UCFooter.ViewPrintableLinkTitle = "View Printable";
				UCFooter.ViewPrintableLinkAltText = "Click to display the report in a HTML printable format.";
			}
			

			#region Retrieving the SQL Data and binding it to a datagrid
			// Queries again on the first load or when the session has lost the cached table. Other
			// postbacks reuse the session copy.
			if (!Page.IsPostBack || Session["ResultTable" + lblCID.Text] == null)
			{
                if (Session["ResultTable" + lblCID.Text] != null)
                {
                    Session.Remove("ResultTable" + lblCID.Text);
                }
				
			dtReports = ReportObj.GetReport(Report_ID, lblCID.Text,Session["Contact_ID"].ToString());
							
			if (dtReports!=null)
			{
				// The grid shows a converted copy; the session keeps the unconverted table, so
				// each UTC or local switch starts from the original values.
				dvReports = new DataView(UpdateDateTime(dtReports,UCFooter.PLUSLocalTimeSelected) ,null, null, DataViewRowState.CurrentRows);		
				dgReports.DataSource = dvReports;
			}
			else
				dgReports.DataSource = null;

			//Having the complete recordset stored
			Session.Add("ResultTable" + lblCID.Text, dtReports);
			
			//Binding the grid to the datasource for display
			dgReports.DataBind();
			
			//Get 1st column name for default Sorting.  Always ASC during 1st sort.
			if ((dtReports != null && dtReports.Columns.Count > 0))
			{	
				// The default sort is the first column ascending. It is set only on this path, and
				// postbacks keep the labels' view-state values.
				SortColumn.Text = dtReports.Columns[0].ColumnName;
				SortOrder.Text = "ASC";
			}
			// Set once, so later postbacks keep showing the time the report was first built.
			if (lblReportDate.Text=="")
			{
				//Now display the All the latest report date that was recevied from the database.
				lblReportDate.Text = "Report created: " + (DateTime.Now).ToString(BrowserTimeFormat);
			}
			}
			#endregion

            UCHeader.DateTimeText = lblReportDate.Text;
		}

		//----------------------------------------------------------------------------------------
		//Assigning the all the System handlers
		//----------------------------------------------------------------------------------------
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//-----------------------------------------------------------------------------------------------
		//GetUserProfile      
		//-----------------------------------------------------------------------------------------------
		bool GetUserProfile()
		{			
			// This local hides the field. It returns true when lblCID was first filled or a new
			// profile was stored.
			bool ReadNew = false;
			//this is when report is processing
			if (lblCID.Text.Length == 0)
			{				
				//Get User Object
				UserObj = (UserProfile)Session["UserObj"]; 

				//User Account Not setup yet, lets create it
				if(UserObj == null)
				{
					// Needs Account_ID and Contact_ID in session, or ToString throws.
					UserObj = new UserProfile(Session["Account_ID"].ToString(), Session["Contact_ID"].ToString(),SQLConnString);
					//Add the session
					Session.Add("UserObj", UserObj);
				}
				//We have a deploy_id for this session, assign it to the controlname CID
				lblCID.Text = UserObj.DeployID.ToString();
				ReadNew = true;
			}
			else
			{
				//Get User Object
				UserObj = (UserProfile)Session["UserObj"]; 

				//User Account Not setup yet, lets create it
				if(UserObj == null)
				{
					UserObj = new UserProfile(Session["Account_ID"].ToString(), Session["Contact_ID"].ToString(),SQLConnString);
					try
					{
						// After the session lost the profile, the deploy id saved in the page is
						// put back. Text that is not a number keeps the profile's own id instead.
						UserObj.DeployID = Convert.ToInt32(lblCID.Text);
					}
					catch(Exception)
					{
						lblCID.Text = UserObj.DeployID.ToString();
					}
					finally
					{
						//Add the session
						Session.Add("UserObj", UserObj);
						ReadNew = true;
					}
				}
				else
				{
					//The cross matched 				
					if (lblCID.Text!= UserObj.DeployID.ToString()) 
					{
						// The page's deploy id overrides the one stored in the session profile.
						UserObj.DeployID = Convert.ToInt32(lblCID.Text);
						Session["UserObj"] = UserObj;
					}
				}			
			}	
			return ReadNew;
		}

		//-----------------------------------------------------------------------------------------------
		//UpdateDateTime      
		//-----------------------------------------------------------------------------------------------
		private DataTable UpdateDateTime(DataTable dt, bool UseLocal)
		{
			// Create New DataSet
			DataTable dtData = dt.Copy();
			bool bDate = false;
			
			if (dtData!=null)
			{
				for (int i=0; i < dtData.Columns.Count; i++)
				{
					DataColumn dc = dtData.Columns[i];
					if (dc.DataType == typeof(System.DateTime))
					{
						bDate = true;
						if (UseLocal)
						{
							for (int j=0; j < dtData.Rows.Count; j++)
							{
								try
								{
									// DBNull gives "" here, so empty cells are skipped.
									if (dtData.Rows[j][dc].ToString()!="")
									{
										DateTime dte = (DateTime) dtData.Rows[j][dc];
										// Uses the server's time zone, and an Unspecified kind is
										// treated as UTC. For example, on a server at UTC+2, 10:00
										// becomes 12:00.
										dtData.Rows[j][dc] = dte.ToLocalTime();
									}
								}
								catch
								{
									Publish.PublishMessage("Cannot convert value '" + dtData.Rows[j][dc].ToString() + "' to DateTime", "WARN");
								}
							}
						}
					}
				}
			}
			if (bDate == true)
			{
				// The date type selector is shown whenever any DateTime column exists, even when
				// UseLocal is false.
				UCFooter.DateTypeSelectionEnable = true;
			}
			return dtData;
		}

		//-----------------------------------------------------------------------------------------------
		//UCFooter_ViewPrintClick      
		//-----------------------------------------------------------------------------------------------
		private void UCFooter_ViewPrintClick(object sender, System.EventArgs e)
		{
			// The link title itself records the current mode: "View Grid" means the printable view
			// is showing.
			if (UCFooter.ViewPrintableLinkTitle != "View Grid")
			{
				UCFooter.ViewPrintableLinkTitle = "View Grid";
				UCFooter.SetFooterTableClass = 1;
				UCFooter.ViewPrintableLinkAltText = "Click to display the report in a grid format.";
				RegisterStartupScript("swap","<script>SwapPrintDiv();</script>");				
				RegisterStartupScript("swapFooter","<script>SwapFooterDiv();</script>");
			}
			else
			{
				UCFooter.ViewPrintableLinkTitle = "View Printable";
				UCFooter.SetFooterTableClass = 0;
				UCFooter.ViewPrintableLinkAltText = "Click to display the report in a HTML printable format.";
			}
		}

		//--------------------------------------------------------------------------------------------
		//UCFooter_ExportToFile      
		//--------------------------------------------------------------------------------------------
		private void UCFooter_ExportToFile(object sender, System.EventArgs e)
		{
			//Three methods for exporting: CSV, Excel or XML
			Export Exp = new Export();
			DataTable dtResult = (DataTable) Session["ResultTable" + lblCID.Text];
			if (dtResult != null)
			{
				// Exports use the current sort labels and the same local or UTC choice as the
				// grid. Index 0 gives CSV, 1 Excel and 2 XML; any other index exports nothing.
				DataView dv = new DataView(UpdateDateTime(dtResult,UCFooter.PLUSLocalTimeSelected),"",SortColumn.Text + " " + SortOrder.Text,DataViewRowState.CurrentRows);	
				
                switch (UCFooter.ExportButtonIndex)
                {
                    case 0:
                        Exp.CreateCSVDoc(dv, Title + ".csv");
                        break;

                    case 1:
                        Exp.CreateExcelDoc(dv, Title + ".xls");
                        break;

                    case 2:
                        Exp.CreateXMLDoc(dv, Title + ".xml");
                        break;
                    
                }
			}
		}

		//--------------------------------------------------------------------------------------------
		//UCFooter_CloseClick      
		//--------------------------------------------------------------------------------------------
		private void UCFooter_CloseClick(object sender, System.EventArgs e)
		{
			try
			{
				//Removing temp tables created for this instance
				ReportObj.ClearTemp(int.Parse(lblCID.Text));
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex);
			}

			try
			{
				//Removing the profile from where the user is getting redirected
				if(Session["ResultTable" + lblCID.Text] != null)
					Session.Remove("ResultTable" + lblCID.Text);
							
				if(Session["MultiAdvSelect_Packages" + lblCID.Text] != null)
					Session.Remove("MultiAdvSelect_Packages" + lblCID.Text);
		
				if(Session["MultiAdvSelect_Groups" + lblCID.Text] != null)
					Session.Remove("MultiAdvSelect_Groups" + lblCID.Text);

				if(Session["MultiAdvSelect_Computers" + lblCID.Text] != null)
					Session.Remove("MultiAdvSelect_Computers" + lblCID.Text);

				if(Session["DualDateTime_StartEnd" + lblCID.Text] != null)
					Session.Remove("DualDateTime_StartEnd" + lblCID.Text);
				
				if(Session["MultiAdvSelect_Vuls" + lblCID.Text] != null)
					Session.Remove("MultiAdvSelect_Vuls" + lblCID.Text);

				// This key carries a trailing space and must match the writer's key exactly.
				if(Session["SelectedReport " + lblCID.Text] != null)
					Session.Remove("SelectedReport " + lblCID.Text);

				if(Session[lblCID.Text] != null)
					Session.Remove(lblCID.Text);
				
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex);
			}
		}

		//-------------------------------------------------------------------------------------------
		//dgReports_SortCommand      
		//-------------------------------------------------------------------------------------------
		private void dgReports_SortCommand(object source, DataGridSortCommandEventArgs e)
		{
			DataTable dt = (DataTable) Session["ResultTable" + lblCID.Text];
			
			if (dt!=null)
			{
				//This is to store the Sort Query Constraint
				string SortVariable = e.SortExpression.ToString();

				//The following IF/ELSE logic checks for the Sortcolumn and SortOrder Flag and sets toggle between ASC and DESC
				if (e.SortExpression.ToString() == SortColumn.Text)
				{
					if (SortOrder.Text == "ASC")
					{
						//Build the Sort Variable
						SortVariable = e.SortExpression.ToString() + " DESC";

						//update the SortOrder
						SortOrder.Text = "DESC";
					}
					else
					{
						//Build the Sort Variable
						SortVariable = e.SortExpression.ToString() + " ASC";

						//update the SortOrder
						SortOrder.Text = "ASC"; 
					}
				}
				else
				{
					//Build the Sort Variable
					SortVariable = e.SortExpression.ToString() + " ASC";

					//update the SortOrder
					SortOrder.Text = "ASC";
				}

				//Finally update the textbox to send the upated value to the session to sort next time user clicks
				SortColumn.Text = e.SortExpression.ToString();

				DataView DV = new DataView(UpdateDateTime(dt,UCFooter.PLUSLocalTimeSelected));
				DV.Sort = SortVariable;		//Sort the data 'on the fly'
				dgReports.DataSource = DV;
				dgReports.DataBind();
			}
			
			if (UCFooter.ViewPrintableLinkTitle=="View Grid")
			{
				// The printable layout is applied by client script only when registered, so a
				// postback in printable mode must register it again.
				RegisterStartupScript("swap","<script>SwapPrintDiv();</script>");
				RegisterStartupScript("swapFooter","<script>SwapFooterDiv();</script>");
			}
		}

		//--------------------------------------------------------------------------------------------
		//DateTypeSelectionIndexChanged      
		//--------------------------------------------------------------------------------------------
		private void UCFooter_DisplayDateChanged(object sender, System.EventArgs e)
		{
			try
			{
				//Storing the Resulting data from the SQL DB
				DataTable dt = (DataTable) Session["ResultTable" + lblCID.Text];

				//Storing the user selected sort combination
				string SortVariable = SortColumn.Text + " " + SortOrder.Text;	

				if (dt!=null)
				{
					DataView DV = new DataView(UpdateDateTime(dt,UCFooter.PLUSLocalTimeSelected));
					DV.Sort = SortVariable;		//Sort the data 'on the fly'
					dgReports.DataSource = DV;
					dgReports.DataBind();
				}

				if (UCFooter.ViewPrintableLinkTitle=="View Grid")
				{
					RegisterStartupScript("swap","<script>SwapPrintDiv();</script>");
					RegisterStartupScript("swapFooter","<script>SwapFooterDiv();</script>");
				}
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex, "Report Sorting");
			}
		}
	}		//End of the Report Class
}
