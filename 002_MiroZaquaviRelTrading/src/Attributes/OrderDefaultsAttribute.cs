using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Order defaults attribute which represents fields order defaults.
    /// Each field represents custom field from <see cref="CustomFieldAttribute"/>.
    /// Field id must be valid i.e. it must be
    /// 
    ///  1) custom field which starts with Custom_ and is marked with <see cref="CustomFieldAttribute"/>
    ///  2) standard field, listed as standard field in MiroZa.quaviRel.Trading.StandardField
    ///  3) one of built in fields such as <see cref="OrderAccountAttribute"/>, <see cref="OrderActionAttribute"/>,
    ///  <see cref="OrderLimitPriceAttribute"/>, <see cref="OrderPositionIdAttribute"/> etc.
    /// 
    /// If no default values are needed, then <see cref="OrderDefaultsAttribute"/> must not be included to the plugin
    /// or defined empty <see cref="OrderDefaultsAttribute.Fields"/>
    /// </summary>
    public sealed class OrderDefaultsAttribute : AbstractFieldListAttribute
    {
        public OrderDefaultsAttribute(params string[] Fields)
            : base(Fields)
        { }
    }
}
