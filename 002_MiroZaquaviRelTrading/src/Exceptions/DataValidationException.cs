/*
 * Serializable validation exception with the usual four constructors. Its base resolves to this
 * namespace's own Exception class, and the protected constructor rebuilds an instance from
 * serialization data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class DataValidationException : Exception
    {
        public DataValidationException() { }
        public DataValidationException(string message) : base(message) { }
        public DataValidationException(string message, System.Exception inner) : base(message, inner) { }
        protected DataValidationException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
