/*
 * Serializable add-in exception with the usual four constructors. Its plain Exception base
 * resolves to the Exception class of this namespace, because that class wins over System.Exception
 * in name lookup.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class AddInException : Exception
    {
        public AddInException() { }
        public AddInException(string message) : base(message) { }
        public AddInException(string message, System.Exception inner) : base(message, inner) { }
        protected AddInException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
