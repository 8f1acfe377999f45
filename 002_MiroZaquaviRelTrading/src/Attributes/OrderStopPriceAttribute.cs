using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order stop price.
    /// <para>Field with this attribute can only be included in <see cref="OrderDefaultsAttribute"/>,
    /// not in <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderStopPriceAttribute : FieldAttribute
    {
        public const string Id = "stop-price";

        public OrderStopPriceAttribute() : base(Id) { }
    }
}
