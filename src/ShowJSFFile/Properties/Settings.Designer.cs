namespace ShowJSFFile.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
        "", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SettingProp1Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SettingProp1 {
            get {
                return ((string)(this["SettingProp1"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SettingProp2Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SettingProp2 {
            get {
                return ((string)(this["SettingProp2"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SettingForUserProp3Value")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SettingProp3 {
            get {
                return ((string)(this["SettingProp3"]));
            }
            set {
                this["SettingProp3"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TBD.jsf")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string lastFileName {
            get {
                return ((string)(this["lastFileName"]));
            }
            set {
                this["lastFileName"] = value;
            }
        }
    }
}
