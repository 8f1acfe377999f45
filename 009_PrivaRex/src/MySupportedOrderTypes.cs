/*
 * Plugin-specific order kinds, wrapped in OrderType when declared to the host.
 */
namespace PrivaRex
{
	enum MySupportedOrderTypes
	{
		Market,
		Limit,
		Stop,
		StopLimit,
		TrailingStop,
		MarketIfTouched,
		LimitIfTouched
	}
}
