using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace FenmeFen.ErrorMessages
{
    /// <summary>
    /// Summary description for dntest.
    /// </summary>
    public class dntest : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label lblResults;
        /// <summary>
        /// Fixed text with no input. Seeing it shows the request reached this code-behind and the
        /// Load event fired.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            lblResults.Text = "The Test Succeeded.";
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
    }
}
