/*
 * Sets an order ticket's allowed values and read-only flags from the connection's accounts and the
 * ticket's current account, action, type and expiry. UpdateControls is the entry point: it fills
 * the account, action, type and expiry choices, then branches on the ticket mode. Placing unlocks
 * the main fields and refreshes the position choices, while replacing locks them. Both paths lock
 * quantity for non-market closing orders on hedging accounts, and set limit and stop price
 * editability from the order type.
 */
using System;
using System.Linq;
using BranoVex;
using BranoVex.Extensions;
using MiroZa.quaviRel.Trading;

namespace VelraNor
{
  internal class OrderTicketController
  {
    public static void UpdateControls(IOrderTicket orderTicket, Connection connection)
    {
      // Managed PAMM accounts are never offered as choices.
      orderTicket.Account.Domain = connection.Accounts
                                             .Where(account => !account.IsManagedPAMMAccount)
                                             .Select(account => account.AccountID)
                                             .ToArray();

      orderTicket.Action.Domain  = ActionDomain(orderTicket, connection);
      orderTicket.Type.Domain    = OrderTypes.OrderTypesForPlacingOrder;
      // The expiry choices depend on the type and expiry values the ticket already holds, not on
      // the type domain set just above.
      orderTicket.Expiry.Domain  = ExpiryDomain(orderTicket);

      if (orderTicket.Mode == OrderTicketMode.PlaceOrder)
        UpdateControlsForPlacing(orderTicket, connection);
      else
        UpdateControlsForReplacing(orderTicket, connection);
    }

    private static OrderExpiry[] ExpiryDomain(IOrderTicket orderTicket)
    {
      // An existing fill-or-kill expiry stays the only choice. An unset or market type gets four
      // choices, and any other type gets only undefined and day.
      if (orderTicket.Expiry.Value == OrderExpiry.FillOrKill)
        return new[] { OrderExpiry.FillOrKill };
      if (!orderTicket.Type.Value.IsValid || (StandardOrderType) orderTicket.Type.Value.Value == StandardOrderType.Market)
        return new[] { OrderExpiry.Undefined, OrderExpiry.DayOrder, OrderExpiry.GoodTillCancel, OrderExpiry.ImmediateOrCancel };
      return new[] { OrderExpiry.Undefined, OrderExpiry.DayOrder };
    }

    private static OrderAction[] ActionDomain(IOrderTicket orderTicket, Connection connection)
    {
      var currentAccount = connection.Accounts.FirstOrDefault(account => account.AccountID == orderTicket.Account.Value);
      // CloseAll is offered for hedging accounts, and also when the selected account id matches no
      // account on the connection.
      if (currentAccount == null || currentAccount.IsHedgingAccount)
        return new[]
        {
          OrderAction.Undefined, OrderAction.Buy,
          OrderAction.Sell, OrderAction.CloseAll
        };
      return new[]
      {
        OrderAction.Undefined,
        OrderAction.Buy,
        OrderAction.Sell
      };
    }

    private static void UpdateControlsForPlacing(IOrderTicket orderTicket, Connection connection)
    {
      orderTicket.Account.IsReadonly  = false;
      orderTicket.Action.IsReadonly   = false;
      orderTicket.Type.IsReadonly     = false;
      orderTicket.Quantity.IsReadonly = IsLimitOrStopPositionOrder(orderTicket, connection);
      orderTicket.Expiry.IsReadonly   = false;

      UpdateLimitStopControls(orderTicket);

      UpdatePositionDomains(orderTicket, connection);
    }

    private static bool IsLimitOrStopPositionOrder(IOrderTicket orderTicket, Connection connection)
    {
      // SingleOrDefault throws if two accounts share the selected id, whereas ActionDomain uses
      // FirstOrDefault for the same lookup.
      var currentAccount = connection.Accounts.SingleOrDefault(account => account.AccountID == orderTicket.Account.Value);

      // True only when the account is found and is hedging, the action is CloseAll or
      // ClosingPositionAction() holds for it, and the type is valid and not market.
      return currentAccount != null &&
             currentAccount.IsHedgingAccount &&
             (orderTicket.Action.Value.ClosingPositionAction() ||
              orderTicket.Action.Value == OrderAction.CloseAll) &&
             orderTicket.Type.Value.IsValid &&
             (StandardOrderType) orderTicket.Type.Value.Value != StandardOrderType.Market;
    }

    private static void UpdateControlsForReplacing(IOrderTicket orderTicket, Connection connection)
    {
      orderTicket.Account.IsReadonly  = true;
      orderTicket.Action.IsReadonly   = true;
      orderTicket.Type.IsReadonly     = true;
      orderTicket.Quantity.IsReadonly = IsLimitOrStopPositionOrder(orderTicket, connection);
      orderTicket.Expiry.IsReadonly   = true;
      // Position is used here without the null check that UpdatePositionDomains makes.
      orderTicket.Position.IsReadonly = true;

      UpdateLimitStopControls(orderTicket);
    }

    private static void UpdatePositionDomains(IOrderTicket orderTicket, Connection connection)
    {
      // A null Position, or an account id matching no account, leaves the position control
      // unchanged.
      if (orderTicket.Position == null)
        return;

      var currentAccount = connection.Accounts
                                     .SingleOrDefault(account => account.AccountID == orderTicket.Account.Value);

      if (currentAccount == null)
        return;

      if (!currentAccount.IsHedgingAccount)
      {
        orderTicket.Position.IsReadonly = true;
        return;
      }

      var action = orderTicket.Action.Value;
      if (!action.ClosingPositionAction())
      {
        orderTicket.Position.IsReadonly = true;
        return;
      }

      // Position becomes editable only for a hedging account with a closing action.
      orderTicket.Position.IsReadonly = false;

      orderTicket.Position.Domain = PositionDomains(currentAccount, orderTicket.Symbol, action);
    }

    private static string[] PositionDomains(Account currentAccount, string symbol, OrderAction? action)
    {
      // Sell closes long positions, and any other action, including null, selects short ones. For
      // example, Sell on symbol X lists the open long positions on X.
      var closingLongPosition = action == OrderAction.Sell;

      return currentAccount.PositionsStorage.Positions
                           .Where(p => (p.Symbol == symbol) && !p.IsClosed() && (p.IsLong() == closingLongPosition))
                           .Select(p => currentAccount.AccountID + p.Id)
                           .ToArray();
    }

    private static void UpdateLimitStopControls(IOrderTicket orderTicket)
    {
      // An invalid type locks both price fields and skips the switch, so it never reaches the
      // exception below.
      if (!orderTicket.Type.Value.IsValid)
      {
        orderTicket.LimitPrice.IsReadonly = true;
        orderTicket.StopPrice.IsReadonly  = true;
        return;
      }

      switch ((StandardOrderType) orderTicket.Type.Value.Value)
      {
        case StandardOrderType.Market:
          orderTicket.LimitPrice.IsReadonly = true;
          orderTicket.StopPrice.IsReadonly  = true;
          break;
        case StandardOrderType.Limit:
          orderTicket.LimitPrice.IsReadonly = false;
          orderTicket.StopPrice.IsReadonly  = true;
          break;
        case StandardOrderType.Stop:
          orderTicket.LimitPrice.IsReadonly = true;
          orderTicket.StopPrice.IsReadonly  = false;
          break;
        default:
          // Any valid type other than market, limit or stop makes UpdateControls throw, for both
          // placing and replacing.
          throw new ArgumentException("Invalid order type in order ticket", "orderTicket");
      }
    }
  }
}
