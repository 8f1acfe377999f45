/*
 * Pairs a Windows Forms form with an apply step that returns a boolean result.
 */
using System.Windows.Forms;

namespace MiroZa.quaviRel.Trading
{
    public interface ISettingsPage
    {
        Form Form { get; }
        bool OnApply();
    }
}
