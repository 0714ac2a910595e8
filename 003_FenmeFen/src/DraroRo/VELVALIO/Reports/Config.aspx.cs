/*
 * Shows the parameter editor for one report and saves the chosen values. Each request loads the
 * user profile from session, checks access, reads the report id from the query string and loads
 * that report's parameter list. One selector or date control is shown for the selected parameter.
 * Selections are cached in session under keys built from a base name plus the lblCID text, and
 * cleared when the report id changes. GetUserProfile must run before ValidateSessionInfo and the
 * display methods because lblCID.Text is part of every session key. Generate turns the cached
 * tables into CSV, saves them and redirects to Reports.aspx.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;

using DraroRo.PrivoRio;
using DraroRo.VELVALIO.Reports.Components;

namespace DraroRo.VELVALIO.Reports
{
	public class Config : System.Web.UI.Page
	{
		protected DraroRo.VELVALIO.Reports.Components.Header UCHeader = new DraroRo.VELVALIO.Reports.Components.Header();
		protected DraroRo.VELVALIO.Reports.Components.Footer UCFooter = new DraroRo.VELVALIO.Reports.Components.Footer();
		protected System.Web.UI.WebControls.DataList dlReports;
 
		protected DraroRo.VELVALIO.Reports.Components.MultiAdvSelect MultiAdvSelect1 = new DraroRo.VELVALIO.Reports.Components.MultiAdvSelect();
		protected DraroRo.VELVALIO.Reports.Components.MultiAdvSelect MultiAdvSelect2 = new DraroRo.VELVALIO.Reports.Components.MultiAdvSelect();
		protected DraroRo.VELVALIO.Reports.Components.MultiAdvSelect MultiAdvSelect3 = new DraroRo.VELVALIO.Reports.Components.MultiAdvSelect();
		protected DraroRo.VELVALIO.Reports.Components.MultiAdvSelect MultiAdvSelect4 = new DraroRo.VELVALIO.Reports.Components.MultiAdvSelect();
		protected DraroRo.VELVALIO.Reports.Components.MultiAdvSelect MultiAdvSelect5 = new DraroRo.VELVALIO.Reports.Components.MultiAdvSelect();
		protected DraroRo.VELVALIO.Reports.Components.DualDateTime DualDateTime1 = new DraroRo.VELVALIO.Reports.Components.DualDateTime();
		protected System.Web.UI.WebControls.DataList dlParamList;
		protected System.Web.UI.WebControls.Label lblParamID;
		protected System.Web.UI.WebControls.Label lblCID;
		protected System.Web.UI.WebControls.Label lblTotalSelected;

		/// <summary>
		/// Read when the page object is built; a missing key fails in ToString with
		/// NullReferenceException, and a non-numeric timeout makes Convert.ToInt32 throw
		/// FormatException.
		/// </summary>
		string SQLConnString = ConfigurationSettings.AppSettings["plus"].ToString();

		int ConnTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportConnTimeout"].ToString());
		int CmdTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportCmdTimeout"].ToString());
		Reporting ReportObj = null;
		int Report_ID = 0;
		string Title = "";
		DataTable ParamsTable = null;
		UserProfile UserObj = null;

		//used in the generation of the session variables
		private const string PkgsSessionBase = "MultiAdvSelect_Packages";
		/// <summary>
		/// Each base is suffixed with lblCID.Text to form a session key, so CID "7" gives
		/// "MultiAdvSelect_Groups7"; ValidateSessionInfo and UCFooter_GenerateClick depend on the
		/// same suffix.
		/// </summary>
		private const string GroupsSessionBase = "MultiAdvSelect_Groups";
		private const string CompsSessionBase = "MultiAdvSelect_Computers";
		private const string DateSessionBase = "DualDateTime_StartEnd";
		private const string VulsSessionBase = "MultiAdvSelect_Vuls";
		private const string DeploySessionBase = "MultiAdvSelect_Deploy";

		private void Page_Load(object sender, System.EventArgs e)
		{
			bool BlnCIDWasEmpty = false;
			// A new page instance is created for every request, so the footer subscription has to
			// be made again on each load.
			UCFooter.GenerateClick += new butGenerate_Delegate( UCFooter_GenerateClick ) ;

			// True when the CID label had to be filled or the profile rebuilt; the display methods
			// then query the database again instead of reusing cached tables.
			BlnCIDWasEmpty = GetUserProfile();

			if(UserObj.CheckSecurityAccess("Reports Configuration Page") == false)
			{
				// Server.Transfer ends the current request by throwing ThreadAbortException, so
				// the return is only a guard.
				Server.Transfer("/ErrorMessages/AccessDenied.aspx");
				return;
			}

			ReportObj = new Reporting(SQLConnString, ConnTimeout, CmdTimeout);

			Report_ID = WebUtils.QSGetInt32Value("ID", Request.QueryString );

			lblCID.Visible = false;
			// Parent gives the neutral culture, so "en-US" becomes "en" with LCID 9; the invariant
			// culture is its own parent, with LCID 127.
			Title = ReportObj.GetReportListTitle(Report_ID, System.Globalization.CultureInfo.CurrentCulture.Parent.LCID);

			ParamsTable = ReportObj.GetReportParameterList(Report_ID); 

			UCHeader.SetDefaults("Application Reporting", Title + " Parameters:", ReportObj.TitleImage);
			UCFooter.GenerateButtonEnable = true;
			UCFooter.GenerateButtonTitle = "Generate";
			UCFooter.ExportButtonEnable = false;

			// Has to follow GetUserProfile because the session keys it checks use lblCID.Text.
			ValidateSessionInfo();

			if(!Page.IsPostBack)
			{
				if(ParamsTable.Rows.Count > 0)
				{	
					DisplayParamList(0);
				}
				else
				{
					// With no parameter rows, the list is bound without a selection and
					// SelectedIndex stays -1.
					DisplayParamList();
				}

				lblParamID.Text = dlParamList.SelectedIndex.ToString();
				// DisplayParamList(0) has already shown the control without a reload; this call
				// runs it again with the flag, so a freshly filled CID fetches new data.
				DetermineControlToDisplay(BlnCIDWasEmpty);  //read from data base if CID was empty
			}
			else
			{
				//check the Request.Form string for our controls
				string RequestString = Request.Form.ToString();

				// The display is rebuilt only when a posted field name contains "MultiAdvSelect",
				// meaning a selector control posted back; parameter clicks are handled in
				// dlParamList_ItemCommand.
				if(RequestString.IndexOf("MultiAdvSelect") != -1)
				{
					DetermineControlToDisplay(BlnCIDWasEmpty);  //read from data base if CID was empty
				}
			}
			lblTotalSelected.Visible = false;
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

			this.dlParamList.ItemCommand += new System.Web.UI.WebControls.DataListCommandEventHandler(this.dlParamList_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		/// <summary>
		/// Three cases. If the label is empty, the profile is created when missing, its DeployID is
		/// copied into the label, and the method returns true. If the label is set but no profile
		/// is in session, a profile is built, the label's value is applied, and the method returns
		/// true; a non-numeric label is reset from the profile instead. If both exist, the
		/// profile's DeployID is synced to the label, so label "12" over DeployID 5 sets 12, and
		/// the method returns false.
		/// </summary>
		private bool GetUserProfile()
		{
			bool BlnCIDWasEmpty = false;

			UserObj = (UserProfile)Session["UserObj"];
			//sets the userprofile object
			if(lblCID.Text.Length == 0)
			{
				if(UserObj == null)
				{
					// Needs Account_ID and Contact_ID in session; either missing throws
					// NullReferenceException.
					UserObj = new UserProfile(Session["Account_ID"].ToString(), Session["Contact_ID"].ToString(), SQLConnString);
					Session.Add("UserObj", UserObj);
				}
				lblCID.Text = UserObj.DeployID.ToString();
				BlnCIDWasEmpty = true;
			}
			else
			{
				if(UserObj == null)
				{
					UserObj = new UserProfile(Session["Account_ID"].ToString(), Session["Contact_ID"].ToString(), SQLConnString);
					try
					{
						UserObj.DeployID = Convert.ToInt32(lblCID.Text);
					}
					catch(Exception)
					{
						lblCID.Text = UserObj.DeployID.ToString();
					}
					finally
					{
						Session.Add("UserObj", UserObj);
						// In finally, so the profile is stored and true is returned whether or not
						// the label parsed.
						BlnCIDWasEmpty = true;
					}
				}
				else 
				{
					if(lblCID.Text != UserObj.DeployID.ToString())
					{
						UserObj.DeployID = Convert.ToInt32(lblCID.Text);
						Session["UserObj"] = UserObj;
					}
				}
			}

			return BlnCIDWasEmpty;
		}

		/// <summary>
		/// The key "SelectedReport " keeps its trailing space before the CID. A stored "3" compared
		/// with Report_ID 4 clears all six cached selections for this CID and stores "4". The first
		/// visit stores the id as a boxed int, which ToString still compares correctly.
		/// </summary>
		private void ValidateSessionInfo()
		{
			//IF THE REPORT IS DIFFERENT THAN THE ONE CLEAR OUT THE EXISTING SESSION DATA.
			if(Session["SelectedReport " + lblCID.Text] != null)
			{
				if(Report_ID.ToString() != Session["SelectedReport " + lblCID.Text].ToString())
				{
					if(Session[PkgsSessionBase + lblCID.Text] != null)
					{
						Session.Remove(PkgsSessionBase + lblCID.Text);
					}
					if(Session[GroupsSessionBase + lblCID.Text] != null)
					{
						Session.Remove(GroupsSessionBase + lblCID.Text);
					}
					if(Session[CompsSessionBase + lblCID.Text] != null)
					{
						Session.Remove(CompsSessionBase + lblCID.Text);
					}
					if(Session[DateSessionBase + lblCID.Text] != null)
					{
						Session.Remove(DateSessionBase + lblCID.Text);
					}
					if(Session[VulsSessionBase + lblCID.Text] != null)
					{
						Session.Remove(VulsSessionBase + lblCID.Text);
					}
					if(Session[DeploySessionBase + lblCID.Text] != null)
					{
						Session.Remove(DeploySessionBase + lblCID.Text);
					}
					//save the report id in the session
					Session["SelectedReport " + lblCID.Text] = Report_ID.ToString();
				}
			}
			else
			{
				Session.Add("SelectedReport " + lblCID.Text, Report_ID);
			}
		}
		/// <summary>
		/// Adds TotalSelected from all six controls into lblTotalSelected.
		/// </summary>
		private void CalculcateSelectedTotal()
		{
			int Total = 0;
			Total = MultiAdvSelect1.TotalSelected + MultiAdvSelect2.TotalSelected + MultiAdvSelect3.TotalSelected + MultiAdvSelect4.TotalSelected + MultiAdvSelect5.TotalSelected    + DualDateTime1.TotalSelected;
			lblTotalSelected.Text = Convert.ToString(Total);
		}
		/// <summary>
		/// The parameter row at the list's SelectedIndex, where -1 becomes 0, selects one control
		/// by AppControlName and ParameterName and hides the others. An empty table gives "" and
		/// hides all six. An unknown name under "Search+DualSelect" leaves visibility as it was.
		/// </summary>
		private void DetermineControlToDisplay(bool ReadFromDbFlag)
		{
			string ControlType = "";
			string ParamName = "";
			int CurrentIndex = dlParamList.SelectedIndex;

			if(CurrentIndex < 0)
			{
				CurrentIndex = 0;
			}

			if(ParamsTable.Rows.Count > 0)
			{
				// The index must be below Rows.Count, or indexing the row throws.
				ControlType = ParamsTable.Rows[CurrentIndex]["AppControlName"].ToString();
				ParamName = ParamsTable.Rows[CurrentIndex]["ParameterName"].ToString();
			}

			switch(ControlType)
			{
				case "Search+DualSelect":
					if(ParamName == "Packages")
					{
						// The control number picks the query in GetMultiSelectData and has to
						// match the session base and control passed with it.
						DisplayMultiAdvSelect(ReadFromDbFlag, 0, "Available Packages", "Selected Packages", PkgsSessionBase, ref MultiAdvSelect1);
						MultiAdvSelect1.Visible = true;
						MultiAdvSelect2.Visible = false;
						MultiAdvSelect3.Visible = false;
						MultiAdvSelect4.Visible = false;
						MultiAdvSelect5.Visible = false;
						DualDateTime1.Visible = false;

					}
					else if(ParamName == "Computers")
					{
						DisplayMultiAdvSelect(ReadFromDbFlag, 1, "Available Computers", "Selected Computers", CompsSessionBase, ref MultiAdvSelect2);
						MultiAdvSelect1.Visible = false;
						MultiAdvSelect2.Visible = true;
						MultiAdvSelect3.Visible = false;
						MultiAdvSelect4.Visible = false;
						MultiAdvSelect5.Visible = false;
						DualDateTime1.Visible = false;
					}
					else if(ParamName == "Groups")
					{
						DisplayMultiAdvSelect(ReadFromDbFlag, 2, "Available Groups", "Selected Groups", GroupsSessionBase, ref MultiAdvSelect3);
						MultiAdvSelect1.Visible = false;
						MultiAdvSelect2.Visible = false;
						MultiAdvSelect3.Visible = true;
						MultiAdvSelect4.Visible = false;
						MultiAdvSelect5.Visible = false;
						DualDateTime1.Visible = false;
					}
					else if(ParamName == "Vulnerabilities")
					{
						DisplayMultiAdvSelect(ReadFromDbFlag, 3, "Available Vulnerabilities", "Selected Vulnerabilities", VulsSessionBase, ref MultiAdvSelect4);
						MultiAdvSelect1.Visible = false;
						MultiAdvSelect2.Visible = false;
						MultiAdvSelect3.Visible = false;
						MultiAdvSelect4.Visible = true;
						MultiAdvSelect5.Visible = false;
						DualDateTime1.Visible = false;
					}
					else if(ParamName == "Deployments")
					{
						DisplayMultiAdvSelect(ReadFromDbFlag, 4, "Available Deployments", "Selected Deployments", DeploySessionBase, ref MultiAdvSelect5);
						MultiAdvSelect1.Visible = false;
						MultiAdvSelect2.Visible = false;
						MultiAdvSelect3.Visible = false;
						MultiAdvSelect4.Visible = false;
						MultiAdvSelect5.Visible = true;
						DualDateTime1.Visible = false;
					}
					break;
				case "StartEndDateTime":
					DisplayDualDateTime1_StartEnd(ReadFromDbFlag);
					MultiAdvSelect1.Visible = false;
					MultiAdvSelect2.Visible = false;
					MultiAdvSelect3.Visible = false;
					MultiAdvSelect4.Visible = false;
					MultiAdvSelect5.Visible = false;
					DualDateTime1.Visible = true;
					break;
				default:
					MultiAdvSelect1.Visible = false;
					MultiAdvSelect2.Visible = false;
					MultiAdvSelect3.Visible = false;
					MultiAdvSelect4.Visible = false;
					MultiAdvSelect5.Visible = false;
                    DualDateTime1.Visible = false;
					break;
			}
		}

		private void DisplayDualDateTime1_StartEnd(bool ReadFromDbFlag)
		{
			string FirstTitle = "Start Date & Time";
			string SecondTitle = "End Date & Time";
			string SessionName = DateSessionBase + lblCID.Text ;

			DualDateTime1.Visible = true;
			DualDateTime1.FirstTitle = FirstTitle;
			DualDateTime1.SecondTitle = SecondTitle;
			DualDateTime1.SessionName = SessionName;

			// The user preference is applied only while the control is in 24-hour mode.
			// ClockPrefType 24 keeps 24 hours, any other value switches to 12 hours, and once set
			// to 12 the value is left alone.
			if(DualDateTime1.Set12HourClock == false)
			{
				if(UserObj.ClockPrefType == 24)
				{
					DualDateTime1.Set12HourClock = false;
				}
				else
				{
					DualDateTime1.Set12HourClock = true;
				}
			}
		}

		/// <summary>
		/// 0 to 4 map to package, computer, group, vulnerability and deployment lists, filtered by
		/// the search text and the user's Contact_ID; any other number returns null.
		/// </summary>
		private DataTable GetMultiSelectData(int ControlNumber, string SearchString)
		{
			DataTable DT = null;

			switch(ControlNumber)
			{
				case 0:
					DT = ReportObj.GetPackageList(SearchString, UserObj.Contact_ID);
					break;
				case 1:
					DT = ReportObj.GetComputerList(SearchString, UserObj.Contact_ID);
					break;
				case 2:
					DT =  ReportObj.GetGroupList(SearchString, UserObj.Contact_ID);
					break;
				case 3:
					DT =  ReportObj.GetVulnerabilityList(SearchString, UserObj.Contact_ID);
					break;
				case 4:
					DT = ReportObj.GetDeploymentsList(SearchString, UserObj.Contact_ID);
					break;
			}
			return DT;
		}

		private void DisplayMultiAdvSelect(bool ReadFromDbFlag, int ControlNumber, string SubTitle1, string SubTitle2, string SessionTxt, ref MultiAdvSelect MultiAdvSelectItem)
		{
			DataTable SelectedData = null;

			SessionTxt = SessionTxt + lblCID.Text;

			MultiAdvSelectItem.Visible = true;
			
			MultiAdvSelectItem.ButtonText = "Update List";
			MultiAdvSelectItem.Title = "Search";

			MultiAdvSelectItem.AvailableSubtitle = SubTitle1;   	//Available
			MultiAdvSelectItem.SelectedSubtitle = SubTitle2;	//Selected

			MultiAdvSelectItem.SessionName = SessionTxt;   
			MultiAdvSelectItem.SearchItemName = "Name";   //The name of the item being searched for	

			// Without the flag, the cached table is reused and the database is queried only when
			// the key is missing. With the flag, the table is always fetched again, and
			// Session.Add replaces the old value.
			if(ReadFromDbFlag == false)
			{
				SelectedData = (DataTable)Session[SessionTxt];

				if(SelectedData == null)
				{
					SelectedData = GetMultiSelectData(ControlNumber, MultiAdvSelectItem.SearchCriteria);
					Session.Add(SessionTxt, SelectedData);
				}
			}
			else
			{
				SelectedData = GetMultiSelectData(ControlNumber, MultiAdvSelectItem.SearchCriteria);
				Session.Add(SessionTxt, SelectedData);
			}
			MultiAdvSelectItem.AvailableTable = SelectedData;   
			MultiAdvSelectItem.MultiSelectDataBind();
		}

		private void DisplayParamList()
		{
			dlParamList.DataSource = ParamsTable;
			dlParamList.DataKeyField = "ParameterOrder";
			dlParamList.DataBind();
		}

		/// <summary>
		/// SelectedIndex is set before DataBind so the selected item renders as selected. The
		/// control is then refreshed from the session cache.
		/// </summary>
		private void DisplayParamList(int ItemIndex)
		{
			dlParamList.DataSource = ParamsTable;
			dlParamList.DataKeyField = "ParameterOrder";
			dlParamList.SelectedIndex = ItemIndex;
			dlParamList.DataBind();

			DetermineControlToDisplay(false);
		}

		private void dlParamList_ItemCommand(object source, DataListCommandEventArgs e)
		{
			// The clicked row's index becomes the new selection, and the list and control are
			// rebuilt from it.
			int itemIndex = e.Item.ItemIndex;
			lblParamID.Text = itemIndex.ToString();
			DisplayParamList(itemIndex);
		}

		private void UCFooter_GenerateClick( object sender, EventArgs e )
		{
			string CSVPackageList = "";
			string CSVGroupList = "";
			string CSVComputerList = "";
			string CSVVulList = "";
			string CSVDeployList = "";
			DraroRo.PrivoRio.DualDateTime DTObjTemp;
			object storedDateRange = Session[DateSessionBase + lblCID.Text] ;

			if(storedDateRange == null)
			{
				// Without a stored date range, both ends default to DateTime.MinValue.
				DTObjTemp = new DraroRo.PrivoRio.DualDateTime(DateTime.MinValue, DateTime.MinValue, false);
			}
			else
			{
				DTObjTemp = (DraroRo.PrivoRio.DualDateTime)storedDateRange;
			}

			// These are the same session tables the selector controls were bound to, keyed by the
			// current CID.
			CSVPackageList = WebUtils.LoadCSVfromSelectedTable((DataTable)Session[PkgsSessionBase + lblCID.Text]);
			CSVGroupList = WebUtils.LoadCSVfromSelectedTable((DataTable)Session[GroupsSessionBase + lblCID.Text]);
			CSVComputerList = WebUtils.LoadCSVfromSelectedTable((DataTable)Session[CompsSessionBase + lblCID.Text]);
			CSVVulList = WebUtils.LoadCSVfromSelectedTable((DataTable)Session[VulsSessionBase + lblCID.Text]);
			CSVDeployList = WebUtils.LoadCSVfromSelectedTable((DataTable)Session[DeploySessionBase + lblCID.Text]);

			ReportObj.SaveParameterData(CSVPackageList, CSVGroupList, CSVComputerList, CSVVulList, CSVDeployList, DTObjTemp, lblCID.Text, UserObj.Contact_ID);
			// Response.Redirect ends the response after SaveParameterData, so nothing on this page
			// runs after it.
			Response.Redirect("Reports.aspx?ID=" + Report_ID.ToString() );
		}
	}
}
