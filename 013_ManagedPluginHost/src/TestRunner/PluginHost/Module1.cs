/*
 * Bridges managed plugin fields and COM-style values. It checks that a plugin field's declared
 * type matches an expected scalar or array type, converts variants to managed values through a
 * PluginDataConverter, and works on VARIANTs, SAFEARRAYs, BSTRs and header-prefixed string buffers
 * through raw pointers. The Create helpers store a locked array in the holder, and the Detach and
 * DestroyData helpers unlock it, so these calls must pair up. Allocation helpers guard the
 * byte-size multiplication against 32-bit overflow. Backout and guard structures record partly
 * built ranges or single allocations, so that cleanup after a thrown error touches only what was
 * actually built.
 */
using System;
using MiroZa.quaviRel.Trading;
using Trading;
namespace TestRunner.PluginHost {
    internal unsafe partial class Module1 {

    /// <summary>
    /// These three HRESULTs are the standard E_FAIL, E_OUTOFMEMORY and E_INVALIDARG codes. Every
    /// check below treats any negative HRESULT as failure.
    /// </summary>
    private const int HResultFail = -2147467259;
    private const int HResultOutOfMemory = -2147024882;
    private const int HResultInvalidArg = -2147024809;
    /// <summary>
    /// VARTYPE tags written into the first two bytes of a 16-byte VARIANT. They match the COM
    /// values VT_EMPTY, VT_I4, VT_R8, VT_DATE, VT_BSTR, VT_DISPATCH, VT_ERROR, VT_UNKNOWN and
    /// VT_INT.
    /// </summary>
    private const ushort VtEmpty = 0;
    private const ushort VtI4 = 3;
    private const ushort VtR8 = 5;
    private const ushort VtDate = 7;
    private const ushort VtBstr = 8;
    private const ushort VtDispatch = 9;
    private const ushort VtError = 10;
    private const ushort VtUnknown = 13;
    private const ushort VtInt = 22;
    /// <summary>
    /// SAFEARRAY feature flags FADF_HAVEIID and FADF_DISPATCH. GetSafeArrayVarType reports
    /// VT_DISPATCH only when an array carries both.
    /// </summary>
    private const int FadfHaveIid = 0x40;
    private const int FadfDispatch = 0x400;
    /// <summary>
    /// LOCALE_USER_DEFAULT and VARCMP_EQ, used by BstrEquals when it calls VarBstrCmp.
    /// </summary>
    private const uint LocaleUserDefault = 0x400;
    private const int VarCmpEq = 1;

//--------------------------------------------
internal static void CheckIntFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // A true domainOfValues expects the scalar int and false expects int[]. The field's
       // declared Type must equal that exactly, so a field declared as long or object fails.
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(int);
       }
       else {
           expectedType = typeof(int[]);
       }

       // The check compares only field.Type; actualType is used only in the message. Example:
       // domainOfValues false with field.Type int throws an ArgumentException that names
       // System.Int32[] as expected, plus the field's LongId.
       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static void CheckDoubleFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // Same check as CheckIntFieldType for double. True expects System.Double and false expects
       // System.Double[]; any other declared field type throws ArgumentException.
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(double);
       }
       else {
           expectedType = typeof(double[]);
       }

       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static void CheckDateTimeFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // Same scalar-or-array check for DateTime and DateTime[].
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(DateTime);
       }
       else {
           expectedType = typeof(DateTime[]);
       }

       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static void CheckOrderExpiryFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // Same scalar-or-array check for OrderExpiry and OrderExpiry[].
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(OrderExpiry);
       }
       else {
           expectedType = typeof(OrderExpiry[]);
       }

       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static void CheckOrderActionFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // Same scalar-or-array check for OrderAction and OrderAction[].
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(OrderAction);
       }
       else {
           expectedType = typeof(OrderAction[]);
       }

       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static void CheckOrderTypeFieldType(System.Type actualType, Trading.PluginField field, bool domainOfValues) {
       // Same scalar-or-array check for OrderType and OrderType[].
       System.Type expectedType;
       if (domainOfValues) {
           expectedType = typeof(OrderType);
       }
       else {
           expectedType = typeof(OrderType[]);
       }

       if (field.Type != expectedType)
       {
           var fieldId = field.LongId;
           var expectedFullName = expectedType.FullName;
           var actualFullName = actualType.FullName;
           throw new ArgumentException(string.Format(
               "Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.",
               actualFullName, expectedFullName, fieldId));
       }
   }
   //--------------------------------------------



internal static string ReadWideString(char** from_object) {
       // The outer pointer is dereferenced once, so from_object itself must be valid. A null inner
       // pointer yields null rather than an empty string. Otherwise new string(char*) copies the
       // characters up to the first null character.
       char* text = *from_object;
       string result;
       if (text == null) {
           result = null;
       }
       else {
           result = new string(text);
       }
       return result;
   }
   //--------------------------------------------



internal static ATL.CComVariant* ForwardVariant(ATL.CComVariant* _Arg) {
        // Returns the same pointer unchanged. Nothing is copied and no ownership changes.
        return  _Arg;
    }
    //--------------------------------------------



internal static ATL.CComVariant* MoveVariant(ATL.CComVariant* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static ATL.CComVariant* VariantAddressOf(ATL.CComVariant* _Ptr) {
        return  _Ptr;
    }
    //--------------------------------------------



internal static void ConstructVariantCopy(std.CComVariantAllocator* allocator, ATL.CComVariant* _Ptr, ATL.CComVariant* _Val) {
    *(ushort*)_Ptr = VtEmpty;
    // The target is marked VT_EMPTY first so that VariantCopy, which clears its destination, does
    // not act on leftover bytes.
    int hr = VariantCopy((tagVARIANT*)_Ptr, (tagVARIANT*)_Val);
    // On failure the slot becomes VT_ERROR, with the HRESULT at offset 8 (the value field of the
    // 16-byte variant), before AtlThrow raises it. A later clear of the slot therefore sees a
    // valid variant.
    if (hr < 0) {
    *(ushort*)_Ptr = VtError;
    *(int*)((byte*)_Ptr + 8) = hr;
    AtlThrow(hr);
    }
    }
    //--------------------------------------------



internal static std.CComVariantAllocator* ForwardVariantAllocator(std.CComVariantAllocator* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.jw* InitVariantVectorStorage(std.jw* storage, std._One_then_variadic_args_t tag, std.CComVariantAllocator* _Val1) {
   *(void**)storage = null;
   *(void**)((byte*)storage + 4) = null;
   *(void**)((byte*)storage + 8) = null;
   // The pointer slots at offsets 0, 4 and 8 all start null. VariantVectorCapacity reads offsets 8
   // and 0, so this state has capacity 0. The tag and allocator arguments are not read.
   return storage;
   }
   //--------------------------------------------



internal static std.jw* InitVariantVectorStorage(std.jw* storage, std._Zero_then_variadic_args_t tag) {
   *(void**)storage = null;
   *(void**)((byte*)storage + 4) = null;
   *(void**)((byte*)storage + 8) = null;
   // Builds the same empty state as the other overload.
   return storage;
   }
   //--------------------------------------------



internal static std.hv* ForwardString(std.hv* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static std.iq* ForwardIq(std.iq* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static std.iq* MoveIq(std.iq* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static std.jh* ForwardJh(std.jh* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static void DestroyVariantRange(ATL.CComVariant* _First, ATL.CComVariant* _Last, std.CComVariantAllocator* _Al) {
// Clears each 16-byte variant in the half-open range [_First, _Last) with VariantClear. The memory
// is not freed and _Al is not used. _Last must be reachable from _First in 16-byte steps, or the
// loop never meets it.
if (_First != _Last) {
   do {
    VariantClear((tagVARIANT*)_First);
    _First = (ATL.CComVariant*)((byte*)_First + 16);
   } while (_First != _Last);
   }
   }
   //--------------------------------------------



internal static tagSAFEARRAY* DetachDateSafeArray(ATL.kq* safeArray) {
   // The array is unlocked before the holder's pointer is taken and nulled. The caller then owns
   // an unlocked SAFEARRAY, and a later DestroyDateSafeArrayData on this holder sees null and does
   // nothing. The unlock result is ignored.
   SafeArrayUnlock(*(tagSAFEARRAY**)safeArray);
   tagSAFEARRAY* detached = *(tagSAFEARRAY**)safeArray;
   *(tagSAFEARRAY**)safeArray = null;
   return detached;
   }
   //--------------------------------------------



internal static void DestroyDateSafeArray(ATL.kq* safeArray) {
   // Delegates to DestroyDateSafeArrayData and discards the HRESULT it returns.
   DestroyDateSafeArrayData(safeArray);
   }
   //--------------------------------------------



internal static ATL.kq* AttachDateSafeArray(ATL.kq* safeArray, tagSAFEARRAY* psaSrc) {
      *(tagSAFEARRAY**)safeArray = null;
      // The holder is nulled first, then bsh receives the source array. A negative result is
      // thrown through AtlThrow rather than returned.
      int hr = bsh(safeArray, psaSrc);
      if (hr < 0) {
      AtlThrow(hr);
      }
  return safeArray;
  }
  //--------------------------------------------



internal static tagSAFEARRAY* DetachDoubleSafeArray(ATL.kr* safeArray) {
   // Same unlock, take and null sequence as DetachDateSafeArray, for the double holder.
   SafeArrayUnlock(*(tagSAFEARRAY**)safeArray);
   tagSAFEARRAY* detached = *(tagSAFEARRAY**)safeArray;
   *(tagSAFEARRAY**)safeArray = null;
   return detached;
   }
   //--------------------------------------------



internal static void DestroyDoubleSafeArray(ATL.kr* safeArray) {
   // Delegates to DestroyDoubleSafeArrayData and ignores its HRESULT.
   DestroyDoubleSafeArrayData(safeArray);
   }
   //--------------------------------------------



internal static ATL.kr* AttachDoubleSafeArray(ATL.kr* safeArray, tagSAFEARRAY* psaSrc) {
      *(tagSAFEARRAY**)safeArray = null;
      // Nulls the holder, calls bsn, and throws any failure HRESULT.
      int hr = bsn(safeArray, psaSrc);
      if (hr < 0) {
      AtlThrow(hr);
      }
  return safeArray;
  }
  //--------------------------------------------



internal static tagSAFEARRAY* DetachInt32SafeArray(ATL.ks* safeArray) {
   // Same unlock, take and null sequence, for the Int32 holder.
   SafeArrayUnlock(*(tagSAFEARRAY**)safeArray);
   tagSAFEARRAY* detached = *(tagSAFEARRAY**)safeArray;
   *(tagSAFEARRAY**)safeArray = null;
   return detached;
   }
   //--------------------------------------------



internal static void DestroyInt32SafeArray(ATL.ks* safeArray) {
   // Delegates to DestroyInt32SafeArrayData and ignores its HRESULT.
   DestroyInt32SafeArrayData(safeArray);
   }
   //--------------------------------------------



internal static ATL.ks* AttachInt32SafeArray(ATL.ks* safeArray, tagSAFEARRAY* psaSrc) {
      *(tagSAFEARRAY**)safeArray = null;
      // Nulls the holder, calls bst, and throws any failure HRESULT.
      int hr = bst(safeArray, psaSrc);
      if (hr < 0) {
      AtlThrow(hr);
      }
  return safeArray;
  }
  //--------------------------------------------

internal static OrderType ConvertToOrderType(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField field) {
    // This is an unboxing cast: the converter's result must be a boxed OrderType or a boxed value
    // of its underlying type, or InvalidCastException follows. A null result throws
    // NullReferenceException.
    return (OrderType)converter.ConvertVariantToObject(value, field);
    }
    //--------------------------------------------



internal static double ConvertToDouble(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField field) {
    // Unboxing requires a boxed double exactly. A boxed int or float throws InvalidCastException,
    // even though a numeric conversion would exist.
    return (double)converter.ConvertVariantToObject(value, field);
    }
    //--------------------------------------------



internal static int ConvertToInt32(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField field) {
    // Unboxing requires a boxed int exactly. A boxed long or short throws InvalidCastException.
    return (int)converter.ConvertVariantToObject(value, field);
    }
    //--------------------------------------------



internal static string ConvertToString(Trading.PluginDataConverter converter, ATL.CComVariant* value, Trading.PluginField field) {
    // This is a reference cast: a null result passes through as null, and any non-string object
    // throws InvalidCastException.
    return (string)converter.ConvertVariantToObject(value, field);
    }
//--------------------------------------------

    internal static std.kf* AllocateJobNodes(std.ji* allocator, uint _Count) {
// 178956970 is the largest count whose size at 24 bytes each still fits in 32 bits (178956970 × 24
// = 4294967280). Larger counts go to bhd instead of wrapping around.
if (_Count > 178956970u)      bhd();
            uint _Get_size = _Count * 24u;

            void* block;
            // Blocks of 4096 bytes or more go through bdb, smaller non-zero blocks through @new,
            // and a zero count yields null without allocating. Example: one node is 24 bytes and
            // uses @new; 200 nodes are 4800 bytes and use bdb.
            if (_Get_size >= 4096u) {
                block = bdb(_Get_size);
            }
            else if (_Get_size != 0u) {
                block = @new(_Get_size);
            }
            else {
                block = null;
            }
            return (std.kf*)block;
        }
        //--------------------------------------------



internal static std.jx* InitEmptyBuffer(std.jx* _Al) {
        *(void**)_Al = null;
        *(void**)((byte*)_Al + 4) = null;
        *(void**)((byte*)_Al + 8) = null;
        // All three pointer slots start null, the same empty state that InitVariantVectorStorage
        // builds.
        return _Al;
    }
    //--------------------------------------------



internal static uint CalculateVariantVectorGrowth(std.CComVariantVector* vector, uint _Newsize) {
// Grows by half the current capacity, but never to less than the requested size. Example: capacity
// 10 gives 10 + 5 = 15; a request for 12 returns 15 and a request for 20 returns 20.
uint _Oldcapacity = VariantVectorCapacity(vector);
   uint _Masked = _Oldcapacity >> 1;
   // If adding half the capacity would pass the 268435455-element limit, the exact requested size
   // is returned instead. The result then exceeds the limit only if _Newsize does.
   if (_Oldcapacity > 268435455u - _Masked) {
    return _Newsize;
    }
   uint _Grow = _Masked + _Oldcapacity;
   uint _Ret = _Grow < _Newsize ? _Newsize : _Grow;
   return _Ret;
   }
   //--------------------------------------------



internal static void MoveVariantRangeUnchecked(std.CComVariantVector* vector, ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest) {
// Passes the range and the vector, reinterpreted as its allocator, to bty.
// GetVariantVectorAllocator uses the same cast.
bty(_First, _Last, _Dest, (std.CComVariantAllocator*)vector);
   }
   //--------------------------------------------



internal static ATL.CComVariant* MoveVariantRange(std.CComVariantVector* vector, ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest) {
// Same arguments as MoveVariantRangeUnchecked, but calls btw and returns its pointer result.
return btw(_First, _Last, _Dest, (std.CComVariantAllocator*)vector);
}
//--------------------------------------------



internal static uint VariantVectorMaxSize(std.CComVariantVector* vector) {
// 268435455 is the largest number of 16-byte variants whose total size fits in 32 bits (268435455
// × 16 = 4294967280). AllocateVariants and the growth calculation use the same limit.
return 268435455u;
   }
   //--------------------------------------------



internal static ATL.CComVariant* AllocateVariants(std.CComVariantAllocator* allocator, uint _Count) {
// Same overflow guard and size-based allocation path as AllocateJobNodes, at 16 bytes per variant.
// The returned block holds no constructed variants yet.
if (_Count > 268435455u)      bhd();
            uint _Get_size = _Count * 16u;

            void* block;
            if (_Get_size >= 4096u) {
                block = bdb(_Get_size);
            }
            else if (_Get_size != 0u) {
                block = @new(_Get_size);
            }
            else {
                block = null;
            }
            return (ATL.CComVariant*)block;
        }
        //--------------------------------------------



internal static tagSAFEARRAY* DetachBstrSafeArray(ATL.ku* safeArray) {
   SafeArrayUnlock(*(tagSAFEARRAY**)safeArray);
   tagSAFEARRAY* detached = *(tagSAFEARRAY**)safeArray;
   *(tagSAFEARRAY**)safeArray = null;
   return detached;
   }
   //--------------------------------------------



internal static void DestroyBstrSafeArray(ATL.ku* safeArray) {
   DestroyBstrSafeArrayData(safeArray);
   }
   //--------------------------------------------



internal static ATL.ku* AttachBstrSafeArray(ATL.ku* safeArray, tagSAFEARRAY* psaSrc) {
      *(tagSAFEARRAY**)safeArray = null;
      int hr = btd(safeArray, psaSrc);
      if (hr < 0) {
      AtlThrow(hr);
      }
  return safeArray;
  }
  //--------------------------------------------



internal static int UnlockDateSafeArray(ATL.kq* safeArray) {
// Unlocks the held array; the holder keeps its pointer.
return SafeArrayUnlock(*(tagSAFEARRAY**)safeArray);
   }
   //--------------------------------------------



internal static int DestroyDateSafeArrayData(ATL.kq* safeArray) {
   // An empty holder returns 0 (S_OK). Otherwise the array is unlocked, then destroyed, and the
   // holder is nulled only when both calls succeed. If either call fails, the holder still points
   // at the array and that HRESULT is returned.
   int _Hr = 0;
   tagSAFEARRAY* psa = *(tagSAFEARRAY**)safeArray;
   if (psa != null) {
   _Hr = SafeArrayUnlock(psa);
   if (_Hr >= 0)
   {
   _Hr = SafeArrayDestroy(*(tagSAFEARRAY**)safeArray);
   if (_Hr >= 0)
   *(tagSAFEARRAY**)safeArray = null;
   }
   }
   return (_Hr); 
  }
  //--------------------------------------------



internal static int CreateDateSafeArray(ATL.kq* safeArray, tagSAFEARRAYBOUND* pBound, uint uDims) {
     // A holder that already has an array returns E_FAIL without being changed. A null bound or
     // zero dimensions returns E_INVALIDARG before anything is created.
     if (*(tagSAFEARRAY**)safeArray != null)
           return HResultFail;

       if(pBound == null || uDims == 0)
           return HResultInvalidArg;

       // The holder receives the new pointer even when it is null, and a null result maps to
       // E_OUTOFMEMORY. A created array is returned locked, which matches the unlock done by
       // DestroyDateSafeArrayData and DetachDateSafeArray.
       tagSAFEARRAY* created = SafeArrayCreate(VtDate, uDims, pBound);
       *(tagSAFEARRAY**)safeArray = created;
       if (created == null)
           return HResultOutOfMemory;
       else
           return SafeArrayLock(created);
   }
   //--------------------------------------------



internal static int UnlockDoubleSafeArray(ATL.kr* safeArray) {
// Unlocks the held double array without releasing it.
return ( SafeArrayUnlock(*(tagSAFEARRAY**)safeArray)); }
   //--------------------------------------------



internal static int DestroyDoubleSafeArrayData(ATL.kr* safeArray) {
// Same unlock-then-destroy sequence as DestroyDateSafeArrayData: null only after both succeed, and
// 0 for an empty holder.
int __result = 0; 
  tagSAFEARRAY* psa = *(tagSAFEARRAY**)safeArray;
  if (psa != null) {
                __result = SafeArrayUnlock(psa);
                if (__result >= 0)
                {
                    __result = SafeArrayDestroy(*(tagSAFEARRAY**)safeArray);
                    if (__result >= 0)
                        *(tagSAFEARRAY**)safeArray = null;
                }
            }
            return __result; 
               }
               //--------------------------------------------



internal static int CreateDoubleSafeArray(ATL.kr* safeArray, tagSAFEARRAYBOUND* pBound, uint uDims) {
     // E_FAIL if the holder is occupied; E_INVALIDARG for a null bound or zero dimensions.
     if (*(tagSAFEARRAY**)safeArray != null)
           return HResultFail;

       if(pBound == null || uDims == 0)
           return HResultInvalidArg;

       // Creates a VT_R8 array, stores it even when null, and returns E_OUTOFMEMORY for null or
       // the lock result otherwise.
       tagSAFEARRAY* created = SafeArrayCreate(VtR8, uDims, pBound);
       *(tagSAFEARRAY**)safeArray = created;
       if (created == null)
           return HResultOutOfMemory;
       else
           return SafeArrayLock(created);
   }
   //--------------------------------------------



internal static int UnlockInt32SafeArray(ATL.ks* safeArray) {
    // Unlocks the held Int32 array without releasing it.
    return(SafeArrayUnlock(*(tagSAFEARRAY**)safeArray));
   }
   //--------------------------------------------



internal static int DestroyInt32SafeArrayData(ATL.ks* safeArray) {
        // Unlock, then destroy, then null only after both succeed. An empty holder gives 0.
        int hr = 0;
        tagSAFEARRAY* psa = *(tagSAFEARRAY**)safeArray;
        if (psa != null)
                {
                hr = SafeArrayUnlock(psa);
                if (hr >= 0)
                {
                hr = SafeArrayDestroy(*(tagSAFEARRAY**)safeArray);
                if (hr >= 0)
                *(tagSAFEARRAY**)safeArray = null;
                }
                }
                return (hr);
  }
  //--------------------------------------------



internal static int CreateInt32SafeArray(ATL.ks* safeArray, tagSAFEARRAYBOUND* pBound, uint uDims) {
     // E_FAIL if the holder is occupied; E_INVALIDARG for a null bound or zero dimensions.
     if (*(tagSAFEARRAY**)safeArray != null)
           return HResultFail;

       if(pBound == null || uDims == 0)
           return HResultInvalidArg;

       // Creates a VT_I4 array and leaves it locked on success, or returns E_OUTOFMEMORY when
       // creation yields null.
       tagSAFEARRAY* created = SafeArrayCreate(VtI4, uDims, pBound);
       *(tagSAFEARRAY**)safeArray = created;
       if (created == null)
           return HResultOutOfMemory;
       else
           return SafeArrayLock(created);
   }
   //--------------------------------------------



internal static std.cn* GetKvValue(std.kv* pair) {
// Returns the same address typed as std.cn.
return (std.cn*)pair;
  }
  //--------------------------------------------



internal static std.CComVariantAllocator* GetVariantVectorAllocator(std.CComVariantVector* vector) {
// Returns the vector's own address typed as its allocator, the same cast the range-move helpers
// make.
return (std.CComVariantAllocator*)vector;
    }
    //--------------------------------------------



internal static void MoveVariantRangeTagged(std.CComVariantVector* vector, ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest, std.bp tag) {
bty(_First, _Last, _Dest, (std.CComVariantAllocator*)vector);
   }
   //--------------------------------------------



internal static uint VariantVectorCapacity(std.CComVariantVector* vector) {
// Subtraction binds tighter than the shift, so this is (offset 8 − offset 0) / 16, the reserved
// byte span divided by the variant size. Example: slots 0x1000 and 0x1050 give 0x50 >> 4 = 5.
return (uint)(*(int*)((byte*)vector + 8) - *(int*)vector >> 4); }
   //--------------------------------------------



internal static uint VariantAllocatorMaxSize(std.CComVariantAllocator* allocator) {
// Same 268435455-element limit as VariantVectorMaxSize.
return 268435455u; }
   //--------------------------------------------



internal static int UnlockBstrSafeArray(ATL.ku* safeArray) {
// Unlocks the held BSTR array without releasing it.
return (SafeArrayUnlock(*(tagSAFEARRAY**)safeArray)); }
   //--------------------------------------------



internal static int DestroyBstrSafeArrayData(ATL.ku* safeArray) {
// Unlock, then destroy, then null only after both succeed. An empty holder returns 0.
int __result = 0; 
  tagSAFEARRAY* psa = *(tagSAFEARRAY**)safeArray;
  if (psa != null) {
                __result = SafeArrayUnlock(psa);
                if (__result >= 0)
                {
                    __result = SafeArrayDestroy(*(tagSAFEARRAY**)safeArray);
                    if (__result >= 0)
                        *(tagSAFEARRAY**)safeArray = null;
                }
            }
            return __result; 
               }
               //--------------------------------------------



internal static int CreateBstrSafeArray(ATL.ku* safeArray, tagSAFEARRAYBOUND* pBound, uint uDims) {
     // E_FAIL if the holder is occupied; E_INVALIDARG for a null bound or zero dimensions.
     if (*(tagSAFEARRAY**)safeArray != null)
           return HResultFail;

       if(pBound == null || uDims == 0)
           return HResultInvalidArg;

       // Creates a VT_BSTR array and leaves it locked on success, or returns E_OUTOFMEMORY when
       // creation yields null.
       tagSAFEARRAY* created = SafeArrayCreate(VtBstr, uDims, pBound);
       *(tagSAFEARRAY**)safeArray = created;
       if (created == null)
           return HResultOutOfMemory;
       else
           return SafeArrayLock(created);
   }
   //--------------------------------------------



internal static int LockDateSafeArray(ATL.kq* safeArray) {
// Adds a lock to the held array. Each lock needs a matching unlock before SafeArrayDestroy can
// succeed.
return SafeArrayLock(*(tagSAFEARRAY**)safeArray);
   }
   //--------------------------------------------



internal static ushort DateSafeArrayVarType(ATL.kq* safeArray) {
    // Returns the element type that CreateDateSafeArray passes to SafeArrayCreate. The holder
    // argument is not read.
    return VtDate;
    }
    //--------------------------------------------



internal static int LockDoubleSafeArray(ATL.kr* safeArray) {
// Adds a lock to the held double array.
return SafeArrayLock(*(tagSAFEARRAY**)safeArray);
   }
   //--------------------------------------------



internal static ushort DoubleSafeArrayVarType(ATL.kr* safeArray) {
    // Returns VT_R8, the element type used by CreateDoubleSafeArray. The holder is not read.
    return VtR8;
    }
    //--------------------------------------------



internal static int LockInt32SafeArray(ATL.ks* safeArray) {
// Adds a lock to the held Int32 array.
return SafeArrayLock(*(tagSAFEARRAY**)safeArray);
   }
   //--------------------------------------------



internal static ushort Int32SafeArrayVarType(ATL.ks* safeArray) {
    // Returns VT_I4, the element type used by CreateInt32SafeArray.
    return VtI4;
    }
    //--------------------------------------------



internal static std.CComVariantAllocator* GetVariantStorageAllocator(std.jw* storage) {
// Returns the storage address typed as its allocator, as GetVariantVectorAllocator does.
return (std.CComVariantAllocator*)storage;
    }
    //--------------------------------------------



internal static int LockBstrSafeArray(ATL.ku* safeArray) {
// Adds a lock to the held BSTR array.
return SafeArrayLock(*(tagSAFEARRAY**)safeArray);
   }
   //--------------------------------------------



internal static ushort BstrSafeArrayVarType(ATL.ku* safeArray) {
    // Returns VT_BSTR, the element type used by CreateBstrSafeArray.
    return VtBstr;
    }
//--------------------------------------------

    internal static string ReadWideStringOrNull(std.bq tag, char* _from_object) {
        // Same result as ReadWideString, but it takes the character pointer directly. The tag is
        // not used.
        if (_from_object == null)
		    return null;

        return new string(_from_object);
        }
        //--------------------------------------------



internal static std.ip* ExchangeRequestPointer(std.ip** _Val, std.ip** _New_val) {
		// Writes the pointer held in *_New_val into *_Val and returns the previous value.
		// *_New_val is left unchanged, so both slots then refer to the same node.
		std.ip* _Old_value = *_Val;
        *_Val = *_New_val;
		return _Old_value;
	    }
	    //--------------------------------------------



internal static std.CComVariantAllocator* MoveVariantAllocator(std.CComVariantAllocator* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.ji* ForwardJi(std.ji* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.ke* ConstructKe(std.ke* _Val, std._One_then_variadic_args_t tag, std.jj* _Val1, std._One_then_variadic_args_t* secondTag, std.ji* _Al) {
            // Only bzs runs, on the object viewed as std.jh. _Val1, the tags and the allocator are
            // not passed on.
            bzs((std.jh*)_Val);
            return (_Val);
        }
        //--------------------------------------------



internal static void DestroyString(std.jg* allocator, std.hv* _Ptr) {
            // The slot holds a character pointer placed 16 bytes after its CStringData header, so
            // the code steps back 16 bytes and releases the header. The slot's own memory is not
            // freed.
            ReleaseStringData((ATL.CStringData*)(*(byte**)_Ptr - 16));
        }
        //--------------------------------------------

        internal static void DestroyVariant(std.CComVariantAllocator* allocator, ATL.CComVariant* _Ptr) {
// Clears the variant in place; its 16 bytes are not freed.
VariantClear((tagVARIANT*)_Ptr);
        }
        //--------------------------------------------



internal static void AssignJobPointer(std.kf** _Obj, std.kf** _Val) {
*_Obj = *_Val; 
        }
        //--------------------------------------------



internal static std.kf* ExchangeJobPointer(std.kf** _Val, std.kf** _New_val) {
		// Returns the old node pointer after copying *_New_val into *_Val; the source slot keeps
		// its value.
		std.kf* _Old_value = *_Val; 
        *_Val = *_New_val;
		return _Old_value;
	    }
        //--------------------------------------------



internal static std.jh* MoveJh(std.jh* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static ATL.CComVariant* UnwrapVariantIterator(ATL.CComVariant** _It) {
        // Reads the raw variant pointer stored in the iterator slot.
        return  (*_It);
    }
    //--------------------------------------------


        
internal static void* DeleteString(std.hv* str, uint flags) {
   // The string data is always released first. The 12-byte holder is freed only when bit 0 of
   // flags is set. The same pointer is returned either way.
   ReleaseStringData((ATL.CStringData*)(*(byte**)str - 16));
   if ((flags & 1u) != 0u)   
           delete((void*)str, 12u);
   return (void*)str;
   }
   //--------------------------------------------



internal static void* DeleteVariant(ATL.CComVariant* variant, uint flags) {
// Same pattern for a 16-byte variant: it is always cleared, and freed only when bit 0 of flags is
// set.
VariantClear((tagVARIANT*)variant);
   if ((flags & 1u) != 0u)   
           delete((void*)variant, 16u);
   return (void*)variant;
   }
   //--------------------------------------------

internal static void DestroyStringHolder(std.hv* str) {
   // Releases the data through the header 16 bytes before the character pointer, as DestroyString
   // does.
   ReleaseStringData((ATL.CStringData*)(*(byte**)str - 16));
        }
        //--------------------------------------------



internal static void DestroyKg(std.kg* container) {
// Delegates to bzt with the container viewed as std.ia.
bzt((std.ia*)container);
   }
   //--------------------------------------------



internal static ATL.CComVariant* ReleaseVariantBackout(std.lh* backout) {
// Copies the end pointer (offset 4) over the start pointer (offset 0), which empties the recorded
// range so DestroyVariantBackout clears nothing. The variants built so far stay alive, and the end
// address is returned.
ATL.CComVariant* last = *(ATL.CComVariant**)((byte*)backout + 4);
   *(ATL.CComVariant**)backout = last;
   return last; 
    }
    //--------------------------------------------



internal static void DestroyVariantBackout(std.lh* backout) {
// Clears each variant from the start pointer up to the end pointer in 16-byte steps. These are the
// variants EmplaceVariantBackout built before the backout was released. Memory is not freed.
ATL.CComVariant* last = *(ATL.CComVariant**)((byte*)backout + 4);
   ATL.CComVariant* current = *(ATL.CComVariant**)backout;
   if (current != last) {
    do {
     VariantClear((tagVARIANT*)current);
     current = (ATL.CComVariant*)((byte*)current + 16);
    } while (current != last);
   }
   }
   //--------------------------------------------



internal static std.lh* InitVariantBackout(std.lh* backout, ATL.CComVariant* _Dest, std.CComVariantAllocator* _Al_) {
*(ATL.CComVariant**)backout = _Dest;
   *(ATL.CComVariant**)((byte*)backout + 4) = _Dest;
   *(std.CComVariantAllocator**)((byte*)backout + 8) = _Al_;
   // Start and end both point at _Dest, an empty range, and the allocator is stored at offset 8.
   return backout; }
   //--------------------------------------------



internal static std.ka* ConstructKa(std.ka* _Val, std._One_then_variadic_args_t tag, std.ji* _Al) {
            // As with ConstructKe, only bzs runs; the allocator is not used.
            bzs((std.jh*)_Val);
            return (_Val);
        }
        //--------------------------------------------



internal static std.ip** ForwardRequestPointer(std.ip** _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static void ReleaseJobPointer(std.kf** _Obj) {
   }
   //--------------------------------------------



internal static std.jj* ForwardJj(std.jj* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static void ReleaseRequestPointer(std.ip** _Obj) {
   }
   //--------------------------------------------



internal static std.kf** ForwardJobPointer(std.kf** _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static std.kf** MoveJobPointer(std.kf** _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.lr* ForwardLr(std.lr* _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static void DestroyLr(std.ji* allocator, std.lr* _Ptr) {
// Calls but on the element, with 0 as the second argument.
but(_Ptr, 0u);
        }
        //--------------------------------------------



internal static void EmplaceVariantBackout(std.lh* backout, ATL.CComVariant* _Val) {
// Copies _Val into the slot at the backout's end pointer, using the same VT_EMPTY-then-VariantCopy
// sequence as ConstructVariantCopy.
ATL.CComVariant* target = *(ATL.CComVariant**)((byte*)backout + 4);
                *(ushort*)target = VtEmpty;
                int hr = VariantCopy((tagVARIANT*)target, (tagVARIANT*)_Val);
                // The end pointer moves forward 16 bytes only after a successful copy. On failure
                // the slot becomes VT_ERROR and AtlThrow fires first, so the failed slot stays
                // outside the range that DestroyVariantBackout clears.
                if (hr < 0) {
                    *(ushort*)target = VtError;
                    *(int*)((byte*)target + 8) = hr;
                    AtlThrow(hr);
                }
*(ATL.CComVariant**)((byte*)backout + 4) = (ATL.CComVariant*)((byte*)target + 16);
            }
            //--------------------------------------------



internal static void EmplaceVariantBackoutCopy(std.lh* backout, ATL.CComVariant* _Val) {
// Same steps as EmplaceVariantBackout: copy into the end slot, then advance 16 bytes only on
// success.
ATL.CComVariant* target = *(ATL.CComVariant**)((byte*)backout + 4);
                *(ushort*)target = VtEmpty;
                int hr = VariantCopy((tagVARIANT*)target, (tagVARIANT*)_Val);
                if (hr < 0) {
                    *(ushort*)target = VtError;
                    *(int*)((byte*)target + 8) = hr;
                    AtlThrow(hr);
                }
*(ATL.CComVariant**)((byte*)backout + 4) = (ATL.CComVariant*)((byte*)target + 16);
            }
            //--------------------------------------------



internal static std.kf* ReleaseJobNode(std.lu* guard) {
// Hands the node at offset 4 to the caller and nulls the slot, so DestroyJobNodeGuard will no
// longer free it.
std.kf* node = *(std.kf**)((byte*)guard + 4);
   *(std.kf**)((byte*)guard + 4) = null;
   return node; }
   //--------------------------------------------



internal static std.ip* ReleaseRequestNode(std.lw* guard) {
// Hands over the request node and nulls the slot, so DestroyRequestNodeGuard skips it.
std.ip* node = *(std.ip**)((byte*)guard + 4);
   *(std.ip**)((byte*)guard + 4) = null;
   return node; }
   //--------------------------------------------



internal static void DestroyJobNodeGuard(std.lu* guard) {
// Frees the node with the 24-byte size that AllocateJobNodes uses for one node, but only if the
// node was not released.
void* _Ptr = *(void**)((byte*)guard + 4);
            if (_Ptr != null)
            delete(_Ptr, 24u);
        }
        //--------------------------------------------



internal static void DestroyRequestNodeGuard(std.lw* guard) {
// Frees with 28 bytes, the per-node size in AllocateRequestNodes, unless the node was released.
void* _Ptr = *(void**)((byte*)guard + 4);
            if (_Ptr != null)
            delete(_Ptr, 28u);
        }
        //--------------------------------------------



internal static std.jg* GetRequestAllocator(std.jm* pair) {
// Returns the same address typed as the request allocator.
return (std.jg*)pair;
    }
    //--------------------------------------------



internal static ATL.CComVariant* PassVariant(ATL.CComVariant* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static void ConstructVariantFromSource(std.CComVariantAllocator* allocator, ATL.CComVariant* _Ptr, ATL.CComVariant* _Val) {
    *(ushort*)_Ptr = VtEmpty;
    // Same VT_EMPTY, VariantCopy and VT_ERROR-on-failure steps as ConstructVariantCopy.
    int hr = VariantCopy((tagVARIANT*)_Ptr, (tagVARIANT*)_Val);
    if (hr < 0) {
    *(ushort*)_Ptr = VtError;
    *(int*)((byte*)_Ptr + 8) = hr;
    AtlThrow(hr);
    }
    }
    //--------------------------------------------



internal static std.kf* ExchangeJobPointer(std.kf** _Val, void** _New_val) {
		// Overload that takes the new value from an untyped pointer slot and casts it to std.kf*
		// before storing.
		std.kf* _Old_value = *_Val; 
        *_Val = (std.kf*)*_New_val;
		return _Old_value;
	    }
    //--------------------------------------------



internal static std.ip* ExchangeRequestPointer(std.ip** _Val, void** _New_val) {
		// Untyped-source overload that casts to std.ip* and returns the old pointer.
		std.ip* _Old_value = *_Val;
        *_Val = (std.ip*)*_New_val;
		return _Old_value;
	    }
	    //--------------------------------------------



internal static void AllocateJobNode(std.lu* guard) {
     *(std.kf**)((byte*)guard + 4) = null;
     // The node slot is nulled before allocating, so if AllocateJobNodes does not return, the
     // guard still holds null and DestroyJobNodeGuard deletes nothing. The allocator comes from
     // offset 0, which InitJobNodeGuard writes.
     std.ji* allocator = *(std.ji**)guard;
     *(std.kf**)((byte*)guard + 4) = AllocateJobNodes(allocator, 1u);
   }
   //--------------------------------------------



internal static std.lu* InitJobNodeGuard(std.lu* guard, std.ji* _Al) {
   *(std.ji**)guard = _Al;
   *(std.kf**)((byte*)guard + 4) = null;
   // Stores the allocator at offset 0 and a null node at offset 4, the layout that
   // AllocateJobNode, ReleaseJobNode and DestroyJobNodeGuard read.
   return guard; }
   //--------------------------------------------



internal static void AllocateRequestNode(std.lw* guard) {
     *(std.ip**)((byte*)guard + 4) = null;
     // Same null-then-allocate order as AllocateJobNode, for a single 28-byte request node.
     std.jg* allocator = *(std.jg**)guard;
     *(std.ip**)((byte*)guard + 4) = AllocateRequestNodes(allocator, 1u);
   }
   //--------------------------------------------



internal static std.lw* InitRequestNodeGuard(std.lw* guard, std.jg* _Al) {
        *(std.jg**)guard = _Al;
       *(std.ip**)((byte*)guard + 4) = null;
       // Stores the allocator at offset 0 and a null node at offset 4 for the request guard.
       return guard;
    }
    //--------------------------------------------



internal static std.ip* AllocateRequestNodes(std.jg* allocator, uint _Count) {
// 153391689 is the largest count whose size at 28 bytes each fits in 32 bits (153391689 × 28 =
// 4294967292). Beyond it bhd is called. The size-based allocation path matches AllocateJobNodes.
if (_Count > 153391689u)      bhd();
            uint _Get_size = _Count * 28u;

            void* block;
            if (_Get_size >= 4096u) {
                block = bdb(_Get_size);
            }
            else if (_Get_size != 0u) {
                block = @new(_Get_size);
            }
            else {
                block = null;
            }
            return (std.ip*)block;
        }
        //--------------------------------------------



internal static void AssignRequestPointer(std.ip** _Obj, std.ip** _Val) {
*_Obj = *_Val; 
        }
        //--------------------------------------------



internal static std.lr* MoveLr(std.lr* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------

internal static void StoreJobPointer(std.kf** _Obj, std.kf** _Val) {
*_Obj = *_Val; 
        }
        //--------------------------------------------

        internal static EldarelPluginBase.RequestsForTopic* AssignRequestsForTopic(EldarelPluginBase.RequestsForTopic* _Left, EldarelPluginBase.RequestsForTopic* _Right) {
            // Delegates assignment to cai with both objects viewed as std.kg, then returns the
            // left operand.
            cai((std.kg*)_Left, (std.kg*)_Right);
            return _Left;
        }
        //--------------------------------------------



internal static std.jg* CopyRequestAllocator(std.jg* allocator, std.jg* _Al) {
// Returns the target unchanged; nothing is read from _Al.
return allocator; }
   //--------------------------------------------



internal static std.ip** MoveRequestPointer(std.ip** _Val) {
        return  _Val;
    }
    //--------------------------------------------



internal static void ConstructLr(std.ji* allocator, std.lr* _Ptr, std.lr* _Args) {
// Delegates construction to bvu with the destination and source pointers.
bvu(_Ptr, _Args);
        }
        //--------------------------------------------



internal static std.kf** JobPointerAddressOf(std.kf** _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static void StoreRequestPointer(std.ip** _Obj, std.ip** _Val) {
*_Obj = *_Val; 
        }
        //--------------------------------------------



internal static std.ip** RequestPointerAddressOf(std.ip** _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.jg* ForwardRequestAllocator(std.jg* _Arg) {
        return  _Arg;
    }
    //--------------------------------------------



internal static std.kv* ConstructKv(std.kv* pair, std._One_then_variadic_args_t tag, std.cn* _Val1, std._One_then_variadic_args_t* secondTag, std.jg* _Al) {
        // Only cao runs, on the pair viewed as std.iq. _Val1, the tags and the allocator are not
        // used.
        cao((std.iq*)pair);
        return pair;
    }
    //--------------------------------------------



internal static std.jm* ConstructJm(std.jm* pair, std._One_then_variadic_args_t tag, std.jg* _Val1) {
        // Only cao runs, on the pair viewed as std.iq; _Val1 is not used.
        cao((std.iq*)pair);
        return pair;
    }
    //--------------------------------------------



internal static std.hv* StringAddressOf(std.hv* _Arg) {
return _Arg; 
  }
  //--------------------------------------------
internal static int GetSafeArrayVarType(tagSAFEARRAY* psaArray, ushort* pvtType) {
     // A failure from SafeArrayGetVartype is returned as is, leaving *pvtType as that call left
     // it.
     int retVal = SafeArrayGetVartype(psaArray, pvtType);
      if (retVal < 0)
          return retVal;

      // When the reported type is VT_UNKNOWN, the code reads the fFeatures word at offset 2 of the
      // SAFEARRAY. If both FADF_HAVEIID and FADF_DISPATCH are set, the type becomes VT_DISPATCH.
      // Example: fFeatures 0x440 turns VT_UNKNOWN into VT_DISPATCH, while 0x040 alone leaves it
      // VT_UNKNOWN.
      if (pvtType != null && *pvtType == VtUnknown && psaArray != null)
      {
          ushort fFeatureBitmask = *(ushort*)((byte*)psaArray + 2);

          if ((fFeatureBitmask & FadfHaveIid) != 0 && (fFeatureBitmask & FadfDispatch) != 0)
              *pvtType = VtDispatch;
      }

      return retVal;
   }
   //--------------------------------------------



internal static int FormatWideString(char* pszBuffer, uint nLength, char* pszFormat, sbyte* args) {
 // Formats into pszBuffer, which holds nLength characters, using the current stdio option flags
 // with one more bit set. Any negative result is reported as -1; otherwise the number of
 // characters written is returned.
 int _Result = __stdio_common_vswprintf_s(
      (ulong)(*(long*)__local_stdio_printf_options() | 4L),
      pszBuffer, nLength, pszFormat, null, args);
  return _Result < 0 ? -1 : _Result;
  }
  //--------------------------------------------



internal static int CountFormattedWideChars(char* pszFormat, sbyte* args) {
 // With a null buffer and zero length nothing is written and only the needed character count is
 // returned, or -1 on error. That count excludes the terminating null.
 int _Result = __stdio_common_vswprintf(
      (ulong)(*(long*)__local_stdio_printf_options() | 6L),
      null, 0u, pszFormat, null, args);
  return _Result < 0 ? -1 : _Result;
   }
   //--------------------------------------------



internal static ATL.CComSafeArrayBound* InitSafeArrayBound(ATL.CComSafeArrayBound* bound, uint ulCount, int lLowerBound) {
  *(int*)bound = (int)ulCount;
   *(int*)((byte*)bound + 4) = lLowerBound;
   // The element count sits at offset 0 and the lower bound at offset 4, matching the
   // SAFEARRAYBOUND layout.
   return bound; 
   }
   //--------------------------------------------



internal static ATL.CComVariant* InitVariant(ATL.CComVariant* variant, ATL.CComVariant* varSrc) {
 *(ushort*)variant = VtEmpty;
      // Same failure handling as ConstructVariantCopy. On success the variant holds a VariantCopy
      // of varSrc and is returned.
      int hRes = VariantCopy((tagVARIANT*)variant, (tagVARIANT*)varSrc);
      if (hRes < 0)
      {
          *(ushort*)variant = VtError;
          *(int*)((byte*)variant + 8) = hRes;
          AtlThrow(hRes);
      }
      return variant; 
      }
      //--------------------------------------------



internal static void ThrowOutOfMemory() {
 // Throws E_OUTOFMEMORY through AtlThrow.
 AtlThrow(HResultOutOfMemory); }
   //--------------------------------------------



internal static void CopyChars(sbyte* pchDest, uint nDestLen, sbyte* pchSrc, int nChars) {
   // Forwards to bxj with the destination size and the character count cast to uint, so a negative
   // nChars becomes a very large count.
   bxj((void*)pchDest, nDestLen, (void*)pchSrc, (uint)nChars);
   }
   //--------------------------------------------



internal static ATL.jz* CopyAnsiString(ATL.jz* str, ATL.jz* strSrc) {
// Steps back 16 bytes from the source's character pointer to its CStringData header and passes
// that header to bwm. It then stores the character pointer 16 bytes past the header bwm returns.
ATL.CStringData* pSrcData = (ATL.CStringData*)(*(byte**)strSrc - 16);
   *(byte**)str = (byte*)bwm(pSrcData) + 16;
   return str; 
   }
   //--------------------------------------------



internal static ATL.il* CopyWideString(ATL.il* str, ATL.il* strSrc) {
// Same 16-byte header arithmetic, for the wide-character string.
ATL.CStringData* pSrcData = bwm((ATL.CStringData*)(*(byte**)strSrc - 16));

   *(byte**)str = (byte*)pSrcData + 16;
   return str; 
   }
   //--------------------------------------------



internal static void AttachStringData(ATL.jz* str, ATL.CStringData* pData) {
    *(byte**)str = (byte*)pData + 16;
    }
    //--------------------------------------------

internal static ATL.CComVariant* InitVariant(ATL.CComVariant* variant, int nSrc, ushort vtSrc) {
// Only VT_I4 and VT_INT are accepted, and the value is stored as a 32-bit int at offset 8. Any
// other tag leaves the variant as VT_ERROR holding E_INVALIDARG and throws. Example: vtSrc 22 with
// nSrc 7 gives a VT_INT variant holding 7.
switch (vtSrc)
      {
      case VtI4:
      case VtInt:
          break;
      default:
          {
          *(ushort*)variant = VtError;
          *(int*)((byte*)variant + 8) = HResultInvalidArg;
          AtlThrow(HResultInvalidArg);
          }
          break;
      }

      *(ushort*)variant = vtSrc;
      *(int*)((byte*)variant + 8) = nSrc;
      return variant; 
      }
      //--------------------------------------------



internal static ATL.CComVariant* InitVariant(ATL.CComVariant* variant, ATL.CComBSTR* bstrSrc) {
 *(ushort*)variant = VtEmpty;
      // The variant is marked VT_EMPTY before bwz fills it from bstrSrc.
      bwz(variant, bstrSrc); 
      return variant; 
      }
      //--------------------------------------------

internal static uint GetFixedValue() {
return 3u;
        }
        //--------------------------------------------



internal static ATL._ATL_SAFE_ALLOCA_IMPL.mk* InitAllocaList(ATL._ATL_SAFE_ALLOCA_IMPL.mk* _Ptr) {
        *(void**)_Ptr = null;
        // The list head starts null.
        return (_Ptr) ;
        }
        //--------------------------------------------



internal static void FreeMemory(void* p) {
// Releases p with the C runtime free.
free(p); }
   //--------------------------------------------



internal static ATL.CComBSTR* InitBstrFromAnsi(ATL.CComBSTR* bstr, sbyte* pSrc) {
 // A null source leaves the BSTR null. Otherwise A2WBSTR converts the whole null-terminated ANSI
 // string (length -1) to a new BSTR, and a null result throws E_OUTOFMEMORY.
 if( pSrc != null )
      {
          char* m_str = A2WBSTR( pSrc,  - 1);
          *(char**)bstr = m_str;
          if( m_str == null )
          {
              AtlThrow(HResultOutOfMemory);   
              *(char**)bstr = null;
          }
      }
      else
      {
          *(char**)bstr = null;
      }

      return bstr; 
      }
      //--------------------------------------------



internal static bool BstrEquals(ATL.CComBSTR* bstr, ATL.CComBSTR* bstrSrc) {
// Calls VarBstrCmp with the user default locale and no flags, so equality follows that locale's
// comparison. The result is true only for VARCMP_EQ; any other return gives false.
return VarBstrCmp(*(char**)bstr, *(char**)bstrSrc, LocaleUserDefault, 0u) == VarCmpEq; }
   //--------------------------------------------
}
}
