/*
 * Internal field attribute for orders with the id "average-price", the same id that the position
 * version uses.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderAveragePriceAttribute : FieldAttribute
    {
        public const string Id = "average-price";

        public OrderAveragePriceAttribute() : base(Id) { }
    }
}
