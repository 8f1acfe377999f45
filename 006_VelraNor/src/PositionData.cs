/*
 * Extends the host's position record with commission, used margin and rollover interest shown as
 * currency custom fields, along with open profit or loss in money and in ticks and a displayed ID,
 * each marked by host attributes.
 */
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;

namespace VelraNor
{
  public sealed class PositionData : MiroZa.quaviRel.Trading.PositionData
  {
    public PositionData(string id, string symbol) : base(id, symbol)
    {
    }

    [CustomField("Commission", "Commission", Format = FormatType.Currency)]
    public double Commission { get; set; }

    [CustomField("UsedMargin", "Used Margin", Format = FormatType.Currency)]
    public double UsedMargin { get; set; }

    [CustomField("RolloverInterest", "Rollover Interest", Format = FormatType.Currency)]
    public double RolloverInterest { get; set; }

    [PositionUnrealizedProfitLoss]
    public double OpenPL { get; set; }

    /// <summary>
    /// Nullable, so the tick value can be left unset.
    /// </summary>
    [PositionUnrealizedProfitLossInPoints]
    public long? OpenPLTicks { get; set; }

    [PositionDisplayedId]
    public string DisplayedId { get; set; }
  }
}
