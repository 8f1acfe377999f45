/*
 * An exception whose constructors pass a message, and optionally an inner exception, to Exception.
 */
using System;

namespace Transact.Utilities.Exceptions
{
    public class TAException : Exception
    {
        public TAException(string message) : base(message) { }

        public TAException(string message, Exception innerException) : base(message, innerException) { }
    }
}
