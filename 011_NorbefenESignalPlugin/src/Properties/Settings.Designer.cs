namespace Norbefen.ESignal.Plugin.Properties
{
    
    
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
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.norbefen.com/")]
        public string BaseUri {
            get {
                return Configured("BaseUri");
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://brokerage.example/oauth/authorize?")]
        public string SigninUri {
            get {
                return Configured("SigninUri");
            }
        }

        // Under Mono the settings provider finds no .config in a domain without an entry assembly (the test
        // runner's per-test domain) and gives the default; the domain's .config is read here instead.
        private string Configured(string name) {
            var setting = (global::System.Configuration.ConfigurationManager.GetSection("applicationSettings/" + GetType().FullName) as global::System.Configuration.ClientSettingsSection)?.Settings.Get(name);
            return setting == null ? (string)this[name] : setting.Value.ValueXml.InnerText;
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
