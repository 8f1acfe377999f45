/*
 * Public field attribute whose id is "open-pl-target-price". Plugins outside this assembly can
 * also apply it.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    public sealed class PositionClosingPriceAttribute : FieldAttribute
    {
        public const string Id = "open-pl-target-price";

        public PositionClosingPriceAttribute() : base(Id) { }
    }
}
