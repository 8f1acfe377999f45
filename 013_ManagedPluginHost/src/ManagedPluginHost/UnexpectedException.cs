/*
 * Wraps an exception so it can survive serialization across process or domain boundaries. The
 * wrapping constructor keeps the original as the inner exception and reuses its message.
 * GetObjectData writes the base state plus three string fields, and the serialization constructor
 * reads them back under the same keys. ToString reports the inner exception's type and full text.
 */
namespace ManagedPluginHost {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A placeholder for exceptions thrown in managed code.
    /// </summary>
    [Serializable()]
    public class UnexpectedException : System.Exception {
        public string TypeName; // Captured exception type name
        public string Message;  // Captured exception message
        public string Exception;// Captured full details of exception

        // Constructors
        public UnexpectedException(SerializationInfo info, StreamingContext context)
          : base(info, context) {
            // These keys must match the ones written in GetObjectData exactly, since GetString
            // throws when a key is missing.
            TypeName = info.GetString("UnexpectedException.TypeName");
            Message = info.GetString("UnexpectedException.Message");
            Exception = info.GetString("UnexpectedException.Exception");
        }

        /// <summary>
        /// The original exception becomes InnerException, which ToString reads.
        /// </summary>
        public UnexpectedException(Exception exception)
            : base(exception.Message, exception) {
            TypeName = exception.GetType().FullName;
            Message = exception.Message;
            Exception = exception.ToString();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Serialize base exception state
            base.GetObjectData(info, context);
            info.AddValue("UnexpectedException.TypeName", TypeName, typeof(string));
            info.AddValue("UnexpectedException.Message", Message, typeof(string));
            info.AddValue("UnexpectedException.Exception", Exception, typeof(string));
        }
        public override string ToString() {
            return string.Format("Unexpected exception of type '{0}' thrown: {1}.", 
                InnerException.GetType(), 
                InnerException);
        }
    }
}
