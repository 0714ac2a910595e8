/*
 * Ends a deployment wizard run by clearing its temporary database lists and its cached data. It is
 * reached through Server.Transfer, so the request FilePath still names the calling wizard page,
 * and the deploy ID is read from that page's DeployWizID. Cleanup then runs four stored procedures
 * with that ID and removes the cached user profile and package DataSet. If the calling page is not
 * in the list, the ID stays 0 and the cleanup runs with 0.
 */
namespace FenmeFen.VELVALIO.Web
{
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using DraroRo.PrivoRio;

	/// <summary>
	/// Clears the deployment wizard's temporary lists and cached data
	/// </summary>
	public class DW_Cleanup : System.Web.UI.Page
	{
		public DW_Intro IntroPage;
		public DW_Computers ComputersPage;

		/// <summary>
		/// Stays 0 when the calling page matches none of the known wizard pages.
		/// </summary>
		private int DeployID;
		private string SQLConnectionString;


		private void Page_Load(object sender, System.EventArgs e)
		{
			this.SQLConnectionString = ConfigurationSettings.AppSettings["plus"];
			string thisPage = "/Deploy";

			string CurPage = this.Page.Request.FilePath.ToString();
			if (CurPage == thisPage + "/DW_Intro.aspx") 
			{
				DW_Intro i = (DW_Intro) this.Context.Handler;
				DeployID = Convert.ToInt32(i.DeployWizID);
			}
			else if (CurPage == thisPage + "/DW_Computers.aspx") 
			{
				DW_Computers c = (DW_Computers) this.Context.Handler;
				DeployID = Convert.ToInt32(c.DeployWizID);
			}
				
			else if(CurPage == thisPage + "/DW_Packages.aspx") 
			{
				DW_Packages p = (DW_Packages) this.Context.Handler;
				DeployID = Convert.ToInt32(p.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_CacheStatus.aspx") 
			{
				DW_CacheStatus cs = (DW_CacheStatus) this.Context.Handler;
				DeployID = Convert.ToInt32(cs.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Licenses.aspx") 
			{
				DW_Licenses lic = (DW_Licenses) this.Context.Handler;
				DeployID = Convert.ToInt32(lic.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Analysis.aspx") 
			{
				DW_Analysis r = (DW_Analysis) this.Context.Handler;
				DeployID = Convert.ToInt32(r.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_DeployNote.aspx") 
			{
				DW_DeployNote dp = (DW_DeployNote) this.Context.Handler;
				DeployID = Convert.ToInt32(dp.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Options.aspx") 
			{
				DW_Options o = (DW_Options) this.Context.Handler;
				DeployID = Convert.ToInt32(o.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Order.aspx") 
			{
				DW_Order o = (DW_Order) this.Context.Handler;
				DeployID = Convert.ToInt32(o.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Schedule.aspx") 
			{
				DW_Schedule s = (DW_Schedule) this.Context.Handler;
				DeployID = Convert.ToInt32(s.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Behavior.aspx") 
			{
				DW_Behavior b = (DW_Behavior) this.Context.Handler;
				DeployID = Convert.ToInt32(b.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Confirm.aspx") 
			{
				DW_Confirm c = (DW_Confirm) this.Context.Handler;
				DeployID = Convert.ToInt32(c.DeployWizID);
			}
			else if(CurPage == thisPage + "/DW_Summary.aspx") 
			{
				DW_Summary s = (DW_Summary) this.Context.Handler;
				DeployID = Convert.ToInt32(s.DeployWizID);
			}
			this.Cleanup();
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

		private void Cleanup() 
		{ 
			string SP = "spUI_ClearTempAgentList"; 
			string SP2 = "spUI_ClearTempGroupList"; 
			string SP3 = "spUI_ClearTempPackageList"; 
			string SP4 =  "spUI_ClearTempReportList";
			try 
			{ 
				SqlParameter parm = new SqlParameter("@ClientID", SqlDbType.Int); 
				parm.Direction = ParameterDirection.Input; 
				parm.Value = DeployID;
				DBHelper.ExecuteNonQuery(SP, this.SQLConnectionString, parm);
				DBHelper.ExecuteNonQuery(SP2, this.SQLConnectionString, parm);
				DBHelper.ExecuteNonQuery(SP3, this.SQLConnectionString, parm);
				DBHelper.ExecuteNonQuery(SP4, this.SQLConnectionString, parm);
			}
			catch (Exception e) 
			{ 
				Publish.PublishException(e);
			} 

			// Uses the same keys the wizard pages use for the profile and DataSet, so a later run
			// with this ID loads both from the database again.
			this.Cache.Remove(DWUtils.GetUserTitle(DeployID.ToString()));
			this.Cache.Remove(DWUtils.GetDSTitle(DeployID.ToString()));
		}
	}
}
