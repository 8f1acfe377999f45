/*
 * Validation exception that carries the type of the object that was checked and, optionally, the
 * field name. Both values travel through serialization under the keys that GetObjectData writes
 * and the protected constructor reads back.
 */
using System;
using System.Runtime.Serialization;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class ObjectFieldValidationException : DataValidationException
    {
        public ObjectFieldValidationException(Type ObjectType, string Field, string Message)
            : base(Message)
        {
            this.ObjectType = ObjectType;
            this.Field = Field;
        }

        /// <summary>
        /// Object-level form, so Field stays null.
        /// </summary>
        public ObjectFieldValidationException(Type ObjectType, string Message)
            : base(Message)
        {
            this.ObjectType = ObjectType;
        }

        protected ObjectFieldValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must stay identical to the ones in GetObjectData, or GetValue cannot find
            // the values and deserialization fails.
            ObjectType = (Type)info.GetValue("ObjectFieldValidationException.ObjectType", typeof(Type));
            Field = (string)info.GetValue("ObjectFieldValidationException.Field", typeof(string));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, so the message and stack trace are kept along with the
            // two extra values.
            base.GetObjectData(info, context);

            info.AddValue("ObjectFieldValidationException.ObjectType", ObjectType, typeof(Type));
            info.AddValue("ObjectFieldValidationException.Field", Field, typeof(string));
        }

        public Type ObjectType { get; set; }
        public string Field { get; set; }
    }
}
