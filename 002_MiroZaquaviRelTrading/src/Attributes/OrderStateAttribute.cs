/*
 * Internal field attribute that tags an order property with the "state" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderStateAttribute : FieldAttribute
    {
        public const string Id = "state";

        public OrderStateAttribute() : base(Id) { }
    }
}
