/*
 * Lists the available reports. On each load a new user profile is built from the session
 * Account_ID and Contact_ID, and it replaces any profile already in session. Footer buttons are
 * disabled and page access is checked. The report list is then bound for the parent culture of the
 * current UI culture.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DraroRo.PrivoRio;
using DraroRo.VELVALIO.Reports.Components;
using System.Xml.Xsl;
using System.Configuration;

namespace DraroRo.VELVALIO.Reports
{
	public class Default : System.Web.UI.Page
	{
		protected DraroRo.VELVALIO.Reports.Components.Header UCHeader = new DraroRo.VELVALIO.Reports.Components.Header();
		protected DraroRo.VELVALIO.Reports.Components.Footer UCFooter = new DraroRo.VELVALIO.Reports.Components.Footer();
		protected System.Web.UI.WebControls.DataList dlReports;
 
		private void Page_Load(object sender, System.EventArgs e)
		{
			GetUserProfile();

			// Set before the access check, so the buttons are already disabled if the request is
			// transferred to the error page.
			UCFooter.GenerateButtonEnable = false;
			UCFooter.ExportButtonEnable = false;

			if(UserObj.CheckSecurityAccess("Reports List Page") == false)
			{
				Server.Transfer("/ErrorMessages/AccessDenied.aspx");
				return;
			}

			ReportObj = new Reporting(SQLConnString, ConnTimeout, CmdTimeout);

			UCHeader.SetDefaults("Application Reporting", "Available Reports:", ReportObj.TitleImage);

			// The parent culture's LCID selects the language, so "de-DE" asks for LCID 7.
			dlReports.DataSource = ReportObj.GetReportList(System.Globalization.CultureInfo.CurrentCulture.Parent.LCID, DBNull.Value);
			dlReports.DataBind();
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
		/// <summary>
		/// Field initializers run when the page is constructed, before Page_Load, even though they
		/// are declared after the methods.
		/// </summary>
		string SQLConnString = ConfigurationSettings.AppSettings["plus"].ToString();


		int ConnTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportConnTimeout"].ToString());
		int CmdTimeout = Convert.ToInt32(ConfigurationSettings.AppSettings["reportCmdTimeout"].ToString());
		Reporting ReportObj = null;
		UserProfile UserObj = null;

		private void GetUserProfile()
		{
				// A new profile is always built; any DeployID that Config set on the previous
				// session profile is not carried over.
				UserObj = new UserProfile(Session["Account_ID"].ToString(),Session["Contact_ID"].ToString(), SQLConnString);
				Session.Add("UserObj", UserObj);
		}
	}
}
