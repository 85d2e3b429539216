namespace Main.th.go.galnodor.cems {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="insert2dbBinding", Namespace="http://cems.galnodor.go.th/soap/insert2db")]
    public partial class insert2db : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback Callinsert2dbOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public insert2db() {
            this.Url = global::Main.Properties.Settings.Default.Main_th_go_galnodor_cems_insert2db;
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
        
        public event Callinsert2dbCompletedEventHandler Callinsert2dbCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://cems.galnodor.go.th/service/insertcems.php/insert2db", RequestNamespace="", ResponseNamespace="")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string[] Callinsert2db(string stackcode, string datetime, string value1, string value2, string value3, string value4, string value5, string value6, string value7, string value8, string value9, string value10, string value11, string value12, string value13) {
            object[] results = this.Invoke("Callinsert2db", new object[] {
                        stackcode,
                        datetime,
                        value1,
                        value2,
                        value3,
                        value4,
                        value5,
                        value6,
                        value7,
                        value8,
                        value9,
                        value10,
                        value11,
                        value12,
                        value13});
            return ((string[])(results[0]));
        }
        
        public void Callinsert2dbAsync(string stackcode, string datetime, string value1, string value2, string value3, string value4, string value5, string value6, string value7, string value8, string value9, string value10, string value11, string value12, string value13) {
            this.Callinsert2dbAsync(stackcode, datetime, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13, null);
        }
        
        public void Callinsert2dbAsync(string stackcode, string datetime, string value1, string value2, string value3, string value4, string value5, string value6, string value7, string value8, string value9, string value10, string value11, string value12, string value13, object userState) {
            if ((this.Callinsert2dbOperationCompleted == null)) {
                this.Callinsert2dbOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCallinsert2dbOperationCompleted);
            }
            this.InvokeAsync("Callinsert2db", new object[] {
                        stackcode,
                        datetime,
                        value1,
                        value2,
                        value3,
                        value4,
                        value5,
                        value6,
                        value7,
                        value8,
                        value9,
                        value10,
                        value11,
                        value12,
                        value13}, this.Callinsert2dbOperationCompleted, userState);
        }
        
        private void OnCallinsert2dbOperationCompleted(object arg) {
            if ((this.Callinsert2dbCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Callinsert2dbCompleted(this, new Callinsert2dbCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
