using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FenmeFen.VELVALIO.WebComponents
{
	/// <summary>
	///		Summary description for Busy.
	/// </summary>
	public class Busy : System.Web.UI.UserControl
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Hooks the empty Page_Load into Load before base.OnInit runs, so the handler is in place
		/// when the page raises Load.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
