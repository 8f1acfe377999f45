/*
 * Validation exception for a plugin's supported order types. Each of its four constructors
 * forwards to DataValidationException, and it adds no fields.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class SupportedOrderTypesValidationException : DataValidationException
    {
        public SupportedOrderTypesValidationException() { }
        public SupportedOrderTypesValidationException(string message) : base(message) { }
        public SupportedOrderTypesValidationException(string message, System.Exception inner) : base(message, inner) { }
        protected SupportedOrderTypesValidationException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
