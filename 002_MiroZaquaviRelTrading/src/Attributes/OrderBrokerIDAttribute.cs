/*
 * Internal field attribute that tags an order property with the "broker-id" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderBrokerIDAttribute : FieldAttribute
    {
        public const string Id = "broker-id";

        public OrderBrokerIDAttribute() : base(Id) { }
    }
}
