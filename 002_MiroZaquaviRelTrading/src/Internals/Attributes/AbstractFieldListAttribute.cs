/*
 * Base for class attributes naming topic field ids; PluginMetaInfo requires each id to exist in
 * the order topic.
 */
using System;

namespace MiroZa.quaviRel.Trading.Internals.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public abstract class AbstractFieldListAttribute : Attribute
    {
        protected AbstractFieldListAttribute(params string[] Fields)
        {
            this.Fields = Fields;
        }

        /// <summary>
        /// When null, PluginMetaInfo uses every order topic field id instead.
        /// </summary>
        public string[] Fields
        {
            get; private set;
        }
    }
}
