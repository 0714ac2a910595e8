using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DraroRo.VELVALIO.Reports.Components
{
	/// <summary>
	/// Summary description for Header.
	/// </summary>
	public class Header : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblHelp;
		protected System.Web.UI.WebControls.Label lblSubTitle;
		protected System.Web.UI.WebControls.Image imgTitle;
		protected System.Web.UI.WebControls.Label lblDateTime;

		private void Page_Load(object sender, EventArgs e)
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		#region Programmer Interface
		
		/// <summary>
		/// Set the date time visible value.
		/// </summary>
		protected internal bool DateTimeVisible
		{
			set{this.lblDateTime.Visible = value;}
		}

		/// <summary>
		/// Set the date time label text.
		/// </summary>
		protected internal string DateTimeText
		{
			get{return this.lblDateTime.Text;}
			set{this.lblDateTime.Text = value;}
		}
		#endregion

		#region Reports Control Methods
		/// <summary>
		/// Set function for header text
		/// </summary>
		/// <param name="PageTitle">Title of the report, will display next to the Report Icon as well as its tooltip.</param>
		/// <param name="SubTitle">Subtitle of the report, dispayes below the Page Title on the right side of the control.</param>
		/// <param name="TitleImage">Virtual path to the image to be displayed in the report title icon.</param>
		protected internal void SetDefaults(string PageTitle, string SubTitle, string TitleImage)
		{
			// The page title doubles as the image's alternate text, so it also serves as the
			// tooltip.
			this.imgTitle.ImageUrl = TitleImage;
			this.imgTitle.AlternateText = PageTitle;
			
			this.lblSubTitle.Text = SubTitle;

			// The help label holds the current request's path, with no query string, as its text.
			this.lblHelp.Text = Request.Url.LocalPath.ToString();
		}
		#endregion
	}
}
