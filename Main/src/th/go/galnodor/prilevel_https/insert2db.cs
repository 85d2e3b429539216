namespace Main.th.go.galnodor.prilevel_https {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="insert2dbBinding", Namespace="http://prilevel.galnodor.go.th/soap/insert2db")]
    public class insert2db : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback Callinsert2dbOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public insert2db() {
            this.Url = global::Main.Properties.Settings.Default.POMs_Client_th_go_galnodor_prilevel_https_insert2db;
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
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("https://prilevel.galnodor.go.th/service/insertcems.php/insert2db", RequestNamespace="", ResponseNamespace="")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string[] Callinsert2db(string stackcode, string datetime, string value1, string status1, string value2, string status2, string value3, string status3, string value4, string status4, string value5, string status5, string value6, string status6, string value7, string status7, string value8, string status8, string value9, string status9, string value10, string status10, string value11, string status11, string value12, string status12, string value13, string status13, string value14, string status14, string value15, string status15, string value16, string status16, string value17, string status17, string value18, string status18, string value19, string status19, string value20, string status20, string value21, string status21, string value22, string status22, string value23, string status23, string value24, string status24, string value25, string status25, string value26, string status26, string value27, string status27, string value28, string status28, string value29, string status29, string value30, string status30, string value31, string status31, string value32, string status32, string value33, string status33, string value34, string status34, string value35, string status35, string value36, string status36, string value37, string status37, string value38, string status38, string value39, string status39, string value40, string status40, string value41, string status41, string value42, string status42, string value43, string status43, string value44, string status44, string value45, string status45, string value46, string status46, string value47, string status47, string value48, string status48, string value49, string status49, string value50, string status50) {
            object[] results = this.Invoke("Callinsert2db", new object[] {
                        stackcode,
                        datetime,
                        value1,
                        status1,
                        value2,
                        status2,
                        value3,
                        status3,
                        value4,
                        status4,
                        value5,
                        status5,
                        value6,
                        status6,
                        value7,
                        status7,
                        value8,
                        status8,
                        value9,
                        status9,
                        value10,
                        status10,
                        value11,
                        status11,
                        value12,
                        status12,
                        value13,
                        status13,
                        value14,
                        status14,
                        value15,
                        status15,
                        value16,
                        status16,
                        value17,
                        status17,
                        value18,
                        status18,
                        value19,
                        status19,
                        value20,
                        status20,
                        value21,
                        status21,
                        value22,
                        status22,
                        value23,
                        status23,
                        value24,
                        status24,
                        value25,
                        status25,
                        value26,
                        status26,
                        value27,
                        status27,
                        value28,
                        status28,
                        value29,
                        status29,
                        value30,
                        status30,
                        value31,
                        status31,
                        value32,
                        status32,
                        value33,
                        status33,
                        value34,
                        status34,
                        value35,
                        status35,
                        value36,
                        status36,
                        value37,
                        status37,
                        value38,
                        status38,
                        value39,
                        status39,
                        value40,
                        status40,
                        value41,
                        status41,
                        value42,
                        status42,
                        value43,
                        status43,
                        value44,
                        status44,
                        value45,
                        status45,
                        value46,
                        status46,
                        value47,
                        status47,
                        value48,
                        status48,
                        value49,
                        status49,
                        value50,
                        status50});
            return ((string[])(results[0]));
        }
        
        public void Callinsert2dbAsync(string stackcode, string datetime, string value1, string status1, string value2, string status2, string value3, string status3, string value4, string status4, string value5, string status5, string value6, string status6, string value7, string status7, string value8, string status8, string value9, string status9, string value10, string status10, string value11, string status11, string value12, string status12, string value13, string status13, string value14, string status14, string value15, string status15, string value16, string status16, string value17, string status17, string value18, string status18, string value19, string status19, string value20, string status20, string value21, string status21, string value22, string status22, string value23, string status23, string value24, string status24, string value25, string status25, string value26, string status26, string value27, string status27, string value28, string status28, string value29, string status29, string value30, string status30, string value31, string status31, string value32, string status32, string value33, string status33, string value34, string status34, string value35, string status35, string value36, string status36, string value37, string status37, string value38, string status38, string value39, string status39, string value40, string status40, string value41, string status41, string value42, string status42, string value43, string status43, string value44, string status44, string value45, string status45, string value46, string status46, string value47, string status47, string value48, string status48, string value49, string status49, string value50, string status50) {
            this.Callinsert2dbAsync(stackcode, datetime, value1, status1, value2, status2, value3, status3, value4, status4, value5, status5, value6, status6, value7, status7, value8, status8, value9, status9, value10, status10, value11, status11, value12, status12, value13, status13, value14, status14, value15, status15, value16, status16, value17, status17, value18, status18, value19, status19, value20, status20, value21, status21, value22, status22, value23, status23, value24, status24, value25, status25, value26, status26, value27, status27, value28, status28, value29, status29, value30, status30, value31, status31, value32, status32, value33, status33, value34, status34, value35, status35, value36, status36, value37, status37, value38, status38, value39, status39, value40, status40, value41, status41, value42, status42, value43, status43, value44, status44, value45, status45, value46, status46, value47, status47, value48, status48, value49, status49, value50, status50, null);
        }
        
        public void Callinsert2dbAsync(string stackcode, string datetime, string value1, string status1, string value2, string status2, string value3, string status3, string value4, string status4, string value5, string status5, string value6, string status6, string value7, string status7, string value8, string status8, string value9, string status9, string value10, string status10, string value11, string status11, string value12, string status12, string value13, string status13, string value14, string status14, string value15, string status15, string value16, string status16, string value17, string status17, string value18, string status18, string value19, string status19, string value20, string status20, string value21, string status21, string value22, string status22, string value23, string status23, string value24, string status24, string value25, string status25, string value26, string status26, string value27, string status27, string value28, string status28, string value29, string status29, string value30, string status30, string value31, string status31, string value32, string status32, string value33, string status33, string value34, string status34, string value35, string status35, string value36, string status36, string value37, string status37, string value38, string status38, string value39, string status39, string value40, string status40, string value41, string status41, string value42, string status42, string value43, string status43, string value44, string status44, string value45, string status45, string value46, string status46, string value47, string status47, string value48, string status48, string value49, string status49, string value50, string status50, object userState) {
            if ((this.Callinsert2dbOperationCompleted == null)) {
                this.Callinsert2dbOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCallinsert2dbOperationCompleted);
            }
            this.InvokeAsync("Callinsert2db", new object[] {
                        stackcode,
                        datetime,
                        value1,
                        status1,
                        value2,
                        status2,
                        value3,
                        status3,
                        value4,
                        status4,
                        value5,
                        status5,
                        value6,
                        status6,
                        value7,
                        status7,
                        value8,
                        status8,
                        value9,
                        status9,
                        value10,
                        status10,
                        value11,
                        status11,
                        value12,
                        status12,
                        value13,
                        status13,
                        value14,
                        status14,
                        value15,
                        status15,
                        value16,
                        status16,
                        value17,
                        status17,
                        value18,
                        status18,
                        value19,
                        status19,
                        value20,
                        status20,
                        value21,
                        status21,
                        value22,
                        status22,
                        value23,
                        status23,
                        value24,
                        status24,
                        value25,
                        status25,
                        value26,
                        status26,
                        value27,
                        status27,
                        value28,
                        status28,
                        value29,
                        status29,
                        value30,
                        status30,
                        value31,
                        status31,
                        value32,
                        status32,
                        value33,
                        status33,
                        value34,
                        status34,
                        value35,
                        status35,
                        value36,
                        status36,
                        value37,
                        status37,
                        value38,
                        status38,
                        value39,
                        status39,
                        value40,
                        status40,
                        value41,
                        status41,
                        value42,
                        status42,
                        value43,
                        status43,
                        value44,
                        status44,
                        value45,
                        status45,
                        value46,
                        status46,
                        value47,
                        status47,
                        value48,
                        status48,
                        value49,
                        status49,
                        value50,
                        status50}, this.Callinsert2dbOperationCompleted, userState);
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
