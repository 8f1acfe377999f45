using System;
using System.Diagnostics;

namespace MiroZa.quaviRel.Trading.Internals.Attributes
{
    /// <summary>
    /// Identifies a field inside the data object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    [DebuggerDisplay("{Id}")]
    public abstract class FieldAttribute : Attribute
    {
        protected FieldAttribute(string Id)
        {
            this.Id = Id;
        }


        /// <summary>
        /// Gets the field identifier.
        /// </summary>
        public string Id
        {
            get;
            set;
        }
    }
}
