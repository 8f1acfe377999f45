using System;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace TalnoDor
{
    /// <summary>
    /// The plug-in's order: the SDK's fields plus the time of the last update and the expiry.
    /// </summary>
    [OrderInputs("expiry")]
    [OrderDefaults("expiry")]
    public sealed class OrderData : MiroZa.quaviRel.Trading.OrderData
    {
        public OrderData(string id, string symbol) : base(id, symbol) { }

        [OrderTime]
        public DateTime Time { get; set; }

        [OrderExpiry]
        public OrderExpiry OrderExpiry { get; set; }
    }
}
