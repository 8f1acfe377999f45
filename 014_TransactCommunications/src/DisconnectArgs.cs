using System;

namespace Transact.Communications
{
    /// <summary>
    /// Why a session ended: the message, the error code and the exception behind it, if any.
    /// </summary>
    public class DisconnectArgs : EventArgs
    {
        public DisconnectArgs(string reason, TcpErrorCodes errorCode)
            : this(null, reason, errorCode)
        {
        }

        public DisconnectArgs(Exception exception, string reason, TcpErrorCodes errorCode)
        {
            Exception = exception;
            Reason = reason;
            ErrorCode = errorCode;
        }

        public Exception Exception { get; private set; }
        public string Reason { get; private set; }
        public TcpErrorCodes ErrorCode { get; private set; }
    }
}
