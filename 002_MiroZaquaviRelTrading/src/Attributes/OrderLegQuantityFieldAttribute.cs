/*
 * Internal leg field attribute with the id "multileg-quantity". It derives from
 * OrderLegFieldAttribute, not directly from FieldAttribute.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderLegQuantityFieldAttribute : OrderLegFieldAttribute
    {
        public const string Id = "multileg-quantity";

        public OrderLegQuantityFieldAttribute() : base(Id) { }
    }
}
