/*
 * Contract for a disposable order store that places orders, exposes them read-only, and raises
 * events for added orders and executions.
 */
using System;
using System.Collections.ObjectModel;

namespace BranoVex
{
    public interface IOrdersStorage : IDisposable
    {
        IDisposable PlaceOrder(PlaceOrderArgs placeOrderArgs);
        ReadOnlyCollection<Order> Orders { get; }
        event EventHandler<OrderAddedEventArgs> OrderAdded;
        event EventHandler<ExecutionAddedEventArgs> ExecutionAdded;
    }
}
