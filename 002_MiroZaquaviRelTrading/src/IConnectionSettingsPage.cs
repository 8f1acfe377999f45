using System.Windows.Forms;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents a connection settings page in a form of an object. Holds settings.
    /// </summary>
    public interface IConnectionSettingsPage : ISettingsPage
    {
        /// <summary>
        /// Connection Structure instance.
        /// </summary>
        ConnectionSettings Data { get; set; }
    }
}
