/*
 * Lets the plugin report a failed order action as the trading API's own exception type, optionally
 * wrapping the underlying cause.
 */
using System;
using MiroZa.quaviRel.Trading.Exceptions;

namespace Norbefen.ESignal.Plugin.Exceptions
{
    public class OrderActionFailedException : MiroZa.quaviRel.Trading.Exceptions.Exception
    {
        public OrderActionFailedException(string message) : base(message)
        { }

        public OrderActionFailedException(string message, System.Exception inner) : base(message, inner)
        { }
    }
}
