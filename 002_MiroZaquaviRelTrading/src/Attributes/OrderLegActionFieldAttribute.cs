/*
 * Internal leg field attribute with the id "multileg-action". It derives from
 * OrderLegFieldAttribute, not directly from FieldAttribute.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderLegActionFieldAttribute : OrderLegFieldAttribute
    {
        public const string Id = "multileg-action";

        public OrderLegActionFieldAttribute() : base(Id) { }
    }
}
