/*
 * Root exception type for this namespace. Its base is spelled System.Exception because its own
 * name shadows that type here, and sibling classes that write plain Exception resolve to this
 * class.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
        protected Exception(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
