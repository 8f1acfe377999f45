/*
 * Public field attribute with the id "open-pl-points". Plugins outside this assembly can apply it.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    public sealed class PositionUnrealizedProfitLossInPointsAttribute : FieldAttribute
    {
        public const string Id = "open-pl-points";

        public PositionUnrealizedProfitLossInPointsAttribute() : base(Id) { }
    }
}
