/*
 * Internal leg field attribute with the id "multileg-symbol". It derives from
 * OrderLegFieldAttribute, not directly from FieldAttribute.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderLegSymbolFieldAttribute : OrderLegFieldAttribute
    {
        public const string Id = "multileg-symbol";

        public OrderLegSymbolFieldAttribute() : base(Id) { }
    }
}
