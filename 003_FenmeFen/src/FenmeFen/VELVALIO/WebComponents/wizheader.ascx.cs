namespace FenmeFen.VELVALIO.WebComponents {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	using DraroRo.PrivoRio;

	/// <summary>
	/// Wizard header. The title text is read and written through IntroTextString.
	/// </summary>
	public class WizHeaders : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.Label TitleEntry;
		protected System.Web.UI.WebControls.Label LPrefix;

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Only on the first request is LPrefix hidden with an inline display:none and cleared. On
		/// postbacks it keeps the style and text that view state restored.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			if (!this.Page.IsPostBack) {
				LPrefix.Style.Add("Display", "none");
				LPrefix.Text = "";
			}
		}
		public string IntroTextString {
			get {
				return TitleEntry.Text;
			}
			set {
				TitleEntry.Text = value;
			}
		}
	}
}
