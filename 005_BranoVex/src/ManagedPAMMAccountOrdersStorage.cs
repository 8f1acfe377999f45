/*
 * Orders storage of a managed PAMM account (kind "38"): such an account is traded by its manager,
 * so it holds no orders and refuses to place one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BranoVex
{
    internal sealed class ManagedPAMMAccountOrdersStorage : IOrdersStorage
    {
        public event EventHandler<OrderAddedEventArgs> OrderAdded { add { } remove { } }

        public event EventHandler<ExecutionAddedEventArgs> ExecutionAdded { add { } remove { } }

        public ReadOnlyCollection<Order> Orders
        {
            get { return new List<Order>().AsReadOnly(); }
        }

        public IDisposable PlaceOrder(PlaceOrderArgs placeOrderArgs)
        {
            throw new InvalidOperationException("Orders can't be placed on a managed PAMM account");
        }

        public void Dispose()
        {
        }
    }
}
