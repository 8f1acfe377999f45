using GF.Api;
using MiroZa.quaviRel.Trading;

namespace GartaVia
{
    /// <summary>
    /// Hands one kind of the broker's records to the host: their history once logged in, then
    /// their updates. Both run on the client's API thread.
    /// </summary>
    abstract class BaseController
    {
        protected readonly IPluginHost m_pluginHost;
        protected readonly IGFClient m_gfClient;

        protected BaseController(IPluginHost pluginHost, IGFClient gfClient)
        {
            m_pluginHost = pluginHost;
            m_gfClient = gfClient;
        }

        public void SendHistoryAsync()
        {
            m_gfClient.Threading.BeginInvoke(SendHistory);
        }

        protected abstract void SendHistory();

        public abstract void SubscribeToUpdates();
    }
}
