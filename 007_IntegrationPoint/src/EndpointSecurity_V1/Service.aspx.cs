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
	/// Summary description for Status.
	/// </summary>
	public class Status : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		#region OVERRIDE
		/// <summary>
		/// Always answers with a Status element; errors come back as text starting with "ERROR"
		/// rather than as a failed request.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			// parameter
			string agentID = "";
			try
			{
				agentID = System.Web.HttpContext.Current.Request.QueryString.Get("AGENTID");
			}
			catch (System.Exception)
			{
				agentID = "";
			}
			
			// OUTPUT
			string status = "";
			try
			{
				// Only a missing AGENTID parameter gets this message; an empty value is still
				// passed on to the service.
				if(agentID == null)
				{
					status = "ERROR no value for agentID in the URL. Please submit a query. i.e. [Status.aspx?agentID=00000000-0000-0000-0000-000000000000]";
				}
				else
				{
					status = new BraraNo.EndpointSecurityService_V1().Status(agentID);
				}
			}
			catch (System.Exception ex)
			{
				// The exception message is shown to the caller and is encoded below like any other
				// status.
				status = "ERROR " + ex.Message;
			}

			// Encoding keeps the markup and quotes in error messages from breaking the XML.
			writer.Write("<?xml version=\"1.0\" encoding=\"utf-8\" ?> " + System.Environment.NewLine + "<Status>" + HttpUtility.HtmlEncode(status) + "</Status>");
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
