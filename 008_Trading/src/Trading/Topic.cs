using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiroZa.quaviRel.Trading.Exceptions;

namespace Trading
{
    /// <summary>
    /// Represents a topic: a set of fields of one kind of data.
    /// </summary>
    sealed internal class Topic
    {
        /// <summary>
        /// The collection of PluginFields that represents the topic.
        /// </summary>
        private PluginField[] m_fields;
        /// <summary>
        /// A map between a field's id and its index in the m_fields array.
        /// </summary>
        private Dictionary<string, int> m_fieldIdToIndex;
        /// <summary>
        /// This topic's type.
        /// </summary>
        private ID m_id;

        /// <summary>
        /// Creates a new Topic.
        /// </summary>
        /// <param name="id">The id of this Topic.</param>
        /// <param name="fields">The fields that the Topic consists of.</param>
        public Topic(ID id, List<PluginField> fields)
        {
            m_id = id;
            m_fields = fields.ToArray();

            // populate m_fieldIdToIndex
            m_fieldIdToIndex = new Dictionary<string,int>();
            for (int i = 0; i < m_fields.Length; ++i)
            {
                PluginField field = m_fields[i];
                m_fieldIdToIndex.Add(field.ShortId, i);
            }

            // check for the data id field if required
            CheckIdPresence();
        }

        public ID Id
        {
            get { return m_id; }
        }

        /// <summary>
        /// Gets a boolean that indicates whether this Topic requires a Data Id field.
        /// </summary>
        public bool RequiresDataId
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_id == ID.Accounts || m_id == ID.Positions || m_id == ID.Orders || m_id == ID.Executions; }
        }

        /// <summary>
        /// Gets the number of fields in this topic.
        /// </summary>
        public int FieldCount
        {
            get { return m_fieldIdToIndex.Count; }
        }

        /// <summary>
        /// Gets the index of a field given its id in this topic.
        /// </summary>
        /// <param name="id">The id of the field.</param>
        /// <returns>The index of the field.</returns>
        public int FieldIdToIndex(string id)
        {
            if (m_fieldIdToIndex.ContainsKey(id))
                return m_fieldIdToIndex[id];
            else
                return -1;
        }

        /// <summary>
        /// Gets a field in this topic given its index.
        /// </summary>
        /// <param name="index">The index of the field to get.</param>
        /// <returns>The field.</returns>
        public PluginField FieldByIndex(int index)
        {
            return m_fields[index];
        }

        /// <summary>
        /// Gets a field in this topic given its short-form name.
        /// </summary>
        /// <param name="value">The short-form of the field.</param>
        /// <returns>The field.</returns>
        /// <exception cref="ArgumentException">Thrown if the requested field is not found in this topic.</exception>
        public PluginField FieldByShortId(string value)
        {
            int index = FieldIdToIndex(value);
            if (index == -1)
                throw new ArgumentException(string.Format("Field '{0}' could not be found in topic '{1}'.",
                    value, m_id));
            return m_fields[index];
        }

        /// <summary>
        /// Translates the short-form of a field id into its long-form in this topic.
        /// </summary>
        /// <param name="value">The name of the field to resolve.</param>
        /// <returns>The long-form of the field id.</returns>
        /// <exception cref="ArgumentException">Thrown if the requested field is not found in this topic.</exception>
        public string ShortIdToLongId(string value)
        {
            return FieldByShortId(value).LongId;
        }

        /// <summary>
        /// Gets a special index for referring to an invalid field.
        /// </summary>
        /// <returns>The index number for an invalid field.</returns>
        public static int InvalidFieldIndex()
        {
            return -1;
        }

        /// <summary>
        /// Checks whether this topic requires an id field, and if so, if it's not present, an exception is
        /// thrown.
        /// </summary>
        private void CheckIdPresence()
        {
            if (RequiresDataId && 
                (!m_fieldIdToIndex.ContainsKey("id")))
            {
                throw new DataValidationException("Topic does not contain needed data id field");
            }
        }

        /// <summary>
        /// The available topic types.
        /// </summary>
        public enum ID
        {
            ConnectionState = 0,
            Messages,
            Accounts,
            Positions,
            Orders,
            Executions,
            Symbol,
            Quote,
            MarketDepth
        }
    }

    /// <summary>
    /// A collection of Topics. This class implements the Builder pattern for Topics. 
    /// </summary>
    sealed internal partial class TopicCollection
    {
        /// <summary>
        /// The standard field definitions that are supported by the plugin.
        /// </summary>
        private SortedDictionary<Topic.ID, SortedDictionary<string, PluginField>> m_standardFields;
        /// <summary>
        /// The custom field definitions that are defined by the broker.
        /// </summary>
        private SortedDictionary<string, PluginField> m_customFields = new SortedDictionary<string,PluginField>();
        /// <summary>
        /// The actual topic collection.
        /// </summary>
        private IDictionary<Topic.ID, Topic> m_topics = new SortedDictionary<Topic.ID, Topic>();

#if NATIVE
        /// <summary>
        /// Creates a new topic collection.
        /// </summary>
        /// <param name="pluginInfo">The pointer to a struct that contains the unmanaged topic and field
        /// collections.</param>
        public unsafe TopicCollection(PluginInfo* pluginInfo)
        {
            InitializeSupportedStandardFields();
            AddPluginInfo(pluginInfo);
        }

#endif
        public TopicCollection()
        {
            InitializeSupportedStandardFields();
        }

        /// <summary>
        /// Gets the topic object at a specific id.
        /// </summary>
        /// <param name="topicId">The id of the topic to get.</param>
        /// <returns>The topic at the given id.</returns>
        public Topic this[Topic.ID topicId]
        {
            get
            {
                try
                {
                    return m_topics[topicId];
                }
                catch (KeyNotFoundException)
                {
                    throw new DataValidationException(string.Format("There is no topic: {0}.",
                        topicId.ToString()));
                }
            }
        }

        /// <summary>
        /// Gets the field with the specified name.  Always returns a standard field definition, if present.
        /// If it's not present, it looks for the field in the custom field definitions.  If it's not found
        /// there either, an exception is thrown.
        /// </summary>
        /// <param name="fieldName">The fully qualified field name to lookup.</param>
        /// <returns>The field object with that name.</returns>
        /// <exception cref="DataValidationException">Thrown if the field name is not found in any of the field
        /// definitions.</exception>
        public PluginField GetFieldByFullName(string fieldName)
        {
            PluginField result = null;

            foreach (SortedDictionary<string, PluginField> fields in m_standardFields.Values)
                if (fields.TryGetValue(fieldName, out result))
                    return result;

            if (m_customFields.TryGetValue(fieldName, out result))
                return result;

            throw new DataValidationException(
                string.Format("Unknown field referenced: {0}.", fieldName));
        }

#if NATIVE
        /// <summary>
        /// Updates this topic collection according to a plugin info object.
        /// </summary>
        /// <param name="pluginInfo">The pointer to the new PluginInfo object that should be merged into this
        /// collection's existing topics.</param>
        public unsafe void AddPluginInfo(PluginInfo* pluginInfo)
        {
            AddCustomFieldDefinitions((NativeFieldList*)((byte*)pluginInfo + 124));
            
            int* tempTopics = (int*)((byte*)pluginInfo + 76);

            unsafe
            {
                for (uint i = 0; i < (uint)((tempTopics[1] - tempTopics[0]) / 16); i++)
                    AddTopic((global::Topic*)(tempTopics[0] + (int)(i * 16)));
            }
        }

        /// <summary>
        /// Adds a new topic to this topic collection, with the fields from an existing unmanaged topic.
        /// </summary>
        /// <param name="topic">The pointer to the topic that is to be added.</param>
        public unsafe void AddTopic(global::Topic* topic)
        {
            List<PluginField> fields = new List<PluginField>();
            Topic.ID id = Module1.TopicNameToId((StringHandle*)topic);
            int* tempFields = (int*)((byte*)topic + 4);

            for (uint i = 0; i < (uint)((tempFields[1] - tempFields[0]) / 4); i++)
            {
                PluginField field = GetFieldByFullName(
                    Module1.StringHandleToString((StringHandle*)(tempFields[0] + (int)(i * 4))));
                fields.Add(field);
            }

            if (fields.Count == 0)
                throw new AddInLoaderException("There are no fields in topic " + id.ToString());

            m_topics.Add(id, new Topic(id, fields));
        }

        /// <summary>
        /// Adds a new vector of topics to this topic collection, with the fields from an existing unmanaged
        /// topic.
        /// </summary>
        /// <param name="topics">The pointer to the vector of topics that is to be added.</param>
        public unsafe void AddTopics(NativeTopicList* topics)
        {
            int* tempTopics = (int*)topics;

            unsafe
            {
                for (uint i = 0; i < (uint)((tempTopics[1] - tempTopics[0]) / 16); ++i )
                    AddTopic((global::Topic*)(tempTopics[0] + (int)(i * 16)));
            }
        }

        /// <summary>
        /// Adds a collection of custom fields to this topic collection.
        /// </summary>
        /// <param name="fields">The fields that should be added to this collection.</param>
        public unsafe void AddCustomFieldDefinitions(NativeFieldList* fields)
        {
            uint current = (uint)(*(int*)fields);

            if (current != (uint)(*((int*)fields + 1)))
            {
                unsafe
                {
                    for(uint i = 0; i < (uint)((*((int*)fields + 1) - (int)current) / 28); ++i)
                    {
                        TradeField* tradeField = (TradeField*)(current + i * 28);
                        string name = Module1.StringHandleToString((StringHandle*)((byte*)tradeField + 4));
                        PluginField field = new PluginField(name, Module1.VariantTypeToSystemType(*(ushort*)tradeField),
                            GetFieldFormatType(tradeField));
                        m_customFields.Add(name, field);
                    }
                }
            }
        }

#endif
        /// <summary>
        /// Populates a dictionary of all standard field definitions supported by the plugin.
        /// </summary>
        private void InitializeSupportedStandardFields()
        {
            m_standardFields = new SortedDictionary<Topic.ID, SortedDictionary<string,PluginField>>();

            // ConnectionState
            SortedDictionary<string, PluginField> connectionStateFields = new SortedDictionary<string,PluginField>();
            connectionStateFields.Add("provider-info.id", new PluginField("provider-info.id", typeof(int)));
            connectionStateFields.Add("provider-info.state", new PluginField("provider-info.state",
                typeof(MiroZa.quaviRel.Trading.ConnectionState)));
            connectionStateFields.Add("provider-info.state-txt", new PluginField("provider-info.state-txt",
                typeof(string)));
            connectionStateFields.Add("provider-info.symbol-subscription-changed",
                new PluginField("provider-info.symbol-subscription-changed", typeof(bool)));
            connectionStateFields.Add("provider-info.live-connection",
                new PluginField("provider-info.live-connection", typeof(MiroZa.quaviRel.Trading.ConnectionEnvironment)));
            connectionStateFields.Add("provider-info.streaming-supported",
                new PluginField("provider-info.streaming-supported", typeof(bool)));

            connectionStateFields.Add("provider-info.actual-broker-name",
                                      new PluginField("provider-info.actual-broker-name", typeof(string)));

            connectionStateFields.Add("provider-info.strategies-can-only-apply",
                                      new PluginField("provider-info.strategies-can-only-apply", typeof (bool)));
                                                                   
            m_standardFields.Add(Topic.ID.ConnectionState, connectionStateFields);

            // Messages
            SortedDictionary<string, PluginField> messagesFields = new SortedDictionary<string, PluginField>();
            messagesFields.Add("message-info.num", new PluginField("message-info.num", typeof(int)));
            messagesFields.Add("message-info.time", new PluginField("message-info.time", typeof(DateTime)));
            messagesFields.Add("message-info.text", new PluginField("message-info.text", typeof(string)));
            m_standardFields.Add(Topic.ID.Messages, messagesFields);

            // Symbol
            SortedDictionary<string, PluginField> symbolFields =
                new SortedDictionary<string,PluginField>();
            symbolFields.Add("symbol-info.id", new PluginField("symbol-info.id", typeof(string)));
            symbolFields.Add("symbol-info.name", new PluginField("symbol-info.name", typeof(string)));
            symbolFields.Add("symbol-info.description", new PluginField("symbol-info.description", typeof(string)));
            symbolFields.Add("symbol-info.currency", new PluginField("symbol-info.currency", typeof(string)));
            symbolFields.Add("symbol-info.currency2", new PluginField("symbol-info.currency2", typeof(string)));
            symbolFields.Add("symbol-info.pointvalue", new PluginField("symbol-info.pointvalue", typeof(double)));
            symbolFields.Add("symbol-info.minmovement", new PluginField("symbol-info.minmovement", typeof(int)));
            symbolFields.Add("symbol-info.minmovement2", new PluginField("symbol-info.minmovement2", typeof(int)));
            symbolFields.Add("symbol-info.pricescale", new PluginField("symbol-info.pricescale", typeof(int)));
            symbolFields.Add("symbol-info.exchange", new PluginField("symbol-info.exchange", typeof(string)));
            symbolFields.Add("symbol-info.underlying", new PluginField("symbol-info.underlying", typeof(string)));
            symbolFields.Add("symbol-info.expiration", new PluginField("symbol-info.expiration", typeof(DateTime)));
            symbolFields.Add("symbol-info.type", new PluginField("symbol-info.type", typeof(MiroZa.quaviRel.Trading.SymbolType)));

            symbolFields.Add("option-info.put", new PluginField("option-info.put",
                typeof(MiroZa.quaviRel.Trading.SymbolOptionPutCall)));
            symbolFields.Add("option-info.strike", new PluginField("option-info.strike", typeof(double)));

            symbolFields.Add("symbol-info.big-figures-digits",
                             new PluginField("symbol-info.big-figures-digits", typeof(int)));
            symbolFields.Add("symbol-info.big-figures-position",
                             new PluginField("symbol-info.big-figures-position", typeof(int)));
            symbolFields.Add("symbol-info.lotsize",
                             new PluginField("symbol-info.lotsize", typeof(int)));

            symbolFields.Add("symbol-info.price-type",
                new PluginField("symbol-info.price-type", typeof(MiroZa.quaviRel.Trading.SymbolPriceType)));

            m_standardFields.Add(Topic.ID.Symbol, symbolFields);

            // Quote
            SortedDictionary<string, PluginField> quoteFields =
                new SortedDictionary<string, PluginField>();
            quoteFields.Add("daily.id", new PluginField("daily.id", typeof(string)));
            quoteFields.Add("daily.prev", new PluginField("daily.prev", typeof(double)));
            quoteFields.Add("daily.open", new PluginField("daily.open", typeof(double)));
            quoteFields.Add("daily.high", new PluginField("daily.high", typeof(double)));
            quoteFields.Add("daily.low", new PluginField("daily.low", typeof(double)));
            quoteFields.Add("daily.volume", new PluginField("daily.volume", typeof(int)));
            quoteFields.Add("daily.trade.price", new PluginField("daily.trade.price", typeof(double)));
            quoteFields.Add("daily.trade.size", new PluginField("daily.trade.size", typeof(int)));
            quoteFields.Add("daily.trade.time", new PluginField("daily.trade.time", typeof(DateTime)));
            quoteFields.Add("daily.ask.price", new PluginField("daily.ask.price", typeof(double)));
            quoteFields.Add("daily.ask.size", new PluginField("daily.ask.size", typeof(int)));
            quoteFields.Add("daily.ask.time", new PluginField("daily.ask.time", typeof(DateTime)));
            quoteFields.Add("daily.bid.price", new PluginField("daily.bid.price", typeof(double)));
            quoteFields.Add("daily.bid.size", new PluginField("daily.bid.size", typeof(int)));
            quoteFields.Add("daily.bid.time", new PluginField("daily.bid.time", typeof(DateTime)));
            quoteFields.Add("daily.net-change", new PluginField("daily.net-change", typeof(double)));
            quoteFields.Add("daily.net-percent", new PluginField("daily.net-percent", typeof(double)));
            m_standardFields.Add(Topic.ID.Quote, quoteFields);

            SortedDictionary<string, PluginField> levelTwoFields =
                new SortedDictionary<string, PluginField>();
            levelTwoFields.Add("level2.id", new PluginField("level2.id", typeof(string)));
            levelTwoFields.Add("level2.ask.price", new PluginField("level2.ask.price", typeof(double[])));
            levelTwoFields.Add("level2.ask.size", new PluginField("level2.ask.size", typeof(int[])));
            levelTwoFields.Add("level2.ask.time", new PluginField("level2.ask.time", typeof(DateTime[])));
            levelTwoFields.Add("level2.ask.mmid", new PluginField("level2.ask.mmid", typeof(string[])));
            levelTwoFields.Add("level2.bid.price", new PluginField("level2.bid.price", typeof(double[])));
            levelTwoFields.Add("level2.bid.size", new PluginField("level2.bid.size", typeof(int[])));
            levelTwoFields.Add("level2.bid.time", new PluginField("level2.bid.time", typeof(DateTime[])));
            levelTwoFields.Add("level2.bid.mmid", new PluginField("level2.bid.mmid", typeof(string[])));
            m_standardFields.Add(Topic.ID.MarketDepth, levelTwoFields);

            // Orders
            SortedDictionary<string, PluginField> ordersFields =
                new SortedDictionary<string, PluginField>();
            ordersFields.Add("order-info.id", new PluginField("order-info.id", typeof(string)));
            ordersFields.Add("order-info.broker-id", new PluginField("order-info.broker-id", typeof(string)));
            ordersFields.Add("order-info.description", new PluginField("order-info.description", typeof(string)));
            ordersFields.Add("order-info.symbol", new PluginField("order-info.symbol", typeof(string)));
            ordersFields.Add("order-info.account", new PluginField("order-info.account", typeof(string)));
            ordersFields.Add("order-info.exchange", new PluginField("order-info.exchange", typeof(string)));
            ordersFields.Add("order-info.buy", new PluginField("order-info.buy", typeof(bool)));
            ordersFields.Add("order-info.open", new PluginField("order-info.open", typeof(bool)));
            ordersFields.Add("order-info.type-id", new PluginField("order-info.type-id", typeof(int)));
            ordersFields.Add("order-info.type", new PluginField("order-info.type", typeof(MiroZa.quaviRel.Trading.OrderType)));
            ordersFields.Add("order-info.expiry", new PluginField("order-info.expiry", typeof(MiroZa.quaviRel.Trading.OrderExpiry)));
            ordersFields.Add("order-info.quantity", new PluginField("order-info.quantity", typeof(int)));
            ordersFields.Add("order-info.limit-price", new PluginField("order-info.limit-price",
                typeof(double), MiroZa.quaviRel.Trading.Attributes.FormatType.Price));
            ordersFields.Add("order-info.stop-price", new PluginField("order-info.stop-price",
                typeof(double), MiroZa.quaviRel.Trading.Attributes.FormatType.Price));
            ordersFields.Add("order-info.trailing-price", new PluginField("order-info.trailing-price",
                typeof(double), MiroZa.quaviRel.Trading.Attributes.FormatType.Price));
            ordersFields.Add("order-info.gtd", new PluginField("order-info.gtd", typeof(DateTime)));
            ordersFields.Add("order-info.parent", new PluginField("order-info.parent", typeof(string)));
            ordersFields.Add("order-info.oca", new PluginField("order-info.oca", typeof(string)));
            ordersFields.Add("order-info.time", new PluginField("order-info.time", typeof(DateTime)));
            ordersFields.Add("order-info.filled", new PluginField("order-info.filled", typeof(int)));
            ordersFields.Add("order-info.average-price", new PluginField("order-info.average-price",
                typeof(double), MiroZa.quaviRel.Trading.Attributes.FormatType.Price));
            ordersFields.Add("order-info.state-txt", new PluginField("order-info.state-txt", typeof(string)));
            ordersFields.Add("order-info.state", new PluginField("order-info.state", typeof(MiroZa.quaviRel.Trading.OrderState)));
            ordersFields.Add("order-info.action", new PluginField("order-info.action", typeof(MiroZa.quaviRel.Trading.OrderAction)));
            ordersFields.Add("order-info.position-id", new PluginField("order-info.position-id", typeof(string)));

            ordersFields.Add("order-info.multileg-symbol", new PluginField("order-info.multileg-symbol", typeof(string[])));
            ordersFields.Add("order-info.multileg-quantity", new PluginField("order-info.multileg-quantity",
                typeof(int[])));
            ordersFields.Add("order-info.multileg-action",
                new PluginField("order-info.multileg-action", typeof(MiroZa.quaviRel.Trading.OrderAction[])));
            m_standardFields.Add(Topic.ID.Orders, ordersFields);

            // Executions
            SortedDictionary<string, PluginField> executionsFields =
                new SortedDictionary<string, PluginField>();
            executionsFields.Add("execution-info.id", new PluginField("execution-info.id", typeof(string)));
            executionsFields.Add("execution-info.order", new PluginField("execution-info.order", typeof(string)));
            executionsFields.Add("execution-info.symbol", new PluginField("execution-info.symbol", typeof(string)));
            executionsFields.Add("execution-info.exchange", new PluginField("execution-info.exchange", typeof(string)));
            executionsFields.Add("execution-info.account", new PluginField("execution-info.account", typeof(string)));
            executionsFields.Add("execution-info.price", new PluginField("execution-info.price", typeof(double)));
            executionsFields.Add("execution-info.buy", new PluginField("execution-info.buy", typeof(bool)));
            executionsFields.Add("execution-info.quantity", new PluginField("execution-info.quantity", typeof(int)));
            executionsFields.Add("execution-info.time", new PluginField("execution-info.time", typeof(DateTime)));
            m_standardFields.Add(Topic.ID.Executions, executionsFields);
            
            // Positions
            SortedDictionary<string, PluginField> positionsFields =
                new SortedDictionary<string, PluginField>();
            positionsFields.Add("position-info.id", new PluginField("position-info.id", typeof(string)));
            positionsFields.Add("position-info.displayed-id", new PluginField("position-info.displayed-id", typeof(string)));
            positionsFields.Add("position-info.symbol", new PluginField("position-info.symbol", typeof(string)));
            positionsFields.Add("position-info.account", new PluginField("position-info.account", typeof(string)));
            positionsFields.Add("position-info.quantity", new PluginField("position-info.quantity", typeof(int)));
            positionsFields.Add("position-info.average-price", new PluginField("position-info.average-price",
                typeof(double)));
            positionsFields.Add("position-info.total-pl", new PluginField("position-info.total-pl", typeof(double)));
            positionsFields.Add("position-info.open-pl", new PluginField("position-info.open-pl", typeof(double)));
            positionsFields.Add("position-info.open-pl-points", new PluginField("position-info.open-pl-points", typeof(long)));
            positionsFields.Add("position-info.open-pl-target-price", new PluginField("position-info.open-pl-target-price", typeof(double)));
            m_standardFields.Add(Topic.ID.Positions, positionsFields);

            // Accounts
            SortedDictionary<string, PluginField> accountsFields =
                new SortedDictionary<string,PluginField>();
            accountsFields.Add("account-info.id", new PluginField("account-info.id", typeof(string)));
            accountsFields.Add("account-info.balance", new PluginField("account-info.balance", typeof(double)));
            accountsFields.Add("account-info.is-tradeable", new PluginField("account-info.is-tradeable",
                typeof(bool)));
            accountsFields.Add("account-info.currency", new PluginField("account-info.currency",
                typeof(MiroZa.quaviRel.Trading.Currency)));
            accountsFields.Add("account-info.allow-hedging",
                               new PluginField("account-info.allow-hedging", typeof (bool)));

            m_standardFields.Add(Topic.ID.Accounts, accountsFields);
        }
    }
}
