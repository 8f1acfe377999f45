using System;

namespace ManagedPluginHost
{
	/// <summary>
	/// Used for processing the result of a data request.
	/// </summary>
	public interface IDataRequestSink
	{
        unsafe void OnRecord(PluginTopic topic, tagVARIANT* fields, Int32 count);
        void OnEndSnapshot(PluginTopic topic);
	}
}
