using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which represents field that is intended as order account.
    /// <para>Field with this attribute can either be included in <see cref="OrderDefaultsAttribute"/>
    /// and/or <see cref="OrderInputsAttribute"/></para>
    /// </summary>
    /// <remarks>
    /// If the field is not included in supported <see cref="OrderDefaultsAttribute"/>, account dropdown list is disabled. Otherwise
    /// it is populated based on the accounts provided with <see cref="AccountData"/> identifier by <see cref="AccountData.Id"/>
    /// </remarks>
    public sealed class OrderAccountAttribute : FieldAttribute
    {
        public const string Id = "account";

        public OrderAccountAttribute() : base(Id) { }
    }
}
