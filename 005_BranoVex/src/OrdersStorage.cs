/*
 * Keeps this account's orders for known symbols in a dictionary keyed by order id. The dictionary
 * is seeded from the session's orders table at construction and then kept in step by the
 * dispatcher's row events. New rows become Order objects and raise OrderAdded. Changed or deleted
 * rows update the stored Order; when its filled amount moves, ExecutionAdded is raised for the
 * difference. PlaceOrder runs a place operation, first wrapping it in a subscription step when the
 * offer is not subscribed. Dispose detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BranoVex.Extensions;
using BranoVex.Operations;
using fxcore2;

namespace BranoVex
{
    public sealed class OrdersStorage : IOrdersStorage, IDisposable
    {
        private readonly O2GSession session;
        private readonly string account;
        private readonly ReadOnlyCollection<SymbolDescription> symbols;
        private readonly IDictionary<string, Order> orders = new Dictionary<string, Order>();
        private readonly OrdersTableEventsDispatcher ordersTableEventsDispatcher;

        public ReadOnlyCollection<Order> Orders
        {
            get {
                // Returns a snapshot copy, so later changes to the dictionary do not show up in a
                // list a caller already holds.
                return orders.Values.ToList().AsReadOnly();
            }
        }

        public event EventHandler<OrderAddedEventArgs> OrderAdded = delegate { };

        public event EventHandler<ExecutionAddedEventArgs> ExecutionAdded = delegate { };

        internal OrdersStorage(O2GSession session, string account, ReadOnlyCollection<SymbolDescription> symbols)
        {
            this.session = session;
            this.account = account;
            this.symbols = symbols;
            ordersTableEventsDispatcher = new OrdersTableEventsDispatcher(session);
            // Existing rows are loaded before the handlers are attached.
            InitOrders();
            ordersTableEventsDispatcher.OrderRowCreated += OnOrderCreated;
            ordersTableEventsDispatcher.OrderRowChangedOrDeleted += OnOrderChangedOrDeleted;
        }

        public void Dispose()
        {
            ordersTableEventsDispatcher.OrderRowChangedOrDeleted -= OnOrderChangedOrDeleted;
            ordersTableEventsDispatcher.OrderRowCreated -= OnOrderCreated;
        }

        public IDisposable PlaceOrder(PlaceOrderArgs placeOrderArgs)
        {
            var placeOrderOpeartion = new PlaceOrderOperation(placeOrderArgs, session,ordersTableEventsDispatcher,account);
            // The offer is found by instrument name. The operation above is already constructed
            // even when this lookup fails and throws.
            var offer = session.OffersAsEnumerable().FirstOrDefault(row => row.Instrument == placeOrderArgs.Symbol);
            if (offer == null)
            {
                throw new InvalidOperationException(string.Format("Invalid symbol: {0}",placeOrderArgs.Symbol));
            }
            // A status of "T" means the order is placed directly. Any other status wraps the
            // placement in EnableSubscriptionOperation, and that wrapper becomes the returned
            // handle.
            if (offer.SubscriptionStatus == "T")
            {
                placeOrderOpeartion.Execute(placeOrderArgs.OperationResultListener);
                return placeOrderOpeartion;
            }
            var enableSubscriptionOperation = new EnableSubscriptionOperation(placeOrderOpeartion,placeOrderArgs.Symbol,session);
            enableSubscriptionOperation.Execute(placeOrderArgs.OperationResultListener);
            return enableSubscriptionOperation;
        }

        private void OnOrderChangedOrDeleted(object sender, OnOrderRowEventEventArgs onOrderRowEventEventArgs)
        {
            var row = onOrderRowEventEventArgs.Row;
            Order order;
            // Rows for untracked orders are ignored, such as other accounts or unknown offers.
            // Deleted rows go through Update like changes; nothing here removes them from the
            // dictionary.
            if (!orders.TryGetValue(row.OrderID, out order))
            {
                return;
            }
            // Fills are detected by comparing FilledQuantity before and after the update. For
            // example, 300 then 1000 yields an execution of 700 at the row's ExecutionRate. A
            // rejected row leaves the quantity unchanged, so no execution is raised.
            var oldFilledQuantity = order.FilledQuantity;
            order.Update(row);
            var newFilledQuantity = order.FilledQuantity;
            if (oldFilledQuantity != newFilledQuantity)
            {
                CreateExecution(order, row, newFilledQuantity, oldFilledQuantity);
            }
        }

        private void CreateExecution(Order order, O2GOrderRow row, int newFilledQuantity, int oldFilledQuantity)
        {
            var execution = new Execution
                                {
                                        Account = account,
                                        Buy = order.Buy,
                                        OrderId = order.Id,
                                        Price = row.ExecutionRate,
                                        Quantity = newFilledQuantity - oldFilledQuantity,
                                        Time = DateTime.UtcNow,
                                        Symbol = order.Symbol
                                };
            ExecutionAdded(this, new ExecutionAddedEventArgs {Execution = execution});
        }

        private void InitOrders()
        {
            foreach (var order in session.OrdersAsEnumerable())
            {
                CreateOrder(order);
            }
        }

        private void OnOrderCreated(object sender, OnOrderRowEventEventArgs onOrderRowEventEventArgs)
        {
            CreateOrder(onOrderRowEventEventArgs.Row);
        }

        private void CreateOrder(O2GOrderTableRow row)
        {
            // SingleOrDefault throws if two symbol descriptions share the same offer id.
            var symbolDescription = symbols.SingleOrDefault(symbolDescr => symbolDescr.OfferId == row.OfferID);
            if (symbolDescription == null || row.AccountID != account)
            {
                return;
            }
            var order = new Order(row.OrderID, symbolDescription.Symbol, account, session, ordersTableEventsDispatcher);
            order.Update(row);
            // The indexer overwrites any entry with the same order id, and OrderAdded is raised
            // again for the new object.
            orders[row.OrderID] = order;
            OrderAdded(this, new OrderAddedEventArgs {Order = order});
        }

    }
}
