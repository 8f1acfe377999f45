/*
 * Internal field attribute for positions with the id "average-price", the same id that the order
 * version uses.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class PositionAveragePriceAttribute : FieldAttribute
    {
        public const string Id = "average-price";

        public PositionAveragePriceAttribute() : base(Id) { }
    }
}
