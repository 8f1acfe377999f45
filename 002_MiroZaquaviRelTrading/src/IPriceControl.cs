namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Control that displays price for the selected instrument.
    /// </summary>
    public interface IPriceControl : IOrderTicketControl
    {
        /// <summary>
        /// Gets the value set on this control.
        /// </summary>
        double? Value { get; }
    }
}
