/*
 * Validation exception for a plugin's supported multi-leg order actions. Each of its four
 * constructors forwards straight to DataValidationException, and it adds no data of its own, so
 * base serialization covers it.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using MiroZa.quaviRel.Trading;

namespace MiroZa.quaviRel.Trading.Exceptions
{
    [Serializable]
    public class SupportedMultilegOrderActionsValidationException : DataValidationException
    {
        public SupportedMultilegOrderActionsValidationException() { }
        public SupportedMultilegOrderActionsValidationException(string message)
            : base(message)
        { }
        public SupportedMultilegOrderActionsValidationException(string message, System.Exception inner)
            : base(message, inner)
        { }
        protected SupportedMultilegOrderActionsValidationException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
