using System;
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using System.Runtime.InteropServices;

namespace Trading
{
    public sealed class ApplicationSideRecordData
    {
        public ApplicationSideRecordData()
        {
            m_data = new Dictionary<String, Object>();
        }

        public String Id
        {
            get { return (String)m_data["id"]; }
            set { m_data["id"] = value; }
        }

        public String[] Fields
        {
            get
            {
                var v = new String[m_data.Keys.Count];
                m_data.Keys.CopyTo(v, 0);
                return v;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean HasValue(String field)
        {
            return m_data.ContainsKey(field);
        }

        public Object this[String field]
        {
            get { return m_data[field]; }
            set { m_data[field] = value; }
        }

        private Dictionary<String, Object> m_data;
    }

    public sealed class ApplicationSideDataConverter
    {
        internal ApplicationSideDataConverter(TopicCollection topics, PluginDataConverter pluginDataConverter)
        {
            m_topics = topics;
            m_pluginDataConverter = pluginDataConverter;
        }

#if NATIVE
        public unsafe ApplicationSideRecordData ConvertAccount(tagVARIANT* account, Int32 count)
        {
            return ConvertToApplicationRecordData(m_pluginDataConverter.ConvertAccount(account, count));
        }

        public unsafe ApplicationSideRecordData ConvertExecution(tagVARIANT* execution, Int32 count)
        {
            return ConvertToApplicationRecordData(m_pluginDataConverter.ConvertExecution(execution, count));
        }

        public unsafe ApplicationSideRecordData ConvertPosition(tagVARIANT* position, Int32 count)
        {
            return ConvertToApplicationRecordData(m_pluginDataConverter.ConvertPosition(position, count));
        }

        public unsafe ApplicationSideRecordData ConvertMessage(tagVARIANT* data, Int32 count)
        {
            return ConvertMessage(m_pluginDataConverter.ConvertMessage(data, count));
        }

        public unsafe ApplicationSideRecordData ConvertOrder(tagVARIANT* order, Int32 count)
        {
            return ConvertOrder(m_pluginDataConverter.ConvertOrder(order, count));
        }

        public unsafe QuoteData ConvertQuote(tagVARIANT* quote, Int32 count)
        {
            return m_pluginDataConverter.ConvertQuote(quote, count);
        }

        public unsafe MarketDepthData ConvertMarketDepth(tagVARIANT* marketDepth, Int32 count)
        {
            return m_pluginDataConverter.ConvertMarketDepth(marketDepth, count);
        }

        public unsafe ConnectionStateData ConvertConnectionState(tagVARIANT* fields, Int32 count)
        {
            return m_pluginDataConverter.ConvertConnectionState(fields, count);
        }

        public unsafe SymbolData ConvertSymbol(tagVARIANT* symbol, Int32 count)
        {
            return m_pluginDataConverter.ConvertSymbol(symbol, count);
        }

        public unsafe DomainsAndReadonly ConvertOrderDomainAndReadonly(tagVARIANT* domain, tagVARIANT* @readonly, Int32 count)
        {
            var result = m_pluginDataConverter.ConvertOrderDomainAndReadonly(domain, @readonly, count);
            if (result.HasDomain("type"))
            {
                // Override the domain because we do not want to pass its elements
                // to quaviRel.
                var orderTypeValues = result.GetDomain("type");
                orderTypeValues = m_pluginDataConverter.ConvertOrderTypeDomainToStrings(orderTypeValues);
                result.SetDomain("type", orderTypeValues);
            }

            return result;
        }

        public unsafe void ConvertOrderDomainAndReadonly(
            DomainsAndReadonly domainsAndReadonly,
            tagVARIANT* domain,
            tagVARIANT* @readonly)
        {
            m_pluginDataConverter.ConvertOrderDomainAndReadonly(domainsAndReadonly, domain, @readonly);
        }
#endif

        internal ApplicationSideRecordData ConvertMessage(IRecordData data)
        {
            var result = ConvertToApplicationRecordData(data);
            var now = DateTime.UtcNow;
            result["time"] = now;

            return result;
        }

        internal ApplicationSideRecordData ConvertOrder(IRecordData order)
        {
            // The order type value is converted to its display name.
            var recordData = RecordData.GetContent(order);
            var result = new ApplicationSideRecordData();
            foreach (var field in recordData.Fields.Keys)
            {
                if (field == "type")
                {
                    result[field] = m_pluginDataConverter.ConvertOrderTypeToString((OrderType)recordData[field]);
                }
                else
                {
                    result[field] = recordData[field];
                }
            }

            return result;
        }

        public void SetOrderTypeDeclarations(OrderTypeDeclarationsAccessor value)
        {
            m_pluginDataConverter.SetOrderTypeDeclarations(value);
        }

        public void Clear()
        {
            m_pluginDataConverter.Clear();
        }

        internal ApplicationSideRecordData ConvertToApplicationRecordData(IRecordData value)
        {
            var result = new ApplicationSideRecordData();
            var recordData = RecordData.GetContent(value);
            foreach (var field in recordData.Fields.Keys)
            {
                result[field] = recordData[field];
            }

            return result;
        }

        private TopicCollection m_topics;
        private PluginDataConverter m_pluginDataConverter;
    }
}
