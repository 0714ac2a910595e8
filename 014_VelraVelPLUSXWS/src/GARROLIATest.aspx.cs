/*
 * Defines a SOAP client proxy for an agent-status web service and an ASP.NET page that calls it.
 * Agents offers each remote operation as a blocking call and as a Begin/End pair, and every
 * variant returns the first result element cast to a DataSet. The page's two button handlers read
 * a MAC address, reject empty input, build a new proxy with a 90-second timeout, call
 * GetAgentStatus1 or GetAgentStatus2, and bind the returned DataSet to a DataGrid. Any failure
 * puts the exception message in the status label instead. The handlers are wired in
 * InitializeComponent, which runs from OnInit.
 */
namespace VelraVel.PLUSXWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Data;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AgentsSoap", Namespace="http://services.example/webservices/")]
    public class Agents : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Agents() {
            // Default endpoint for every new proxy; callers can reassign Url after construction,
            // but both page handlers keep this value.
            this.Url = "http://localhost/GARROLIA/Agents.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/webservices/GetAgentStatus1", RequestNamespace = "http://services.example/webservices/", ResponseNamespace = "http://services.example/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetAgentStatus1(string MacAddress) {
            // Invoke serializes the argument array in the wrapped literal style set by the
            // attribute above, so the array order must match the method's parameters; element 0 of
            // the returned array is the operation's return value.
            object[] results = this.Invoke("GetAgentStatus1", new object[] {
                        MacAddress});
            // A null return value passes the cast and reaches the caller as null.
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAgentStatus1(string MacAddress, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; callback and asyncState are passed
            // through, and the returned IAsyncResult must be handed to EndGetAgentStatus1.
            return this.BeginInvoke("GetAgentStatus1", new object[] {
                        MacAddress}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetAgentStatus1(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the request if it is still running and rethrows any error from
            // the call here, not in BeginGetAgentStatus1.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/webservices/GetAgentStatus2", RequestNamespace = "http://services.example/webservices/", ResponseNamespace = "http://services.example/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetAgentStatus2(string MacAddress, byte GroupFlag) {
            // GroupFlag is sent as a byte; the page only ever passes 1 or 0.
            object[] results = this.Invoke("GetAgentStatus2", new object[] {
                        MacAddress,
                        GroupFlag});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAgentStatus2(string MacAddress, byte GroupFlag, System.AsyncCallback callback, object asyncState) {
            // Asynchronous form of GetAgentStatus2; finish it with EndGetAgentStatus2.
            return this.BeginInvoke("GetAgentStatus2", new object[] {
                        MacAddress,
                        GroupFlag}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetAgentStatus2(System.IAsyncResult asyncResult) {
            // Like EndGetAgentStatus1, this rethrows errors from the asynchronous call.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
    }
}

namespace VelraVel {
    using PLUSXWS;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    ///	Summary description for GARROLIATest.
    /// </summary>
    public class GARROLIATest : System.Web.UI.Page {
        /// <summary>
        /// ASP.NET fills these protected fields with the page's server controls of the same ID; the
        /// two validators are declared but not referenced in this class.
        /// </summary>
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
        /// SoapHttpClientProtocol.Timeout is in milliseconds, so 90000 gives each call 90 seconds
        /// before it fails.
        /// </summary>
        int WebServiceTimeout = 90000;

        private void Page_Load(object sender, System.EventArgs e) {
        }

        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The handlers, including Page_Load, are attached before base.OnInit so they are in
            // place before the Load and postback events fire.
            base.OnInit(e);
        }
		
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.subVASO2.Click += new System.EventHandler(this.subVASO2_Click);
            this.tbVASO1.TextChanged += new System.EventHandler(this.tbVASO1_TextChanged);
            this.subVASO1.Click += new System.EventHandler(this.subVASO1_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Fetches status for one MAC address through GetAgentStatus1 and shows it in dgTest.
        /// </summary>
        private void subVASO1_Click(object sender, System.EventArgs e) {

            // Declare the Web Service
            Agents plxAgentCountWS;

            // Define and Assign Vars from form
            string vMacAddress = Convert.ToString(tbVASO1.Text);

            //Fail if MacAddress is not present
            if (vMacAddress.Length == 0) {
                // The red colour is never reset, so later messages on this label, including
                // exception text, also appear in red.
                lblStatus.ForeColor = Color.Red;
                lblStatus.Text = "* " + "MAC Address is Required";
                return;
            }

            lblStatus.Text = "";

            //Define a Dataset
            DataSet dsAgentCount = new DataSet();

            // Errors from building the proxy, from the network or timeout, from a SOAP fault or
            // from binding all land in the catch; DataBind is then skipped and the grid keeps
            // whatever it showed before.
            try {
                // Instanciate the Web Service
                plxAgentCountWS = new Agents();
                plxAgentCountWS.Timeout = WebServiceTimeout;

                //Call the Web Service and load it into a DataSet.
                dsAgentCount = plxAgentCountWS.GetAgentStatus1(vMacAddress);

                //Bind post to the DataGrid
                dgTest.DataSource = dsAgentCount;
                // With no DataMember set, the DataGrid binds to the first table in the DataSet.
                dgTest.DataBind();

                //Clear the Status Label
                lblStatus.Text = "";

            } catch (Exception ex) {
                lblStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Same flow as subVASO1_Click, but it uses GetAgentStatus2 with a group flag taken from
        /// the radio buttons, and it does not clear the status label before the call.
        /// </summary>
        private void subVASO2_Click(object sender, System.EventArgs e) {

            // Declare the Web Service
            Agents plxAgentCountWS;

            // Define and Assign Vars from form
            string vMacAddress = Convert.ToString(tbVASO2.Text);
            byte vGroupFlag;

            //Fail if MacAddress is not present
            if (vMacAddress.Length == 0) {
                lblStatus.ForeColor = Color.Red;
                lblStatus.Text = "* " + "MAC Address is Required";
                return;
            }

            // Only rbVASO2system is read: it gives flag 1, and anything else gives 0, including
            // when neither radio button is checked.
            if (rbVASO2system.Checked) {
                vGroupFlag = 1;
            } else  {
                vGroupFlag = 0;
            }
            
            //Define a Dataset
            DataSet dsAgentCount = new DataSet();

            try {
                // Instanciate the Web Service
                plxAgentCountWS = new Agents();
                plxAgentCountWS.Timeout = WebServiceTimeout;

                //Call the Web Service and load it into a DataSet.
                dsAgentCount = plxAgentCountWS.GetAgentStatus2(vMacAddress,vGroupFlag);

                //Bind post to the DataGrid
                dgTest.DataSource = dsAgentCount;
                dgTest.DataBind();

                //Clear the Status Label
                lblStatus.Text = "";

            } catch (Exception ex) {
                lblStatus.Text = ex.Message;
            }
        }
        /// <summary>
        /// On a postback, ASP.NET raises change events before the button click, so this clears an
        /// old message before a click handler can write a new one.
        /// </summary>
        private void tbVASO1_TextChanged(object sender, EventArgs e) {
            // The label is cleared only when the box now has text; if the box was emptied, the old
            // message stays.
            if (tbVASO1.Text.Length > 0 && lblStatus.Text.Length > 0) lblStatus.Text = "";
        }
	}
}
