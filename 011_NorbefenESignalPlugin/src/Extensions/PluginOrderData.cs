/*
 * Converts orders between the broker's NorbefenOrder model and the platform's order and fill data,
 * using the lookup tables in TradingConstants for actions, types, durations and states.
 * getDataAsPluginData turns a broker order into a platform order. getDataAsExecutionData turns the
 * same broker order into a fill record. getDataAsNorbefenData goes the other way, and picks equity
 * or option side codes by whether the symbol starts with "O:". The static TextInfo is shared by
 * every conversion and is only read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using Norbefen.ESignal.Plugin.Common;
using Norbefen.ESignal.Plugin.Models;

namespace Norbefen.ESignal.Plugin.Extensions
{
    [OrderDefaults(new string[] { "account" })]
    [OrderInputs(new string[] { "account", "expiry" })]
    public class PluginOrderData : MiroZa.quaviRel.Trading.OrderData
    {
        // A fixed en-US culture keeps the title-casing of status text the same whatever culture
        // the user's machine runs.
        static TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
        [OrderExpiry]
        public MiroZa.quaviRel.Trading.OrderExpiry Expiry { get; set; }
        [OrderTime]
        public DateTime OrderTime { get; set; }

        public PluginOrderData(string Id, string Symbol)
            : base(Id, Symbol)
        {

        }
        public static PluginOrderData getDataAsPluginData(NorbefenOrder norbefenOrder)
        {

            PluginOrderData pluginorder = new PluginOrderData(Convert.ToString(norbefenOrder.Id), norbefenOrder.Symbol);
            pluginorder.Account = Convert.ToString(norbefenOrder.AccountNumber);
            // An unknown side is shown in a message box and leaves Action unset, so the conversion
            // carries on instead of throwing.
            if (TradingConstants.ORDER_ACTIONS.ContainsKey(norbefenOrder.Side.ToLower())) pluginorder.Action = TradingConstants.ORDER_ACTIONS[norbefenOrder.Side.ToLower()];
            else
            {
                System.Windows.Forms.MessageBox.Show("Action " + norbefenOrder.Side);
            }
            // An order type missing from ORDER_TYPES falls back to limit, which then makes the
            // next check copy Price as the limit price.
            pluginorder.Type = TradingConstants.ORDER_TYPES.ContainsKey(norbefenOrder.OrderType.ToLower()) ? TradingConstants.ORDER_TYPES[norbefenOrder.OrderType.ToLower()] : TradingConstants.ORDER_TYPES["limit"];
            pluginorder.Id = Convert.ToString(norbefenOrder.Id);
            OrderType ordertype = pluginorder.Type;
            // Price is copied only for limit and stop-limit orders, so market and stop orders keep
            // LimitPrice unset; Type was taken from ORDER_TYPES, so Equals compares against the
            // same stored instances.
            if (ordertype.Equals(TradingConstants.ORDER_TYPES["limit"]) || pluginorder.Type.Equals(TradingConstants.ORDER_TYPES["stop_limit"]))
                pluginorder.LimitPrice = norbefenOrder.Price;

            // Durations other than day and gtc fall back to day.
            pluginorder.Expiry = TradingConstants.ORDER_DURATIONS.ContainsKey(norbefenOrder.Duration.ToLower()) ? TradingConstants.ORDER_DURATIONS[norbefenOrder.Duration.ToLower()] : TradingConstants.ORDER_DURATIONS["day"];
            // Status has no fallback: a lowercased status missing from ORDER_STATES throws
            // KeyNotFoundException, and a null Status throws NullReferenceException on ToLower.
            pluginorder.State = TradingConstants.ORDER_STATES[norbefenOrder.Status.ToLower()];
            // StateText keeps the broker's own wording, title-cased, so "OPEN" becomes "Open",
            // while State holds the coarser platform state.
            pluginorder.StateText = textInfo.ToTitleCase(norbefenOrder.Status.ToLower());
            // A stop price of zero or less is treated as absent.
            if (norbefenOrder.StopPrice > 0) pluginorder.StopPrice = norbefenOrder.StopPrice;
            // Equity orders show the underlying symbol; other classes show OptionSymbol when it is
            // present and otherwise keep the symbol given to the constructor.
            if (norbefenOrder.OrderClass == "equity")
                pluginorder.Symbol = norbefenOrder.Symbol;
            else if (!String.IsNullOrEmpty(norbefenOrder.OptionSymbol))
                pluginorder.Symbol = norbefenOrder.OptionSymbol;
            // Equity orders use Quantity as it is. Other classes use Quantity when it is positive,
            // else the first leg's quantity when there are legs, else TotalQuantity stays at its
            // default. For example, an option order with Quantity 0 and a first leg of 5 gets 5.
            if (norbefenOrder.OrderClass == "equity")
                pluginorder.TotalQuantity = (int)norbefenOrder.Quantity;
            else if (norbefenOrder.Quantity > 0)
                pluginorder.TotalQuantity = (int)norbefenOrder.Quantity;
            else if (norbefenOrder.NumberOfLegs > 0)
                pluginorder.TotalQuantity = (int)norbefenOrder.OptionLegs[0].Quantity;
            pluginorder.OrderTime = norbefenOrder.CreatedDate;
            return pluginorder;
        }
        // Builds a fill record from the broker order's execution fields: average fill price,
        // executed quantity, executing exchange and transaction time. The order id serves both as
        // the execution id and as the order reference.
        public static MiroZa.quaviRel.Trading.ExecutionData getDataAsExecutionData(Models.NorbefenOrder norbefenOrder)
        {
            MiroZa.quaviRel.Trading.ExecutionData pluginorderexecutiondata = new MiroZa.quaviRel.Trading.ExecutionData(Convert.ToString(norbefenOrder.Id), norbefenOrder.Symbol);
            pluginorderexecutiondata.Account = Convert.ToString(norbefenOrder.AccountNumber);
            // Any side containing "buy" counts as a buy, so buy_to_open, buy_to_cover and
            // buy_to_close are buys and every sell side is not.
            pluginorderexecutiondata.Buy = norbefenOrder.Side.ToLower().Contains("buy");
            pluginorderexecutiondata.Exchange = norbefenOrder.ExchangeExecutedAt;
            pluginorderexecutiondata.Order = Convert.ToString(norbefenOrder.Id);
            pluginorderexecutiondata.Price = norbefenOrder.AverageFillPrice;
            // Convert.ToInt32 throws OverflowException when the executed quantity is outside the
            // int range.
            pluginorderexecutiondata.Quantity = Convert.ToInt32(norbefenOrder.QuantityExecuted);
            pluginorderexecutiondata.Time = norbefenOrder.TransactionDate;
            return pluginorderexecutiondata;
        }
        // Builds a broker order from this platform order; Account and Id must be base-10 integer
        // strings, or Convert.ToInt32 throws FormatException. A new order has no Id yet (empty).
        public NorbefenOrder getDataAsNorbefenData()
        {
            NorbefenOrder norbefenOrder = new NorbefenOrder();
            bool isOption = false;
            // A symbol counts as an option only when it is longer than two characters and starts
            // with "O:"; the length check keeps Substring from throwing on a one-character symbol.
            if (Symbol.Length > 2)
            {
                if (Symbol.Substring(0, 2) == "O:")
                    isOption = true;
            }
            norbefenOrder.AccountNumber = Convert.ToInt32(this.Account, 10);
            norbefenOrder.Id = String.IsNullOrEmpty(this.Id) ? 0 : Convert.ToInt32(this.Id, 10);
            if (isOption)
            {
                // Option orders send the converted option symbol and, as Symbol, the base symbol
                // from PluginHelper.
                norbefenOrder.OptionSymbol = PluginHelper.ConvertToNorbefenOptionSymbol(Symbol);
                norbefenOrder.Symbol = PluginHelper.GetBaseSymbol(Symbol);
            }
            else
            {
                norbefenOrder.Symbol = Symbol;
            }
            if (isOption)
            {
                norbefenOrder.OrderClass = TradingConstants.ORDER_CLASS_OPTION;
            }
            else
            {
                norbefenOrder.OrderClass = TradingConstants.ORDER_CLASS_EQUITY;
            }
            if (isOption)
            {
                // One platform action maps to different broker sides by class; for example, Buy
                // becomes buy_to_open for options but buy for equities. The key is the lowercased
                // action name, and a name missing from the table throws KeyNotFoundException.
                norbefenOrder.Side = TradingConstants.ORDER_ACTIONS_OPTION_REVERSE[Action.ToString().ToLower()];
            }
            else
            {
                norbefenOrder.Side = TradingConstants.ORDER_ACTIONS_EQUITY_REVERSE[Action.ToString().ToLower()];
            }
            // Only the four standard types have reverse entries, and the lookup relies on
            // OrderType's own equality because the keys are separate instances.
            norbefenOrder.OrderType = TradingConstants.ORDER_TYPES_REVERSE[Type];
            // A null or non-positive limit price leaves Price at 0.
            if (LimitPrice != null && LimitPrice > 0 && LimitPrice != null)
                norbefenOrder.Price = (double)LimitPrice;

            // Status receives the platform state name, not a broker status string.
            norbefenOrder.Status = State.ToString();
            // Expiry must be Day or GoodTilCanceled, the only keys in ORDER_DURATIONS_REVERSE.
            norbefenOrder.Duration = TradingConstants.ORDER_DURATIONS_REVERSE[Expiry];
            if (StopPrice != null && StopPrice > 0 && StopPrice != null)
                norbefenOrder.StopPrice = (double)StopPrice;

            norbefenOrder.CreatedDate = OrderTime;
            norbefenOrder.Quantity = TotalQuantity;
            return norbefenOrder;
        }

        // Joins the main order fields into one string of labelled values, each ended by "::".
        public override string ToString()
        {
            StringBuilder values = new StringBuilder();

            values.Append(" Type=" + Type.ToString() + "::");
            values.Append(" Account=" + Account + "::");
            values.Append(" Action+" + Action + "::");
            values.Append(" AveragePrice=" + AveragePrice + "::");
            values.Append(" BrokerID=" + BrokerID + "::");
            values.Append(" FilledQuantity=" + FilledQuantity + "::");
            values.Append(" Id=" + Id + "::");
            values.Append(" LimitPrice=" + LimitPrice + "::");
            values.Append(" State=" + State + "::");
            values.Append(" StateText=" + StateText + "::");
            values.Append(" StopPrice=" + StopPrice + "::");
            values.Append(" Symbol=" + Symbol + "::");
            values.Append(" TotalQuantity=" + TotalQuantity + "::");
            values.Append(" Type=" + Type + "::");
            values.Append(" Expiry=" + Expiry + "::");
            values.Append("Action=" + Action + "::");
            return values.ToString();
        }
    }
}
