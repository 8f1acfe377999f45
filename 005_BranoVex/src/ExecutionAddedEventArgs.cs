/*
 * Event argument carrying the Execution that was just added.
 */
using System;

namespace BranoVex
{
    public sealed class ExecutionAddedEventArgs : EventArgs
    {
        public Execution Execution { get; set; }
    }
}
