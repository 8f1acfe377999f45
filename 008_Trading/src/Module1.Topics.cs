/*
 * Maps .NET types to COM VARIANT type codes and back, checks the types allowed for custom
 * properties, turns symbol types and order actions into integer codes, and converts multibyte
 * strings to wide strings. It also reads fields at fixed offsets of native structures and forwards
 * topic records and deferral flags to cvb, cuy and cuz. The wide-string helpers fit together:
 * GetWideCharCountRequired gives a character count that includes the terminator,
 * AllocateWideBuffer turns that count into bytes, CopyMultiByteToWideBuffer fills and terminates
 * the buffer, and FreeWideBuffer releases it. The remaining members allocate, move, swap and
 * release native list storage, and most of them just return their argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals.Attributes;
using msclr.interop;

using int32_t = System.Int32;

internal unsafe partial class Module1
{
    /// <summary>
    /// Starts by zeroing the first 16-bit word, the type tag, so that VariantCopy sees an empty
    /// destination. If the copy fails with a negative result, the tag becomes 10, the failure code
    /// is stored at byte offset 8, and brb is called with that code. The destination pointer is
    /// returned in both cases.
    /// </summary>
    internal unsafe static ATL.CComVariant* CopyVariant(ATL.CComVariant* f, tagVARIANT* varSrc)
    {
        *(short*)f = 0;
        int32_t num = VariantCopy((tagVARIANT*)f, varSrc);
        if (num < 0)
        {
            *(short*)f = 10;
            *(int32_t*)((byte*)f + 8L) = num;
            brb(num);
        }
        return f;
    }

    /// <summary>
    /// Only the five scalar codes and the five array codes listed here are accepted; any other code
    /// throws. This includes 20, which GetVariantTypeOfSystemType produces for long.
    /// </summary>
    internal static Type VariantTypeToSystemType(ushort varType)
    {
        if (varType == 11)
        {
            return typeof(bool);
        }
        if (varType == 3)
        {
            return typeof(int32_t);
        }
        if (varType == 5)
        {
            return typeof(double);
        }
        if (varType == 8)
        {
            return typeof(string);
        }
        if (varType == 7)
        {
            return typeof(System.DateTime);
        }

        //
        // array types
        //
        if (varType == 8197)
        {
            return typeof(double[]);
        }
        if (varType == 8195)
        {
            return typeof(int32_t[]);
        }
        if (varType == 8203)
        {
            return typeof(bool[]);
        }
        if (varType == 8199)
        {
            return typeof(System.DateTime[]);
        }
        if (varType == 8200)
        {
            return typeof(string[]);
        }
        throw new DataValidationException("unknown field definition type");
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AreWideStringsEqual(ATL.StringHandle* str1, ushort* psz2)
    {
        // The strings count as equal only when bro returns 0.
        return bro(str1, psz2) == 0;
    }

    /// <summary>
    /// Treats the first pointer-sized field of the list as the base address and steps 16 bytes per
    /// element. _Pos is not checked against the list length.
    /// </summary>
    internal unsafe static Topic* GetItemAt16(std.NativeTopicList* f, uint _Pos)
    {
        return (Topic*)(*(byte**)f + _Pos * 0x10);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsEmptyContainer(std.NativeFieldList* f)
    {
        // Reports empty when the first two 32-bit words of the list hold the same value.
        return *(int32_t*)f == *(int32_t*)((byte*)f + 4);
    }

    internal unsafe static TradeField* GetTradeFieldAt(std.NativeFieldList* f, uint _Pos)
    {
        // The elements are 0x1c (28) bytes wide. For example, position 3 is at base + 84. No
        // bounds check is made.
        return (TradeField*)(*(byte**)f + _Pos * 0x1c);
    }

    internal unsafe static std.DataCursor* ForwardCyPointer(std.DataCursor* _Val)
    {
        return _Val;
    }

    internal unsafe static std.DataCursor* ForwardCyPointerCopy(std.DataCursor* _Val)
    {
        return _Val;
    }

    // conversion between different string types

    internal unsafe static void ConvertMultiByteToWide(ushort* pszDest, int32_t nDestLength, sbyte* pszSrc, int32_t nSrcLength)
    {
        // Writes at most nDestLength wide characters and ignores the returned count. The output is
        // only null-terminated if the source range includes a terminator.
        MultiByteToWideChar(3, 0, pszSrc, nSrcLength, pszDest, nDestLength);
    }

    internal unsafe static int32_t GetWideLengthOfMultiByte(sbyte* pszSrc)
    {
        // A source length of -1 makes MultiByteToWideChar read up to and including the null
        // terminator, so its count includes the terminator. Subtracting 1 leaves the text length.
        // A conversion failure returns 0, which becomes -1 here.
        return MultiByteToWideChar(3, 0, pszSrc, -1, null, 0) - 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotExistentRequest(EldarelPluginBase.NotExistentRequestException* f)
    {
        // The flag is the byte at offset 12; any non-zero value means true.
        return *(sbyte*)((byte*)f + 12) != 0;
    }

    /// <summary>
    /// Each PublishTopicN method follows the same two steps: it looks up the request info for one
    /// fixed topic through cvb, then hands that info and the record to cuy. The keyed variants
    /// further down skip the lookup and pass the topic and key straight to cuy.
    /// </summary>
    internal static unsafe void PublishTopic0Record(EldarelPluginBase* f, std.NativeRecordVector* _Record)
    {
        EldarelPluginBase.RequestInfo* ptr = cvb(f, EldarelPluginBase.Topic.Quote);
        cuy(f, ptr, _Record);
    }

    internal unsafe static void PublishTopic4Record(EldarelPluginBase* f, std.NativeRecordVector* _Record)
    {
        EldarelPluginBase.RequestInfo* ptr = cvb(f, EldarelPluginBase.Topic.Fundamentals);
        cuy(f, ptr, _Record);
    }

    internal unsafe static void PublishTopic5Record(EldarelPluginBase* f, std.NativeRecordVector* _Record)
    {
        EldarelPluginBase.RequestInfo* ptr = cvb(f, EldarelPluginBase.Topic.OldTrades);
        cuy(f, ptr, _Record);
    }

    internal static unsafe void PublishTopic3Record(EldarelPluginBase* f, std.NativeRecordVector* _Record)
    {
        EldarelPluginBase.RequestInfo* ptr = cvb(f, EldarelPluginBase.Topic.AccountInformation);
        cuy(f, ptr, _Record);
    }

    internal unsafe static void PublishTopic2Record(EldarelPluginBase* f, std.NativeRecordVector* _Record)
    {
        EldarelPluginBase.RequestInfo* ptr = cvb(f, EldarelPluginBase.Topic.MarketDepth);
        cuy(f, ptr, _Record);
    }

    internal unsafe static void PublishKeyedTopic6Record(EldarelPluginBase* f, ATL.StringHandle* key, std.NativeRecordVector* _Record)
    {
        cuy(f, EldarelPluginBase.Topic.Trade, key, _Record);
    }

    internal unsafe static void PublishKeyedTopic7Record(EldarelPluginBase* f, ATL.StringHandle* key, std.NativeRecordVector* _Record)
    {
        cuy(f, EldarelPluginBase.Topic.MarketData, key, _Record);
    }

    internal unsafe static void PublishKeyedTopic9Record(EldarelPluginBase* f, ATL.StringHandle* key, std.NativeRecordVector* _Record)
    {
        cuy(f, EldarelPluginBase.Topic.OHLCRequests, key, _Record);
    }

    /// <summary>
    /// The SetTopicNDeferred methods forward their flag to cuz for one fixed topic each.
    /// SetTopic6Keyed passes a key instead of a flag.
    /// </summary>
    internal unsafe static void SetTopic2Deferred(EldarelPluginBase* f, [MarshalAs(UnmanagedType.U1)] bool deferreSnapshotIfNotExistentRequest)
    {
        cuz(f, EldarelPluginBase.Topic.MarketDepth, deferreSnapshotIfNotExistentRequest);
    }

    internal unsafe static void SetTopic4Deferred(EldarelPluginBase* f, [MarshalAs(UnmanagedType.U1)] bool deferreSnapshotIfNotExistentRequest)
    {
        cuz(f, EldarelPluginBase.Topic.Fundamentals, deferreSnapshotIfNotExistentRequest);
    }

    internal unsafe static void SetTopic3Deferred(EldarelPluginBase* f, [MarshalAs(UnmanagedType.U1)] bool deferreSnapshotIfNotExistentRequest)
    {
        cuz(f, EldarelPluginBase.Topic.AccountInformation, deferreSnapshotIfNotExistentRequest);
    }

    internal unsafe static void SetTopic5Deferred(EldarelPluginBase* f, [MarshalAs(UnmanagedType.U1)] bool deferreSnapshotIfNotExistentRequest)
    {
        cuz(f, EldarelPluginBase.Topic.OldTrades, deferreSnapshotIfNotExistentRequest);
    }

    internal unsafe static void SetTopic6Keyed(EldarelPluginBase* f, ATL.StringHandle* key)
    {
        cuz(f, EldarelPluginBase.Topic.Trade, key);
    }

    internal static string DumpOrderTypesToString(OrderTypeDeclaration[] orderTypeDeclarations)
    {
        var stringBuilder = new StringBuilder();
        for (var i = 0; i < orderTypeDeclarations.Length; i++)
        {
            OrderTypeDeclaration orderTypeDeclaration = orderTypeDeclarations[i];
            // A declaration whose Type has no value is labelled "Custom".
            string text = orderTypeDeclaration.Type.HasValue ? orderTypeDeclaration.Type.Value.ToString() : "Custom";
            OrderType value = orderTypeDeclaration.UserType;
            // Adds one line per declaration, in array order. An empty array gives an empty string,
            // and a null array throws.
            stringBuilder.AppendFormat("type: {0}, name: '{1}', value: '{2}'" + Environment.NewLine, text, orderTypeDeclaration.DisplayName, value.Value);
        }
        return stringBuilder.ToString();
    }

    internal unsafe static void DoNothing()
    {
    }

    internal unsafe static string ReadAnsiString(sbyte* _from_object)
    {
        string result;

        // A null pointer gives null rather than an empty string.
        if (_from_object == null)
        {
            result = null;
        }
        else
        {
            sbyte* ptr = _from_object;
            // Counts bytes up to the first zero byte; the terminator itself is not counted. For
            // "AB\0" the length is 2.
            for (; *ptr != '\0'; ptr++)
            {
            }
            int32_t length = (int)(ptr - _from_object);
            result = dup(_from_object, (uint)length);
        }
        return result;
    }
    
    internal unsafe static uint GetWideCharCountRequired(sbyte* _str, uint _count)
    {
        // The count is passed to MultiByteToWideChar as an int, so values above int.MaxValue are
        // rejected before they could become negative.
        if (_count > 2147483647U)
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        uint multiByteToWideChar = (uint)MultiByteToWideChar(3U, 0U, _str, (int)_count, (ushort*)null, 0);
        // A zero result for non-empty input means the conversion failed. For empty input, zero is
        // normal and the method returns 1, which leaves room for just the terminator.
        if ((int)multiByteToWideChar == 0 && _count != 0U)
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        // Adds 1 for the terminator that CopyMultiByteToWideBuffer writes.
        return multiByteToWideChar + 1U;
    }

    internal unsafe static msclr.interop.details.MarshalBufferQl* AllocateWideBuffer(
      msclr.interop.details.MarshalBufferQl* _ptw,
      uint _size)
    {
      // Converts the character count to bytes at 2 bytes per wide character. A count above
      // int.MaxValue is clamped to uint.MaxValue instead of being doubled, so the multiplication
      // never wraps around.
      uint num = _size <= 2147483647U ? _size * 2 : uint.MaxValue;
      *(void**) _ptw = AllocateBlock(num);
      return _ptw;
    }

    internal unsafe static void FreeWideBuffer(msclr.interop.details.MarshalBufferQl* _ptw)
    {
      // Releases the block that AllocateWideBuffer stored in the buffer's first pointer field.
      ReleaseBuffer(*(void**) _ptw);
    }

    internal unsafe static void CopyMultiByteToWideBuffer(
      ushort* _dest,
      uint _size,
      sbyte* _src,
      uint _count)
    {
      if (_size > 2147483647U)
        throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
      if (_count > 2147483647U)
        throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
      uint num = (uint)MultiByteToWideChar(3U, 0U, _src, (int)_count, _dest, (int)_size);
      // The terminator goes right after the converted characters, so num must be less than _size
      // to leave a slot for it. A zero result is only accepted when _size is 1, the empty-string
      // case. For example, "abc" with _size 4 gives num 3, and _dest[3] becomes 0.
      if (num < _size && (num != 0 || _size == 1))
      {
        _dest[num] = (ushort)0;
        return;
      }
      throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
    }

    internal unsafe static ushort* GetWideBufferPointer(msclr.interop.details.MarshalBufferQl* _ptw)
    {
      return *(ushort**) _ptw;
    }

    internal static PropertyInfo FindPropertyByName(object @object, string propertyName)
    {
        // Compares names exactly and case-sensitively over the public properties, returning the
        // first match. A null object throws.
        foreach (PropertyInfo current in @object.GetType().GetProperties())
        {
            if (current.Name == propertyName)
            {
                return current;
            }
        }
        return null;
    }

    internal static object GetPropertyValueByName(object @object, string propertyName)
    {
        object result;
        PropertyInfo property = Module1.FindPropertyByName(@object, propertyName);
        
        // A missing property gives null, which callers cannot tell apart from a property whose
        // value is null.
        if (property == null)
        {
            result = null;
        }
        else
        {
            result = property.GetValue(@object, null);
        }
        return result;
    }

    internal static ushort GetVariantTypeOfSystemType(Type type)
    {
        // Nullable forms map to the same code as the plain type. The enums OrderAction,
        // OrderExpiry and OrderState are all sent as code 3, the int code, and Currency as code 8,
        // the string code. Any other type throws.
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(bool)))
        {
            return 11;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(int)))
        {
            return 3;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(long)))
        {
            return 20;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(double)))
        {
            return 5;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(DateTime)))
        {
            return 7;
        }
        // String is a reference type, so it is matched directly with no nullable form.
        if (Trading.TypeChecker.IsOfType(type, typeof(string)))
        {
            return 8;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(OrderAction)))
        {
            return 3;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(OrderExpiry)))
        {
            return 3;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(OrderState)))
        {
            return 3;
        }
        if (Trading.TypeChecker.IsOfTypeOrNullable(type, typeof(Currency)))
        {
            return 8;
        }
        throw new AddInLoaderException("Unsupported type: " + type);
    }

    internal static ushort GetVariantTypeOfArrayType(Type type)
    {
        ushort result;
        if (type.IsArray)
        {
            // Sets the 8192 flag on the element's code. For example, int[] gives 3 | 8192 = 8195.
            // If the element type is itself an array, GetVariantTypeOfSystemType throws.
            result = (ushort)(Module1.GetVariantTypeOfSystemType(type.GetElementType()) | 8192);
        }
        else
        {
            result = Module1.GetVariantTypeOfSystemType(type);
        }
        return result;
    }

    internal static void ValidateCustomPropertyType(CustomFieldAttribute attribute, Type propertyType)
    {
        Type[] supportedTypesForCustomProperty = Trading.TypeChecker.SupportedTypesForCustomProperty;
        int i = 0;
        // The do-while is guarded by this check, so an empty supported-type list skips the loop
        // and goes straight to the throw.
        if (i < supportedTypesForCustomProperty.Length)
        {
            Type type;
            do
            {
                type = supportedTypesForCustomProperty[i];
                // The check accepts either the supported type itself or its nullable form, and
                // returns as soon as one matches.
                if (Trading.TypeChecker.IsOfTypeOrNullable(propertyType, type))
                {
                    return;
                }
                i++;
            }
            while (i < supportedTypesForCustomProperty.Length);
        }
        // The error message lists all supported types, so callers can see what is allowed.
        throw new AddInLoaderException(string.Format("Property '{0}' has invalid type '{1}'. A custom property can only be of the following types: {2}.", attribute.Id, propertyType.ToString(), string.Join(", ", Trading.TypeChecker.SupportedTypesForCustomProperty)));
    }

    internal unsafe static void DisposeQtQueue(std.StdQueueQt* f)
    {
        ReleaseStreamHandle((std.StdQueueQx*)f);
    }

    internal unsafe static Dictionary<string, string> BuildFieldAttributeKeyMap()
    {
        // A new dictionary is built on each call, so callers can change their copy without
        // affecting other callers. Keys are property names and values are the matching attribute
        // keys.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("IsColumnVisibleByDefault", "column-visible");
        dictionary.Add("IsColumnAutoSized", "auto-size");
        dictionary.Add("DefaultColumnWidth", "column-width");
        dictionary.Add("IsOptional", "optional");
        dictionary.Add("Format", "format-type");
        dictionary.Add("OrderDefaultValue", "order-default.default");
        dictionary.Add("DecimalPlaces", "decimal-places");
        return dictionary;
    }

    internal static int SymbolTypeToCode(SymbolType symbolType)
    {
        // Codes run from 1 to 14 in declaration order. Any value not listed throws, so adding a
        // SymbolType member also needs a case here.
        switch (symbolType)
        {
            case SymbolType.Index:
                return 1;
            case SymbolType.FutBin:
                return 2;
            case SymbolType.FutPacked:
                return 3;
            case SymbolType.Option:
                return 4;
            case SymbolType.FuturesOption:
                return 5;
            case SymbolType.CombinationsBin:
                return 6;
            case SymbolType.CombinationsPacked:
                return 7;
            case SymbolType.Spread:
                return 8;
            case SymbolType.Forex:
                return 9;
            case SymbolType.Stock:
                return 10;
            case SymbolType.InterestRates:
                return 11;
            case SymbolType.AdvanceDecline:
                return 12;
            case SymbolType.Cds:
                return 13;
            case SymbolType.Bond:
                return 14;
            default:
                throw new AddInLoaderException("Unsupported symbol type: " + symbolType);
        }
    }

    internal static int OrderActionToCode(OrderAction orderAction)
    {
        // Buy, Sell, SellShort and Exercise map to 1 to 4; any other value throws.
        switch (orderAction)
        {
            case OrderAction.Buy:
                return 1;
            case OrderAction.Sell:
                return 2;
            case OrderAction.SellShort:
                return 3;
            case OrderAction.Exercise:
                return 4;
            default:
                throw new AddInLoaderException("Unsupported order action : " + orderAction);
        }
    }

    /// <summary>
    /// The destination's three words are zeroed before MoveAssignStdAn runs, so the move starts
    /// from an empty list. This matters because the swap inside MoveAssignStdAn reads the
    /// destination.
    /// </summary>
    internal unsafe static std.NativeFieldList* MoveConstructStdAn(std.NativeFieldList* f, std.NativeFieldList* _Right)
    {
        *(int32_t*)f = 0;
        *(int32_t*)((byte*)f + 4) = 0;
        *(int32_t*)((byte*)f + 8) = 0;
        MoveAssignStdAn(f, _Right);
        return f;
    }

    internal unsafe static TradeField* GetTradeFieldSlot(std.NativeFieldList* f, uint _Pos)
    {
        // Does the same address calculation as GetTradeFieldAt, with 28-byte elements and no
        // bounds check.
        return (TradeField*)(*(byte**)f + _Pos * 0x1c);
    }

    /// <summary>
    /// Works the same way as MoveConstructStdAn, but for the topic list.
    /// </summary>
    internal unsafe static std.NativeTopicList* MoveConstructStdAm(std.NativeTopicList* f, std.NativeTopicList* _Right)
    {
        *(int32_t*)f = 0;
        *(int32_t*)((byte*)f + 4) = 0;
        *(int32_t*)((byte*)f + 8) = 0;
        MoveAssignStdAm(f, _Right);
        return f;
    }

    internal unsafe static void ReleaseRhStorage(std.StdQueueQz* f)
    {
        ReleaseStreamOwner((std.StdBlockRh*)f);
    }

    internal unsafe static void ReleaseAhStorage(std.StdBlockRa* f)
    {
        // The block is passed to brh as a reference-counted object.
        brh((ATL.AtlRefCounted*)f);
    }

    internal unsafe static void ReleaseRnStorage(std.StdBlockRb* f)
    {
        ReleaseStreamMarker((std.StdBlockRn*)f);
    }

    internal unsafe static void ReleaseRhStorageAlt(std.StdBlockRc* f)
    {
        ReleaseStreamOwner((std.StdBlockRh*)f);
    }

    internal unsafe static void ReleaseRnStorageAlt(std.StdBlockRd* f)
    {
        ReleaseStreamMarker((std.StdBlockRn*)f);
    }

    internal unsafe static void MoveAssignStdAn(std.NativeFieldList* f, std.NativeFieldList* _Right)
    {
        // SwapContainers runs first, then the three words are copied from _Right and _Right is
        // zeroed. After this, _Right is empty and the destination owns the storage.
        SwapContainers((std._Container_base0*)f, (std._Container_base0*)_Right);
        *(int32_t*)f = *(int32_t*)_Right;
        *(int32_t*)((byte*)f + 4) = *(int32_t*)((byte*)_Right + 4);
        *(int32_t*)((byte*)f + 8) = *(int32_t*)((byte*)_Right + 8);
        *(int32_t*)_Right = 0;
        *(int32_t*)((byte*)_Right + 4) = 0;
        *(int32_t*)((byte*)_Right + 8) = 0;
    }

    internal unsafe static std.StdBlockRe* ReturnReBuffer(std.StdBlockRe* f)
    {
        return f;
    }

    internal unsafe static std.StdBlockRk* ReturnRkBuffer(std.StdBlockRk* f)
    {
        return f;
    }

    /// <summary>
    /// Same steps as MoveAssignStdAn: swap, copy the three words, then clear the source.
    /// </summary>
    internal unsafe static void MoveAssignStdAm(std.NativeTopicList* f, std.NativeTopicList* _Right)
    {
        SwapContainers((std._Container_base0*)f, (std._Container_base0*)_Right);
        *(int32_t*)f = *(int32_t*)_Right;
        *(int32_t*)((byte*)f + 4) = *(int32_t*)((byte*)_Right + 4);
        *(int32_t*)((byte*)f + 8) = *(int32_t*)((byte*)_Right + 8);
        *(int32_t*)_Right = 0;
        *(int32_t*)((byte*)_Right + 4) = 0;
        *(int32_t*)((byte*)_Right + 8) = 0;
    }

    internal unsafe static std.StdPointerQw* ReturnQwBuffer(std.StdPointerQw* _Val)
    {
        return _Val;
    }

    internal unsafe static std.StdPointerQw* ReturnQwBufferAlt(std.StdPointerQw* _Val)
    {
        return _Val;
    }

    internal unsafe static std.StdPointerRp* ReturnRpBuffer(std.StdPointerRp* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// The count argument is not used; the block is freed in one call whatever its size.
    /// </summary>
    internal unsafe static void DeallocateRvBlock(std.StdAllocRv* f, std.StdBlockRg* _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static void DeallocateRwBlock(std.StdAllocRw* f, std.StdBlockRm* _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static std.StdAllocRv* ReturnRvSelf(std.StdAllocRv* f)
    {
        return f;
    }

    internal unsafe static void DeallocateRxBlock(std.StdAllocRx* f, std.StdBlockRg* _Ptr, uint __unnamed001)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static std.StdAllocRw* ReturnRwSelf(std.StdAllocRw* f)
    {
        return f;
    }

    internal unsafe static void DeallocateRyBlock(std.StdAllocRy* f, std.StdBlockRm* _Ptr, uint __unnamed001)
    {
        delete((void*)_Ptr);
    }

    internal unsafe static std.StdAllocRx* ReturnRxSelf(std.StdAllocRx* f)
    {
        return f;
    }

    internal unsafe static std.StdAllocRy* ReturnRySelf(std.StdAllocRy* f)
    {
        return f;
    }

    internal unsafe static std.StdBlockRg* AllocateRgBlock(std.StdAllocRv* f, uint _Count)
    {
        void* result;

        if (_Count != 0)
        {
            // 89478485 is uint.MaxValue / 48, rounded down, so _Count * 48 cannot wrap in uint. If
            // the count is too large or the allocation returns null, ResetErrorState is called and
            // null is returned. A count of zero also returns null, without allocating.
            if (89478485 < _Count || (result = @new(_Count * 48)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRg*)result;
    }

    internal unsafe static std.StdBlockRm* AllocateRmBlock(std.StdAllocRw* f, uint _Count)
    {
        void* result;

        if (_Count != 0)
        {
            // 178956970 is uint.MaxValue / 24, rounded down, which keeps _Count * 24 inside uint.
            // The failure and zero-count handling is the same as in AllocateRgBlock.
            if (178956970 < _Count || (result = @new(_Count * 24)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRm*)result;
    }

    internal unsafe static std.StdBlockRg* AllocateRgBlockAlt(std.StdAllocRx* f, uint _Count)
    {
        void* result;

        if (_Count != 0)
        {
            // Same limit and null handling as AllocateRgBlock, reached through the other allocator
            // type.
            if (89478485 < _Count || (result = @new(_Count * 48)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRg*)result;
    }

    internal unsafe static std.StdBlockRm* AllocateRmBlockAlt(std.StdAllocRy* f, uint _Count)
    {
        void* result;

        if (_Count != 0)
        {
            // Same limit and null handling as AllocateRmBlock.
            if (178956970 < _Count || (result = @new(_Count * 24)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRm*)result;
    }

    internal unsafe static std.StdArgAf* ReturnAfArg(std.StdArgAf* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.NativeFieldList* ReturnAnArg(std.NativeFieldList* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.NativeTopicList* ReturnAmArg(std.NativeTopicList* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlwaysFalseBiCompare(std.IntAllocator* _Left, std.IntAllocator* _Right)
    {
        // Any two allocators of this type compare as not equal.
        return false;
    }

    internal unsafe static std.LocaleRef* ReturnAkArg(std.LocaleRef* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdPointerQw* ReturnQwValue(std.StdPointerQw* _Val)
    {
        return _Val;
    }

    internal unsafe static void SwapCmPointers(std.MarkerBuffer** _Left, std.MarkerBuffer** _Right)
    {
        std.MarkerBuffer* ptr = *_Left;
        *_Left = *_Right;
        *_Right = ptr;
    }

    /// <summary>
    /// Swaps the two values through a temporary copy. The int32 casts do not change the bits.
    /// </summary>
    internal unsafe static void SwapUintPointers(uint* _Left, uint* _Right)
    {
        uint num = (uint)(*(int32_t*)_Left);
        *(int32_t*)_Left = *(int32_t*)_Right;
        *(int32_t*)_Right = (int)num;
    }

    internal static unsafe std.StdBlockRg** ReturnRgPointerPtr(std.StdBlockRg** _Val)
    {
        return _Val;
    }

    internal static unsafe void NoOpRvRgPointer(std.StdAllocRv* f, std.StdBlockRg** _Ptr)
    {
    }

    internal static unsafe std.StdBlockRm** ReturnRmPointerPtr(std.StdBlockRm** _Val)
    {
        return _Val;
    }

    internal static unsafe void NoOpRwRmPointer(std.StdAllocRw* f, std.StdBlockRm** _Ptr)
    {
    }

    internal static unsafe std.StdPointerQw* ReturnQwValueAlt(std.StdPointerQw* _Val)
    {
        return _Val;
    }

    internal static unsafe std.StdPointerRp* ReturnRpValue(std.StdPointerRp* _Val)
    {
        return _Val;
    }

    internal static unsafe void ReleaseRpStorageRw(std.StdAllocRw* f, std.StdPointerRp* _Ptr)
    {
        // The pointer is passed to brh as a reference-counted object; the allocator argument is
        // not used.
        brh((ATL.AtlRefCounted*)_Ptr);
    }

    internal unsafe static void ConstructRgPointerOrFree(std.StdAllocRv* f, std.StdBlockRg** _Ptr, std.StdBlockRg** _V0)
    {
        // The original pointer is kept so the finally block can hand it back to delete if the body
        // does not finish.
        std.StdBlockRg** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            // The flag is set only after the body completes, so delete runs only when an exception
            // left the body early.
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void ConstructRmPointerOrFree(std.StdAllocRw* f, std.StdBlockRm** _Ptr, std.StdBlockRm** _V0)
    {
        std.StdBlockRm** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static std.StdBlockRg* AllocateRgArray(uint _Count, std.StdBlockRg* __unnamed001)
    {
        void* result;

        if (_Count != 0)
        {
            // Same size limit, zero-count and failure handling as AllocateRgBlock, without an
            // allocator argument.
            if (89478485 < _Count || (result = @new(_Count * 48)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRg*)result;
    }

    internal unsafe static std.StdBlockRm* AllocateRmArray(uint _Count, std.StdBlockRm* __unnamed001)
    {
        void* result;

        if (_Count != 0)
        {
            // Same limit and failure handling as AllocateRmBlock.
            if (178956970 < _Count || (result = @new(_Count * 24)) == null)
            {
                ResetErrorState();
                result = null;
            }
        }
        else
        {
            result = (void*)null;
        }
        return (std.StdBlockRm*)result;
    }

    internal unsafe static std.StdArgQy* ReturnQyArg(std.StdArgQy* _Arg)
    {
        return _Arg;
    }

    internal unsafe static int32_t* ReturnIntPointerArg2(int32_t* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdBlockRa* ReturnRaArg(std.StdBlockRa* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AlwaysTrueBiCompare(std.IntAllocator* _Left, std.IntAllocator* _Right)
    {
        // Any two allocators of this type compare as equal.
        return true;
    }

    internal static unsafe void SwapCmPointersAlt(std.MarkerBuffer** _Left, std.MarkerBuffer** _Right)
    {
        std.MarkerBuffer* ptr = *_Left;
        *_Left = *_Right;
        *_Right = ptr;
    }

    internal static unsafe uint* ReturnUintPointerArg(uint* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void NoOpRxRgPointer(std.StdAllocRx* _Al, std.StdBlockRg** _Ptr)
    {
    }

    internal static unsafe void NoOpRyRmPointer(std.StdAllocRy* _Al, std.StdBlockRm** _Ptr)
    {
    }

    internal static unsafe void ReleaseRpStorageRy(std.StdAllocRy* _Al, std.StdPointerRp* _Ptr)
    {
        brh((ATL.AtlRefCounted*)_Ptr);
    }

    internal static unsafe std.StdBlockRg** ReturnRgPointerArg(std.StdBlockRg** _Arg)
    {
        return _Arg;
    }

    internal unsafe static void ConstructRgPointerOrFreeRx(std.StdAllocRx* _Al, std.StdBlockRg** _Ptr, std.StdBlockRg** _V0)
    {
        std.StdBlockRg** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe std.StdBlockRm** ReturnRmPointerArg(std.StdBlockRm** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructRmPointerOrFreeRy(std.StdAllocRy* _Al, std.StdBlockRm** _Ptr, std.StdBlockRm** _V0)
    {
        std.StdBlockRm** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static void ConstructQwRx(std.StdAllocRv* f, std.StdPointerQw* _Ptr, std.StdArgQy* _V0)
    {
      // Casts the allocator to the Rx type and forwards the call to dze.
      Module1.dze((std.StdAllocRx*)f, _Ptr, _V0);
    }

    internal unsafe static std.StdPointerQw* ReturnQwArg(std.StdPointerQw* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdPointerRp* ReturnRpArg(std.StdPointerRp* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlwaysTrueCnCompare(std.MarkerAllocator* A_0, std.MarkerAllocator* A_1)
    {
        return true;
    }

    internal unsafe static std.MarkerBuffer** ReturnCmPointerArg2(std.MarkerBuffer** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void NoOpRxRgPointerAlt(std.StdAllocRx* f, std.StdBlockRg** _Ptr)
    {
    }

    internal static unsafe void NoOpRyRmPointerAlt(std.StdAllocRy* f, std.StdBlockRm** _Ptr)
    {
    }

    internal unsafe static void ReleaseRpStorageRyAlt(std.StdAllocRy* f, std.StdPointerRp* _Ptr)
    {
        brh((ATL.AtlRefCounted*)_Ptr);
    }

    internal static unsafe void ConstructRgPointerOrFreeRxAlt(std.StdAllocRx* f, std.StdBlockRg** _Ptr, std.StdBlockRg** _V0)
    {
        std.StdBlockRg** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void ConstructRmPointerOrFreeRyAlt(std.StdAllocRy* f, std.StdBlockRm** _Ptr, std.StdBlockRm** _V0)
    {
        std.StdBlockRm** ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                *(int32_t*)_Ptr = *(int32_t*)_V0;
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static std.DataCursor* ReturnCyArg(std.DataCursor* _Arg)
    {
        return _Arg;
    }

    internal unsafe static void* ReleaseRpAndMaybeFree(std.StdPointerRp* f, uint A_0)
    {
        brh((ATL.AtlRefCounted*)f);
        // Bit 0 of A_0 chooses whether the memory itself is freed after brh runs. Either way, the
        // original pointer is returned.
        if ((A_0 & 1) != 0)
        {
            delete((void*)f);
        }
        return f;
    }

    internal unsafe static void ReleaseRpStorage(std.StdPointerRp* f)
    {
        brh((ATL.AtlRefCounted*)f);
    }

    internal static unsafe uint MaxSizeRv(std.StdAllocRv* f)
    {
        // Matches the count limit in AllocateRgBlock (uint.MaxValue / 48).
        return 89478485;
    }

    internal static unsafe uint MaxSizeRw(std.StdAllocRw* f)
    {
        // Matches the count limit in AllocateRmBlock (uint.MaxValue / 24).
        return 178956970;
    }

    internal static unsafe uint MaxSizeRx(std.StdAllocRx* _Al)
    {
        return 89478485;
    }

    internal static unsafe uint MaxSizeRy(std.StdAllocRy* _Al)
    {
        return 178956970;
    }

    internal static unsafe uint MaxSizeRxAlt(std.StdAllocRx* f)
    {
        return 89478485;
    }

    internal static unsafe uint MaxSizeRyAlt(std.StdAllocRy* f)
    {
        return 178956970;
    }

    internal unsafe static void ConstructQwRxAlt(std.StdAllocRx* _Al, std.StdPointerQw* _Ptr, std.StdArgQy* _V0)
    {
      Module1.dze(_Al, _Ptr, _V0);
    }

    internal static unsafe void ConstructCyPointerOrFree(std.IntAllocator* f, std.DataCursor* _Ptr, std.DataCursor* _V0)
    {
        std.DataCursor* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                // Fills the slot through dzo using _V0 and a third argument of 0. As in the other
                // Construct methods, the finally block calls delete only if this step does not
                // finish.
                Module1.dzo(_Ptr, _V0, 0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static std.StdPointerRf* ReturnRfArg(std.StdPointerRf* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdPointerRf* ReturnRfArgAlt(std.StdPointerRf* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdPointerRl* ReturnRlArg(std.StdPointerRl* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.StdPointerRl* ReturnRlArgAlt(std.StdPointerRl* _Arg)
    {
        return _Arg;
    }

    internal unsafe static void ConstructCyPointerOrFreeCn(std.MarkerAllocator* _Al, std.DataCursor* _Ptr, std.DataCursor* _V0)
    {
        std.DataCursor* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                Module1.dzo(_Ptr, _V0, 0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void ConstructCyPointerOrFreeCnAlt(std.MarkerAllocator* f, std.DataCursor* _Ptr, std.DataCursor* _V0)
    {
        std.DataCursor* ptr = _Ptr;
        bool flag = false;
        try
        {
            if (_Ptr != null)
            {
                Module1.dzo(_Ptr, _V0, 0);
            }
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, (void*)_Ptr);
            }
        }
    }

    internal unsafe static ATL.StringHandle* ReturnNativeStringArg(ATL.StringHandle* _Arg)
    {
        return _Arg;
    }

    internal unsafe static ushort* FindWideSubstring(ushort* pszBlock, ushort* pszMatch)
    {
        // Returns a pointer into pszBlock at the first match, or null if pszMatch does not occur.
        return wcsstr(pszBlock, pszMatch);
    }

    internal unsafe static int32_t GetWideLengthOfMultiByteN(sbyte* pszSrc, int32_t nLength)
    {
        // With an explicit length, the count includes a terminator only if one falls within
        // nLength bytes. Unlike GetWideLengthOfMultiByte, nothing is subtracted.
        return MultiByteToWideChar(3, 0, pszSrc, nLength, null, 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OptionalBooleanPluginInfo(Trading.ExtractedPluginInfo* f, string name, [MarshalAs(UnmanagedType.U1)] bool defaultValue)
    {
        // Reads the named attribute from the block at offset 4 of the plugin info, obtained
        // through eay, and passes defaultValue through.
        return Trading.PluginInfoConverter.OptionalBooleanAttribute(eay((PluginInfoBlock*)((byte*)f + 4)), name, defaultValue);
    }

    internal unsafe static std.NativeTopicList* GetPluginInfoAt40(Trading.ExtractedPluginInfo* f)
    {
        // Returns the address of a list stored inside f at byte offset 40, so it is only valid as
        // long as f is.
        return (std.NativeTopicList*)((byte*)f + 40);
    }

    internal unsafe static std.NativeFieldList* GetPluginInfoAt52(Trading.ExtractedPluginInfo* f)
    {
        // Same idea at byte offset 52, which returns the field list.
        return (std.NativeFieldList*)((byte*)f + 52);
    }
}
