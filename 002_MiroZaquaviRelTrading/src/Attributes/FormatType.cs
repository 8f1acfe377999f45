using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Collection of the known value formats.
    /// </summary>
    public enum FormatType
    {
        None,
        Percent,
        Price,
        Quantity,
        Currency,
        Date,
        Double
    }
}
