namespace Mivatix.Slingshot.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://config-server.example:17680/ice_web/cfg_device.php?mstime=1392740521173&request=cfg_fh")]
        public string UpdateListLocation {
            get {
                return ((string)(this["UpdateListLocation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>10.1.1.1:6070</string>\r\n  <string>10.1.1.1:8088</string>\r\n  <string>192.168.111.1:6070</string>\r\n  <string>192.168.0.1:6070</string>\r\n  <string>192.168.13.31:8088</string>\r\n  <string>192.168.14.31:8088</string>\r\n  <string>10.1.1.1:6070</string>\r\n  <string>10.1.1.1:8088</string>\r\n  <string>192.168.111.1:6070</string>\r\n  <string>192.168.0.1:6070</string>\r\n  <string>192.168.13.31:8088</string>\r\n  <string>192.168.14.31:8088</string>\r\n  <string>10.1.1.1:6070</string>\r\n  <string>10.1.1.1:8088</string>\r\n  <string>192.168.111.1:6070</string>\r\n  <string>192.168.0.1:6070</string>\r\n  <string>192.168.13.31:8088</string>\r\n  <string>192.168.14.31:8088</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection DefaultSockets {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["DefaultSockets"]));
            }
        }
    }
}
