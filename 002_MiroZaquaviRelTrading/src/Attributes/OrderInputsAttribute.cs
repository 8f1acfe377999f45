using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Order input attribute which represents order inputs per instrument.
    /// 
    /// Each field represents custom field from <see cref="CustomFieldAttribute"/>, fields marked with
    /// <see cref="OrderQuantityAttribute"/>, <see cref="OrderLimitPriceAttribute"/>
    /// or one of the built in fields that are allowed in this context such as <see cref="OrderAccountAttribute"/>,
    /// <see cref="OrderActionAttribute"/>, <see cref="OrderLimitPriceAttribute"/>, <see cref="OrderPositionIdAttribute"/> etc.
    /// 
    /// If custom field is specified, then <see cref="CustomFieldAttribute.Id"/> must be unique.
    /// 
    /// If no order inputs should be shown per order, then <see cref="OrderInputsAttribute"/> must not be
    /// included in the plugin
    /// </summary>
    public class OrderInputsAttribute : AbstractFieldListAttribute
    {
        public OrderInputsAttribute(params string[] Fields)
            : base(Fields)
        { }
    }
}
