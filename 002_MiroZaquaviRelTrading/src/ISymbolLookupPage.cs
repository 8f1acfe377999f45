using System.Windows.Forms;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Custom lookup form that a plugin can create.
    /// </summary>
    public interface ISymbolLookupPage : ISettingsPage
    {
        string Data { get; set; }
    }
}
