/*
 * Order data type for the plugin; it only forwards id and symbol to OrderData.
 */
namespace PrivaRex
{
	using MiroZa.quaviRel.Trading;

	public sealed class PluginOrderData : OrderData
	{
		public PluginOrderData(string Id, string Symbol)
			: base(Id, Symbol)
        {
        }
	}
}
