/*
 * Internal field attribute that tags an order property with the "state-txt" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class OrderStateTextAttribute : FieldAttribute
    {
        public const string Id = "state-txt";

        public OrderStateTextAttribute() : base(Id) { }
    }
}
