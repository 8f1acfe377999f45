using MiroZa.quaviRel.Trading;

namespace GartaVia
{
    /// <summary>
    /// The plug-in's order record: the SDK finds the order topic only in a plug-in's own OrderData type.
    /// </summary>
    public sealed class PluginOrderData : OrderData
    {
        public PluginOrderData(string Id, string Symbol)
            : base(Id, Symbol)
        {
        }
    }
}
