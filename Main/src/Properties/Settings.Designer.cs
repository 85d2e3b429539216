namespace Main.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ModulePair.ModulesManager ModulesMan_Saved {
            get {
                return ((global::ModulePair.ModulesManager)(this["ModulesMan_Saved"]));
            }
            set {
                this["ModulesMan_Saved"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserConfig_Saved {
            get {
                return ((string)(this["UserConfig_Saved"]));
            }
            set {
                this["UserConfig_Saved"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TEAS")]
        public string OK {
            get {
                return ((string)(this["OK"]));
            }
            set {
                this["OK"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://prilevel.galnodor.go.th/service/insertcems.php")]
        public string Main_th_go_galnodor_cems_insert2db {
            get {
                return ((string)(this["Main_th_go_galnodor_cems_insert2db"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Datasource=\\\"shelf.sdx\\\";Max Database Size=4091;")]
        public string DBconString {
            get {
                return ((string)(this["DBconString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://cems.galnodor.go.th/license/activate.php")]
        public string CEMs_Client_th_go_galnodor_cems2_activate {
            get {
                return ((string)(this["CEMs_Client_th_go_galnodor_cems2_activate"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MadeBy {
            get {
                return ((string)(this["MadeBy"]));
            }
            set {
                this["MadeBy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FactoryCode {
            get {
                return ((string)(this["FactoryCode"]));
            }
            set {
                this["FactoryCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActivateKey {
            get {
                return ((string)(this["ActivateKey"]));
            }
            set {
                this["ActivateKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Restricted {
            get {
                return ((bool)(this["Restricted"]));
            }
            set {
                this["Restricted"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public byte SimultaniousTW {
            get {
                return ((byte)(this["SimultaniousTW"]));
            }
            set {
                this["SimultaniousTW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime LatestError {
            get {
                return ((global::System.DateTime)(this["LatestError"]));
            }
            set {
                this["LatestError"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://prilevel.galnodor.go.th/service/insertcems.php")]
        public string POMs_Client_th_go_galnodor_prilevel_insert2db {
            get {
                return ((string)(this["POMs_Client_th_go_galnodor_prilevel_insert2db"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://prilevel.galnodor.go.th:443/service/insertcems.php")]
        public string POMs_Client_th_go_galnodor_prilevel_https_insert2db {
            get {
                return ((string)(this["POMs_Client_th_go_galnodor_prilevel_https_insert2db"]));
            }
        }
    }
}
