/*
 * Carries the Order that OrdersStorage has just started tracking.
 */
using System;

namespace BranoVex
{
    public sealed class OrderAddedEventArgs : EventArgs
    {
        public Order Order { get; set; }
    }
}
