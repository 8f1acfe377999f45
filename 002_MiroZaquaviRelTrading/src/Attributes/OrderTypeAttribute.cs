using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order type.
    /// <para>Field with this attribute can only be included in <see cref="OrderDefaultsAttribute" />,
    /// not in <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderTypeAttribute : FieldAttribute
    {
        public const string Id = "type";

        public OrderTypeAttribute() : base(Id) { }
    }
}
