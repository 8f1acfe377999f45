/*
 * Moves values between native COM structures and the managed trading types. Setters write doubles,
 * dates, ints, bools and strings into CComVariant structs, and converters read incoming variants
 * back through Trading.PluginDataConverter. Setters that replace a value usually clear the old
 * content with VariantClear first and pass failures to AtlThrowImpl, often after turning the
 * variant into an error variant that carries the HRESULT. The SAFEARRAY wrappers for string, int,
 * double and date elements go through create or attach, use, and then detach or destroy: Create
 * leaves the new array locked, and Detach and Destroy unlock it first. NativeRecordVector is
 * handled as three raw pointers over 16-byte variants, and the helpers that follow unbox converter
 * results and check a PluginField's declared type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class Module1
{
    /// <summary>
    /// Stores the raw OLE date value and sets m_status to 0, the valid status, so a wrapper that
    /// was earlier marked invalid or null becomes usable again.
    /// </summary>
    internal static unsafe ATL.COleDateTime* SetOleDateTime(ATL.COleDateTime* f, double dtSrc)
    {
        (*f).m_dt = dtSrc;
        (*f).m_status = 0;
        return f;
    }
    internal static unsafe double GetOleDateTimeValue(ATL.COleDateTime* f)
    {
        return (*f).m_dt;
    }
    /// <summary>
    /// Accepts only the double (5) and date (7) variant types, the same element codes the double
    /// and date array helpers use. Nothing held by the variant is released first, so callers pass a
    /// variant with no owned content.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetTypedDoubleVariant(ATL.CComVariant* f, double dblSrc, ushort vtSrc)
    {
        switch (vtSrc)
        {
            case 5:
            case 7:
                break;
            // Any other type code makes the variant an error variant (type 10) that holds the
            // invalid-argument HRESULT, which is then passed to AtlThrowImpl.
            default:
                (*f).vt = 10;
                (*f).lVal = -2147024809;
                AtlThrowImpl(-2147024809);
                break;
        }
        (*f).vt = vtSrc;
        (*f).dblVal = dblSrc;
        return f;
    }
    /// <summary>
    /// Clears the variant only when it is not already a bool, so reassigning a bool skips
    /// VariantClear.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetBoolVariant(ATL.CComVariant* f, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSrc)
    {
        int num;
        if ((*f).vt != 11)
        {
            num = VariantClear(f);
            if (num < 0)
            {
                AtlThrowImpl(num);
            }
            (*f).vt = 11;
        }
        // Builds the COM bool encoding: true stays -1, and false becomes ~(-1) = 0, so the stored
        // short is -1 or 0 and never 1.
        var num2 = -1;
        if (!bSrc)
        {
            num2 = ~num2;
        }
        var num3 = (short)num2;
        (*f).iVal = num3;
        return f;
    }
    /// <summary>
    /// Replaces the variant's content with a newly allocated BSTR copy of lpszSrc.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetStringVariant(ATL.CComVariant* f, ushort* lpszSrc)
    {
        // Does nothing when the variant already holds this exact BSTR pointer, so the string is
        // not freed by VariantClear before it is copied.
        if ((*f).vt != 8 || (*f).bstrVal != lpszSrc)
        {
            int num = VariantClear(f);
            if (num < 0)
            {
                AtlThrowImpl(num);
            }
            (*f).vt = 8;
            // A null source gives a null BSTR, and that is accepted. Only a null result for a
            // non-null source counts as an allocation failure.
            var ptr = SysAllocString(lpszSrc);
            (*f).bstrVal = (ushort*)(ptr);
            // On allocation failure the variant becomes an error variant (type 10) carrying the
            // out-of-memory HRESULT instead of holding a dangling string.
            if (ptr == null && lpszSrc != null)
            {
                (*f).vt = 10;
                (*f).lVal = -2147024882;
                AtlThrowImpl(-2147024882);
            }
        }
        return f;
    }
    /// <summary>
    /// Frees whatever the variant owns and passes a failing HRESULT to AtlThrowImpl.
    /// </summary>
    internal static unsafe void ClearVariant(ATL.CComVariant* f)
    {
        int num = VariantClear(f);
        if (num < 0)
        {
            AtlThrowImpl(num);
        }
    }
    /// <summary>
    /// Same clear-only-on-type-change pattern as SetBoolVariant, with type 3 for a 32-bit integer.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetIntVariant(ATL.CComVariant* f, int nSrc)
    {
        if ((*f).vt != 3)
        {
            int num = VariantClear(f);
            if (num < 0)
            {
                AtlThrowImpl(num);
            }
            (*f).vt = 3;
        }
        (*f).lVal = nSrc;
        return f;
    }
    /// <summary>
    /// Forwards to the Unicode DispatchMessageW entry point.
    /// </summary>
    internal static unsafe int DispatchMessage(tagMSG* lpMsg)
    {
        return DispatchMessageW((tagMSG*)(lpMsg));
    }
    internal static unsafe sbyte* IdentityPointer(sbyte* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Returns the address of the union member inside the variant, so writing through it changes
    /// the variant in place. The type code is not checked or set.
    /// </summary>
    internal static unsafe int* GetIntPointer(ATL.CComVariant* value)
    {
        return &((*(value)).lVal);
    }
    internal static unsafe double* GetDoublePointer(ATL.CComVariant* value)
    {
        return &((*(value)).dblVal);
    }
    internal static unsafe ushort** GetStringPointer(ATL.CComVariant* value)
    {
        return &((*(value)).bstrVal);
    }
    /// <summary>
    /// The unboxing cast throws InvalidCastException if the converter returns anything other than a
    /// boxed DateTime, and NullReferenceException if it returns null.
    /// </summary>
    internal static unsafe System.DateTime ConvertToDateTime(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((System.DateTime)(converter).ConvertVariantToObject(value, @field));
    }
    /// <summary>
    /// Reads lVal straight from the union and casts it to OrderExpiryConstant without checking vt.
    /// The field argument is not used. CheckVariantType can be used to confirm the type beforehand.
    /// </summary>
    internal static unsafe MiroZa.quaviRel.Trading.OrderExpiry ConvertToOrderExpiry(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((converter).ConvertOrderExpiry(((OrderExpiryConstant)(*(&((*(value)).lVal))))));
    }
    internal static unsafe MiroZa.quaviRel.Trading.OrderAction ConvertToOrderAction(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((converter).ConvertOrderAction(((OrderActionConstant)(*(&((*(value)).lVal))))));
    }
    /// <summary>
    /// Throws ArgumentException naming both numeric type codes when the variant's vt differs from
    /// the expected one. An exact match is required, so modifier bits make the check fail.
    /// </summary>
    internal static unsafe void CheckVariantType(ATL.CComVariant* value, ushort type)
    {
        ushort actualType = (*(value)).vt;
        if (actualType != type)
        {
            throw new System.ArgumentException(string.Format("Application provided value with unexpected type. Value type: {0}, expected type: {1}", actualType, type));
        }
    }
    /// <summary>
    /// Treats the vector as three pointers: first element, end of used elements, and end of
    /// capacity. Zeroing all three makes an empty vector with no storage, and no memory is freed.
    /// </summary>
    internal static unsafe NativeRecordVector* ResetVector(NativeRecordVector* f)
    {
        var slots = (ATL.CComVariant**)f;
        slots[0] = default(ATL.CComVariant*);
        slots[1] = default(ATL.CComVariant*);
        slots[2] = default(ATL.CComVariant*);
        return f;
    }
    /// <summary>
    /// Copies a variant onto the end of the vector, growing it with _Reallocate when the used end
    /// reaches the capacity end. The value can itself be an element of the same vector, which needs
    /// the first branch.
    /// </summary>
    internal static unsafe void AppendVariant(NativeRecordVector* f, ATL.CComVariant* _Val)
    {
        var slots = (ATL.CComVariant**)f;
        var last = slots[1];
        // This branch runs when _Val points inside the used range [slots[0], slots[1]).
        if (_Val < last && slots[0] <= _Val)
        {
            // The element position is kept as an index rather than a pointer because elements are
            // 16 bytes. For example, slots[0] = 0x1000 and _Val = 0x1030 give index 3.
            var index = ((nint)_Val - (nint)slots[0]) >> 4;
            // When the used end equals the capacity end there is no free slot, so _Reallocate is
            // called to make room.
            if (last == slots[2])
            {
                _Reallocate(f, 1u);
            }
            // Recomputes the source from slots[0] after any reallocation. With index 3, it
            // resolves to base + 48 even if the base has changed.
            var source = (ATL.CComVariant*)(index * 16 + (nint)slots[0]);
            var target = slots[1];
            // The new slot is marked empty before copying, so the copy does not try to clear
            // leftover bytes.
            if (target != null)
            {
                (*target).vt = 0;
                CopyVariantOrThrow(target, (tagVARIANT*)source);
            }
            // Advances the used end by one 16-byte element. This happens even when target was null
            // and nothing was copied.
            slots[1] = (ATL.CComVariant*)((nint)slots[1] + 16);
        }
        else
        {
            // The value lies outside the vector, so its pointer stays valid across any
            // reallocation and can be copied directly.
            if (last == slots[2])
            {
                _Reallocate(f, 1u);
            }
            var target = slots[1];
            if (target != null)
            {
                (*target).vt = 0;
                // A failed VariantCopy leaves the new slot as an error variant holding the HRESULT
                // before AtlThrowImpl is called, and the end pointer has not yet advanced.
                var hr = VariantCopy((tagVARIANT*)target, (tagVARIANT*)_Val);
                if (hr < 0)
                {
                    (*target).vt = 10;
                    (*target).lVal = hr;
                    AtlThrowImpl(hr);
                }
            }
            slots[1] = (ATL.CComVariant*)((nint)slots[1] + 16);
        }
    }
    /// <summary>
    /// Expects value to be an object[] of boxed DateTime. A null value throws
    /// NullReferenceException, another type throws InvalidCastException, and a null or wrongly
    /// typed element fails its unboxing cast. An empty array gives an empty result.
    /// </summary>
    internal static System.DateTime[] ToDateTimeArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<System.DateTime>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (System.DateTime)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    /// <summary>
    /// Same unboxing pattern as ToDateTimeArray, with each element cast to OrderExpiry.
    /// </summary>
    internal static MiroZa.quaviRel.Trading.OrderExpiry[] ToOrderExpiryArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<MiroZa.quaviRel.Trading.OrderExpiry>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (MiroZa.quaviRel.Trading.OrderExpiry)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    internal static MiroZa.quaviRel.Trading.OrderAction[] ToOrderActionArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<MiroZa.quaviRel.Trading.OrderAction>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (MiroZa.quaviRel.Trading.OrderAction)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    /// <summary>
    /// Unlike the value-type versions, null elements pass the string cast and stay null in the
    /// result.
    /// </summary>
    internal static string[] ToStringArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<string>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (string)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    /// <summary>
    /// Each element must be a boxed int exactly. A boxed long or short throws InvalidCastException
    /// rather than being converted.
    /// </summary>
    internal static int[] ToIntArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<int>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (int)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    internal static double[] ToDoubleArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<double>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (double)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    internal static MiroZa.quaviRel.Trading.OrderType[] ToOrderTypeArray(object value)
    {
        var dtArray = new System.Collections.Generic.List<MiroZa.quaviRel.Trading.OrderType>();
        var dtItem = (object[])value;
        for (var i = 0; i < dtItem.Length; i++)
        {
            var nextDateTime = (MiroZa.quaviRel.Trading.OrderType)(dtItem[i]);
            dtArray.Add(nextDateTime);
        }
        return dtArray.ToArray();
    }
    /// <summary>
    /// Uses the half-open range [slots[0], slots[1]), so the used-end pointer itself is outside. An
    /// empty vector with null pointers reports false for every pointer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsInVectorRange(NativeRecordVector* f, ATL.CComVariant* _Ptr)
    {
        var slots = (ATL.CComVariant**)f;
        return _Ptr < slots[1] && slots[0] <= _Ptr;
    }
    internal static unsafe void VectorNoOp(NativeRecordVector* f, ATL.CComVariant* A_0, ATL.CComVariant* A_1)
    {
    }
    internal static void CheckStringFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(System.String);
        }
        else
        {
            expectedType = typeof(System.String[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for Int32.
    /// </summary>
    internal static void CheckIntFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(System.Int32);
        }
        else
        {
            expectedType = typeof(System.Int32[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for Double.
    /// </summary>
    internal static void CheckDoubleFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(System.Double);
        }
        else
        {
            expectedType = typeof(System.Double[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for DateTime.
    /// </summary>
    internal static void CheckDateTimeFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(System.DateTime);
        }
        else
        {
            expectedType = typeof(System.DateTime[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for OrderExpiry.
    /// </summary>
    internal static void CheckOrderExpiryFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderExpiry);
        }
        else
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderExpiry[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for OrderAction.
    /// </summary>
    internal static void CheckOrderActionFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderAction);
        }
        else
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderAction[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    /// <summary>
    /// Same scalar-or-array rule as CheckStringFieldType, for OrderType.
    /// </summary>
    internal static void CheckOrderTypeFieldType(System.Type actualType, Trading.PluginField @field, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool domainOfValues)
    {
        System.Type expectedType;
        if (domainOfValues)
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderType);
        }
        else
        {
            expectedType = typeof(MiroZa.quaviRel.Trading.OrderType[]);
        }
        if (@field.Type != expectedType)
        {
            throw new System.ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualType.FullName, expectedType.FullName, @field.LongId));
        }
    }
    internal static unsafe ATL.CComVariant* IdentityVariantPointer(ATL.CComVariant* _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Clears m_psa before calling Attach, so the wrapper starts out not holding any earlier
    /// pointer. A failing HRESULT goes to AtlThrowImpl.
    /// </summary>
    internal static unsafe ATL.BstrSafeArray* AttachStringArray(ATL.BstrSafeArray* f, tagSAFEARRAY* psaSrc)
    {
        (*f).m_psa = default(tagSAFEARRAY*);
        var num = Attach(f, psaSrc);
        if (num < 0)
        {
            AtlThrowImpl(num);
        }
        return f;
    }
    /// <summary>
    /// Unlocks and destroys the wrapped array through DestroyStringArray, and ignores the returned
    /// HRESULT.
    /// </summary>
    internal static unsafe void ReleaseStringArray(ATL.BstrSafeArray* f)
    {
        DestroyStringArray(f);
    }
    /// <summary>
    /// Hands the array to the caller. It is unlocked first, to balance the lock taken when it was
    /// created, and m_psa is cleared so a later release does not destroy the returned array.
    /// </summary>
    internal static unsafe tagSAFEARRAY* DetachStringArray(ATL.BstrSafeArray* f)
    {
        SafeArrayUnlock((*f).m_psa);
        var psa = (*f).m_psa;
        (*f).m_psa = default(tagSAFEARRAY*);
        return psa;
    }
    /// <summary>
    /// Unboxing cast of the converter result. A null result passes for string, but a wrongly typed
    /// result throws InvalidCastException.
    /// </summary>
    internal static unsafe string ConvertToString(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((string)(converter).ConvertVariantToObject(value, @field));
    }
    /// <summary>
    /// The int, double and OrderType converters below unbox exactly, so a null or wrongly typed
    /// converter result throws.
    /// </summary>
    internal static unsafe int ConvertToInt(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((int)(converter).ConvertVariantToObject(value, @field));
    }
    internal static unsafe double ConvertToDouble(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((double)(converter).ConvertVariantToObject(value, @field));
    }
    internal static unsafe MiroZa.quaviRel.Trading.OrderType ConvertToOrderType(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField @field)
    {
        return ((MiroZa.quaviRel.Trading.OrderType)(converter).ConvertVariantToObject(value, @field));
    }
    /// <summary>
    /// Same clear-then-Attach sequence as AttachStringArray, for int elements.
    /// </summary>
    internal static unsafe ATL.IntSafeArray* AttachIntArray(ATL.IntSafeArray* f, tagSAFEARRAY* psaSrc)
    {
        (*f).m_psa = default(tagSAFEARRAY*);
        var num = Attach(f, psaSrc);
        if (num < 0)
        {
            AtlThrowImpl(num);
        }
        return f;
    }
    internal static unsafe void ReleaseIntArray(ATL.IntSafeArray* f)
    {
        DestroyIntArray(f);
    }
    /// <summary>
    /// Same unlock-then-release sequence as DetachStringArray.
    /// </summary>
    internal static unsafe tagSAFEARRAY* DetachIntArray(ATL.IntSafeArray* f)
    {
        SafeArrayUnlock((*f).m_psa);
        var psa = (*f).m_psa;
        (*f).m_psa = default(tagSAFEARRAY*);
        return psa;
    }
    internal static unsafe ATL.DoubleSafeArray* AttachDoubleArray(ATL.DoubleSafeArray* f, tagSAFEARRAY* psaSrc)
    {
        (*f).m_psa = default(tagSAFEARRAY*);
        var num = Attach(f, psaSrc);
        if (num < 0)
        {
            AtlThrowImpl(num);
        }
        return f;
    }
    internal static unsafe void ReleaseDoubleArray(ATL.DoubleSafeArray* f)
    {
        DestroyDoubleArray(f);
    }
    internal static unsafe tagSAFEARRAY* DetachDoubleArray(ATL.DoubleSafeArray* f)
    {
        SafeArrayUnlock((*f).m_psa);
        var psa = (*f).m_psa;
        (*f).m_psa = default(tagSAFEARRAY*);
        return psa;
    }
    internal static unsafe ATL.DateSafeArray* AttachDateArray(ATL.DateSafeArray* f, tagSAFEARRAY* psaSrc)
    {
        (*f).m_psa = default(tagSAFEARRAY*);
        var num = Attach(f, psaSrc);
        if (num < 0)
        {
            AtlThrowImpl(num);
        }
        return f;
    }
    internal static unsafe void ReleaseDateArray(ATL.DateSafeArray* f)
    {
        DestroyDateArray(f);
    }
    internal static unsafe tagSAFEARRAY* DetachDateArray(ATL.DateSafeArray* f)
    {
        SafeArrayUnlock((*f).m_psa);
        var psa = (*f).m_psa;
        (*f).m_psa = default(tagSAFEARRAY*);
        return psa;
    }
    /// <summary>
    /// Returns an HRESULT instead of throwing. It fails when the wrapper already holds an array,
    /// and refuses a null bound pointer or zero dimensions as an invalid argument.
    /// </summary>
    internal static unsafe int CreateStringArray(ATL.BstrSafeArray* f, tagSAFEARRAYBOUND* pBound, uint uDims)
    {
        if ((*f).m_psa != default(tagSAFEARRAY*))
        {
            return -2147467259;
        }
        if (pBound != default(tagSAFEARRAYBOUND*) && uDims != 0U)
        {
            // Element type 8 matches StringArrayVartype. uDims bound entries are read from pBound.
            var psa = SafeArrayCreate(8, uDims, pBound);
            (*f).m_psa = psa;
            // The new array is stored even when it is null. On success the array stays locked
            // until Detach or Destroy, and the lock HRESULT is returned.
            return psa == null ? -2147024882 : SafeArrayLock(psa);
        }
        return -2147024809;
    }
    /// <summary>
    /// A wrapper that holds no array returns 0. m_psa is cleared only when both the unlock and the
    /// destroy succeed; on any failure the pointer stays in place and the failing HRESULT is
    /// returned.
    /// </summary>
    internal static unsafe int DestroyStringArray(ATL.BstrSafeArray* f)
    {
        var num = 0;
        var psa = (*f).m_psa;
        if (psa != default(tagSAFEARRAY*))
        {
            num = SafeArrayUnlock(psa);
            if (num >= 0)
            {
                num = SafeArrayDestroy((*f).m_psa);
                if (num >= 0)
                {
                    (*f).m_psa = default(tagSAFEARRAY*);
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Undoes one lock. Calls must pair with LockStringArray or with the lock taken by
    /// CreateStringArray.
    /// </summary>
    internal static unsafe int UnlockStringArray(ATL.BstrSafeArray* f)
    {
        return SafeArrayUnlock((*f).m_psa);
    }
    /// <summary>
    /// Same rules as CreateStringArray, with element type 3 to match IntArrayVartype.
    /// </summary>
    internal static unsafe int CreateIntArray(ATL.IntSafeArray* f, tagSAFEARRAYBOUND* pBound, uint uDims)
    {
        if ((*f).m_psa != default(tagSAFEARRAY*))
        {
            return -2147467259;
        }
        if (pBound != default(tagSAFEARRAYBOUND*) && uDims != 0U)
        {
            var psa = SafeArrayCreate(3, uDims, pBound);
            (*f).m_psa = psa;
            return psa == null ? -2147024882 : SafeArrayLock(psa);
        }
        return -2147024809;
    }
    internal static unsafe int DestroyIntArray(ATL.IntSafeArray* f)
    {
        var num = 0;
        var psa = (*f).m_psa;
        if (psa != default(tagSAFEARRAY*))
        {
            num = SafeArrayUnlock(psa);
            if (num >= 0)
            {
                num = SafeArrayDestroy((*f).m_psa);
                if (num >= 0)
                {
                    (*f).m_psa = default(tagSAFEARRAY*);
                }
            }
        }
        return num;
    }
    internal static unsafe int UnlockIntArray(ATL.IntSafeArray* f)
    {
        return SafeArrayUnlock((*f).m_psa);
    }
    /// <summary>
    /// Same rules as CreateStringArray, with element type 5 to match DoubleArrayVartype.
    /// </summary>
    internal static unsafe int CreateDoubleArray(ATL.DoubleSafeArray* f, tagSAFEARRAYBOUND* pBound, uint uDims)
    {
        if ((*f).m_psa != default(tagSAFEARRAY*))
        {
            return -2147467259;
        }
        if (pBound != default(tagSAFEARRAYBOUND*) && uDims != 0U)
        {
            var psa = SafeArrayCreate(5, uDims, pBound);
            (*f).m_psa = psa;
            return psa == null ? -2147024882 : SafeArrayLock(psa);
        }
        return -2147024809;
    }
    internal static unsafe int DestroyDoubleArray(ATL.DoubleSafeArray* f)
    {
        var num = 0;
        var psa = (*f).m_psa;
        if (psa != default(tagSAFEARRAY*))
        {
            num = SafeArrayUnlock(psa);
            if (num >= 0)
            {
                num = SafeArrayDestroy((*f).m_psa);
                if (num >= 0)
                {
                    (*f).m_psa = default(tagSAFEARRAY*);
                }
            }
        }
        return num;
    }
    internal static unsafe int UnlockDoubleArray(ATL.DoubleSafeArray* f)
    {
        return SafeArrayUnlock((*f).m_psa);
    }
    /// <summary>
    /// Same rules as CreateStringArray, with element type 7 to match DateArrayVartype.
    /// </summary>
    internal static unsafe int CreateDateArray(ATL.DateSafeArray* f, tagSAFEARRAYBOUND* pBound, uint uDims)
    {
        if ((*f).m_psa != default(tagSAFEARRAY*))
        {
            return -2147467259;
        }
        if (pBound != default(tagSAFEARRAYBOUND*) && uDims != 0U)
        {
            var psa = SafeArrayCreate(7, uDims, pBound);
            (*f).m_psa = psa;
            return psa == null ? -2147024882 : SafeArrayLock(psa);
        }
        return -2147024809;
    }
    internal static unsafe int DestroyDateArray(ATL.DateSafeArray* f)
    {
        var num = 0;
        var psa = (*f).m_psa;
        if (psa != default(tagSAFEARRAY*))
        {
            num = SafeArrayUnlock(psa);
            if (num >= 0)
            {
                num = SafeArrayDestroy((*f).m_psa);
                if (num >= 0)
                {
                    (*f).m_psa = default(tagSAFEARRAY*);
                }
            }
        }
        return num;
    }
    internal static unsafe int UnlockDateArray(ATL.DateSafeArray* f)
    {
        return SafeArrayUnlock((*f).m_psa);
    }
    /// <summary>
    /// Constant element type of the string wrapper. It does not read the array.
    /// </summary>
    internal static unsafe ushort StringArrayVartype(ATL.BstrSafeArray* f)
    {
        return 8;
    }
    internal static unsafe int LockStringArray(ATL.BstrSafeArray* f)
    {
        return SafeArrayLock((*f).m_psa);
    }
    internal static unsafe ushort IntArrayVartype(ATL.IntSafeArray* f)
    {
        return 3;
    }
    internal static unsafe int LockIntArray(ATL.IntSafeArray* f)
    {
        return SafeArrayLock((*f).m_psa);
    }
    internal static unsafe ushort DoubleArrayVartype(ATL.DoubleSafeArray* f)
    {
        return 5;
    }
    internal static unsafe int LockDoubleArray(ATL.DoubleSafeArray* f)
    {
        return SafeArrayLock((*f).m_psa);
    }
    internal static unsafe ushort DateArrayVartype(ATL.DateSafeArray* f)
    {
        return 7;
    }
    internal static unsafe int LockDateArray(ATL.DateSafeArray* f)
    {
        return SafeArrayLock((*f).m_psa);
    }
    /// <summary>
    /// Reports an array's element type, but reports IDispatch (9) for arrays that
    /// SafeArrayGetVartype describes as IUnknown (13) when they carry both the IID flag (64) and
    /// the dispatch flag (1024).
    /// </summary>
    internal static unsafe int GetSafeArrayVartype(tagSAFEARRAY* psaArray, ushort* pvtType)
    {
        var hr = SafeArrayGetVartype(psaArray, pvtType);
        if (hr < 0)
        {
            return hr;
        }
        // The override needs a non-null out pointer and array. A failing HRESULT from
        // SafeArrayGetVartype is returned before any override.
        if (pvtType != default(ushort*) && *pvtType == 13 && psaArray != default(tagSAFEARRAY*))
        {
            var fFeatures = (*(psaArray)).fFeatures;
            if ((fFeatures & 64) != 0 && (fFeatures & 1024) != 0)
            {
                *pvtType = 9;
            }
        }
        return hr;
    }
    /// <summary>
    /// Writes through the wrapper as a plain SAFEARRAYBOUND. For example, ulCount 5 and lLowerBound
    /// 1 describe indices 1 to 5.
    /// </summary>
    internal static unsafe ATL.CComSafeArrayBound* SetSafeArrayBound(ATL.CComSafeArrayBound* f, uint ulCount, int lLowerBound)
    {
        (*(tagSAFEARRAYBOUND*)f).cElements = ulCount;
        (*(tagSAFEARRAYBOUND*)f).lLbound = lLowerBound;
        return f;
    }
    /// <summary>
    /// Accepts only integer type codes 3 and 22. Any other code turns the variant into an
    /// invalid-argument error variant passed to AtlThrowImpl. The old content is not cleared first.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetTypedIntVariant(ATL.CComVariant* f, int nSrc, ushort vtSrc)
    {
        switch (vtSrc)
        {
            case 3:
            case 22:
                break;
            default:
                (*f).vt = 10;
                (*f).lVal = -2147024809;
                AtlThrowImpl(-2147024809);
                break;
        }
        (*f).vt = vtSrc;
        (*f).lVal = nSrc;
        return f;
    }
    /// <summary>
    /// Marks the variant empty before AssignBstrToVariant, so any earlier content is overwritten
    /// without being released.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetBstrVariant(ATL.CComVariant* f, ATL.CComBSTR* bstrSrc)
    {
        (*f).vt = 0;
        AssignBstrToVariant(f, bstrSrc);
        return f;
    }
    /// <summary>
    /// Zeroes only the first pointer-sized field, which leaves the buffer with no allocation
    /// recorded.
    /// </summary>
    internal static unsafe ATL._ATL_SAFE_ALLOCA_IMPL.SafeAllocaBuffer* InitSafeAllocaBuffer(ATL._ATL_SAFE_ALLOCA_IMPL.SafeAllocaBuffer* f)
    {
        *(void**)f = default(void*);
        return f;
    }
    internal static unsafe void FreeMemory(void* p)
    {
        free(p);
    }
    /// <summary>
    /// Converts a null-terminated ANSI string (length -1) into a new BSTR. A null source gives a
    /// null BSTR. A null conversion result for a non-null source passes the out-of-memory HRESULT
    /// to AtlThrowImpl.
    /// </summary>
    internal static unsafe ATL.CComBSTR* AllocBstrFromAnsi(ATL.CComBSTR* f, sbyte* pSrc)
    {
        if (pSrc != default(sbyte*))
        {
            var m_str = A2WBSTR(pSrc, -1);
            (*f).m_str = (ushort*)(m_str);
            if (m_str != null)
            {
                return f;
            }
            AtlThrowImpl(-2147024882);
        }
        (*f).m_str = default(ushort*);
        return f;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool BstrEquals(ATL.CComBSTR* f, ATL.CComBSTR* bstrSrc)
    {
        // Compares using the user default locale (1024) with no flags, so the comparison is
        // case-sensitive. The strings count as equal only when VarBstrCmp returns 1.
        return (VarBstrCmp((*f).m_str, (*bstrSrc).m_str, 1024U, 0U) == 1);
    }
    /// <summary>
    /// Both 0 (success) and 80 (truncation) count as success. For other codes it picks an HRESULT
    /// for AtlThrowImpl.
    /// </summary>
    internal static unsafe void CopyMemorySafe2(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        var result = memcpy_s(_S1, _S1max, _S2, _N);
        if (result == 0 || result == 80)
        {
            return;
        }
        // Code 12 maps to out-of-memory, and codes 22 and 34 map to invalid argument.
        if (result == 12)
        {
            AtlThrowImpl(-2147024882);
        }
        if (result == 12 || result == 22 || result == 34)
        {
            AtlThrowImpl(-2147024809);
        }
        // Any other error code falls through to the generic failure HRESULT.
        AtlThrowImpl(-2147467259);
    }
    /// <summary>
    /// Moves the variant into pDest rather than copying it. Ownership of any BSTR or interface
    /// passes to pDest, and the source is left empty. A null destination returns the pointer error
    /// HRESULT.
    /// </summary>
    internal static unsafe int CopyVariantOut(ATL.CComVariant* f, tagVARIANT* pDest)
    {
        if (pDest == default(tagVARIANT*))
        {
            return -2147467261;
        }
        // pDest's previous content is released first. If that fails, the HRESULT is returned and
        // nothing is moved.
        var num = VariantClear(pDest);
        if (num >= 0)
        {
            // Copies the whole 16-byte variant bitwise, so no reference counts or strings are
            // duplicated.
            var result = memcpy_s(pDest, 16U, f, 16U);
            if (result == 12)
            {
                AtlThrowImpl(-2147024882);
            }
            if (result == 12 || result == 22 || result == 34)
            {
                AtlThrowImpl(-2147024809);
            }
            // Setting the source type to 0 ends its ownership, so later clearing of the source
            // does not free what pDest now holds.
            if (result == 0 || result == 12 || result == 22 || result == 34 || result == 80)
            {
                (*f).vt = 0;
                num = 0;
            }
            else
            {
                AtlThrowImpl(-2147467259);
            }
        }
        return num;
    }
    /// <summary>
    /// Writes the bool without VariantClear, so callers pass a variant with no owned content. It
    /// uses the same -1/0 encoding as SetBoolVariant.
    /// </summary>
    internal static unsafe ATL.CComVariant* SetBoolVariantDirect(ATL.CComVariant* f, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSrc)
    {
        (*f).vt = 11;
        var num = -1;
        if (!bSrc)
        {
            num = ~num;
        }
        var num2 = (short)num;
        (*f).iVal = num2;
        return f;
    }
}
