/*
 * Field marker that lets the loader accept properties with non-public accessors.
 */
namespace MiroZa.quaviRel.Trading.Internals.Attributes
{
    public sealed class StandardFieldAttribute : FieldAttribute
    {
        public StandardFieldAttribute(string Id)
            : base(Id)
        {
        }
    }
}
