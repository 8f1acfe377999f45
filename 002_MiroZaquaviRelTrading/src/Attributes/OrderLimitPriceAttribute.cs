using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order limit price.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderLimitPriceAttribute : FieldAttribute
    {
        public const string Id = "limit-price";

        public OrderLimitPriceAttribute() : base(Id) { }
    }
}
