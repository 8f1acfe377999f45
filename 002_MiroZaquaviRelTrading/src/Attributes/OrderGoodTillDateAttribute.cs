using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents order good till date.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    public sealed class OrderGoodTillDateAttribute : FieldAttribute
    {
        public const string Id = "gtd";

        public OrderGoodTillDateAttribute() : base(Id) { }
    }
}
