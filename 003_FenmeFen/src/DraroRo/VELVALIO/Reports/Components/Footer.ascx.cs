using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DraroRo.VELVALIO.Reports.Components
{
	/// <summary>
	/// Summary description for Footer.
	/// </summary>
	public class Footer : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Button butGenerate;
		protected System.Web.UI.WebControls.LinkButton lbutPrint;
		protected System.Web.UI.WebControls.Table footerTable1;
		protected System.Web.UI.WebControls.TableRow footerRow1;
		protected System.Web.UI.WebControls.TableCell footerCell1;
		protected System.Web.UI.WebControls.DropDownList ddlExport;
		protected System.Web.UI.WebControls.Button btnExport;
		protected System.Web.UI.WebControls.Button btnClose;
		protected System.Web.UI.WebControls.Table DisplayDateSelect;
		protected System.Web.UI.WebControls.RadioButton SelPLUSLocal;
		protected System.Web.UI.WebControls.RadioButton SelPLUSUTC;

		public event butGenerate_Delegate      GenerateClick;
		public event lbutViewPrint_Delegate    ViewPrintClick;
		public event btnExport_Delegate        ExportToFile;
		public event btnClose_Delegate         CloseClick;
		public event SelPLUSLocal_Delegate     SelPLUSLocalChanged;
		public event SelPLUSUTC_Delegate       SelPLUSUTCChanged;


		/// <summary>
		/// Handlers are attached on every load, including postbacks, because they are never saved
		/// in view state and must exist before postback events are raised.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			butGenerate.Click +=new EventHandler(butGenerate_Click);
			lbutPrint.Click +=new EventHandler(lbutPrint_Click);
			btnExport.Click +=new EventHandler(btnExport_Click);
			btnClose.Click +=new EventHandler(btnClose_Click);
			SelPLUSLocal.CheckedChanged +=new EventHandler(SelPLUSLocal_CheckedChanged);
			SelPLUSUTC.CheckedChanged +=new EventHandler(SelPLUSUTC_CheckedChanged);

			// The export list is filled only on the first request; on postbacks its items and
			// selection come back from view state.
			if (!Page.IsPostBack)
			{
				ddlExport.Items.Clear();
				ddlExport.Items.Add("Comma Seperated Values (CSV)");
				ddlExport.Items.Add("Microsoft Excel Worksheet (XLS)");
				ddlExport.Items.Add("XML Document");
			}

			// Closes the browser window on the client; the server-side click only runs if the
			// button still posts back.
			this.btnClose.Attributes.Add("Onclick", "self.close();");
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

		#region Event Handlers
		/// <summary>
		/// Raises GenerateClick directly. With no subscriber the event is null and this throws, so
		/// a host page must subscribe to every event whose control it leaves visible.
		/// </summary>
		private void butGenerate_Click(object sender, System.EventArgs e)
		{
			this.GenerateClick(sender, e);
		}

		private void lbutPrint_Click(object sender, System.EventArgs e)
		{
			this.ViewPrintClick(sender, e);
		}
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			this.ExportToFile (sender, e);
		}
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.CloseClick(sender, e);	
		}
		private void SelPLUSLocal_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SelPLUSLocalChanged(sender, e);
		}

		private void SelPLUSUTC_CheckedChanged(object sender, System.EventArgs e)
		{
			this.SelPLUSUTCChanged(sender, e);
		}
		#endregion

		#region Programmer interface

		/// <summary>
		/// Set the Footer TableClass.
		/// </summary>
		protected internal int SetFooterTableClass
		{
			// Only 0 and 1 change the CSS class; any other value is ignored.
			set
			{
				int selector = value;

				switch(selector)
				{
					case (0):
						this.footerTable1.CssClass = "FooterTable1";
						break;
					case (1):
						this.footerTable1.CssClass = "FooterTable2";
						break;
				}
			}
		}

		/// <summary>
		/// Set the View Printable Link Enable Status
		/// </summary>
		protected internal bool ViewPrintableLinkEnable
		{
			set
			{
				if(value)
				{
					this.lbutPrint.Enabled = true;
					this.lbutPrint.Visible = true;
				}
				else
				{
					this.lbutPrint.Enabled = false;
					this.lbutPrint.Visible = false;
				}
			}
		}

		/// <summary>
		/// Set the View Printable Link Tooltip.
		/// </summary>
		protected internal string ViewPrintableLinkAltText
		{
			get{return this.lbutPrint.ToolTip;}
			set{this.lbutPrint.ToolTip = value;}
		}

		/// <summary>
		/// Set the View Printable Link Title.
		/// </summary>
		protected internal string ViewPrintableLinkTitle
		{
			get{return this.lbutPrint.Text;}
			set{this.lbutPrint.Text = value;}
		}

		/// <summary>
		/// Set the Generate Button Enable Status.
		/// </summary>
		protected internal bool GenerateButtonEnable
		{
			set
			{
				if(value)
				{
					this.butGenerate.Enabled = true;
					this.butGenerate.Visible = true;
				}
				else
				{
					this.butGenerate.Enabled = false;
					this.butGenerate.Visible = false;
				}
			}
		}

		/// <summary>
		/// Set the Generate Button Title.
		/// </summary>
		protected internal string GenerateButtonTitle
		{
			set{this.butGenerate.Text = value;}
		}

		/// <summary>
		/// Set the Export Button Enable Status.
		/// </summary>
		protected internal bool ExportButtonEnable
		{
			set
			{
				this.ddlExport.Enabled = value;
				this.ddlExport.Visible = value;
				this.btnExport.Enabled = value;
				this.btnExport.Visible = value;
			}
		}

		/// <summary>
		/// Get / Set Export Button Index
		/// </summary>
		protected internal int ExportButtonIndex
		{
			// The index follows the order the items were added: 0 is CSV, 1 is XLS and 2 is XML.
			get{return this.ddlExport.SelectedIndex;}
			set{this.ddlExport.SelectedIndex = value;}
		}

		/// <summary>
		/// Get / Set Export Button Tooltip.
		/// </summary>
		protected internal string ExportButtonAltText
		{
			get{return this.btnExport.ToolTip;}
			set{this.btnExport.ToolTip = value;}
		}

		/// <summary>
		/// Set the Close Button Enable Status.
		/// </summary>
		protected internal bool CloseButtonEnable
		{
			set
			{
				this.btnClose.Enabled = value;
				this.btnClose.Visible = value;
			}
		}

		/// <summary>
		/// Get / Set the Close Button Tooltip.
		/// </summary>
		protected internal string CloseButtonAltText
		{
			get{return this.btnClose.ToolTip;}
			set{this.btnClose.ToolTip = value;}
		}

		/// <summary>
		/// Set the Date Type Selection Enable Status.
		/// </summary>
		protected internal bool DateTypeSelectionEnable
		{
			set
			{
			this.DisplayDateSelect.Enabled = value;
			this.DisplayDateSelect.Visible = value;
			}
		}

		/// <summary>
		/// Get / Set the PLUS Time Selected
		/// </summary>
		protected internal bool PLUSLocalTimeSelected
		{
			// Reports only the local radio button; false is taken to mean UTC.
			get{return this.SelPLUSLocal.Checked;}
			set{this.SelPLUSLocal.Checked = value;}
		}
		#endregion
	}
}
