/*
 * Internal field attribute that tags an account property with the "currency" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class AccountCurrencyAttribute : FieldAttribute
    {
        public const string Id = "currency";

        public AccountCurrencyAttribute() : base(Id) { }
    }
}
