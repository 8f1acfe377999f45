using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
#if NATIVE
using ATL;
#endif
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Exceptions;

namespace Trading
{
    internal sealed partial class PluginDataConverter
    {
        public PluginDataConverter(TopicCollection topics, PluginDataFactory factory)
        {
            m_topics = topics;
            m_factory = factory;
        }

        public void SetOrderTypeDeclarations(OrderTypeDeclarationsAccessor value)
        {
            m_orderTypeDeclarationsAccessor = value;
        }

        public void Clear()
        {
            m_orderTypeDeclarationsAccessor = null;
        }

        public PluginDataFactory Factory
        {
            get { return m_factory; }
        }

#if NATIVE
        public ConnectionState ConvertConnectionState(EldarelDfStateConstant value)
        {
            switch ((int)value)
            {
                case (int)EldarelDfStateConstant.eidsUnknown:           return ConnectionState.Unknown;
                case (int)EldarelDfStateConstant.eidsOffline:           return ConnectionState.Offline;
                case (int)EldarelDfStateConstant.eidsConnecting:        return ConnectionState.Connecting;
                case (int)EldarelDfStateConstant.eidsInitializing:      return ConnectionState.Initializing;
                case (int)EldarelDfStateConstant.eidsOnline:            return ConnectionState.Online;
                case (int)EldarelDfStateConstant.eidsDisconnecting:     return ConnectionState.Disconnecting;
                default:                                             throw new DataValidationException("Invalid connection state value");
            }
        }

        public EldarelDfStateConstant ConvertConnectionState(ConnectionState value)
        {
            switch (value)
            {
                case ConnectionState.Unknown:               return EldarelDfStateConstant.eidsUnknown;
                case ConnectionState.Offline:               return EldarelDfStateConstant.eidsOffline;
                case ConnectionState.Connecting:            return EldarelDfStateConstant.eidsConnecting;
                case ConnectionState.Initializing:          return EldarelDfStateConstant.eidsInitializing;
                case ConnectionState.Online:                return EldarelDfStateConstant.eidsOnline;
                case ConnectionState.Disconnecting:         return EldarelDfStateConstant.eidsDisconnecting;
                default:                                    throw new DataValidationException("Invalid connection state value");
            }
        }
#endif

        public ConnectionSettings ConvertConnectionData(string connectionData)
        {
            ConnectionSettings connectionSettings = m_factory.CreateConnectionSettingsInstance();
            ConnectionSettingsAccessor.Deserialize(connectionSettings, connectionData);
            return connectionSettings;
        }

        public string ConvertConnectionData(ConnectionSettings connectionData)
        {
            return ConnectionSettingsAccessor.Serialize(connectionData);
        }

        public OrderType ConvertOrderTypeFromString(string value)
        {
            return m_orderTypeDeclarationsAccessor.ConvertOrderTypeFromString(value);
        }

        public string ConvertOrderTypeToString(OrderType value)
        {
            return m_orderTypeDeclarationsAccessor.ConvertOrderTypeToString(value);
        }

        public string[] ConvertOrderTypeDomainToStrings(object[] value)
        {
            if (null == m_orderTypeDeclarationsAccessor)
            {
                throw new ObjectFieldValidationException(m_factory.OrderDataType,
                                                         "type",
                                                         "Supported order types must be declared at this point.");
            }

            var result = new List<string>();

            for (int i = 0, e = value.Length; i < e; ++i)
            {
                var orderType = (OrderType)value[i];
                var orderTypeString = m_orderTypeDeclarationsAccessor.ConvertOrderTypeToString(orderType);
                result.Add(orderTypeString);
            }

            return result.ToArray();
        }

#if NATIVE
        public unsafe Array ConvertVariantArrayToArray(CComVariant* value, PluginField field)
        {
            if (0 == value->vt)
            {
                return null;
            }


            if (field.Type == typeof(OrderType) ||
                field.Type == typeof(OrderType[]))
            {
                Module1.CheckVariantType(value, VariantInt32Array);


                return ConvertInt32ArrayToOrderTypeArray(value->parray, field);
            }
            else if (field.Type == typeof(string) ||
                     field.Type == typeof(string[]))
            {
                Module1.CheckVariantType(value, VariantBStrArray);


                return ConvertBStrArrayToStringArray(value->parray, field);
            }
            else if (field.Type == typeof(int) ||
                     field.Type == typeof(int[]))
            {
                Module1.CheckVariantType(value, VariantInt32Array);


                return ConvertInt32ArrayToInt32Array(value->parray, field);
            }
            else if (field.Type == typeof(double) ||
                     field.Type == typeof(double[]))
            {
                Module1.CheckVariantType(value, VariantDoubleArray);


                return ConvertDoubleArrayToDoubleArray(value->parray, field);
            }
            else if (field.Type == typeof(DateTime) ||
                     field.Type == typeof(DateTime[]))
            {
                Module1.CheckVariantType(value, VariantDateArray);


                return ConvertDateArrayToDateTimeArray(value->parray, field);
            }
            else if (field.Type == typeof(OrderExpiry) ||
                     field.Type == typeof(OrderExpiry[]))
            {
                Module1.CheckVariantType(value, VariantInt32Array);


                return ConvertInt32ArrayToOrderExpiryArray(value->parray, field);
            }
            else if (field.Type == typeof(OrderAction) ||
                     field.Type == typeof(OrderAction[]))
            {
                Module1.CheckVariantType(value, VariantInt32Array);


                return ConvertInt32ArrayToOrderActionArray(value->parray, field);
            }
            else
            {
                throw new ArgumentException(string.Format("Field of unknown type '{0}'", field.Type.FullName));
            }
        }


        public OrderExpiry ConvertOrderExpiry(OrderExpiryConstant value)
        {
            switch (value)
            {
                case OrderExpiryConstant.eoeUnknown:             return OrderExpiry.Unknown;
                case OrderExpiryConstant.eoeOneTime:             return OrderExpiry.OneTime;
                case OrderExpiryConstant.eoeDay:                 return OrderExpiry.Day;
                case OrderExpiryConstant.eoeGoodTillCancel:      return OrderExpiry.GoodTillCancel;

                case OrderExpiryConstant.eoeFillOrKill:          return OrderExpiry.FillOrKill;
                case OrderExpiryConstant.eoeAtTheOpen:           return OrderExpiry.AtTheOpen;
                case OrderExpiryConstant.eoeAtTheClose:          return OrderExpiry.AtTheClose;
                case OrderExpiryConstant.eoeGoodThroughRegular:  return OrderExpiry.GoodTillThroughRegularSession;
                case OrderExpiryConstant.eoeGoodThroughEx:       return OrderExpiry.GoodTillThroughExtendedSession;
                case OrderExpiryConstant.eoeGoodThroughAfter:    return OrderExpiry.GoodTillThroughAfterSession;
                case OrderExpiryConstant.eoeExactTime:           return OrderExpiry.GoodTillExactTime;
                case OrderExpiryConstant.eoeOneMinute:           return OrderExpiry.OneMinute;
                case OrderExpiryConstant.eoeFiveMinutes:         return OrderExpiry.FiveMinutes;
                default:                                         throw new DataValidationException("Unknown native order expiry");
            }
        }

        public OrderExpiryConstant ConvertOrderExpiry(OrderExpiry value)
        {
            switch (value)
            {
                case OrderExpiry.Unknown:                       return OrderExpiryConstant.eoeUnknown;
                case OrderExpiry.OneTime:                       return OrderExpiryConstant.eoeOneTime;
                case OrderExpiry.Day:                           return OrderExpiryConstant.eoeDay;
                case OrderExpiry.GoodTillCancel:                return OrderExpiryConstant.eoeGoodTillCancel;

                case OrderExpiry.FillOrKill:                    return OrderExpiryConstant.eoeFillOrKill;
                case OrderExpiry.AtTheOpen:                     return OrderExpiryConstant.eoeAtTheOpen;
                case OrderExpiry.AtTheClose:                    return OrderExpiryConstant.eoeAtTheClose;
                case OrderExpiry.GoodTillThroughRegularSession: return OrderExpiryConstant.eoeGoodThroughRegular;
                case OrderExpiry.GoodTillThroughExtendedSession:return OrderExpiryConstant.eoeGoodThroughEx;
                case OrderExpiry.GoodTillThroughAfterSession:   return OrderExpiryConstant.eoeGoodThroughAfter;
                case OrderExpiry.GoodTillExactTime:             return OrderExpiryConstant.eoeExactTime;
                case OrderExpiry.OneMinute:                     return OrderExpiryConstant.eoeOneMinute;
                case OrderExpiry.FiveMinutes:                   return OrderExpiryConstant.eoeFiveMinutes;
                default:                                        throw new DataValidationException("Unknown managed order expiry");
            }
        }

        public OrderAction ConvertOrderAction(OrderActionConstant value)
        {
            switch (value)
            {
                case OrderActionConstant.eoactBuy:              return OrderAction.Buy;
                case OrderActionConstant.eoactSell:             return OrderAction.Sell;
                case OrderActionConstant.eoactSellShort:        return OrderAction.SellShort;
                case OrderActionConstant.eoactBuyCover:         return OrderAction.BuyCover;
                default:                                        throw new DataValidationException("Unknown native order action");
            }
        }

        public OrderActionConstant ConvertOrderAction(OrderAction value)
        {
            switch (value)
            {
                case OrderAction.Buy:                           return OrderActionConstant.eoactBuy;
                case OrderAction.Sell:                          return OrderActionConstant.eoactSell;
                case OrderAction.SellShort:                     return OrderActionConstant.eoactSellShort;
                case OrderAction.BuyCover:                      return OrderActionConstant.eoactBuyCover;
                default:                                        throw new DataValidationException("Unknown managed order action");
            }
        }

        private unsafe void RecordDataToTradeRecord(Topic.ID topic, IRecordData data, std.NativeRecordVector* record)
        {
            RecordDataToTradeRecord(topic, data, record, null);
        }

        private unsafe void TradeRecordToRecordData(Topic.ID topic, std.NativeRecordVector* record, IRecordData data)
        {
            Topic topicValue = m_topics[topic];

            int recordSizeInItems = (int)(record->end - record->begin);
            int recordSizeInFields = (int)topicValue.FieldCount;

            if (recordSizeInItems < recordSizeInFields)
            {
                throw new DataValidationException("Native record structure size is less than expected");
            }

            CComVariant* item;

            IRecordDataContent content = RecordData.GetContent(data);

            for (int n = 0; n < recordSizeInFields; ++n)
            {
                PluginField field = topicValue.FieldByIndex(n);

                item = &record->begin[n];

                object value = ConvertVariantToObject(item, field);

                if (null != value)
                {
                    content[field.ShortId] = value;
                }
            }
        }

        public static SymbolCategoryConstant ConvertSymbolType(SymbolType value)
        {
            switch (value)
            {
                case SymbolType.Unknown:                        return SymbolCategoryConstant.escUnknown;
                case SymbolType.CommonStock:                    return SymbolCategoryConstant.escCommonStock;
                case SymbolType.PreferredStock:                 return SymbolCategoryConstant.escPreferredStock;
                case SymbolType.Warrant:                        return SymbolCategoryConstant.escWarrant;
                case SymbolType.Index:                          return SymbolCategoryConstant.escIndex;
                case SymbolType.Commodity:                      return SymbolCategoryConstant.escCommodity;
                case SymbolType.Option:                         return SymbolCategoryConstant.escOption;
                case SymbolType.Future:                         return SymbolCategoryConstant.escFuture;
                case SymbolType.MutualFund:                     return SymbolCategoryConstant.escMutualFund;
                case SymbolType.Bond:                           return SymbolCategoryConstant.escBond;
                case SymbolType.UnitInvestmentTrust:            return SymbolCategoryConstant.escUnitInvestmentTrust;
                case SymbolType.TreasuryNote:                   return SymbolCategoryConstant.escTreasuryNote;
                case SymbolType.Node:                           return SymbolCategoryConstant.escNode;
                case SymbolType.PriceSpread:                    return SymbolCategoryConstant.escPriceSpread;
                default:                                        throw new DataValidationException("Unknown managed symbol type");
            }
        }

        public static SymbolType ConvertSymbolType(SymbolCategoryConstant value)
        {
            switch (value)
            {
                case SymbolCategoryConstant.escUnknown:             return SymbolType.Unknown;
                case SymbolCategoryConstant.escCommonStock:         return SymbolType.CommonStock;
                case SymbolCategoryConstant.escPreferredStock:      return SymbolType.PreferredStock;
                case SymbolCategoryConstant.escWarrant:             return SymbolType.Warrant;
                case SymbolCategoryConstant.escIndex:               return SymbolType.Index;
                case SymbolCategoryConstant.escCommodity:           return SymbolType.Commodity;
                case SymbolCategoryConstant.escOption:              return SymbolType.Option;
                case SymbolCategoryConstant.escFuture:              return SymbolType.Future;
                case SymbolCategoryConstant.escMutualFund:          return SymbolType.MutualFund;
                case SymbolCategoryConstant.escBond:                return SymbolType.Bond;
                case SymbolCategoryConstant.escUnitInvestmentTrust: return SymbolType.UnitInvestmentTrust;
                case SymbolCategoryConstant.escTreasuryNote:        return SymbolType.TreasuryNote;
                case SymbolCategoryConstant.escNode:                return SymbolType.Node;
                case SymbolCategoryConstant.escPriceSpread:         return SymbolType.PriceSpread;
                default:                                            throw new DataValidationException("Unknown native symbol type");
            }
        }

        private OrderState ConvertOrderState(EldarelOrderStateConstant value)
        {
            switch (value)
            {
                case EldarelOrderStateConstant.eisIdle:            return OrderState.Idle;
                case EldarelOrderStateConstant.eisPendingNew:      return OrderState.PendingNew;
                case EldarelOrderStateConstant.eisPendingReplace:  return OrderState.PendingReplace;
                case EldarelOrderStateConstant.eisPendingCancel:   return OrderState.PendingCancel;
                case EldarelOrderStateConstant.eisWorking:         return OrderState.Working;
                default:                                        throw new DataValidationException("Unknown native order state");
            }
        }

        private EldarelOrderStateConstant ConvertOrderState(OrderState value)
        {
            switch (value)
            {
                case OrderState.Idle:             return EldarelOrderStateConstant.eisIdle;
                case OrderState.PendingNew:       return EldarelOrderStateConstant.eisPendingNew;
                case OrderState.PendingReplace:   return EldarelOrderStateConstant.eisPendingReplace;
                case OrderState.PendingCancel:    return EldarelOrderStateConstant.eisPendingCancel;
                case OrderState.Working:          return EldarelOrderStateConstant.eisWorking;
                default:                          throw new DataValidationException("Unknown managed order state");
            }
        }

        private SymbolPriceTypeConstant ConvertSymbolPriceType(SymbolPriceType value)
        {
            switch (value)
            {
                case SymbolPriceType.Percentage:    return SymbolPriceTypeConstant.estPercentage;
                case SymbolPriceType.Strike:        return SymbolPriceTypeConstant.estStrike;
                case SymbolPriceType.Price:         return SymbolPriceTypeConstant.estPrice;
                default:                            throw new DataValidationException("Unknown managed symbol price type");
            }
        }

        private SymbolPriceType ConvertSymbolPriceType(SymbolPriceTypeConstant value)
        {
            switch (value)
            {
                case SymbolPriceTypeConstant.estPercentage:     return SymbolPriceType.Percentage;
                case SymbolPriceTypeConstant.estStrike:         return SymbolPriceType.Strike;
                case SymbolPriceTypeConstant.estPrice:          return SymbolPriceType.Price;
                default:                                        throw new DataValidationException("Unknown native symbol price type");
            }
        }
#endif

        private SymbolOptionPutCall ConvertSymbolPutCall([MarshalAs(UnmanagedType.U1)] bool value)
        {
            return value ? SymbolOptionPutCall.Call : SymbolOptionPutCall.Put;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool ConvertSymbolPutCall(SymbolOptionPutCall value)
        {
            return SymbolOptionPutCall.Call == value;
        }

        private ConnectionEnvironment ConvertConnectionEnvironment([MarshalAs(UnmanagedType.U1)] bool value)
        {
            return value ? ConnectionEnvironment.Live : ConnectionEnvironment.Demo;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool ConvertConnectionEnvironment(ConnectionEnvironment value)
        {
            return ConnectionEnvironment.Live == value;
        }

        // VT_ARRAY | VT_I4
        private const ushort VariantInt32Array = 0x2003;

        // VT_ARRAY | VT_R8
        private const ushort VariantDoubleArray = 0x2005;

        // VT_ARRAY | VT_DATE
        private const ushort VariantDateArray = 0x2007;

        // VT_ARRAY | VT_BSTR
        private const ushort VariantBStrArray = 0x2008;

        private TopicCollection m_topics;

        private PluginDataFactory m_factory;

        private OrderTypeDeclarationsAccessor m_orderTypeDeclarationsAccessor;

        private static List<string> s_excludedFields;
    } 
}
