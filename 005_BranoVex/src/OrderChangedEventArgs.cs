/*
 * Carries the Order whose fields Update has just refreshed.
 */
using System;

namespace BranoVex
{
    public class OrderChangedEventArgs : EventArgs
    {
        public Order Order { get; set; }
    }
}
