/*
 * Lists the three order types in use, Market, Limit and Stop, once as declarations returned to the
 * host and once as the choices offered in the ticket's type control.
 */
using MiroZa.quaviRel.Trading;

namespace VelraNor
{
  internal static class OrderTypes
  {
    public static readonly OrderTypeDeclaration[] SupportedOrderTypes =
    {
      new OrderTypeDeclaration(StandardOrderType.Market),
      new OrderTypeDeclaration(StandardOrderType.Limit),
      new OrderTypeDeclaration(StandardOrderType.Stop)
    };

    public static readonly OrderType[] OrderTypesForPlacingOrder = 
    {
      new OrderType(StandardOrderType.Market), 
      new OrderType(StandardOrderType.Limit),
      new OrderType(StandardOrderType.Stop),
    };
  }
}
