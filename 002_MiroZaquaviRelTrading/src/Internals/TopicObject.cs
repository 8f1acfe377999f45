using System;
using MiroZa.quaviRel.Trading.Internals.Attributes;
using System.Diagnostics;

namespace MiroZa.quaviRel.Trading.Internals
{
    [DebuggerDisplay("{Attribute.Id}")]
    public struct TopicField
    {
        /// <summary>
        /// Gets the field property attribute.
        /// </summary>
        public FieldAttribute Attribute;

        /// <summary>
        /// Gets the field property type.
        /// </summary>
        public Type PropertyType;

        public TopicField(FieldAttribute Attribute, Type PropertyType)
        {
            this = new TopicField();
            this.Attribute = Attribute;
            this.PropertyType = PropertyType;
        }
    }

    public struct TopicObject
    {
        /// <summary>
        /// Gets the topic type.
        /// </summary>
        public TopicType Type;

        /// <summary>
        /// Gets the type or data object that represents the topic.
        /// </summary>
        public Type ObjectType;

        /// <summary>
        /// Gets the topic fields.
        /// </summary>
        public TopicField[] Fields;


        public bool IsValid
        {
            get
            {
                return ObjectType != null && Fields != null && Fields.Length > 0;
            }
        }
    }
}
