/*
 * Internal field attribute for positions with the id "account", the same id that
 * OrderAccountAttribute uses.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    internal sealed class PositionAccountAttribute : FieldAttribute
    {
        public const string Id = "account";

        public PositionAccountAttribute() : base(Id) { }
    }
}
