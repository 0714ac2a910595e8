using System;
using System.Data;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using FenmeFen.VELVALIO.Web;
using DraroRo.PrivoRio;

namespace FenmeFen.VELVALIO.Web
{
	/// <summary>
	/// Licenses page of the deployment wizard.
	/// </summary>
	public class DW_Licenses : System.Web.UI.Page
	{
		#region Declarations
		/// <summary>
		/// Pages that may transfer here are DW_Packages, DW_CacheStatus and DW_Options; FetchValues
		/// takes the deploy id from whichever one it was.
		/// </summary>
		private const string DefSummarySort = "Name asc";
		private const string Title = "Licenses";
		private const string HelpPage = "DW4";

		private dsDeploy dsDeployData = null;
		private string SqlConnString = "";
		private string ReqPath = "";
		private bool Debug;
		private UserProfile UserObj = null;

		#endregion
		protected FenmeFen.VELVALIO.WebComponents.WizHeaders WizHeader1;
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.Label DeployID;
		protected System.Web.UI.WebControls.Label HelpLocation;
		protected System.Web.UI.WebControls.Repeater LicenseGrid;
		protected System.Web.UI.WebControls.Label NoLicensesMesg;

		protected System.Web.UI.WebControls.RadioButtonList rdlDisclaimer;
		protected System.Web.UI.WebControls.RadioButtonList rdlEULA;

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
		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{	
			//Check to see if the Transfer values were found
			if (!this.Page.IsPostBack)
			{
				// FetchValues runs only on the first request, so on a postback DeployID comes back
				// from view state. ReqPath, UserObj and Debug keep their field defaults then.
				FetchValues();
			}

			WizFooter1.AgreeClick += new FenmeFen.VELVALIO.WebComponents.AgreeClickDelegate(this.WizFooter1_AgreeClick);
			WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(this.WizFooter1_CloseClick);
			WizFooter1.NextClick += new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(this.WizFooter1_NextClick);
            WizFooter1.BackClick += new FenmeFen.VELVALIO.WebComponents.BackClickDelegate(this.WizFooter1_BackClick);
			WizFooter1.FinishClick += new FenmeFen.VELVALIO.WebComponents.FinishClickDelegate(this.WizFooter1_FinishClick);

			SqlConnString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();

			GetData();
			if (this.Page.IsPostBack==false)
			{
				//See if any licenses were accepted, if not, we don't need to re-cache
				if (this.ReqPath == "/Deploy/DW_CacheStatus.aspx" && this.SelectedPackagesCached() == false)
					RegisterClientScriptBlock("CacheMessage", "<script language=javascript>alert('Warning: Failing to cache all of the selected packages may result in an incorrect deployment order.');</script>");

				WizHeader1.IntroTextString = Title;
				HelpLocation.Text = HelpPage;
				WizFooter1.RedoButtonEnable = false;
				WizFooter1.RedoButtonVisible = false;
				WizFooter1.RefreshButtonEnable = false;
				WizFooter1.RefreshButtonVisible = false;
				WizFooter1.CacheButtonEnable = false;
				WizFooter1.CacheButtonVisible = false;

				WizFooter1.AgainButtonEnable = false;
				WizFooter1.AgainButtonVisible = false;
				WizFooter1.BackButtonEnable = true;
				WizFooter1.BackButtonVisible = true;
                
                WizFooter1.CloseButtonEnable = true;

				//Bind Data Grids
				LicenseGridBind();
			}
		}//Page_Load
		private void FetchValues()
		{
			//Set the requesting path
			ReqPath = this.Page.Request.FilePath.ToString();
			
			//Fetch the values
			if(ReqPath == "/Deploy/DW_Packages.aspx")
			{
				// Context.Handler is the page that did Server.Transfer. Its DeployWizID is read
				// before this page's own DeployID label has a value.
				DW_Packages dw = (DW_Packages)Context.Handler;
				DeployID.Text = Convert.ToString(dw.DeployWizID);
			}//if(strPath == "/Deploy/DW_Packages.aspx")
			else if(ReqPath == "/Deploy/DW_CacheStatus.aspx")
			{
				DW_CacheStatus dw = (DW_CacheStatus)Context.Handler;
				DeployID.Text = Convert.ToString(dw.DeployWizID);
			}//else if(strPath == "/Deploy/DW_CacheStatus.aspx")
			else if(ReqPath == "/Deploy/DW_Options.aspx")
			{
				DW_Options dw = (DW_Options)Context.Handler;
				DeployID.Text = Convert.ToString(dw.DeployWizID);
			}//else if(strPath == "/Deploy/DW_Options.aspx")

			//Get the cached stuff
			UserObj  = (UserProfile)Cache[DWUtils.GetUserTitle(DeployID.Text)];
			if (UserObj == null)
			{
				UserObj = new UserProfile();
				UserObj.Account_ID = Session["Account_ID"].ToString();
				UserObj.Contact_ID = Session["Contact_ID"].ToString();
				UserObj.SQLConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
				// The FillProfile result is ignored here. The access check below still rejects a
				// profile without security access.
				UserObj.FillProfile();

				Cache.Insert(DWUtils.GetUserTitle(DeployID.Text), UserObj, null,
					System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0,30,0),
					System.Web.Caching.CacheItemPriority.AboveNormal, null);
			}
			Debug = UserObj.Debug;

			//Check that a session variable exists.
			if (Session["Contact_ID"]==null || Session["Contact_ID"].ToString().Length==0 || UserObj.UserSecurityAccess==false)
			{
				Response.Redirect("/ErrorMessages/InvalidAccess.asp"); 
				Response.End();
			}
		}


		#endregion
		#region Internal Props
		protected internal int DeployWizID
		{
			get {return (Convert.ToInt32(DeployID.Text.ToString()));}
		}
		protected internal bool DebugFlag
		{
			get { return Debug; }
		}
		#endregion

		#region Bindings
		/// <summary>
		/// Both branches leave Next enabled; agreement is checked in the Next handler, not by
		/// disabling the button.
		/// </summary>
		private void LicenseGridBind()
		{
			int intDummy = 0;
			// Only the table is needed here; the count returned through the ref argument is
			// discarded.
			DataTable dtLicense = DWBL.GetLicenseTable(ref dsDeployData, ref intDummy);

			// With no licences, the radio lists are hidden. AllLicensesAgreed then returns true,
			// so Next goes straight on.
			if (dtLicense.Rows.Count == 0)
			{
				//No Licenses exist to deploy, so we should change the page options
				LicenseGrid.Visible = false;
				NoLicensesMesg.Visible = true;
				//Disable the Radio Buttons until more clarity is given
				rdlDisclaimer.Visible = false;
				rdlEULA.Visible = false;

                //Initialize the "Agreed" footer settings
				WizFooter1.AgreeButtonEnable = false;
                WizFooter1.AgreeButtonVisible = false;
				WizFooter1.FinishButtonEnable = false;
                WizFooter1.FinishButtonVisible = true;
				WizFooter1.NextButtonEnable = true;
                WizFooter1.NextButtonVisible = true;

				return;
			}

			//Set up the Grid
			LicenseGrid.DataSource = dtLicense.DefaultView;
			LicenseGrid.DataBind();

			//Enable the Radio Buttons
			rdlDisclaimer.Visible = true;
			rdlEULA.Visible = true;

            //Initialize the "Agreed" footer settings
			WizFooter1.AgreeButtonEnable = false;
            WizFooter1.AgreeButtonVisible = false;
			WizFooter1.FinishButtonEnable = false;
            WizFooter1.FinishButtonVisible = true;
			WizFooter1.NextButtonEnable = true;
            WizFooter1.NextButtonVisible = true;
		}

		/// <summary>
		/// Always return true if no packages to cache.
		/// </summary>
		/// <returns></returns>
		private bool SelectedPackagesCached()
		{
			bool retValue = true;
			DataView dv = null;
			try
			{
				dv = new DataView(dsDeployData.Tables["Packages"], "Selected=true AND CacheStatus='Not Cached'", 
					"Order_Number asc", DataViewRowState.CurrentRows | DataViewRowState.ModifiedCurrent);
				if (dv != null && dv.Count > 0)
					retValue = false;
			}
			finally
			{
				dv = null;
			}
			return retValue;
		}


		private void GetData()
		{
			//Get the cached values
			dsDeployData = (dsDeploy)Cache[DWUtils.GetDSTitle(DeployID.Text)];
		}
		#endregion
		#region Methods
		/// <summary>
		/// All repeater rows, the disclaimer and the overall EULA must each be set to ACCEPT. A row
		/// whose list control cannot be found counts as not accepted.
		/// </summary>
		private bool AllLicensesAgreed()
		{
			bool retValue = false;
			int intDummy = 0;
			DataTable dtLicense = DWBL.GetLicenseTable(ref dsDeployData, ref intDummy);

			if (dtLicense.Rows.Count > 0)
			{
				//Loop through the grid items to see which ones were selected
				int intCount = LicenseGrid.Items.Count;
				int intTrue = 0;
				//Loop through the grid items
				foreach(RepeaterItem item in LicenseGrid.Items) 
				{ 
					try
					{
						//Check if EULA minimums were checked
						RadioButtonList rdlLicense = (RadioButtonList)item.FindControl("rblLicense");
						// Any selection other than ACCEPT, including none, leaves the count short,
						// so Next is refused.
						if (rdlLicense != null && rdlLicense.SelectedValue == "ACCEPT")
							intTrue += 1;
					}
					catch (Exception e)
					{
						Publish.PublishMessage("Unable to determine if the license was agreed to."+e.Message, "ERR");
					}
				}//foreach

				//Now check if all of the licenses were agreed to
				if (intCount == intTrue && rdlDisclaimer.SelectedValue == "ACCEPT" &&  rdlEULA.SelectedValue == "ACCEPT")
					retValue = true;
			}//if(dtLicense.Rows.Count>0)
			else
				retValue = true;

			return retValue;
		}
		#endregion
		#region Events
		private void WizFooter1_CloseClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_Cleanup.aspx");
		}

		private void WizFooter1_NextClick(object sender, EventArgs e)
		{
            if (AllLicensesAgreed())
            {
                Server.Transfer("DW_Options.aspx");
            }//if(AllLicensesAgreed())
            else
            {
				RegisterClientScriptBlock("LicenseMessage", "<script language=javascript>alert('You have not indicated your acceptance of each end user license agreement.\\r\\nYou must accept each end user license agreement or cancel the deployment.');</script>");
            }//else[if(AllLicensesAgreed())]
		}

		private void WizFooter1_BackClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_CacheStatus.aspx");
		}

		private void WizFooter1_AgreeClick(object sender, EventArgs e)
		{
			WizFooter1.FinishButtonEnable = true;
			WizFooter1.NextButtonEnable = true;
			WizFooter1.AgreeButtonEnable = false;
		}

		private void WizFooter1_FinishClick(object sender, EventArgs e)
		{
			Server.Transfer("DW_Confirm.aspx");
		}
		#endregion
		#region User Defined Methods
		/// <summary>
		/// Function to display a Disclaimer or EULA
		/// </summary>
		/// <param name="Flag"></param>
		/// <returns></returns>
		public string GetIFrameText(int Flag)
		{
			StringBuilder s = new StringBuilder();
			int intCount = 0;

			switch (Flag)
			{
				case 0:
				{
					s.Append("<iframe src='");
					s.Append(GetLCIDPath("disclaimer.htm"));
					s.Append("' width=\"100%\" align=\"middle\" style.fontFamily='Verdana'></iframe>");
					break;
				}//case 0
				case 1:
				{
					DWBL.GetLicenseTable(ref dsDeployData, ref intCount);
					if (intCount > 0)
					{
						s.Append("<iframe src='");
						s.Append(GetLCIDPath("eula.htm"));
						s.Append("' width=\"100%\" align=\"middle\"></iframe>");
					}
					break;
				}//case 1
			}//switch

			//Read the file with the text and load it into the iframe
			return (s.ToString());
		}//GetIFrameText

		/// <summary>
		/// Uses the localized file for the current culture and falls back to the 1033 folder when
		/// it is missing. For example, LCID 1031 without the file gives
		/// "/Deploy/License/1033/eula.htm".
		/// </summary>
		public string GetLCIDPath(string strFile)
		{
			//Update the path to check for the current LCID
			//Write to the iframe a link to a external file
			CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
			string strFilePath = "/Deploy/License/" + ci.LCID + "/" + strFile;
			// 1033 is the fallback folder itself, so no file check is made for it.
			if (ci.LCID != 1033)
			{
				//Time to find which LCID the iframe will have
				System.IO.FileInfo fi = new System.IO.FileInfo(Server.MapPath(strFilePath)); 
				if (!fi.Exists)
					strFilePath = "/Deploy/License/1033/" + strFile;
			}
			return (strFilePath);
		}//GetLCIDPath
		#endregion
	}//class DW_Licenses
}//namespace FenmeFen.VELVALIO.Web
