using System;

namespace ManagedPluginHost
{
	/// <summary>
	/// Used for processing the result of a data request.
	/// </summary>
	public interface IDataRequestSink
	{
#if NATIVE
        unsafe void OnRecord(PluginTopic topic, tagVARIANT* fields, Int32 count);
#endif
        void OnRecord(PluginTopic topic, MiroZa.quaviRel.Trading.Internals.IRecordData record);
        void OnEndSnapshot(PluginTopic topic);
	}

	/// <summary>
	/// The topic of a record that the plug-in sends; the values are those of Trading.Topic.ID.
	/// </summary>
	public enum PluginTopic
	{
		CONNSTATUS = Trading.Topic.ID.ConnectionState,
		MESSAGE = Trading.Topic.ID.Messages,
		ACCOUNT = Trading.Topic.ID.Accounts,
		POSITION = Trading.Topic.ID.Positions,
		ORDER = Trading.Topic.ID.Orders,
		EXECUTION = Trading.Topic.ID.Executions,
		SYMBOL = Trading.Topic.ID.Symbol,
		QUOTE = Trading.Topic.ID.Quote,
		DEPTH = Trading.Topic.ID.MarketDepth,
		HISTORICAL
	}
}
