using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order position id.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderPositionIdAttribute : FieldAttribute
    {
        public const string Id = "position-id";

        public OrderPositionIdAttribute() : base(Id) { }
    }
}
