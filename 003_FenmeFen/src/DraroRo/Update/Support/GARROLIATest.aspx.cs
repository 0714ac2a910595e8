/*
 * Test page that sends a MAC address to the Agents web service and shows the DataSet it returns in
 * dgTest. Two forms share that grid and lblStatus. The first calls GetAgentStatus1 with the
 * address alone, and the second calls GetAgentStatus2 with the address and a flag taken from the
 * radio buttons. An empty address is rejected before any call, and an exception from the call is
 * shown as its message instead of data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DraroRo.Update.Support
{
	public class GARROLIATest : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblHeader;
		protected System.Web.UI.WebControls.Label lblVASO1MAC;
		protected System.Web.UI.WebControls.Label lblVASO1;
		protected System.Web.UI.WebControls.Label lblVAS;
		protected System.Web.UI.WebControls.Button subVASO1;
		protected System.Web.UI.WebControls.Label lblVASO2;
		protected System.Web.UI.WebControls.TextBox tbVASO1;
		protected System.Web.UI.WebControls.Label lblVASO2MAC;
		protected System.Web.UI.WebControls.TextBox tbVASO2;
		protected System.Web.UI.WebControls.RadioButton rbVASO2system;
		protected System.Web.UI.WebControls.RadioButton rbVASO2allgroups;
		protected System.Web.UI.WebControls.Button subVASO2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DataGrid dgTest;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

		/// <summary>
		/// Milliseconds, assigned to each proxy's Timeout before the call.
		/// </summary>
		private int WebServiceTimeout = 90000;	//90 seconds to complete webservice call

		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.subVASO2.Click += new System.EventHandler(this.subVASO2_Click);
			this.tbVASO1.TextChanged += new System.EventHandler(this.tbVASO1_TextChanged);
			this.subVASO1.Click += new System.EventHandler(this.subVASO1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void subVASO1_Click(object sender, System.EventArgs e)
		{
			string sMacAddress = Convert.ToString(tbVASO1.Text);
			// Only an empty string is rejected; whitespace is passed to the service as typed.
			if(sMacAddress.Length == 0)
			{
				lblStatus.ForeColor = System.Drawing.Color.Red;
				lblStatus.Text = "* MAC Address is Required";
			}
			else
			{
				lblStatus.Text = "";
				DataSet ds = new DataSet();
				try
				{
					FenmeFen.PLUSXWS.Agents GARROLIA = new FenmeFen.PLUSXWS.Agents();
					GARROLIA.Timeout = WebServiceTimeout;
					ds = GARROLIA.GetAgentStatus1(sMacAddress);
					dgTest.DataSource = ds;
					dgTest.DataBind();
					lblStatus.Text = "";
				}
				catch(Exception ex)
				{
					// Errors are reported only through lblStatus, and the grid is not rebound.
					lblStatus.Text = ex.Message;
				}
			}
		}

		private void subVASO2_Click(object sender, System.EventArgs e)
		{
			string sMacAddress = Convert.ToString(tbVASO2.Text);
			string sGroupFlag;
			if(sMacAddress.Length ==0)
			{
				lblStatus.ForeColor = System.Drawing.Color.Red;
				lblStatus.Text = "* MAC Address is Required";
			}
			else
			{
				if (rbVASO2system.Checked) {
					// The flag is "1" when the system option is checked and "0" otherwise, so it
					// is also "0" when neither radio button is checked.
					sGroupFlag = "1";
				} else {
					sGroupFlag = "0";
				}
				DataSet ds = new DataSet();
				try 
				{
					FenmeFen.PLUSXWS.Agents GARROLIA = new FenmeFen.PLUSXWS.Agents();
					GARROLIA.Timeout = WebServiceTimeout;
					ds = GARROLIA.GetAgentStatus2(sMacAddress,sGroupFlag);
					dgTest.DataSource = ds;
					dgTest.DataBind();
					lblStatus.Text = "";
				} catch (Exception ex) 
				{
					lblStatus.Text = ex.Message;
				}
			}
		}

		private void tbVASO1_TextChanged(object sender, System.EventArgs e)
		{
			// TextChanged is raised on the next postback before the button's Click handler, so a
			// stale error message is cleared before the new attempt sets the status again.
			if (tbVASO1.Text.Length >0 && lblStatus.Text.Length > 0) {
				lblStatus.Text = "";
			}
		}
	}
}
