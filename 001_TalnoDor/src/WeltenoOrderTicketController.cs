/*
 * Sets the choices and read-only state of order ticket fields. UpdateControls fills the account
 * domain from Connection.Accounts, the two actions, the four order types and the expiry domain.
 * When replacing, it then locks account, action, type and expiry; when placing, it unlocks those
 * and quantity. Both paths finish by enabling only the price fields the chosen order type uses.
 * OrderTypes lists the same four types, once as declarations and once for the placing domain.
 */
using System.Linq;
using MiroZa.quaviRel.Trading;
using System;
using TalnoDor.Properties;

namespace TalnoDor
{
    static partial class OrderTicketController
	{
		/// <summary>
		/// Modifies (named) properties passed to IPluginHost.UpdateOrderTicket, such as domains and readonly flags.
		/// </summary>
		internal static void UpdateControls(IOrderTicket orderTicket)
		{
            // Only accounts already received in an account list appear, so the domain is empty
            // before one arrives.
            orderTicket.Account.Domain = Connection.Accounts.Values.Select((account) => { return account.AccountInfo.AccountId; }).ToArray();

            orderTicket.Action.Domain = ActionDomain();
            // Replacing also gets this domain, though the type field is then locked.
            orderTicket.Type.Domain = OrderTypes.OrderTypesForPlacingOrder;

            orderTicket.Expiry.Domain = ExpiryDomain(orderTicket);

            if (orderTicket.Mode == OrderTicketMode.PlaceOrder)
			{
				UpdateControlsForPlacing(orderTicket);
			}
			else
			{
                UpdateControlsForReplacing(orderTicket);
			}
        }

        static OrderAction[] ActionDomain()
        {
            return new OrderAction[2] { OrderAction.Buy, OrderAction.Sell };
        }

        static void UpdateControlsForPlacing(IOrderTicket orderTicket)
        {
            orderTicket.Account.IsReadonly = false;
            orderTicket.Action.IsReadonly  = false;
            orderTicket.Type.IsReadonly    = false;
            // Quantity is set only on placing, so replacing leaves its read-only flag as it was.
            orderTicket.Quantity.IsReadonly = false;
            orderTicket.Expiry.IsReadonly  = false;

            UpdateLimitStopControls(orderTicket);
        }

        static void UpdateControlsForReplacing(IOrderTicket orderTicket)
        {
            orderTicket.Account.IsReadonly = true;
            orderTicket.Action.IsReadonly  = true;
            orderTicket.Type.IsReadonly    = true;
            orderTicket.Expiry.IsReadonly  = true;

            UpdateLimitStopControls(orderTicket);
        }

        static void UpdateLimitStopControls(IOrderTicket orderTicket)
        {
            // With no type selected, both price fields are locked.
            if (!orderTicket.Type.Value.IsValid)
            {
                orderTicket.LimitPrice.IsReadonly = true;
                orderTicket.StopPrice.IsReadonly = true;

                return;
            }

            // Market locks both prices, Limit opens only the limit price, Stop opens only the stop
            // price, and StopLimit opens both.
            StandardOrderType type = (StandardOrderType)orderTicket.Type.Value.Value;

            if (type == StandardOrderType.Market)
            {
                orderTicket.LimitPrice.IsReadonly = true;
                orderTicket.StopPrice.IsReadonly  = true;
            }
            else if (type == StandardOrderType.Limit)
            {
                orderTicket.LimitPrice.IsReadonly = false;
                orderTicket.StopPrice.IsReadonly  = true;
            }
            else if (type == StandardOrderType.Stop)
            {
                orderTicket.LimitPrice.IsReadonly = true;
                orderTicket.StopPrice.IsReadonly  = false;
            }
            else if (type == StandardOrderType.StopLimit)
            {
                orderTicket.LimitPrice.IsReadonly = false;
                orderTicket.StopPrice.IsReadonly  = false;
            }
            else
            {
                // A type outside the four handled above throws, so a type added to OrderTypes also
                // needs a branch here.
                throw new System.ArgumentException("Invalid order type in order ticket", "orderTicket");
            }
        }
    }

    static class OrderTypes
    {
        /// <summary>
        /// Lists the same four types as OrderTypesForPlacingOrder, and each has a branch in
        /// UpdateLimitStopControls.
        /// </summary>
        public static readonly OrderTypeDeclaration[] SupportedOrderTypes = new OrderTypeDeclaration[]
        {
            new OrderTypeDeclaration(StandardOrderType.Market),
            new OrderTypeDeclaration(StandardOrderType.Limit),
            new OrderTypeDeclaration(StandardOrderType.Stop),
            new OrderTypeDeclaration(StandardOrderType.StopLimit)
        };

        public static readonly OrderType[] OrderTypesForPlacingOrder = new OrderType[]
        {
            new OrderType(StandardOrderType.Market),
            new OrderType(StandardOrderType.Limit),
            new OrderType(StandardOrderType.Stop),
            new OrderType(StandardOrderType.StopLimit)
        };
    }
}
