/*
 * Internal field attribute that tags an account property with the "allow-hedging" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class AccountAllowHedgingAttribute : FieldAttribute
    {
        public const string Id = "allow-hedging";

        public AccountAllowHedgingAttribute() : base(Id) { }
    }
}
