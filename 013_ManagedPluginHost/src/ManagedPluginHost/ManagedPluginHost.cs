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

        /* Unmanaged fields */
        unsafe private IExtendedPluginEntry *m_pluginEntry;
        unsafe private UnhandledExceptionSink *m_unhandledExceptionSink; 
        unsafe private EventLogSink *m_eventLogSink; 
        unsafe private HINSTANCE__ *m_pluginModule;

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
            m_pluginEntry = null;
            m_pluginModule = null;
            m_unhandledExceptionSink = null;
            m_eventLogSink = null;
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
                Assembly bridgeAssembly = Assembly.LoadFile(m_bridgeFilename);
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

        unsafe private ApplicationSideDataConverter CreatePluginDataConverter(string pluginDirectory, PluginInfo *nativePluginInfo)
        {
            Type ncType;
            Type posType;
            Type orderType;

            Type connSettingsType = PluginMetaInfo.GetConnectionSettingsType(m_metaInformationProvider);
            orderType = PluginMetaInfo.GetOrderDataType(m_metaInformationProvider);
            posType = PluginMetaInfo.GetPositionDataType(m_metaInformationProvider);
            ncType = PluginMetaInfo.GetAccountDataType(m_metaInformationProvider);

            // Create and populate the plug-in side of things
            TopicCollection pluginTopicCollection = new TopicCollection(nativePluginInfo);

            // Create the factory
            PluginDataFactory factory = new PluginDataFactory(pluginTopicCollection);
            m_factory = factory;     // For external access
            factory.SetConnectionSettingsType(connSettingsType);
            factory.SetOrderDataType(orderType);
            factory.SetPositionDataType(posType);
            factory.SetAccountDataType(ncType);

            // Create the converter
            PluginDataConverter pluginSideConverter = new PluginDataConverter(pluginTopicCollection, factory);

            // Create the actual converter from the collection and the plug-in side of things.
            return new ApplicationSideDataConverter(pluginTopicCollection, pluginSideConverter);
        }

        private static string GetPluginXmlManifestFileName(string pluginDirectory)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pluginDirectory);
            if (!dirInfo.Exists)
            {
                const string doesNotExist = " does not exist";
                throw new Exception("Directory " + pluginDirectory + doesNotExist);
            }
            FileInfo[] xmlFiles = dirInfo.GetFiles("*.manifest");
            if (xmlFiles.Length == 0)
            {
                throw new Exception("Add-in manifest file could not be found. Make sure it exists in the target directory: " + pluginDirectory);
            }
            foreach (FileInfo xmlFileInfo in xmlFiles)
            {
                if (Module1.csm(xmlFileInfo))
                {
                    return xmlFileInfo.FullName;
                }
            }
            throw new Exception("Add-in manifest file could not be found. Make sure it exists in the target directory: " + pluginDirectory);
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
            return PluginMetaInfo.GetPluginTopics(providerCopy)[TopicType.ORDER];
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
