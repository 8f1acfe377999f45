/*
 * Add-in exception that also names the field whose value was rejected, kept in the settable Field
 * property.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class InvalidFieldValueException : AddInException
    {
        /// <summary>
        /// With this constructor, Field stays null until someone sets it.
        /// </summary>
        public InvalidFieldValueException() { }

        public InvalidFieldValueException(string field, string message) : base(message)
        {
            this.Field = field;
        }

        public InvalidFieldValueException(string field, string message, System.Exception inner)
            : base(message, inner)
        {
            this.Field = field;
        }

        protected InvalidFieldValueException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public string Field { get; set; }
    }
}
