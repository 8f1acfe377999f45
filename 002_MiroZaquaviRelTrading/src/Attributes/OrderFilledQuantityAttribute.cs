/*
 * Internal field attribute that tags an order property with the "filled" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderFilledQuantityAttribute : FieldAttribute
    {
        public const string Id = "filled";

        public OrderFilledQuantityAttribute() : base(Id) { }
    }
}
