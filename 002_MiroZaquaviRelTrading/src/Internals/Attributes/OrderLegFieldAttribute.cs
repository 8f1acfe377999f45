namespace MiroZa.quaviRel.Trading.Internals.Attributes
{
    /// <summary>
    /// Places the specified order field to the order leg.
    /// </summary>
    public class OrderLegFieldAttribute : FieldAttribute
    {
        /// <summary>
        /// Constructs a new attribute instance.
        /// </summary>
        public OrderLegFieldAttribute(string Id)
            : base(Id)
        {
        }
    }
}
