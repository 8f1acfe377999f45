using System;

namespace MiroZa.quaviRel.Trading.Internals.Attributes
{
    /// <summary>
    /// Identifies a class that represents a specified topic.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class TopicAttribute : Attribute
    {
        public TopicAttribute(TopicType Type)
        {
            this.Type = Type;
        }


        /// <summary>
        /// Gets the topic identifier which the add-in can export.
        /// </summary>
        public TopicType Type
        {
            get;
            set;
        }
    }
}
