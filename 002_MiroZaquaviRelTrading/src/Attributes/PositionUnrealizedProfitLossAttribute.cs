/*
 * Public field attribute with the id "open-pl". Plugins outside this assembly can apply it.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    public sealed class PositionUnrealizedProfitLossAttribute : FieldAttribute
    {
        public const string Id = "open-pl";

        public PositionUnrealizedProfitLossAttribute() : base(Id) { }
    }
}
