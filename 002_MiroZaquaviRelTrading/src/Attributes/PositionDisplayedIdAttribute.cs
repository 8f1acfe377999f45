/*
 * Public field attribute that tags a property with the "displayed-id" field id.
 */
using MiroZa.quaviRel.Trading.Internals.Attributes;

namespace MiroZa.quaviRel.Trading.Attributes
{
    public sealed class PositionDisplayedIdAttribute : FieldAttribute
    {
        public const string Id = "displayed-id";

        public PositionDisplayedIdAttribute() : base(Id) { }
    }
}
