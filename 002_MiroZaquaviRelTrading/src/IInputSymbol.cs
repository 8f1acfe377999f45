namespace MiroZa.quaviRel.Trading
{
    /// <summary>
    /// Identifies a symbol that the user has input for which
    /// the add-in should provide symbol validation.
    /// </summary>
    public interface IInputSymbol
    {
        /// <summary>
        /// Gets the input symbol value.
        /// </summary>
        string Symbol { get; }


        /// <summary>
        /// Gets the velleMex symbol structure that defines the symbol aspects.
        /// </summary>
        IVelleMexSymbol VelleMexSymbol { get; }
    }
}
