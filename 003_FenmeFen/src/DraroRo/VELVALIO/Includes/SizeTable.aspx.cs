/*
 * Shows the column widths of a data grid that another page hands over through Context.Items during
 * a Server.Transfer, with one row per column giving its name, its width and whether it auto-sizes.
 * The built table is kept in the session so postbacks can recover it. Next transfers back to the
 * calling page with the table in Context.Items, and Close returns without it. The calling page's
 * path is kept in a label across postbacks.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using FenmeFen.VELVALIO.WebComponents;

namespace DraroRo.VELVALIO.Includes
{
	/// <summary>
	/// Summary description for SizeTable.
	/// </summary>
	public class SizeTable : System.Web.UI.Page
	{
		protected FenmeFen.VELVALIO.WebComponents.WizFooter WizFooter1;
		protected System.Web.UI.WebControls.DataGrid dgInfo;
		protected System.Web.UI.WebControls.CheckBox chkAutoSize;
		protected System.Web.UI.WebControls.Label lblRequestLocation;
		private const string Title = "Size Table";
		private DataTable dtSelected=null;
		private DataGrid dgSelected=null;
		private DataTable dtSize =null;
		private string RequestPageLocation = "";
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Footer events are wired on every request, because handlers added in code are not
			// kept between postbacks.
			this.WizFooter1.CloseClick += new FenmeFen.VELVALIO.WebComponents.CloseClickDelegate(this.WizFooter1_CloseClick);
			this.WizFooter1.NextClick += new FenmeFen.VELVALIO.WebComponents.NextClickDelegate(this.WizFooter1_NextClick);

			
			RequestPageLocation = lblRequestLocation.Text;
			if (!Page.IsPostBack)
			{
				this.FetchValues();

				this.WizFooter1.RedoButtonEnable=false;
				this.WizFooter1.RedoButtonVisible=false;
				this.WizFooter1.RefreshButtonEnable=false;
				this.WizFooter1.RefreshButtonVisible=false;
				this.WizFooter1.CacheButtonEnable=false;
				this.WizFooter1.CacheButtonVisible=false;
				this.WizFooter1.AgreeButtonEnable=false;
				this.WizFooter1.AgreeButtonVisible=false;
				this.WizFooter1.AgainButtonEnable=false;
				this.WizFooter1.AgainButtonVisible=false;
				this.WizFooter1.FinishButtonEnable=false;
				this.WizFooter1.FinishButtonVisible=false;
				this.WizFooter1.BackButtonEnable=false;
				this.WizFooter1.BackButtonVisible=false;
				this.WizFooter1.NextButtonEnable=true;
				this.WizFooter1.NextButtonVisible=true;
				this.WizFooter1.CloseButtonEnable=true;
				this.WizFooter1.NextButtonOption=true;

			}
			else
			{
				// On postbacks the table built on first load is recovered from the session, so
				// Next can hand it back.
				this.dtSize = (DataTable)Session["NewResultTable"];
			}
		}

		private void FetchValues()
		{
			string firstpage;
			// After a Server.Transfer the request path still names the page that transferred here,
			// so the label records where Close and Next return to.
			firstpage= Request.FilePath;
			lblRequestLocation.Text = firstpage;

			dgSelected = (DataGrid)this.Context.Items["SizeGrid"];
			dtSelected = (DataTable)this.Context.Items["SizeTable"];
			// If no grid was passed the info grid stays empty; the contact check below still runs.
			if (dgSelected != null)
			{
				this.dgInfo.DataSource = this.CreateSizeTable(dgSelected,dtSelected);
				this.dgInfo.DataBind();
			}

			if (Session["Contact_ID"] == null || Session["Contact_ID"].ToString().Length == 0)
			{
				Response.Redirect("/ErrorMessages/InvalidAccess.asp");
				Response.End();
			}
		}
		/// <summary>
		/// Reads widths from the second grid item when there are at least two, else the first: with
		/// three items, widthRow is 1. A zero width, which is what an unset width reports, marks
		/// the column as auto-sized and disables its width text box. Requires at least one item,
		/// and the source table needs a column for each cell.
		/// </summary>
		private DataTable CreateSizeTable(DataGrid dgTemp, DataTable dtTemp)
		{
			dtSize = new DataTable("Size");
			dtSize.Columns.Add("Column Name");
			dtSize.Columns.Add("Width");
			dtSize.Columns.Add("AutoSize");
			dtSize.Columns.Add("TextEnabled");
			int widthRow = dgTemp.Items.Count > 1 ? 1 : 0;
			for (int col=0;col<dgTemp.Items[0].Cells.Count;col++)
			{
				bool isAutoSize=false;
				bool isTextBoxEnabled=true;
				DataRow dr = dtSize.NewRow();
				dr.BeginEdit();
				dr["Column Name"] = dtSelected.Columns[col].ColumnName;
				dr["Width"] = dgTemp.Items[widthRow].Cells[col].Width.Value;
				if (dgTemp.Items[widthRow].Cells[col].Width.Value.ToString()=="0")
				{
					isAutoSize=true;
					isTextBoxEnabled=false;
				}
				dr["AutoSize"]=isAutoSize;
				dr["TextEnabled"]=isTextBoxEnabled;
				dr.EndEdit();
				dtSize.Rows.Add(dr);
			}

			Session.Add("NewResultTable",dtSize);
			return dtSize;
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void chkAutoSize_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void WizFooter1_CloseClick(object sender, System.EventArgs e)
		{
			Server.Transfer(RequestPageLocation); 
		}
		/// <summary>
		/// The table goes into Context.Items here because it only has to survive into the page this
		/// transfer runs.
		/// </summary>
		private void WizFooter1_NextClick(object sender, System.EventArgs e)
		{
			this.Context.Items.Add("NewColumnSizeTable",dtSize); 
			Server.Transfer(RequestPageLocation); 
		}

	}

}
