using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order action.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderActionAttribute : FieldAttribute
    {
        public const string Id = "action";

        public OrderActionAttribute() : base(Id) { }
    }
}
