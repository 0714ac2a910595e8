/*
 * Support page that lists agent log rows from a stored procedure, shows whether debug mode is on,
 * and lets the user re-sort, refresh, clear the log or toggle debug. Every request takes its SQL
 * connection in Page_Load. The first GET and each postback handler end in GetList, which fills
 * dsAgentLog, binds, counts rows and then calls GetDebugValue. Handlers run their stored procedure
 * first, so the reloaded list and debug label show the change.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZaltaRix;

namespace DraroRo.Support
{
	public class WebForm1 : System.Web.UI.Page
	{
		private ZaltaRix.Variables v;
 
		// Fields
		protected System.Data.DataSet dsAgentLog;
		protected System.Web.UI.WebControls.DataGrid dgAgentLog;
		protected System.Web.UI.WebControls.LinkButton lnkDebug;
		protected System.Web.UI.WebControls.Label lblDebug;
		protected System.Web.UI.WebControls.LinkButton ClearButtonLink;
		protected System.Web.UI.WebControls.LinkButton RefreshButtonLink;
		protected System.Web.UI.WebControls.TextBox tbTotalCount;
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
		protected System.Web.UI.WebControls.Literal Literal1;
		private System.Data.SqlClient.SqlConnection sqlConn;

		// Methods
		private void Page_Load(object sender, System.EventArgs e)
		{
			v = new ZaltaRix.Variables(Application, Session);
			// sqlConn is shared by GetList, GetDebugValue and CallSQL, and each expects it closed
			// on entry, because the two that open it explicitly would throw on a connection that
			// is already open.
			sqlConn = v.Connection;	
			
			//base.IsPostBack tells whether the page is being loaded in response
			//to client POST or the other way ( IsPostBack = False).
			if (!base.IsPostBack)
			{
				// On postbacks the list is not loaded here; the handler for the event that caused
				// the postback calls GetList after its own action.
				this.GetList();
			}
		}

		private void GetList()
		{
			// Combo Boxes
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
			cmd.Connection = sqlConn;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = "spSupport_GetLog_Agent1";

			cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Sort", SqlDbType.VarChar));
			// SelectedValue is an empty string when no option is selected, and that empty string
			// is what the procedure receives.
			cmd.Parameters["@Sort"].Value = RadioButtonList1.SelectedValue;

			// Create adapter
			System.Data.SqlClient.SqlDataAdapter sqlDa = new System.Data.SqlClient.SqlDataAdapter();
			sqlDa.SelectCommand = cmd;
			// Fill opens the closed connection itself and closes it again, so sqlConn is closed by
			// the time GetDebugValue opens it.
			sqlDa.Fill(dsAgentLog);

			this.DataBind();

			//Tally the total rows;
			tbTotalCount.Text = dsAgentLog.Tables[0].Rows.Count.ToString();

			this.GetDebugValue();
		}

		private void GetDebugValue()
		{
			//get current debug value
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

			cmd.Connection = sqlConn;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = "spSupport_GetDebugValue";
			sqlConn.Open();

			System.Data.SqlClient.SqlDataReader sdr = cmd.ExecuteReader();
			
			bool bDebugOn = false;
			if (sdr.Read())
			{
				// Only the first column of the first row is read, and a nonzero value means on; if
				// no row comes back, debug is reported as off.
				bDebugOn = (sdr.GetInt32(0) != 0);
			}
			if (bDebugOn)
			{
				lblDebug.Text = "On";
				lnkDebug.Text = "Turn Off";
			}
			else
			{
				lblDebug.Text = "Off";
				lnkDebug.Text = "Turn On";
			}
			sdr.Close();
			sqlConn.Close();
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
			this.dsAgentLog = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.dsAgentLog)).BeginInit();
			// 
			// dsAgentLog
			// 
			this.dsAgentLog.DataSetName = "NewDataSet";
			this.dsAgentLog.Locale = new System.Globalization.CultureInfo("en-US");
			this.RefreshButtonLink.Click += new System.EventHandler(this.RefreshButtonLink_Click);
			this.ClearButtonLink.Click += new System.EventHandler(this.ClearButtonLink_Click);
			this.lnkDebug.Click += new System.EventHandler(this.lnkDebug_Click);
			this.RadioButtonList1.SelectedIndexChanged += new System.EventHandler(this.RadioButtonList1_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.dsAgentLog)).EndInit();

		}
		#endregion

		private void RefreshButtonLink_Click(object sender, System.EventArgs e)
		{
			GetList();
		}

		private void ClearButtonLink_Click(object sender, System.EventArgs e)
		{
			CallSQL("spSUPPORT_ResetLog_Agent1");
			GetList();
		}

		private void RadioButtonList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			GetList();
		}

		private void lnkDebug_Click(object sender, System.EventArgs e)
		{
			// GetList re-reads the debug value after the toggle, so the label and link text flip
			// to the new state.
			CallSQL("spSupport_ChangeDebug");
			GetList();
		}

		private void CallSQL(string SPName)
		{
			System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

			cmd.Connection = sqlConn;
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = SPName;
			sqlConn.Open();
			cmd.ExecuteNonQuery();
			sqlConn.Close();
		}
	}
}
