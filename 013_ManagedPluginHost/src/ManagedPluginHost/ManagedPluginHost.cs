using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Diagnostics;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using Trading;

using System.IO;
using System.Threading;

namespace ManagedPluginHost
{
    public class ManagedPluginHost
    {
        private EldarelPluginAdapter m_pluginAdapter;
        private ApplicationSideDataConverter m_converter;
        private PluginDataFactory m_factory;

        /* Meta information and plug-in fields */
        IPluginMetaInformationProvider m_metaInformationProvider;
        private IPluginMetaInformationProvider m_externalMetaInformationProvider;
        private bool m_partialMetaInformation;
        private bool m_enableMetaInformationCaching;
        private bool m_attemptedToLoadPlugin;
        private IPlugin m_externalPlugin;

#if NATIVE
        /* Unmanaged fields */
        unsafe private IExtendedPluginEntry *m_pluginEntry;
        unsafe private UnhandledExceptionSink *m_unhandledExceptionSink; 
        unsafe private EventLogSink *m_eventLogSink; 
        unsafe private HINSTANCE__ *m_pluginModule;
#endif
        private IPlugin m_plugin;
        private PluginDataConverter m_pluginSideConverter;

        private string m_bridgeFilename;
        private string m_pluginXmlManifestFilename;
        private string m_pluginDirectory;

        ThreadLocal<bool> m_pumpingMessagesAndAllowExceptionsToBeThrown;
        Exception m_pumpMessagesException;

        #region Constructors

        public
        ManagedPluginHost(string pluginDirectory, IPluginMetaInformationProvider provider, IPlugin plugin)
        {
            Initialize(pluginDirectory, provider, plugin);
        }

        public
        ManagedPluginHost(string pluginDirectory, IPlugin plugin)
        {
            Initialize(pluginDirectory, null, plugin);
        }

        public
        ManagedPluginHost(string pluginDirectory, IPluginMetaInformationProvider provider)
        {
            Initialize(pluginDirectory, provider, null);
        }

        public
        ManagedPluginHost(string pluginDirectory)
        {
            Initialize(pluginDirectory, null, null);
        }

        #endregion // Constructors

        #region Methods

        public void PumpMessages()
        {
            m_pluginAdapter.PumpMessages();
        }

        public void PumpMessagesAndAllowExceptionsToBeThrown()
        {
            m_pumpingMessagesAndAllowExceptionsToBeThrown.Value = true;
            try
            {
                m_pluginAdapter.PumpMessages();
            }
            finally
            {
                m_pumpingMessagesAndAllowExceptionsToBeThrown.Value = false;
            }
            Exception exception = m_pumpMessagesException;
            if (exception != null)
            {
                m_pumpMessagesException = null; 
                throw exception;
            }
        }

        public List<TopicField> GetOrderInputFields()
        {
            if (m_metaInformationProvider == null)
            {
                throw new InvalidOperationException("Internal error: not initialized properly.");
            }
            return extractFieldsWithSpecifiedIds(PluginMetaInfo.GetOrderInputs(m_metaInformationProvider, orderTopic()), orderTopic());
        }

        public List<TopicField> GetMultilegOrderInputFields()
        {
            if (m_metaInformationProvider == null)
            {
                throw new InvalidOperationException("Internal error: not initialized properly.");
            }
            return extractFieldsWithSpecifiedIds(PluginMetaInfo.GetMultilegOrderInputs(m_metaInformationProvider, orderTopic()), orderTopic());
        }

        public List<OrderAction> GetSupportedMultilegOrderActions()
        {
            IPluginMetaInformationProvider providerCopy = m_metaInformationProvider;
            if (providerCopy == null)
            {
                throw new InvalidOperationException("Internal error: not initialized properly.");
            }

            return PluginMetaInfo.GetSupportedMultilegOrderActions(providerCopy).ToList();
        }

        public bool GetMultilegOrdersSupported()
        {
            IPluginMetaInformationProvider providerCopy = m_metaInformationProvider;
            if (providerCopy == null)
            {
                throw new InvalidOperationException("Internal error: not initialized properly.");
            }

            return PluginMetaInfo.GetMultilegOrdersSupported(providerCopy);
        }


        public IEldarelPluginAdapter LoadPlugin()
        {
            if (m_pluginAdapter != null)
            {
                return m_pluginAdapter;
            }
            m_attemptedToLoadPlugin = true;
            MakeSureMetaInformationProviderInitialized();
            PropagateOverridesToBridge();
            UnhandledExceptionHook.SetUnhandledExceptionSink(new HostSinks(this));
            Trading.EventLog.SetEventLogSink(new HostSinks(this));

            IPlugin plugin = m_externalPlugin ?? m_metaInformationProvider.CreatePlugin();
            m_converter = CreatePluginDataConverter(m_pluginDirectory);
            var responseProcessor = new NativePluginResponseProcessor(m_converter);
            var host = new PluginHostImpl(m_pluginSideConverter, new PluginDataValidator(), responseProcessor);
            host.SetDataStreamingSupported(PluginMetaInfo.GetDataStreamingSupported(m_metaInformationProvider));
            NativeTradingPluginAdaptorAccessor.setSupportedOrderTypes(plugin.GetSupportedOrderTypes());
            plugin.OnHostAttach(host);

            m_plugin = plugin;
            m_pluginAdapter = new EldarelPluginAdapter(plugin, host, m_converter, m_pluginSideConverter, responseProcessor, m_metaInformationProvider);
            return m_pluginAdapter;
        }

        public void FreePlugin()
        {
            IPlugin plugin = m_plugin;
            m_plugin = null;
            if (plugin != null)
            {
                plugin.OnHostDetach();
            }
            if (m_pluginAdapter != null)
            {
                m_pluginAdapter.Cleanup();
                m_pluginAdapter = null;
            }
        }

        public PluginInfo LoadPluginInfo()
        {
            MakeSureMetaInformationProviderInitialized();
            IPluginMetaInformationProvider provider = m_metaInformationProvider;
            Dictionary<string, object> attributes = PluginMetaInfo.GetPluginAttributes(provider);
            Dictionary<TopicType, TopicObject> topics = PluginMetaInfo.GetPluginTopics(provider);
            TopicObject order = topics[TopicType.Order];

            var info = new PluginInfo();
            info.id = provider.Id;
            info.name = provider.Name;
            info.path = provider.AssemblyPath;
            info.entitlementBit = (string)attributes["EntitlementBit"];
            info.permanentOrderId = PluginInfoConverter.OptionalBooleanAttribute(attributes, "AreOrderIDsPermanent", true);
            info.supportMms = PluginInfoConverter.OptionalBooleanAttribute(attributes, "SupportOfMMSShouldBeEnabled", false);
            info.supportMultilegOrders = PluginMetaInfo.GetMultilegOrdersSupported(provider);
            info.dataStreamingSupported = PluginMetaInfo.GetDataStreamingSupported(provider);
            info.version = FileVersionInfo.GetVersionInfo(provider.AssemblyPath).ProductVersion;
            info.supportedSymbolTypes = PluginMetaInfo.GetSupportedSymbolTypes(provider).Select(type => (int)type).ToArray();
            OrderAction[] multilegOrderActions = PluginMetaInfo.GetSupportedMultilegOrderActions(provider).ToArray();
            OrderActionsValidator.EnsureValid(multilegOrderActions, info.supportMultilegOrders);
            info.supportedMultilegOrderActions = multilegOrderActions.Select(action => (int)action).ToArray();
            info.topics = topics.Values.Select(topic => new Topic { type = topic.Type, fields = topic.Fields.Select(ToTradeField).ToArray() }).ToArray();
            info.orderDefaultsFields = PluginMetaInfo.GetOrderDefaults(provider, order).ToArray();
            info.orderInputs = PluginMetaInfo.GetOrderInputs(provider, order).ToArray();
            info.multilegOrderInputs = PluginMetaInfo.GetMultilegOrderInputs(provider, order).ToArray();
            info.customFields = topics.Values.SelectMany(topic => topic.Fields)
                .Where(field => field.Attribute is CustomFieldAttribute).Select(ToTradeField).ToArray();
            info.dependencies = PluginMetaInfo.GetPluginDependencies(provider)
                .Select(dependency => new Dependency { componentName = dependency.ComponentName, minimumVersion = dependency.MinimumVersion }).ToArray();
            return info;
        }

        public ConnectionSettingsPropertyPageHost CreateConnectionSettingsPropertyPage(string connectionString)
        {
            LoadPlugin();
            IConnectionSettingsPage page = m_plugin.CreateConnectionSettingsPage() ?? new ConnectionSettingsPageStub();
            return new ConnectionSettingsPropertyPageHost(page, m_pluginSideConverter, connectionString);
        }

        private static TradeField ToTradeField(TopicField field)
        {
            var custom = field.Attribute as CustomFieldAttribute;
            return new TradeField
            {
                Id = field.Attribute.Id,
                Name = custom != null && !string.IsNullOrEmpty(custom.DisplayName) ? custom.DisplayName : field.Attribute.Id,
                Type = field.PropertyType,
                Format = custom != null ? custom.Format : default(FormatType),
                Visible = custom == null || custom.IsColumnVisibleByDefault
            };
        }

        /// <summary>
        /// Hands the plug-in's unexpected exceptions and event log entries to the host's events.
        /// </summary>
        private sealed class HostSinks : IUnhandledExceptionSink, IEventLogSink
        {
            private readonly ManagedPluginHost m_host;

            public HostSinks(ManagedPluginHost host)
            {
                m_host = host;
            }

            public void OnUnexpectedException(Exception exception)
            {
                m_host.OnManagedError(new UnexpectedException(exception));
            }

            public void Write(Trading.EventLog.Verbosity verbosity, string function, string category, string message)
            {
                m_host.OnEventLogMessage(message);
            }
        }

        #endregion // Methods

        #region Properties

        public bool PartialMetaInformation
        {
            get { return m_partialMetaInformation; }
            set
            {
                bool oldValue = m_partialMetaInformation;
                if (oldValue != value && m_metaInformationProvider != null)
                {
                    throw new InvalidOperationException("Property 'PartialMetaInformation' cannot be changed because plug-in host has already initialized underlying systems.");
                }
                m_partialMetaInformation = value;
            }
        }

        public bool EnableMetaInformationCaching
        {
            get { return m_enableMetaInformationCaching; }
            set
            {
                bool oldValue = m_enableMetaInformationCaching;
                if (oldValue != value && m_metaInformationProvider != null)
                {
                    throw new InvalidOperationException("Property 'PartialMetaInformation' cannot be changed because plug-in host has already initialized underlying systems.");
                }
                m_enableMetaInformationCaching = value;
            }
        }

        public IPluginDataFactory DataFactory
        {
            get { return m_factory; }
        }

        #endregion

        #region Externally Provided Objects
        public IPluginMetaInformationProvider ExternalMetaInformationProvider
        {
            get { return m_externalMetaInformationProvider; }
            set
            {
                if (m_externalMetaInformationProvider != value && m_metaInformationProvider != null)
                {
                    throw new InvalidOperationException("Property 'PartialMetaInformation' cannot be changed because plug-in host has already initialized underlying systems.");
                }
                m_externalMetaInformationProvider = value;
            }
        }

        public IPlugin ExternalPlugin
        {
            get { return m_externalPlugin; }
            set
            {
                if (m_metaInformationProvider != null)
                {
                    throw new InvalidOperationException("Property 'PartialMetaInformation' cannot be changed because plug-in host has already initialized underlying systems.");
                }
                m_externalPlugin = value;
            }
        }

        #endregion

        unsafe private void Initialize(string pluginDirectory, IPluginMetaInformationProvider provider, IPlugin plugin)
        {
#if NATIVE
            m_pluginEntry = null;
            m_pluginModule = null;
            m_unhandledExceptionSink = null;
            m_eventLogSink = null;
#endif
            m_attemptedToLoadPlugin = false;
            pluginDirectory = Path.GetFullPath(pluginDirectory);
            m_pluginDirectory = pluginDirectory;
            m_bridgeFilename = Path.Combine(pluginDirectory, "MiroZa.QuaviRel.Bridge.dll");
            m_pluginXmlManifestFilename = GetPluginXmlManifestFileName(m_pluginDirectory);
            ExternalPlugin = plugin;
            ExternalMetaInformationProvider = provider;
            PartialMetaInformation = false;
            EnableMetaInformationCaching = true;
            m_pumpingMessagesAndAllowExceptionsToBeThrown = new ThreadLocal<bool>();
        }

        private void MakeSureNotInitializedYet()
        {
            if (m_metaInformationProvider != null)
            {
                throw new InvalidOperationException("Property 'PartialMetaInformation' cannot be changed because plug-in host has already initialized underlying systems.");
            }
        }


        void PropagateOverridesToBridge()
        {
            try
            {
                Assembly bridgeAssembly = typeof(NativeTradingPluginAdaptorAccessor).Assembly;
                Type ncAccessorType = bridgeAssembly.GetType("NativeTradingPluginAdaptorAccessor");

                if (m_externalMetaInformationProvider != null)
                {
                    MethodInfo setMetaMethod = ncAccessorType.GetMethod("SetMetaInformation");
                    if (setMetaMethod != null)
                    {
                        object[] setMetaParameters = new object[3];
                        setMetaParameters[0] = m_externalMetaInformationProvider;
                        setMetaParameters[1] = m_partialMetaInformation;
                        setMetaParameters[2] = m_enableMetaInformationCaching;
                        CallMethod(setMetaMethod, setMetaParameters);
                    }
                }

                if (m_externalPlugin != null)
                {
                    MethodInfo setPluginMethod = ncAccessorType.GetMethod("SetPlugin");
                    if (setPluginMethod != null)
                    {
                        object[] setPluginParameters = new object[1];
                        setPluginParameters[0] = m_externalPlugin;
                        CallMethod(setPluginMethod, setPluginParameters);
                    }
                }

                MethodInfo installHooksMethod = ncAccessorType.GetMethod("InstallHooks");
                if (installHooksMethod != null)
                {
                    object[] installHooksParameters = new object[0];
                    CallMethod(installHooksMethod, installHooksParameters);
                }
            }
            catch (Exception exception)
            {
                string exceptionMessage = exception.Message;
                throw new Exception(string.Format("Failed to propagate externally provided objects to bridge: {0}", exceptionMessage));
            }
        }

        void MakeSureMetaInformationProviderInitialized()
        {
            if (m_metaInformationProvider == null)
            {
                IPluginMetaInformationProvider providerCopy = m_externalMetaInformationProvider;
                if (providerCopy != null)
                {
                    m_metaInformationProvider = providerCopy;
                    return;
                }

                // If not set yet, try to get it here
                m_metaInformationProvider = new PluginTypesProvider(m_pluginXmlManifestFilename);
            }
        }

        void CallMethod(MethodInfo method, params object[] args)
        {
            if (args != null && args.Length == 0)
            {
                args = null;
            }

            method.Invoke(null, args);
        }

        private ApplicationSideDataConverter CreatePluginDataConverter(string pluginDirectory)
        {
            Type ncType;
            Type posType;
            Type orderType;

            Type connSettingsType = PluginMetaInfo.GetConnectionSettingsType(m_metaInformationProvider);
            orderType = PluginMetaInfo.GetOrderDataType(m_metaInformationProvider);
            posType = PluginMetaInfo.GetPositionDataType(m_metaInformationProvider);
            ncType = PluginMetaInfo.GetAccountDataType(m_metaInformationProvider);

            // Create and populate the plug-in side of things
            TopicCollection pluginTopicCollection = new TopicCollection();

            // Create the factory
            PluginDataFactory factory = new PluginDataFactory(pluginTopicCollection);
            m_factory = factory;     // For external access
            factory.SetConnectionSettingsType(connSettingsType);
            factory.SetOrderDataType(orderType);
            factory.SetPositionDataType(posType);
            factory.SetAccountDataType(ncType);

            // Create the converter
            PluginDataConverter pluginSideConverter = new PluginDataConverter(pluginTopicCollection, factory);
            m_pluginSideConverter = pluginSideConverter;

            // Create the actual converter from the collection and the plug-in side of things.
            return new ApplicationSideDataConverter(pluginTopicCollection, pluginSideConverter);
        }

        private static string GetPluginXmlManifestFileName(string pluginDirectory)
        {
            return Module1.FindPluginManifest(pluginDirectory);
        }

        void OnManagedError(UnexpectedException exception)
        {
            if (m_pumpingMessagesAndAllowExceptionsToBeThrown.Value)
            {
                m_pumpMessagesException = exception.InnerException;
            }
            else
            {
                try
                {
                    raise_UnexpectedError(exception);
                }
                catch (Exception bridgeExecption)
                {
                    Trace.TraceWarning("Exception thrown while processing an unhandled exception event notification: {0}", bridgeExecption);
                }
            }
        }

        void OnEventLogMessage(string message)
        {
            try
            {
                raise_EventLogMessage(message);
            }
            catch (Exception bridgeException)
            {
                Trace.TraceWarning("Exception thrown while processing event log message: {0}", bridgeException);
            }
        }

        private TopicObject orderTopic()
        {
            IPluginMetaInformationProvider providerCopy = m_metaInformationProvider;
            if (providerCopy == null)
            {
                throw new InvalidOperationException("Internal error: not initialized properly.");
            }
            return PluginMetaInfo.GetPluginTopics(providerCopy)[TopicType.Order];
        }

        private static List<TopicField> extractFieldsWithSpecifiedIds(IEnumerable<string> ids, TopicObject topic)
        {
            List<TopicField> list = new List<TopicField>();
            foreach (TopicField field in topic.Fields)
            {
                TopicField fieldLocal = field;
                if (ids.Contains(fieldLocal.Attribute.Id))
                {
                    list.Add(field);
                }
            }
            return list;
        }

        #region Events
        public event Action<UnexpectedException> UnexpectedError;
        public event Action<string> EventLogMessage;

        protected void raise_UnexpectedError(UnexpectedException value)
        {
            Action<UnexpectedException> handler = UnexpectedError;
            if (handler != null)
            {
                handler(value);
            }
        }

        protected void raise_EventLogMessage(string value)
        {
            Action<string> handler = EventLogMessage;
            if (handler != null)
            {
                handler(value);
            }
        }
        #endregion // Events
    }
}
