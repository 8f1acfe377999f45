/*
 * Mirrors one order row from the session's orders table and exposes Cancel and Change as
 * operations. Update first applies the incoming row to a throwaway Order. Only if that succeeds
 * does it copy the fields onto this instance and raise OrderChanged. A row that fails to parse
 * therefore leaves this order's state unchanged. Cancel and Change build operation objects bound
 * to this order's id and account, run them at once, and return them as IDisposable handles.
 */
using System;
using BranoVex.Extensions;
using BranoVex.Operations;
using fxcore2;
using log4net;

namespace BranoVex
{
    public sealed class Order
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (Order));
        private readonly O2GSession session;
        private readonly OrdersTableEventsDispatcher ordersTableEventsDispatcher;

        public string Id { get; private set; }

        public string Account { get; private set; }

        public bool Buy { get; private set; }

        public bool Open { get; set; }

        public int FilledQuantity { get; private set; }

        public double? AvergagePrice { get; private set; }

        public double? LimitPrice { get; private set; }

        public OrderState Status { get; private set; }

        public double? StopPrice { get; private set; }

        public string Symbol { get; set; }

        public int TotalQuantity { get; private set; }

        public OrderType Type { get; private set; }

        public string CustomId { get; private set; }

        public DateTime Time { get; private set; }

        public OrderTIF TIF { get; private set; }

        public string TradeId { get; private set; }

        public event EventHandler<OrderChangedEventArgs> OrderChanged = delegate { };

        internal Order(string orderId, string symbol, string account, O2GSession session,
                       OrdersTableEventsDispatcher ordersTableEventsDispatcher)
        {
            Account = account;
            Id = orderId;
            Symbol = symbol;
            this.session = session;
            this.ordersTableEventsDispatcher = ordersTableEventsDispatcher;
        }

        /// <summary>
        /// The listener is passed both to the operation's constructor and to Execute. The returned
        /// operation is the handle the caller can dispose.
        /// </summary>
        public IDisposable Cancel(Operations.IOperationResultListener resultListener)
        {
            var cancelOrderOperation = new CancelOrderOperation(session, ordersTableEventsDispatcher,
                                                                     resultListener, Id, Account);
            cancelOrderOperation.Execute(resultListener);
            return cancelOrderOperation;
        }

        public IDisposable Change(ChangeOrderArgs orderArgs)
        {
            var  changeCloseOrderOperation = new ChangeOrderOperation(session, ordersTableEventsDispatcher, orderArgs, Id, Account);
            changeCloseOrderOperation.Execute(orderArgs.OperationResultListener);
            return changeCloseOrderOperation;
        }

        internal void Update(O2GOrderTableRow row)
        {
            log.InfoMessage("Update: ",row);
            if (!ValidateOrderUpdate(row))
            {
                return;
            }
            SetInfo(row);
            OrderChanged(this, new OrderChangedEventArgs {Order = this});
        }

        private void SetInfo(O2GOrderTableRow row)
        {
            Type = row.Type.ToOrderType();
            // Only "B" marks a buy; any other value makes the order a sell.
            Buy = row.BuySell == "B";
            Open = row.Type.ToOpen();
            TotalQuantity = row.OriginAmount;
            FilledQuantity = row.FilledAmount;
            LimitPrice = row.LimitPrice();
            StopPrice = row.StopPrice();
            Status = row.Status.ToOrderState();
            CustomId = row.RequestTXT;
            Time = row.StatusTime;
            // Must come after FilledQuantity is set, because AvergagePriceFromRow reads it.
            AvergagePrice = AvergagePriceFromRow(row);
            // Enum.Parse throws an ArgumentException when TimeInForce matches no OrderTIF name.
            // ValidateOrderUpdate relies on this to reject the row.
            TIF = (OrderTIF) Enum.Parse(typeof (OrderTIF), row.TimeInForce);
            TradeId = row.TradeID;
        }

        /// <summary>
        /// Returns the row's ExecutionRate once any quantity has filled, and null while
        /// FilledQuantity is zero.
        /// </summary>
        private double? AvergagePriceFromRow(O2GOrderRow row)
        {
            if (FilledQuantity != 0)
            {
                return row.ExecutionRate;
            }
            return null;
        }

        /// <summary>
        /// Concatenates the account id and order id. For example, account "A1" and order "77" give
        /// "A177".
        /// </summary>
        internal static string GetIdForFutureOrder(O2GOrderTableRow row)
        {
            return row.AccountID + row.OrderID;
        }

        /// <summary>
        /// Dry run of SetInfo on a fresh Order, so a row that fails midway never leaves this
        /// instance half-updated. Only ArgumentException is caught; any other exception propagates
        /// to the caller. A valid row is therefore parsed twice.
        /// </summary>
        private bool ValidateOrderUpdate(O2GOrderTableRow row)
        {
            try
            {
                var order = new Order(Id, Symbol, Account, session, ordersTableEventsDispatcher);
                order.SetInfo(row);
            }
            catch (ArgumentException e)
            {
                log.ErrorMessage("Invalid order update has been ignored cause of exception:", e);
                return false;
            }
            return true;
        }
    }
}
