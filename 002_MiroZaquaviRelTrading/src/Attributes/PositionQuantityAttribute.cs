/*
 * Internal field attribute for positions with the id "quantity", the same id that
 * OrderQuantityAttribute uses.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class PositionQuantityAttribute : FieldAttribute
    {
        public const string Id = "quantity";

        public PositionQuantityAttribute() : base(Id) { }
    }
}
