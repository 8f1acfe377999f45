/*
 * Translates values between the managed trading model and the native plugin's constants, variants
 * and records. Most members are paired switch mappings, one per direction, and each throws
 * DataValidationException on any value it does not list. Order types are not a fixed switch. They
 * go through an OrderTypeDeclarationsAccessor that SetOrderTypeDeclarations must supply before
 * order-type conversions run, and Clear drops it again. Record and variant conversions look up a
 * topic's field layout in the TopicCollection, and connection settings are built through the
 * PluginDataFactory given to the constructor.
 */
namespace Trading {
   using MiroZa.quaviRel.Trading;
   using MiroZa.quaviRel.Trading.Exceptions;
   using MiroZa.quaviRel.Trading.Internals;
   using System;
   using System.Collections.Generic;
   using System.Runtime.InteropServices;
   using ATL;
   using std;

   public sealed partial class PluginDataConverter {

      /// <summary>
      /// Both collaborators are kept by reference and neither is checked for null here, so a null
      /// factory only fails later, when connection settings are created.
      /// </summary>
      public PluginDataConverter(TopicCollection topics, PluginDataFactory factory) {
         m_topics = topics;
         m_factory = factory;
      }

      /// <summary>
      /// Installs the accessor that every order-type conversion goes through, replacing any earlier
      /// one.
      /// </summary>
      public void SetOrderTypeDeclarations(OrderTypeDeclarationsAccessor value) {
         m_orderTypeDeclarationsAccessor = value;
      }
      public void Clear() {
         // After this call, ConvertOrderTypeDomainToStrings throws ObjectFieldValidationException
         // until SetOrderTypeDeclarations is called again.
         m_orderTypeDeclarationsAccessor = null;
      }

      public PluginDataFactory Factory {
         get { return m_factory; }
      }

      /// <summary>
      /// Maps a native connection state onto the managed enum one to one. A native value outside
      /// the six listed, for example an integer cast to the enum, throws DataValidationException.
      /// </summary>
      public ConnectionState ConvertConnectionState(EldarelDfStateConstant value) {
         switch (value) {
            case EldarelDfStateConstant.IDF_STATE_DISCONNECTED   : return ConnectionState.Disconnected;
            case EldarelDfStateConstant.IDF_STATE_DISCONNECTING  : return ConnectionState.Disconnecting;
            case EldarelDfStateConstant.IDF_STATE_CONNECTING     : return ConnectionState.Connecting;
            case EldarelDfStateConstant.IDF_STATE_CONNECTED      : return ConnectionState.Connected;
            case EldarelDfStateConstant.IDF_STATE_DENIED         : return ConnectionState.Denied;
            case EldarelDfStateConstant.IDF_STATE_INITIALIZED    : return ConnectionState.Initialized;
            default                                           : throw new DataValidationException("Invalid connection state value");
         }
      }
      /// <summary>
      /// Inverse of the overload above, so a round trip returns the starting value for each of the
      /// six states.
      /// </summary>
      public EldarelDfStateConstant ConvertConnectionState(ConnectionState value)  {
         switch (value) {
            case ConnectionState.Disconnected   : return EldarelDfStateConstant.IDF_STATE_DISCONNECTED;
            case ConnectionState.Disconnecting  : return EldarelDfStateConstant.IDF_STATE_DISCONNECTING;
            case ConnectionState.Connecting     : return EldarelDfStateConstant.IDF_STATE_CONNECTING;
            case ConnectionState.Connected      : return EldarelDfStateConstant.IDF_STATE_CONNECTED;
            case ConnectionState.Denied         : return EldarelDfStateConstant.IDF_STATE_DENIED;
            case ConnectionState.Initialized    : return EldarelDfStateConstant.IDF_STATE_INITIALIZED;
            default                             : throw new DataValidationException("Invalid connection state value");
         }
      }

      /// <summary>
      /// Creates an instance of whatever settings type the factory was configured with and fills it
      /// from the serialized string. The factory's connection settings type must therefore be set
      /// before this is called.
      /// </summary>
      public ConnectionSettings ConvertConnectionData(string connectionData) {
         ConnectionSettings data = m_factory.CreateConnectionSettingsInstance();
         ConnectionSettingsAccessor.Deserialize(data, connectionData);
         return data;
      }
      /// <summary>
      /// Serializes with the same accessor that the overload above uses to deserialize, so that
      /// overload can read this output back.
      /// </summary>
      public string ConvertConnectionData(ConnectionSettings connectionData) {
         return ConnectionSettingsAccessor.Serialize(connectionData);
      }

      /// <summary>
      /// The result depends on which declarations SetOrderTypeDeclarations installed, because the
      /// lookup goes through the accessor rather than a fixed switch.
      /// </summary>
      public OrderType ConvertOrderTypeFromString(string value) {
         return m_orderTypeDeclarationsAccessor.ConvertOrderTypeFromString(value);
      }

      public string ConvertOrderTypeToString(OrderType value) {
         return m_orderTypeDeclarationsAccessor.ConvertOrderTypeToString(value);
      }

      /// <summary>
      /// Builds the string form of an order type domain and keeps the input order. The accessor
      /// check comes first, so the message about undeclared order types is raised even for an empty
      /// input. A null array then throws NullReferenceException when its length is read, and an
      /// element that is not a boxed OrderType throws InvalidCastException at the cast.
      /// </summary>
      public string[] ConvertOrderTypeDomainToStrings(Object[] value) {
         if (m_orderTypeDeclarationsAccessor == null)
            throw new ObjectFieldValidationException(Factory.OrderDataType, "type", "Supported order types must be declared at this point.");
         List<string> result = new List<string>();
         for (int i = 0; i < value.Length; ++i) {
            OrderType orderType = (OrderType)value[i];
            string orderTypeString = m_orderTypeDeclarationsAccessor.ConvertOrderTypeToString(orderType);
            result.Add(orderTypeString);
         }
         return result.ToArray();
      }

      /// <summary>
      /// Converts a native variant holding an array into a managed array whose element type follows
      /// the field's declared type. A scalar field type and its array type take the same path, so
      /// fields of type int and int[] both come back through the Int32 array reader. An empty
      /// variant gives null rather than an empty array.
      /// </summary>
      public unsafe Array ConvertVariantArrayToArray(CComVariant* value, PluginField field) {
         if (value->vt == (ushort)VarEnum.VT_EMPTY)
            return null;

         // Each branch first passes the variant to ChangeVariantType with the array type its
         // reader expects and only then reads parray from it. Order types travel as arrays of BSTR
         // strings, the same layout as plain string fields.
         if (field.Type == typeof(OrderType)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_BSTR);
            return ConvertVariantToOrderTypeArray(value->parray, field);
         }

         if (field.Type == typeof(OrderType[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_BSTR);
            return ConvertVariantToOrderTypeArray(value->parray, field);
         }

         if (field.Type == typeof(string)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_BSTR);
            return ConvertVariantToStringArray(value->parray, field);
         }

         if (field.Type == typeof(string[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_BSTR);
            return ConvertVariantToStringArray(value->parray, field);
         }

         // Integer fields are read as arrays of 32-bit VT_I4 values.
         if (field.Type == typeof(int)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToInt32Array(value->parray, field);
         }

         if (field.Type == typeof(int[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToInt32Array(value->parray, field);
         }

         // Double fields are read as arrays of VT_R8, 64-bit floating point values.
         if (field.Type == typeof(double)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_R8);
            return ConvertVariantToDoubleArray(value->parray, field);
         }

         if (field.Type == typeof(double[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_R8);
            return ConvertVariantToDoubleArray(value->parray, field);
         }

         // Date fields are read as VT_DATE values, the OLE automation date format.
         if (field.Type == typeof(DateTime)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_DATE);
            return ConvertVariantToDateTimeArray(value->parray, field);
         }

         if (field.Type == typeof(DateTime[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_DATE);
            return ConvertVariantToDateTimeArray(value->parray, field);
         }

         // Expiries travel as VT_I4 integers, the same layout as int fields, and their own reader
         // turns them into OrderExpiry values. Order actions below use the same layout.
         if (field.Type == typeof(OrderExpiry)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToOrderExpiryArray(value->parray, field);
         }

         if (field.Type == typeof(OrderExpiry[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToOrderExpiryArray(value->parray, field);
         }

         if (field.Type == typeof(OrderAction)) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToOrderActionArray(value->parray, field);
         }

         if (field.Type == typeof(OrderAction[])) {
            ChangeVariantType(value, VarEnum.VT_ARRAY | VarEnum.VT_I4);
            return ConvertVariantToOrderActionArray(value->parray, field);
         }

         // Reached only when the field type matches none of the branches above. In that case the
         // variant has not been passed to ChangeVariantType.
         throw new ArgumentException(string.Format("Field of unknown type '{0}'", field.Type.FullName));
      }

      /// <summary>
      /// Maps thirteen native expiries one to one onto managed ones. Any other value throws
      /// DataValidationException.
      /// </summary>
      public OrderExpiry ConvertOrderExpiry(OrderExpiryConstant value)  {
         switch (value) {
            case OrderExpiryConstant.OE_FILL_OR_KILL:          return OrderExpiry.FillOrKill;
            case OrderExpiryConstant.OE_GOOD_FOR_DAY:          return OrderExpiry.GoodForDay;
            case OrderExpiryConstant.OE_GOOD_FOR_SESSION:      return OrderExpiry.GoodForSession;
            case OrderExpiryConstant.OE_GOOD_FOR_WEEK:         return OrderExpiry.GoodForWeek;
            case OrderExpiryConstant.OE_GOOD_TILL_CANCEL:      return OrderExpiry.GoodTillCancel;
            case OrderExpiryConstant.OE_GOOD_TILL_DATE:        return OrderExpiry.GoodTillDate;
            case OrderExpiryConstant.OE_GOOD_TILL_MONTH:       return OrderExpiry.GoodTillMonth;
            case OrderExpiryConstant.OE_GOOD_TILL_WEEK:        return OrderExpiry.GoodTillWeek;
            case OrderExpiryConstant.OE_IMMEDIATE_OR_CANCEL:   return OrderExpiry.ImmediateOrCancel;
            case OrderExpiryConstant.OE_GOOD_TILL_TIME:        return OrderExpiry.GoodTillTime;
            case OrderExpiryConstant.OE_GOOD_TILL_EXCHANGE_CLOSE: return OrderExpiry.GoodTillExchangeClose;
            case OrderExpiryConstant.OE_GOOD_TILL_SESSION_CLOSE: return OrderExpiry.GoodTillSessionClose;
            case OrderExpiryConstant.OE_AT_THE_OPENING:        return OrderExpiry.AtTheOpening;
            default:                                           throw new DataValidationException("Unknown native order expiry");
         }
      }

      /// <summary>
      /// Exact inverse of the mapping above, so an expiry added to one switch must also be added to
      /// the other.
      /// </summary>
      public OrderExpiryConstant ConvertOrderExpiry(OrderExpiry value) {
         switch (value) {
            case OrderExpiry.FillOrKill        : return OrderExpiryConstant.OE_FILL_OR_KILL;
            case OrderExpiry.GoodForDay        : return OrderExpiryConstant.OE_GOOD_FOR_DAY;
            case OrderExpiry.GoodForSession    : return OrderExpiryConstant.OE_GOOD_FOR_SESSION;
            case OrderExpiry.GoodForWeek       : return OrderExpiryConstant.OE_GOOD_FOR_WEEK;
            case OrderExpiry.GoodTillCancel    : return OrderExpiryConstant.OE_GOOD_TILL_CANCEL;
            case OrderExpiry.GoodTillDate      : return OrderExpiryConstant.OE_GOOD_TILL_DATE;
            case OrderExpiry.GoodTillMonth     : return OrderExpiryConstant.OE_GOOD_TILL_MONTH;
            case OrderExpiry.GoodTillWeek      : return OrderExpiryConstant.OE_GOOD_TILL_WEEK;
            case OrderExpiry.ImmediateOrCancel : return OrderExpiryConstant.OE_IMMEDIATE_OR_CANCEL;
            case OrderExpiry.GoodTillTime      : return OrderExpiryConstant.OE_GOOD_TILL_TIME;
            case OrderExpiry.GoodTillExchangeClose: return OrderExpiryConstant.OE_GOOD_TILL_EXCHANGE_CLOSE;
            case OrderExpiry.GoodTillSessionClose: return OrderExpiryConstant.OE_GOOD_TILL_SESSION_CLOSE;
            case OrderExpiry.AtTheOpening      : return OrderExpiryConstant.OE_AT_THE_OPENING;
            default             : throw new DataValidationException("Unknown managed order expiry");
         }
      }

      /// <summary>
      /// Accepts only the four listed native actions; any other value throws.
      /// </summary>
      public OrderAction ConvertOrderAction(OrderActionConstant value) {
         switch (value) {
            case OrderActionConstant.OA_BUY        : return OrderAction.Buy;
            case OrderActionConstant.OA_SELL       : return OrderAction.Sell;
            case OrderActionConstant.OA_SELL_SHORT : return OrderAction.SellShort;
            case OrderActionConstant.OA_BUY_TO_COVER: return OrderAction.BuyToCover;
            default                                : throw new DataValidationException("Unknown native order action");
         }
      }
      /// <summary>
      /// Inverse of the overload above, over the same four actions.
      /// </summary>
      public OrderActionConstant ConvertOrderAction(OrderAction value) {
         switch (value) {
            case OrderAction.Buy         : return OrderActionConstant.OA_BUY;
            case OrderAction.Sell        : return OrderActionConstant.OA_SELL;
            case OrderAction.SellShort   : return OrderActionConstant.OA_SELL_SHORT;
            case OrderAction.BuyToCover  : return OrderActionConstant.OA_BUY_TO_COVER;
            default                      : throw new DataValidationException("Unknown managed order action");
         }
      }

      /// <summary>
      /// Calls the four-argument overload with null for its List&lt;string&gt; argument.
      /// </summary>
      unsafe void RecordDataToTradeRecord(Topic.ID topic, IRecordData data, gv* record) {
         RecordDataToTradeRecord(topic, data, record, (List<string>)null);
      }
      /// <summary>
      /// Fills managed record data from a native record laid out as consecutive CComVariant values,
      /// one per topic field, in the topic's field order.
      /// </summary>
      unsafe void TradeRecordToRecordData(Topic.ID topic, gv* record, IRecordData data) {
         Topic scheme = m_topics[topic];
         // The entry count comes from the distance between the record's end and begin pointers.
         // The record may hold more entries than the topic declares, and the extras are ignored,
         // but it may not hold fewer. For example, a topic with 5 fields accepts a record of 7
         // entries and reads only the first 5, while a record of 4 entries throws.
         Int32 recordFieldCount = (Int32)(record->m_p_end - record->m_p_begin);
         Int32 topicFieldCount = scheme.FieldCount;
         if (recordFieldCount < topicFieldCount)
            throw new DataValidationException("Native record structure size is less than expected");
         IRecordDataContent recordContent = RecordData.GetContent(data);
         // Field i sits at byte offset i times sizeof(CComVariant) from the start of the record.
         // With a variant size of s bytes, the field at i = 2 starts 2s bytes in.
         for (int i = 0, iOffset = 0; i < topicFieldCount; ++i, iOffset += sizeof(CComVariant)) {
            PluginField field = scheme.FieldByIndex(i);
            CComVariant* valuePtr = (CComVariant*)((byte*)record->m_p_begin + iOffset);
            // A null conversion result is not stored, so it never overwrites a value already in
            // the content for that field.
            Object value = ConvertVariantToObject(valuePtr, field);
            if (value != null)
               recordContent[field.ShortId] = value;
         }
      }

      /// <summary>
      /// Maps each of the fourteen managed symbol types, Undefined included, to its native
      /// category. Any other value throws DataValidationException.
      /// </summary>
      public unsafe static SymbolCategoryConstant ConvertSymbolType(SymbolType value) {
         switch (value) {
            case SymbolType.Equity:          return SymbolCategoryConstant.SYCAT_EQUITY;
            case SymbolType.EquityOption:    return SymbolCategoryConstant.SYCAT_EQUITY_OPTION;
            case SymbolType.FixedIncome:     return SymbolCategoryConstant.SYCAT_FIXED_INCOME;
            case SymbolType.Forex:           return SymbolCategoryConstant.SYCAT_FOREX;
            case SymbolType.FutureContract:  return SymbolCategoryConstant.SYCAT_FUTURE_CONTRACT;
            case SymbolType.FutureOption:    return SymbolCategoryConstant.SYCAT_FUTURE_OPTION;
            case SymbolType.FutureProduct:   return SymbolCategoryConstant.SYCAT_FUTURE_PRODUCT;
            case SymbolType.Index:           return SymbolCategoryConstant.SYCAT_INDEX;
            case SymbolType.Mutual:          return SymbolCategoryConstant.SYCAT_MUTUAL;
            case SymbolType.News:            return SymbolCategoryConstant.SYCAT_NEWS;
            case SymbolType.SpotCommodity:   return SymbolCategoryConstant.SYCAT_SPOT_COMMODITY;
            case SymbolType.Spread:          return SymbolCategoryConstant.SYCAT_SPREAD;
            case SymbolType.Synthetic:       return SymbolCategoryConstant.SYCAT_SYNTHETIC;
            case SymbolType.Undefined:       return SymbolCategoryConstant.SYCAT_UNDEFINED;
            default:                         throw new DataValidationException("Unknown managed symbol type");
         }
      }
      /// <summary>
      /// Inverse of the overload above, over the same fourteen values.
      /// </summary>
      public static SymbolType ConvertSymbolType(SymbolCategoryConstant value) {
         switch (value) {
            case SymbolCategoryConstant.SYCAT_EQUITY:          return SymbolType.Equity;
            case SymbolCategoryConstant.SYCAT_EQUITY_OPTION:   return SymbolType.EquityOption;
            case SymbolCategoryConstant.SYCAT_FIXED_INCOME:    return SymbolType.FixedIncome;
            case SymbolCategoryConstant.SYCAT_FOREX:           return SymbolType.Forex;
            case SymbolCategoryConstant.SYCAT_FUTURE_CONTRACT: return SymbolType.FutureContract;
            case SymbolCategoryConstant.SYCAT_FUTURE_PRODUCT:  return SymbolType.FutureProduct;
            case SymbolCategoryConstant.SYCAT_FUTURE_OPTION:   return SymbolType.FutureOption;
            case SymbolCategoryConstant.SYCAT_INDEX:           return SymbolType.Index;
            case SymbolCategoryConstant.SYCAT_MUTUAL:          return SymbolType.Mutual;
            case SymbolCategoryConstant.SYCAT_NEWS:            return SymbolType.News;
            case SymbolCategoryConstant.SYCAT_SPOT_COMMODITY:  return SymbolType.SpotCommodity;
            case SymbolCategoryConstant.SYCAT_SPREAD:          return SymbolType.Spread;
            case SymbolCategoryConstant.SYCAT_SYNTHETIC:       return SymbolType.Synthetic;
            case SymbolCategoryConstant.SYCAT_UNDEFINED:       return SymbolType.Undefined;
            default:                                           throw new DataValidationException("Unknown native symbol type");
         }
      }

      /// <summary>
      /// Accepts five native order states and throws for any other value, so a new native state
      /// needs a case here and in the inverse below.
      /// </summary>
      OrderState ConvertOrderState(EldarelOrderStateConstant value) {
         switch (value) {
            case EldarelOrderStateConstant.IDF_ORDER_CANCELED      : return OrderState.Canceled;
            case EldarelOrderStateConstant.IDF_ORDER_CANCELING     : return OrderState.Canceling;
            case EldarelOrderStateConstant.IDF_ORDER_FILLED        : return OrderState.Filled;
            case EldarelOrderStateConstant.IDF_ORDER_PENDING       : return OrderState.Pending;
            case EldarelOrderStateConstant.IDF_ORDER_PENDING_CANCEL: return OrderState.PendingCancel;
            default                                             : throw new DataValidationException("Unknown native order state");
         }
      }
      EldarelOrderStateConstant ConvertOrderState(OrderState value) {
         switch (value) {
            case OrderState.Canceled      : return EldarelOrderStateConstant.IDF_ORDER_CANCELED;
            case OrderState.Canceling     : return EldarelOrderStateConstant.IDF_ORDER_CANCELING;
            case OrderState.Filled        : return EldarelOrderStateConstant.IDF_ORDER_FILLED;
            case OrderState.Pending       : return EldarelOrderStateConstant.IDF_ORDER_PENDING;
            case OrderState.PendingCancel : return EldarelOrderStateConstant.IDF_ORDER_PENDING_CANCEL;
            default                       : throw new DataValidationException("Unknown managed order state");
         }
      }

      /// <summary>
      /// Here the throw follows the switch instead of sitting in a default case. The effect is the
      /// same for any value the switch does not list.
      /// </summary>
      SymbolPriceTypeConstant ConvertSymbolPriceType(SymbolPriceType value) {
         switch (value) {
            case SymbolPriceType.Ask: return SymbolPriceTypeConstant.SYPRTP_ASK;
            case SymbolPriceType.Bid: return SymbolPriceTypeConstant.SYPRTP_BID;
            case SymbolPriceType.Last: return SymbolPriceTypeConstant.SYPRTP_LAST;
         }
         throw new DataValidationException("Unknown managed symbol price type");
      }
      SymbolPriceType ConvertSymbolPriceType(SymbolPriceTypeConstant value) {
         switch (value) {
            case SymbolPriceTypeConstant.SYPRTP_ASK: return SymbolPriceType.Ask;
            case SymbolPriceTypeConstant.SYPRTP_LAST: return SymbolPriceType.Last;
            case SymbolPriceTypeConstant.SYPRTP_BID: return SymbolPriceType.Bid;
         }
         throw new DataValidationException("Unknown native symbol price type");
      }

      /// <summary>
      /// The native side carries put or call as a one-byte boolean (U1 marshalling): true means Put
      /// and false means Call.
      /// </summary>
      SymbolOptionPutCall ConvertSymbolPutCall([MarshalAs(UnmanagedType.U1)] Boolean value) {
         return value ? SymbolOptionPutCall.Put : SymbolOptionPutCall.Call;
      }
      [return: MarshalAs(UnmanagedType.U1)]
      Boolean ConvertSymbolPutCall(SymbolOptionPutCall value) {
         return value == SymbolOptionPutCall.Put;
      }

      /// <summary>
      /// Also marshalled as a one-byte boolean: true selects Test and false selects Production.
      /// </summary>
      ConnectionEnvironment ConvertConnectionEnvironment([MarshalAs(UnmanagedType.U1)] Boolean value) {
         return value ? ConnectionEnvironment.Test : ConnectionEnvironment.Production;
      }
      [return: MarshalAs(UnmanagedType.U1)]
      Boolean ConvertConnectionEnvironment(ConnectionEnvironment value) {
         return value == ConnectionEnvironment.Test;
      }

      /// <summary>
      /// Supplies each topic's field scheme by ID to TradeRecordToRecordData.
      /// </summary>
      TopicCollection m_topics;
      PluginDataFactory m_factory;
      /// <summary>
      /// Null until SetOrderTypeDeclarations runs, and null again after Clear.
      /// </summary>
      OrderTypeDeclarationsAccessor m_orderTypeDeclarationsAccessor;
      static List<string> s_excludedFields;
   }
}
