using System;
using System.IO;

namespace Tests.TradingAPITestRunner
{
    // The program keeps its settings in the user's application-data folder, which Mono takes from
    // XDG_CONFIG_HOME. While this is in use that folder is a temporary one, so the tests neither create
    // nor change the user's own settings; Dispose puts the variable back and deletes the folder.
    sealed class TemporarySettingsFolder : IDisposable
    {
        readonly string m_Old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public TemporarySettingsFolder()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_Old);
            if (Directory.Exists(m_Folder))
                Directory.Delete(m_Folder, true);
        }
    }
}
