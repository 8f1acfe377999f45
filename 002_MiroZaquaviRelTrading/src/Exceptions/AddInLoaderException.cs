/*
 * Serializable loader exception with the usual four constructors. Its Exception base resolves to
 * this namespace's own Exception class, not to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class AddInLoaderException : Exception
    {
        public AddInLoaderException() { }
        public AddInLoaderException(string message) : base(message) { }
        public AddInLoaderException(string message, System.Exception inner) : base(message, inner) { }
        protected AddInLoaderException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
