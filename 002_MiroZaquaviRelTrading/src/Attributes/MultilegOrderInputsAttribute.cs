using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Order input attribute which represents order inputs per spread leg.
    /// 
    /// Each field represents fields marked with <see cref="OrderLegQuantityFieldAttribute"/>,
    /// <see cref="OrderLegSymbolFieldAttribute"/> or <see cref="OrderLegActionFieldAttribute"/>
    /// 
    /// <see cref="OrderLegSymbolFieldAttribute"/> and <see cref="OrderLegQuantityFieldAttribute"/>
    /// are automatically imported onto <see cref="OrderInputsAttribute"/> and
    /// cannot be defined per instrument (spread leg) manually.
    /// 
    /// If no order inputs should be shown per spread lag, then <see cref="MultilegOrderInputsAttribute"/> must not be
    /// included in the plugin
    /// </summary>
    public class MultilegOrderInputsAttribute : AbstractFieldListAttribute
    {
        public MultilegOrderInputsAttribute(params string[] Fields)
            : base(Fields)
        { }
    }
}
