/*
 * Extends the host order record with time, expiry and an optional position id; the class
 * attributes list expiry and position-id as order inputs and give expiry a default.
 */
using System;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace VelraNor
{
    [OrderInputs("expiry", "position-id")]
    [OrderDefaults("expiry")]
    public sealed class OrderData : MiroZa.quaviRel.Trading.OrderData
    {
        [OrderTime()]
        public DateTime Time { get; set; }
        
        
        [OrderExpiry]
        public OrderExpiry OrderExpiry { get; set; }

        [OrderPositionId]
        public string PositionId { get; set; }

        public OrderData(string id, string symbol) : base(id, symbol) { }
    }
}
