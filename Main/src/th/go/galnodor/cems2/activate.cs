namespace Main.th.go.galnodor.cems2 {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="activateBinding", Namespace="http://cems.galnodor.go.th/soap/activate")]
    public partial class activate : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CallactivateOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public activate() {
            this.Url = global::Main.Properties.Settings.Default.CEMs_Client_th_go_galnodor_cems2_activate;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event CallactivateCompletedEventHandler CallactivateCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://cems.galnodor.go.th/license/activate.php/activate", RequestNamespace="", ResponseNamespace="")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string[] Callactivate(string factorycode, string keys) {
            object[] results = this.Invoke("Callactivate", new object[] {
                        factorycode,
                        keys});
            return ((string[])(results[0]));
        }
        
        public void CallactivateAsync(string factorycode, string keys) {
            this.CallactivateAsync(factorycode, keys, null);
        }
        
        public void CallactivateAsync(string factorycode, string keys, object userState) {
            if ((this.CallactivateOperationCompleted == null)) {
                this.CallactivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCallactivateOperationCompleted);
            }
            this.InvokeAsync("Callactivate", new object[] {
                        factorycode,
                        keys}, this.CallactivateOperationCompleted, userState);
        }
        
        private void OnCallactivateOperationCompleted(object arg) {
            if ((this.CallactivateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CallactivateCompleted(this, new CallactivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
