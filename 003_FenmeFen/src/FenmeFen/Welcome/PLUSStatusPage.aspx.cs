/*
 * Shows a status dashboard built from four grids: discovery-and-analysis status and deployments
 * for the session's contact, package request status, and replication status from the staging
 * database. Each load runs a stored procedure into a DataSet and binds it to its grid. A failure
 * is appended to a shared error string instead of being thrown. After all four loads, any
 * collected errors are written HTML-encoded and the response ends. Item-bound handlers add percent
 * signs, hide the task ID column and turn deployment names into links.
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
using DraroRo.PrivoRio;


namespace FenmeFen.Welcome
{
	public class PLUSStatusPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgLicense;
		protected System.Web.UI.WebControls.DataGrid dgDau;
		protected System.Web.UI.WebControls.Button bnRefresh;
		protected System.Web.UI.WebControls.DataGrid dgPackage;
		protected System.Web.UI.WebControls.DataGrid dgDeployment;

		/// <summary>
		/// Both settings are read when the page object is built, so a missing "plus" or
		/// "plus_staging" setting makes ToString throw before any handler runs.
		/// </summary>
		readonly string sqlConnectionString = System.Configuration.ConfigurationSettings.AppSettings["plus"].ToString();
		readonly string sqlPLUSStaging = System.Configuration.ConfigurationSettings.AppSettings["plus_staging"].ToString();
		/// <summary>
		/// Collects one line for each failed load in this request. validateErrors checks it after
		/// every loader has run.
		/// </summary>
		string errors = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, so the grids are always rebound from the
			// database.
			refresh();
		}

		private void refresh()
		{
			loadDAU();
			loadLicense();
			loadPackage();
			loadDeployment();
			// Must come last, so that errors from all four loaders are gathered before anything is
			// reported.
			validateErrors();
		}

		private void validateErrors()
		{
			if (errors.Length >0)
			{
				Response.Write(HttpUtility.HtmlEncode(errors));
				// Ending the response here stops the rest of the page from rendering after the
				// error text.
				Response.End();
			}
		}
		
		private void loadDeployment() 
		{
			try
			{
				// If the session has no ContactID entry, calling ToString on null throws, and the
				// failure is recorded the same way as a database error.
				string contactID = Session["ContactID"].ToString();
				SqlConnection sqlConn = new SqlConnection(sqlConnectionString);
				SqlCommand sqlCmd = new SqlCommand("spTasks_GetListStatus", sqlConn);
				sqlCmd.CommandType= CommandType.StoredProcedure;
				sqlCmd.Parameters.Add("@Contact_ID",SqlDbType.NVarChar).Value = contactID; 
				SqlDataAdapter myCommand = new SqlDataAdapter(sqlCmd);
				DataSet myDataSet = new DataSet();
				// Fill opens and closes the connection itself, so the connection is never opened
				// explicitly here.
				myCommand.Fill(myDataSet, "Deployment");
				dgDeployment.DataSource=myDataSet;
				dgDeployment.DataMember="Deployment";
				dgDeployment.DataBind();
			}
			catch(Exception err)
			{
				errors = errors + "The loading of Deployment information has failed due to " + err.Message.ToString() + "\n";
			}

		}

		private void loadDAU() 
		{
			try
			{
				string contactID = Session["ContactID"].ToString();
				SqlConnection sqlConn = new SqlConnection(sqlConnectionString);
				SqlCommand sqlCmd = new SqlCommand("spTasks_GetDAUStatus", sqlConn);
				sqlCmd.CommandType= CommandType.StoredProcedure;
				sqlCmd.Parameters.Add("@Contact_ID",SqlDbType.NVarChar).Value = contactID; 
				SqlDataAdapter myCommand = new SqlDataAdapter(sqlCmd);
				DataSet myDataSet = new DataSet();
				myCommand.Fill(myDataSet, "Status");
				dgDau.DataSource=myDataSet;
				dgDau.DataMember="Status";
				dgDau.DataBind();
			}
			catch(Exception err)
			{
				errors = errors + "The loading of Discovery and Ananlysis information has failed due to " + err.Message.ToString() + "\n";
			}
		}

		private void loadLicense() 
		{
			try
			{
				// Replication status is read from the staging database, not the main one.
				SqlConnection sqlConn = new SqlConnection(sqlPLUSStaging);
				SqlCommand sqlCmd = new SqlCommand("spRepl_GetReplStatus", sqlConn);
				sqlCmd.CommandType= CommandType.StoredProcedure;
				SqlDataAdapter myCommand = new SqlDataAdapter(sqlCmd);
				DataSet myDataSet = new DataSet();
				myCommand.Fill(myDataSet, "License");

				//replace Reports with Vulnerabilities
				foreach (DataRow r in myDataSet.Tables[0].Rows)
				{
					if (r["Replication Type"].ToString().IndexOf("Reports")>-1) {
						r.BeginEdit();
						r["Replication Type"]= "Vulnerabilities Replication";
						r.EndEdit();
					}

					if (r["Status"].ToString().IndexOf("Report")>-1) {
						r.BeginEdit();
						r["Status"]= r["Status"].ToString().Replace("Report","Vulnerability");
						r.EndEdit();
					}
				}

				dgLicense.DataSource=myDataSet;
				dgLicense.DataMember="License";
				dgLicense.DataBind();
			}
			catch(Exception err)
			{
				errors = errors + "The loading of License information has failed due to " + err.Message.ToString() + "\n";
			}
		}

		private void loadPackage() 
		{
			try
			{
				SqlConnection sqlConn = new SqlConnection(sqlConnectionString);
				SqlCommand sqlCmd = new SqlCommand("spPackages_GetRequestStatus", sqlConn);
				sqlCmd.CommandType= CommandType.StoredProcedure;
				SqlDataAdapter myCommand = new SqlDataAdapter(sqlCmd);
				DataSet myDataSet = new DataSet();
				myCommand.Fill(myDataSet, "Packages");
				dgPackage.DataSource=myDataSet;
				dgPackage.DataMember="Packages";
				dgPackage.DataBind();
			}
			catch(Exception err)
			{
				errors = errors + "The loading of Package information has failed due to " + err.Message.ToString() + "\n";
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load and control handlers are
		/// attached before those events fire.
		/// </summary>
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
			this.bnRefresh.Click += new System.EventHandler(this.bnRefresh_Click);
			this.dgLicense.ItemDataBound += new DataGridItemEventHandler(dgLicense_ItemDataBound);
			this.dgDeployment.ItemCommand += new DataGridCommandEventHandler(this.View_Clicked);
			this.dgDeployment.ItemDataBound += new DataGridItemEventHandler(dgDeployment_ItemDataBound);

			this.Load += new System.EventHandler(this.Page_Load);

		}

		#endregion
		/// <summary>
		/// The deployment identifier is taken from the first (hidden) cell's text.
		/// </summary>
		private void View_Clicked(object source, DataGridCommandEventArgs e)
		{
			// Cell 0 holds the task ID that dgDeployment_ItemDataBound hides. It is URL-encoded
			// into the query string.
			string url = "/default.asp?page=deploymentdetail&taskID=" + HttpUtility.UrlEncode(e.Item.Cells[0].Text.ToString());
			// Setting top.location from script makes the detail page replace the top-level window,
			// not just this frame.
			Response.Write("<script language=\"JavaScript\"> top.location.href=\"" + url + "\" </script>");

		}
		private void bnRefresh_Click(object sender, System.EventArgs e)
		{
			// The button is disabled only while refresh runs on the server, so the rendered page
			// shows it enabled.
			bnRefresh.Enabled = false ;
			refresh();
			bnRefresh.Enabled = true ;
		
		}

		private void dgDeployment_ItemDataBound(  object sender, DataGridItemEventArgs e)
		{
			// This handler also runs for the header row, so the header-text checks below keep the
			// % sign and the link off it.
			e.Item.Cells[0].Visible=false;
			e.Item.Cells[1].HorizontalAlign = HorizontalAlign.Left;
			if (e.Item.Cells[6].Text.ToString() != "Percentage Completed")
			{
				// Example: a value of 45 becomes 45%.
				e.Item.Cells[6].Text +="%";
			}

			if (e.Item.Cells[1].Text !="Deployment Name") 
			{
				// The name is HTML-encoded and the task ID URL-encoded before both go into the
				// anchor. target _top opens the detail page outside any frame.
				e.Item.Cells[1].Text = "<a target=\"_top\" href=\"/default.asp?page=deploymentdetail&taskID=" + HttpUtility.UrlEncode(e.Item.Cells[0].Text.ToString())+"\">" + HttpUtility.HtmlEncode(e.Item.Cells[1].Text.ToString())+ "</a>";
			}

		}

		private void dgLicense_ItemDataBound(object sender,DataGridItemEventArgs e)
		{
			// Cell 2 holds the percentage. The header row, whose text is "Percent Complete", is
			// skipped.
			if (e.Item.Cells[2].Text != "Percent Complete")
			{
				e.Item.Cells[2].Text +="%";
			}
		}

	}
}
