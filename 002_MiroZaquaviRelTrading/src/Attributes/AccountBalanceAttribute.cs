/*
 * Internal field attribute that tags an account property with the "balance" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class AccountBalanceAttribute : FieldAttribute
    {
        public const string Id = "balance";

        public AccountBalanceAttribute() : base(Id) { }
    }
}
