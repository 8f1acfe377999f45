using System.Linq;

namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Control that surfaces an arbitrary string value from a predefined domain.
    /// </summary>
    public interface ITextControl : IOrderTicketControl
    {
        string Value { get; }
        string[] Domain { get; set; }
    }
}
