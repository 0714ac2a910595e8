namespace FenmeFen.VELVALIO.WebComponents {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	public class WizIntro : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.CheckBox skipIntro;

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

		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
		}
		/// <summary>
		/// Mirrors the checkbox's Checked state, which survives postbacks. Convert.ToBoolean on a
		/// bool returns it unchanged.
		/// </summary>
		public bool SkipIntro {
			get {
				return skipIntro.Checked;
			}
			set {
				skipIntro.Checked = Convert.ToBoolean(value);
			}
		}
	}
}
