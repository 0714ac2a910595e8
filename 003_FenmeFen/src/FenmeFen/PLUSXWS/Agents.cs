/*
 * Client proxy for a SOAP web service with two agent-status operations, each returning a DataSet.
 * Every operation has a blocking method plus a Begin/End pair for asynchronous calls. All of them
 * go through the base SoapHttpClientProtocol, which serializes the arguments in array order into a
 * document-literal wrapped request to Url and returns the response parts as an object array.
 */
namespace FenmeFen.PLUSXWS {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AgentsSoap", Namespace="http://services.example/webservices/")]
    public class Agents : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public Agents() {
            // Default endpoint; callers may assign Url to reach another server, and may set
            // Timeout, as the test page does.
            this.Url = "http://localhost/GARROLIA/Agents.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/webservices/GetAgentStatus1", RequestNamespace="http://services.example/webservices/", ResponseNamespace="http://services.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetAgentStatus1(string MacAddress) {
            // The name must match the operation and the array order must match the service's
            // parameters; GetAgentStatus2 sends MacAddress, then GroupFlag.
            object[] results = this.Invoke("GetAgentStatus1", new object[] {
                        MacAddress});
            // The single response value is results[0], cast to DataSet.
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAgentStatus1(string MacAddress, System.AsyncCallback callback, object asyncState) {
            // Returns at once; callback runs when the response arrives, and asyncState is handed
            // back through the IAsyncResult.
            return this.BeginInvoke("GetAgentStatus1", new object[] {
                        MacAddress}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetAgentStatus1(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the call started by the matching Begin method completes, and
            // rethrows any error that call raised.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/webservices/GetAgentStatus2", RequestNamespace="http://services.example/webservices/", ResponseNamespace="http://services.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetAgentStatus2(string MacAddress, string GroupFlag) {
            object[] results = this.Invoke("GetAgentStatus2", new object[] {
                        MacAddress,
                        GroupFlag});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetAgentStatus2(string MacAddress, string GroupFlag, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAgentStatus2", new object[] {
                        MacAddress,
                        GroupFlag}, callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetAgentStatus2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
    }
}
