/*
 * Lets a property grid edit a connection-settings string through a modal dialog supplied by a
 * plugin. EditValue asks the grid's editor service to show the page built by
 * CreateConnectionSettingsDialog, which starts a plugin host over the edited object's plugin
 * directory and frees that plugin when the page closes. On OK the page's value replaces the
 * string; otherwise the old string is kept.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using ManagedPluginHost;

namespace TradingAPITestRunner
{
    public class ConnectionSettingsEditor : UITypeEditor
    {
        public static ConnectionSettingsPropertyPageHost CreateConnectionSettingsDialog(ITestConfig Config, string ConnectionSettings)
        {
            var PluginHost = new ManagedPluginHost.ManagedPluginHost(
                Config.PluginDirectory
                );
            var dialog =
                PluginHost.CreateConnectionSettingsPropertyPage(ConnectionSettings);
            // The plugin stays loaded while the page is open and is freed once it closes.
            dialog.Closed += (sender, args) => PluginHost.FreePlugin();

            return dialog;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Null and non-string values pass through unedited.
            if (value == null || value.GetType() != typeof(string))
                return value;

            var svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (svc != null)
            {
                // context.Instance is cast to ITestConfig, so this editor works only on properties
                // of an object that implements it; any other owner throws InvalidCastException.
                using (var frmSymbolExchangeEditor = CreateConnectionSettingsDialog((ITestConfig)context.Instance, (string)value))
                {
                    if (svc.ShowDialog(frmSymbolExchangeEditor) ==
                        System.Windows.Forms.DialogResult.OK)
                    {
                        return frmSymbolExchangeEditor.Value();
                    }
                }
            }

            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
