using MiroZa.quaviRel.Trading.Attributes;

namespace TalnoDor
{
    /// <summary>
    /// The plug-in's position: the SDK's fields plus the open profit and loss, in money and in points.
    /// </summary>
    public sealed class PositionData : MiroZa.quaviRel.Trading.PositionData
    {
        public PositionData(string id, string symbol) : base(id, symbol) { }

        [PositionUnrealizedProfitLoss]
        public double OpenPL { get; set; }

        [PositionUnrealizedProfitLossInPoints]
        public int? OpenPLPoints { get; set; }
    }
}
