namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Represents an order ticket control.
    /// </summary>
    public interface IOrderTicketControl
    {
        /// <summary>
        /// Gets the field that this control represents.
        /// </summary>
        Internals.TopicField Field { get; }

        /// <summary>
        /// Gets or sets the read-only property state.
        /// </summary>
        bool IsReadonly { get; set; }
        
        /// <summary>
        /// Gets the value held by this control when the request process is complete.
        /// </summary>
        object Value { get; }
    }
}
