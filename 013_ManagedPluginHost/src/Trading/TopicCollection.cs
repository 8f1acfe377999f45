/*
 * Builds a registry of named data fields and the topics that group them, for a trading connection
 * described by a native plug-in structure. Every constructor first builds a fixed table of
 * standard fields, each with a managed type. Custom fields and topics are then read through unsafe
 * pointers from the plug-in's field and topic vectors. Each topic lists field names, and each name
 * is resolved against the standard tables first and the custom table second, so custom definitions
 * must be registered before the topics that name them. Unknown names, topics with no fields and
 * lookups of unregistered topics raise exceptions instead of returning null.
 */
using System;
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Exceptions;

namespace Trading
{
    public sealed partial class TopicCollection
    {
        /// <summary>
        /// Registered topics keyed by their id, filled only through AddTopic. Its Add call throws
        /// ArgumentException if the same id arrives twice, so each id maps to exactly one Topic.
        /// </summary>
        private IDictionary<Topic.ID, Topic> m_topics =
            new SortedDictionary<Topic.ID, Topic>();
        /// <summary>
        /// Standard fields grouped by topic id, then keyed by full name. It is created by
        /// InitializeSupportedStandardFields, which every constructor calls first; without that
        /// call GetFieldByFullName would dereference a null dictionary.
        /// </summary>
        private SortedDictionary<Topic.ID, SortedDictionary<string, PluginField>> m_standardFields;
        /// <summary>
        /// Fields declared by the plug-in itself, keyed by full name. A name already present makes
        /// Add throw, so two custom definitions cannot share a name. A custom name equal to a
        /// standard one is stored but never returned by GetFieldByFullName, which checks the
        /// standard fields first.
        /// </summary>
        private SortedDictionary<string, PluginField> m_customFields =
            new SortedDictionary<string, PluginField>();

        /// <summary>
        /// Builds the collection in the only order that works: standard fields, then custom
        /// definitions, then topics, because topics resolve their field names against both field
        /// tables. Any exception from an unknown field or an empty topic propagates out of the
        /// constructor.
        /// </summary>
        public unsafe TopicCollection(PluginInfo* pluginInfo)
        {
            InitializeSupportedStandardFields();
            AddCustomFieldDefinitions(&pluginInfo->FieldDefinitions);
            AddTopics(&pluginInfo->Topics);
        }

        /// <summary>
        /// Creates a collection holding only the standard fields; custom fields and topics can be
        /// added afterwards with AddPluginInfo.
        /// </summary>
        public TopicCollection()
        {
            InitializeSupportedStandardFields();
        }

        /// <summary>
        /// Returns the topic registered under the id; callers never see KeyNotFoundException from
        /// this indexer, only DataValidationException.
        /// </summary>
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
                    // The missing id is formatted into the message, so the text names the topic
                    // that was requested.
                    var commaSeparated = topicId;
                    throw new DataValidationException(
                        String.Format("There is no topic: {0}.", commaSeparated));
                }
            }
        }

        /// <summary>
        /// Resolves a full field name such as "daily.bid.price" to its definition. Every standard
        /// group is searched, not only the one for a particular topic, so a topic may reference
        /// fields kept under another topic id.
        /// </summary>
        public PluginField GetFieldByFullName(string fieldName)
        {
            PluginField field = null;
            // Groups are visited in the key order of their topic ids, and the first group
            // containing the name wins.
            foreach (var fields in m_standardFields.Values)
            {
                if (fields.TryGetValue(fieldName, out field))
                    return field;
            }
            // Reached only when no standard group knows the name.
            if (m_customFields.TryGetValue(fieldName, out field))
                return field;
            // An unknown name is an error rather than a null result, so callers can use the
            // returned field without checking it.
            throw new DataValidationException(
                String.Format("Unknown field referenced: {0}.", fieldName));
        }

        /// <summary>
        /// Adds a further plug-in description to an existing collection in the same order as the
        /// pointer constructor, custom definitions before the topics that name them. A custom name
        /// or topic id that is already registered makes the matching Add throw, and whatever was
        /// added before that point stays in place.
        /// </summary>
        public unsafe void AddPluginInfo(PluginInfo* pluginInfo)
        {
            AddCustomFieldDefinitions(&pluginInfo->FieldDefinitions);
            AddTopics(&pluginInfo->Topics);
        }

        /// <summary>
        /// Reads one native topic, resolves each of its field names, and registers a Topic whose
        /// fields keep the order of the native list.
        /// </summary>
        public unsafe void AddTopic(global::Topic* topic)
        {
            var fields = new List<PluginField>();
            var topicId = topic->Id;
            // Example: a topic listing "daily.id" and "daily.bid.price" yields two PluginField
            // entries, both taken from the Quote group.
            for (uint j = 0; j < topic->Fields.Length; ++j)
            {
                // The indexer yields a pointer to a zero-terminated byte string; the sbyte* string
                // constructor copies bytes up to the zero byte, decoding them with the system
                // default code page.
                sbyte* z_psz = (*topic)[j];
                string fieldName = new string(z_psz);
                // An unknown name throws here, before anything is added to m_topics, so a failing
                // topic is never registered.
                PluginField field = GetFieldByFullName(fieldName);
                fields.Add(field);
            }
            // A topic is registered only if it has at least one field.
            if (0 == fields.Count)
            {
                string topicName = topicId.ToString();
                throw new AddInLoaderException("There are no fields in topic " + topicName);
            }
            // Add is used rather than the indexer setter, so a second topic with the same id
            // throws instead of replacing the first.
            m_topics.Add(topicId, new Topic(topicId, fields));
        }

        public unsafe void AddTopics(TopicVector* topics)
        {   // Used in initialization.
            // The vector is a begin and end pointer pair, with end one past the last topic.
            global::Topic* pTopic = topics->begin;
            // Pointer subtraction counts topics, not bytes: with end three elements after begin
            // the loop runs for indices 0, 1 and 2. Equal pointers give a count of zero and no
            // iterations.
            for (uint i = 0; i < (uint)(topics->end - topics->begin); ++i)
            {
                // Post-increment passes the current topic, then advances by one whole Topic
                // structure. If a topic throws, the topics before it stay registered.
                AddTopic(pTopic++);
            }
        }

        /// <summary>
        /// Converts each native field definition into a PluginField and stores it in
        /// m_customFields, so that later topics can name it.
        /// </summary>
        public unsafe void AddCustomFieldDefinitions(TradeFields* fields)
        {
            // pLast is treated as one past the final definition, since the loop bound is the
            // element difference between the two pointers.
            TradeField* pField = fields->pFirst;
            if (pField == fields->pLast)
                return;   // No custom fields.
            // Example: with pLast two definitions after pFirst, indices 0 and 1 are read. The
            // difference is cast to int for the loop counter.
            for (int i = 0; i < (int)(fields->pLast - fields->pFirst); ++i)
            {
                var pfld = &pField[i];
                // The name is read as a terminated string starting at the address of the
                // definition's FullName member.
                string fieldName = new string(&pfld->FullName);
                // FieldTypeConverter maps the native type code to a managed type, and
                // GetFieldFormatType supplies the display format for the same definition.
                Type fieldType = FieldTypeConverter.ToManagedType(pfld->Type);
                FormatType fmtType = GetFieldFormatType(pfld);
                var customField = new PluginField(fieldName, fieldType, fmtType);
                // A duplicate name throws here, and the definitions already added in this call are
                // kept.
                m_customFields.Add(fieldName, customField);
            }
        }

        /// <summary>
        /// Builds the fixed standard field tables, one dictionary per topic id. Each entry is keyed
        /// by the field's own FullName, so the key always matches the stored name. Each call
        /// creates m_standardFields from scratch.
        /// </summary>
        private void InitializeSupportedStandardFields()
        {
            m_standardFields =
                new SortedDictionary<Topic.ID, SortedDictionary<string, PluginField>>();

            var connectionState = new SortedDictionary<string, PluginField>();
            // The variable field is reused for every entry; only the dictionary it is added to
            // decides which group the field belongs to.
            PluginField field = new PluginField("provider-info.id", typeof(int));
            connectionState.Add(field.FullName, field);
            field = new PluginField("provider-info.state", typeof(ConnectionState));
            connectionState.Add(field.FullName, field);
            field = new PluginField("provider-info.state-txt", typeof(string));
            connectionState.Add(field.FullName, field);
            field = new PluginField("provider-info.symbol-subscription-changed", typeof(bool));
            connectionState.Add(field.FullName, field);
            field = new PluginField("provider-info.live-connection", typeof(ConnectionEnvironment));
            connectionState.Add(field.FullName, field);
            field = new PluginField("provider-info.streaming-supported", typeof(bool));
            connectionState.Add(field.FullName, field);

            field = new PluginField("provider-info.actual-broker-name", typeof(string));
            connectionState.Add(field.FullName, field);

            field = new PluginField("provider-info.strategies-can-only-apply", typeof(bool));
            connectionState.Add(field.FullName, field);

            // Each group is attached to its topic id exactly once; a second Add for the same id
            // would throw.
            m_standardFields.Add(Topic.ID.ConnectionState, connectionState);

            var messages = new SortedDictionary<string, PluginField>();
            PluginField messageField = new PluginField("message-info.num", typeof(int));
            messages.Add(messageField.FullName, messageField);
            messageField = new PluginField("message-info.time", typeof(DateTime));
            messages.Add(messageField.FullName, messageField);
            messageField = new PluginField("message-info.text", typeof(string));
            messages.Add(messageField.FullName, messageField);

            m_standardFields.Add(Topic.ID.Messages, messages);

            var symbol = new SortedDictionary<string, PluginField>();
            field = new PluginField("symbol-info.id", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.name", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.description", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.currency", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.currency2", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.pointvalue", typeof(double));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.minmovement", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.minmovement2", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.pricescale", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.exchange", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.underlying", typeof(string));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.expiration", typeof(DateTime));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.type", typeof(SymbolType));
            symbol.Add(field.FullName, field);
            // These two fields carry the option-info prefix but are kept in the Symbol group.
            // Lookup by full name ignores the prefix, so topics find them either way.
            field = new PluginField("option-info.put", typeof(SymbolOptionPutCall));
            symbol.Add(field.FullName, field);
            field = new PluginField("option-info.strike", typeof(double));
            symbol.Add(field.FullName, field);

            field = new PluginField("symbol-info.big-figures-digits", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.big-figures-position", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.lotsize", typeof(int));
            symbol.Add(field.FullName, field);
            field = new PluginField("symbol-info.price-type", typeof(SymbolPriceType));
            symbol.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.Symbol, symbol);

            var quote = new SortedDictionary<string, PluginField>();
            // The quote fields all share the daily prefix; last trade, ask and bid each carry a
            // price, a size and a time.
            field = new PluginField("daily.id", typeof(string));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.prev", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.open", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.high", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.low", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.volume", typeof(int));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.trade.price", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.trade.size", typeof(int));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.trade.time", typeof(DateTime));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.ask.price", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.ask.size", typeof(int));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.ask.time", typeof(DateTime));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.bid.price", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.bid.size", typeof(int));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.bid.time", typeof(DateTime));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.net-change", typeof(double));
            quote.Add(field.FullName, field);
            field = new PluginField("daily.net-percent", typeof(double));
            quote.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.Quote, quote);

            var levelII = new SortedDictionary<string, PluginField>();
            field = new PluginField("level2.id", typeof(string));
            levelII.Add(field.FullName, field);
            // The market depth fields are array types, so each one carries a sequence of values
            // rather than a single value; only the id stays scalar.
            field = new PluginField("level2.ask.price", typeof(double[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.ask.size", typeof(int[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.ask.time", typeof(DateTime[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.ask.mmid", typeof(string[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.bid.price", typeof(double[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.bid.size", typeof(int[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.bid.time", typeof(DateTime[]));
            levelII.Add(field.FullName, field);
            field = new PluginField("level2.bid.mmid", typeof(string[]));
            levelII.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.MarketDepth, levelII);

            var orders = new SortedDictionary<string, PluginField>();
            field = new PluginField("order-info.id", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.broker-id", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.description", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.symbol", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.account", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.exchange", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.buy", typeof(bool));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.open", typeof(bool));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.type-id", typeof(int));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.type", typeof(OrderType));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.expiry", typeof(OrderExpiry));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.quantity", typeof(int));
            orders.Add(field.FullName, field);

            // Price fields that may hold either a number or a status use the three-argument
            // constructor with FormatType.NumberOrStatus; the other order fields use the
            // two-argument constructor.
            field = new PluginField("order-info.limit-price", 
                typeof(double), FormatType.NumberOrStatus);
            orders.Add(field.FullName, field);

            field = new PluginField("order-info.stop-price",
                typeof(double), FormatType.NumberOrStatus);
            orders.Add(field.FullName, field);

            field = new PluginField("order-info.trailing-price",
                typeof(double), FormatType.NumberOrStatus);
            orders.Add(field.FullName, field);

            field = new PluginField("order-info.gtd", typeof(DateTime));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.parent", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.oca", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.time", typeof(DateTime));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.filled", typeof(int));
            orders.Add(field.FullName, field);

            // The average price follows the same format rule as the limit, stop and trailing
            // prices.
            field = new PluginField("order-info.average-price",
                typeof(double), FormatType.NumberOrStatus);
            orders.Add(field.FullName, field);

            field = new PluginField("order-info.state-txt", typeof(string));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.state", typeof(OrderState));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.action", typeof(OrderAction));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.position-id", typeof(string));
            orders.Add(field.FullName, field);
            // The multileg fields are array-typed, like the market depth fields.
            field = new PluginField("order-info.multileg-symbol", typeof(string[]));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.multileg-quantity", typeof(int[]));
            orders.Add(field.FullName, field);
            field = new PluginField("order-info.multileg-action", typeof(OrderAction[]));
            orders.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.Orders, orders);

            var executions = new SortedDictionary<string, PluginField>();
            field = new PluginField("execution-info.id", typeof(string));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.order", typeof(string));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.symbol", typeof(string));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.exchange", typeof(string));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.account", typeof(string));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.price", typeof(double));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.buy", typeof(bool));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.quantity", typeof(int));
            executions.Add(field.FullName, field);
            field = new PluginField("execution-info.time", typeof(DateTime));
            executions.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.Executions, executions);

            var positions = new SortedDictionary<string, PluginField>();
            field = new PluginField("position-info.id", typeof(string));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.displayed-id", typeof(string));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.symbol", typeof(string));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.account", typeof(string));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.quantity", typeof(int));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.average-price", typeof(double));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.total-pl", typeof(double));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.open-pl", typeof(double));
            positions.Add(field.FullName, field);

            // open-pl-points is the only long-typed field in these tables.
            field = new PluginField("position-info.open-pl-points", typeof(long));
            positions.Add(field.FullName, field);
            field = new PluginField("position-info.open-pl-target-price", typeof(double));
            positions.Add(field.FullName, field);

            m_standardFields.Add(Topic.ID.Positions, positions);

            var accounts = new SortedDictionary<string, PluginField>();
            field = new PluginField("account-info.id", typeof(string));
            accounts.Add(field.FullName, field);
            field = new PluginField("account-info.balance", typeof(double));
            accounts.Add(field.FullName, field);
            field = new PluginField("account-info.is-tradeable", typeof(bool));
            accounts.Add(field.FullName, field);
            // The account currency uses the Currency type, unlike the string-typed
            // symbol-info.currency.
            field = new PluginField("account-info.currency", typeof(Currency));
            accounts.Add(field.FullName, field);
            field = new PluginField("account-info.allow-hedging", typeof(bool));
            accounts.Add(field.FullName, field);

            // After this line m_standardFields holds nine groups, from connection state through
            // accounts.
            m_standardFields.Add(Topic.ID.Accounts, accounts);
        }
    }
}
