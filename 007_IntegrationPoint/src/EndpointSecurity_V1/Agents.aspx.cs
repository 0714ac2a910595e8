using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntegrationPoint.EndpointSecurity_V1
{
	/// <summary>
	/// Summary description for Agents.
	/// </summary>
	public class Agents : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region OVERRIDE
		/// <summary>
		/// Writes the service's Agents answer straight to the response, ahead of whatever the page
		/// itself renders.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// parameter

			string agentname = "";
			try
			{
				// QueryString.Get returns null when AGENTNAME is absent, so the catch does not
				// turn a missing name into an empty one.
				agentname = System.Web.HttpContext.Current.Request.QueryString.Get("AGENTNAME");
			}
			catch (System.Exception)
			{
				agentname = "";
			}

			String serverName = System.Web.HttpContext.Current.Request.Url.Host;
			// The request's own host name is passed as the server to query.
			writer.Write(new BraraNo.EndpointSecurityService_V1().Agents(serverName, agentname));

			base.Render(writer);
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
