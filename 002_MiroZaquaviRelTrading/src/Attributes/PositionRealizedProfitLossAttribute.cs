/*
 * Internal field attribute for positions whose id is "total-pl". PositionData applies it to
 * RealizedProfitLoss.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class PositionRealizedProfitLossAttribute : FieldAttribute
    {
        public const string Id = "total-pl";

        public PositionRealizedProfitLossAttribute() : base(Id) { }
    }
}
