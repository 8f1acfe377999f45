/*
 * Bridges the host and the broker connection for orders in both directions. PlaceOrder,
 * ReplaceOrder and CancelOrder start broker operations and store each returned operation handle
 * with the host request; the broker then calls OnSuccess or OnFail with that handle, which answers
 * the request and ends the entry. Construction subscribes to order-added and execution events on
 * each account's order storage and to changes of each existing order, forwarding converted
 * snapshots to the plugin host; Dispose detaches the same handlers by walking the accounts again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex;
using BranoVex.Operations;
using MiroZa.quaviRel.Trading;
using Account = BranoVex.Account;
using Order = BranoVex.Order;
using OrderState = MiroZa.quaviRel.Trading.OrderState;

namespace VelraNor
{
    internal sealed class OrdersController : IOperationResultListener, IDisposable
    {
        private readonly IPluginHost pluginHost;
        private readonly Connection connection;
        /// <summary>
        /// Maps each pending broker operation to the host request waiting for its outcome; an entry
        /// lives from the call that starts the operation until OnSuccess or OnFail.
        /// </summary>
        private readonly IDictionary<IDisposable, IMethodRequest> ordersActionsSubscriptions = new Dictionary<IDisposable, IMethodRequest>();

        public OrdersController(Connection connection, IPluginHost pluginHost)
        {
            this.pluginHost = pluginHost;
            this.connection = connection;
            SubscribeOnOrdersUpdates();
        }

        public void Dispose()
        {
            UnsubscribeOnOrdersUpdates();
        }

        public void PlaceOrder(OrderData order, IMethodRequest request)
        {
            
            // Buy and BuyToCover send a buy; every other action, SellShort and a null Action
            // included, sends a sell.
            bool isBuy = order.Action == OrderAction.Buy || order.Action == OrderAction.BuyToCover;
            try
            {
                // First throws InvalidOperationException when no account matches, and the Single
                // in IsOpen does too; the catch turns these, and such exceptions from the broker
                // call, into a failed request.
                var operation = connection.Accounts.First(account => account.AccountID == order.Account).OrdersStorage.PlaceOrder(new PlaceOrderArgs
                                                             {
                                                                 Buy = isBuy,
                                                                 Open = IsOpen(order),
                                                                 OrderType = order.Type.ToJALMEREXOrderType(),
                                                                 Price = order.Price(),
                                                                 Quantity = order.TotalQuantity,
                                                                 Symbol = order.Symbol,
                                                                 PositionId = order.PositionId,
                                                                 OrderTIF = order.OrderExpiry.ToOrderTIF(),
                                                                 OperationResultListener = this
                                                             });
                // The returned handle is the key that OnSuccess or OnFail receives, so it ties the
                // broker's later answer to this request.
                ordersActionsSubscriptions[operation] = request;
            }
            catch (InvalidOperationException exc)
            {
                request.Failed(exc.Message);
            }
        }

        /// <summary>
        /// In non-hedging accounts every order opens; in hedging accounts an order without a
        /// PositionId opens a new position, and one with a PositionId closes that position.
        /// </summary>
        private bool IsOpen(OrderData order)
        {
            bool isHedging = connection.Accounts.Single(account => account.AccountID == order.Account).IsHedgingAccount;
            if (!isHedging)
            {
                return true;
            }
            return string.IsNullOrEmpty(order.PositionId);
        }

        public void ReplaceOrder(OrderData order, IMethodRequest request)
        {
            Account accountToUpdate = connection.Accounts.Single(acc => acc.AccountID == order.Account);
            // Host order ids are the broker order's Account plus Id, so the lookup rebuilds that
            // key for each stored order.
            Order existentOrder = accountToUpdate.OrdersStorage.Orders.FirstOrDefault(existentOrder1 => existentOrder1.Account + existentOrder1.Id == order.Id);
            if (existentOrder == null)
            {
                request.Failed(string.Format("Can't find order {0}", order.Id));
                return;
            }

            // A quantity below the account's BaseUnitSize is refused before contacting the broker;
            // for example, with a base of 1000, a quantity of 500 fails.
            if (order.TotalQuantity < accountToUpdate.BaseUnitSize)
            {
                request.Failed(string.Format("Quantity fraction size violated: {0}", accountToUpdate.BaseUnitSize));
                return;
            }

            // Limit orders send LimitPrice; every other type sends StopPrice.
            double newPrice = order.Type.ToJALMEREXOrderType() == BranoVex.OrderType.Limit ? order.LimitPrice.Value : order.StopPrice.Value;
            try
            {
                var operation = existentOrder.Change(new ChangeOrderArgs
                                      {
                                          NewPrice = newPrice,
                                          Quantity = order.TotalQuantity,
                                          OperationResultListener = this
                                      });
                ordersActionsSubscriptions[operation] = request;
            }
            catch (InvalidOperationException exc)
            {
                request.Failed(exc.Message);
            }
        }

        public void CancelOrder(string orderId, IMethodRequest request)
        {
            // Searches the orders of all accounts with the same Account plus Id key;
            // SingleOrDefault throws if two orders share a key.
            Order existentOrder = connection.Accounts.SelectMany(account => account.OrdersStorage.Orders).SingleOrDefault(order => order.Account + order.Id == orderId);
            if (existentOrder == null)
            {
                request.Failed(string.Format("Can't find order {0}", orderId));
                return;
            }

            // Only orders whose broker state maps to Working can be cancelled; Filled or Canceled
            // ones fail the request without contacting the broker.
            if (existentOrder.Status.ToOrderState() != OrderState.Working)
            {
                request.Failed(string.Format("Order already in final state {0}", orderId));
                return;
            }

            try
            {
                // The catch below is wider than in the other two methods: any SystemException from
                // Cancel becomes a failed request.
                var operation = existentOrder.Cancel(this);
                ordersActionsSubscriptions[operation] = request;
            }
            catch (SystemException exc)
            {
                request.Failed(exc.Message);
            }
        }

        /// <summary>
        /// The request is answered, its entry removed and the handle disposed; the indexer throws
        /// KeyNotFoundException for a handle that is not stored here.
        /// </summary>
        public void OnSuccess(IDisposable operation, string orderId)
        {
            ordersActionsSubscriptions[operation].Succeeded(orderId);
            ordersActionsSubscriptions.Remove(operation);
            operation.Dispose();
        }

        public void OnFail(IDisposable operation, string error)
        {
            ordersActionsSubscriptions[operation].Failed(error);
            ordersActionsSubscriptions.Remove(operation);
            operation.Dispose();
        }

        private void SubscribeOnOrdersUpdates()
        {
            var ordersStorages = connection.Accounts.Select(account => account.OrdersStorage);
            foreach (var ordersStorage in ordersStorages)
            {
                ordersStorage.OrderAdded += OnOrderAdded;
                ordersStorage.ExecutionAdded += OnExecutionAdded;
                // Orders already present get their change handler here; orders added later get it
                // in OnOrderAdded.
                foreach (var order in ordersStorage.Orders)
                {
                    order.OrderChanged += OnOrderChanged;
                }
            }
        }

        private void UnsubscribeOnOrdersUpdates()
        {
            var ordersStorages = connection.Accounts.Select(account => account.OrdersStorage);
            foreach (var ordersStorage in ordersStorages)
            {
                foreach (var order in ordersStorage.Orders)
                {
                    order.OrderChanged -= OnOrderChanged;
                }
                ordersStorage.ExecutionAdded -= OnExecutionAdded;
                ordersStorage.OrderAdded -= OnOrderAdded;
            }
        }

        private void OnOrderAdded(object sender, OrderAddedEventArgs orderAddedEventArgs)
        {
            Order newOrder = orderAddedEventArgs.Order;
            // The new order is hooked for later changes before its first snapshot goes to the
            // host.
            newOrder.OrderChanged += OnOrderChanged;
            Account orderAccount = connection.Accounts.Single(acc => acc.AccountID == newOrder.Account);
            pluginHost.SendOrder(newOrder.ToOrderData(orderAccount));
        }

        private void OnOrderChanged(object sender, OrderChangedEventArgs orderChangedEventArgs)
        {
            Order changedOrder = orderChangedEventArgs.Order;
            Account orderAccount = connection.Accounts.Single(acc => acc.AccountID == changedOrder.Account);
            pluginHost.SendOrder(changedOrder.ToOrderData(orderAccount));
        }

        private void OnExecutionAdded(object sender, ExecutionAddedEventArgs executionAddedEventArgs)
        {
            pluginHost.SendExecution(executionAddedEventArgs.Execution.ToExecutionData());
        }
    }
}
