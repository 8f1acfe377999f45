namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Modes that a trading module can be in.
    /// </summary>
    public enum OrderTicketMode
    {
        /// <summary>
        /// The Place New Order mode.
        /// </summary>
        PlaceOrder = 0,
        
        /// <summary>
        /// The Replace (Modify) Order mode.
        /// </summary>
        ReplaceOrder = 1,

        /// <summary>
        /// The Place Multileg Order mode.
        /// </summary>
        PlaceMultilegOrder = 2,

        /// <summary>
        /// The ticket acts on a subject (an order or a position) the user picked.
        /// </summary>
        TicketSubject = 3,

        /// <summary>
        /// The ticket edits an order template, bound to no account.
        /// </summary>
        TicketTemplate = 4
    }
}
