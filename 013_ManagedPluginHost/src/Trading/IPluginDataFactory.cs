/*
 * Creates blank or cloned order, position and account records; the host exposes it through its
 * DataFactory property.
 */
using MiroZa.quaviRel.Trading;

namespace Trading
{
	public interface IPluginDataFactory
	{
		OrderData CreateOrderDataInstance();
		OrderData CloneOrderData(OrderData value);
		PositionData CreatePositionDataInstance();
		PositionData ClonePositionData(PositionData value);
		AccountData CreateAccountDataInstance();
		AccountData CloneAccountData(AccountData value);
	}
}
