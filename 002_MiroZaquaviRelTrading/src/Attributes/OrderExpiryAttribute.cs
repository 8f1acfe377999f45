using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order expiry type.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderExpiryAttribute : FieldAttribute
    {
        public const string Id = "expiry";

        public OrderExpiryAttribute() : base(Id) { }
    }
}
