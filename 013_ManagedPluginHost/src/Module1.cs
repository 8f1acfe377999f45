/*
 * Low-level helpers that let managed code work with native ATL and standard-library data laid out
 * in raw memory, read and written through fixed byte offsets on 32-bit pointers. The wide strings
 * store a pointer to their characters, which sit 0x10 bytes past a shared header, and the header
 * is reached again by stepping back that distance before any release or clone. The vectors keep
 * the first element, the end of used space and the end of capacity at offsets 0, 4 and 8, and
 * appends either construct in spare capacity or go through a reallocation path. The checked
 * arithmetic helpers report overflow as negative HRESULTs, and the copy helpers follow CRT
 * conventions. The VARIANT readers validate the type tag and then turn boxed values into typed
 * managed arrays, throwing ArgumentException when a type does not match.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using MiroZa.quaviRel.Trading;
using ATL;

internal partial class Module1
{
    // Methods
    internal static unsafe void DestroyCStringW(CStringW* self)
    {
        // The stored value is the character pointer, so subtracting 0x10 (the header size that
        // GetStringDataChars adds) recovers the header before it is released.
        ReleaseStringData((CStringData*)((*(int*)self) - 0x10));
    }

    /// <summary>
    /// Writes hr into the first int of the exception object and returns the same pointer so the
    /// call can be chained.
    /// </summary>
    internal static unsafe CAtlException* InitAtlException(CAtlException* self, int hr)
    {
        *(int*)self = hr;
        return self;
    }

    internal static unsafe void* GetStringDataChars(CStringData* self)
    {
        // Characters start right after the 0x10-byte header; AttachSimpleStringWData and the
        // destroy helpers rely on this same distance.
        return ((void*)(((ulong)self) + 0x10));
    }

    internal static unsafe void AttachSimpleStringWData(CSimpleStringW* self, CStringData* pData)
    {
        *(int*)self = (((int)pData) + 0x10);
    }

    internal static unsafe void* Win32HeapAllocate(CWin32Heap* self, uint nBytes)
    {
        // The heap handle is read from offset 4 of the heap wrapper; HeapFree and HeapSize below
        // use the same field.
        return HeapAlloc(*(int*)(((ulong)self) + ((ulong)4L)), 0, nBytes);
    }

    internal static unsafe void Win32HeapFree(CWin32Heap* self, void* p)
    {
        // A null pointer is skipped so freeing nothing never reaches HeapFree.
        if (p != null)
        {
            HeapFree(*(int*)(((ulong)self) + ((ulong)4L)), 0, p);
        }
    }

    internal static unsafe uint Win32HeapGetSize(CWin32Heap* self, void* p)
    {
        return HeapSize(*(int*)(((ulong)self) + ((ulong)4L)), 0, p);
    }

    internal static unsafe int MultiplyUInt32Checked(uint* piResult, uint iLeft, uint iRight)
    {
        // Widening to 64 bits keeps the full product, e.g. 65536 * 65536 = 4294967296, which
        // exceeds 0xffffffff and returns failure without writing *piResult.
        ulong product = ((ulong)iLeft) * ((ulong)iRight);
        if (product > 0xffffffffL)
        {
            return -2147024362;
        }
        *piResult = (uint)product;
        return 0;
    }

    internal static unsafe int AddUInt32Checked(uint* ptResult, uint tLeft, uint tRight)
    {
        // Checks the headroom before adding so the unsigned sum cannot wrap; e.g. tLeft =
        // 0xFFFFFFF0 leaves 15, so tRight = 16 fails.
        if ((uint.MaxValue - tLeft) < tRight)
        {
            return -2147024362;
        }
        *(int*)ptResult = (int)(tLeft + tRight);
        return 0;
    }

    internal static unsafe int AddInt32Checked(int* ptResult, int tLeft, int tRight)
    {
        // Rejects sums that would pass int.MaxValue; on failure *ptResult is left unchanged.
        if ((int.MaxValue - tLeft) < tRight)
        {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static int AlignUp(int n, uint nAlign)
    {
        // Rounds n up to a multiple of nAlign, and the mask only works when nAlign is a power of
        // two; e.g. n = 13, nAlign = 8 gives 20 & ~7 = 16.
        return (((((int)nAlign) + n) - 1) & ~(((int)nAlign) - 1));
    }

    internal static unsafe int MultiplyUInt32Checked2(uint* piResult, uint iLeft, uint iRight)
    {
        ulong product = ((ulong)iLeft) * ((ulong)iRight);
        if (product > 0xffffffffL)
        {
            return -2147024362;
        }
        *piResult = (uint)product;
        return 0;
    }

    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint result;
        // Values that are zero or negative as int are already HRESULT-shaped and pass through
        // unchanged.
        if (((int)x) <= 0)
        {
            result = x;
        }
        else
        {
            // Keeps the low 16 bits as the code and ORs in 0x80070000, so x = 5 becomes
            // 0x80070005.
            result = ((x & 0xffffu) | 2147942400u);
        }
        return ((int)result);
    }

    internal static unsafe int AddUInt32Checked2(uint* ptResult, uint tLeft, uint tRight)
    {
        if ((uint.MaxValue - tLeft) < tRight)
        {
            return -2147024362;
        }
        *(int*)ptResult = (int)(tLeft + tRight);
        return 0;
    }

    internal static unsafe IAtlStringMgr* AsStringMgrInterface(CAtlStringMgr* self)
    {
        return (IAtlStringMgr*)self;
    }

    /// <summary>
    /// Lays out the shared empty string: manager pointer at 0 cleared, ints at 4 and 8 zeroed, int
    /// at 12 set to 2, and the two chars at 16 and 18 zeroed, so the character area (offset 0x10)
    /// reads as an empty terminated string.
    /// </summary>
    internal static unsafe CNilStringData* InitNilStringData(CNilStringData* self)
    {
        *(int*)self = 0;
        *(int*)(((ulong)self) + ((ulong)12L)) = 2;
        *(int*)(((ulong)self) + ((ulong)4L)) = 0;
        *(int*)(((ulong)self) + ((ulong)8L)) = 0;
        *(short*)(((ulong)self) + ((ulong)16L)) = 0;
        *(short*)(((ulong)self) + ((ulong)18L)) = 0;
        return self;
    }

    /// <summary>
    /// Stores the manager pointer in the first field, which InitNilStringData left as zero.
    /// </summary>
    internal static unsafe void SetNilStringDataManager(CNilStringData* self, IAtlStringMgr* pMgr)
    {
        *(int*)self = (int)pMgr;
    }

    internal static unsafe void bjv(CAtlStringMgr* self)
    {
    }

    internal static void bjw()
    {
    }

    internal static unsafe IAtlStringMgr* GetDefaultStringManager()
    {
        return bjx();
    }

    internal static unsafe CStringData* GetSimpleStringWData(CSimpleStringW* self)
    {
        // Same 0x10 step back from the character pointer as DestroyCStringW.
        return (CStringData*)((*(int*)self) - 0x10);
    }

    internal static unsafe void DestroySimpleStringW(CSimpleStringW* self)
    {
        ReleaseStringData((CStringData*)((*(int*)self) - 0x10));
    }

    /// <summary>
    /// The object keeps a BSTR at offset 8; bit 0 of flags additionally frees the 12-byte object
    /// itself, and without it only the string is released.
    /// </summary>
    internal static unsafe void* SymbolSelectPP_DeletingDestructor(SymbolSelectPP* self, uint flags)
    {
        SysFreeString(*(int*)(((ulong)self) + ((ulong)8L)));
        if ((flags & 1) != 0)
        {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }

    internal static unsafe void SymbolSelectPP_Destruct(SymbolSelectPP* self)
    {
        SysFreeString(*(int*)(((ulong)self) + ((ulong)8L)));
    }

    /// <summary>
    /// A null out-pointer returns a failure HRESULT; otherwise the caller receives an independent
    /// copy, or null when no string is held, and owns it.
    /// </summary>
    internal static unsafe int SymbolSelectPP_GetString(SymbolSelectPP* self, char** str)
    {
        if (str == null)
        {
            return -2147467261;
        }
        *(int*)str = (int)CopyBStr((CComBSTR*)(((ulong)self) + ((ulong)8L)));
        return 0;
    }

    /// <summary>
    /// Always reports success; an allocation failure inside AssignBStrFromChars throws instead of
    /// returning a code.
    /// </summary>
    internal static unsafe int SymbolSelectPP_SetString(SymbolSelectPP* self, char* str)
    {
        AssignBStrFromChars((CComBSTR*)(((ulong)self) + ((ulong)8L)), str);
        return 0;
    }

    /// <summary>
    /// Same layout and release order as the SymbolSelectPP destructor: the BSTR at offset 8 is
    /// freed first, and the 12-byte object only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* ConnectionPP_DeletingDestructor(ConnectionPP* self, uint flags)
    {
        SysFreeString(*(int*)(((ulong)self) + ((ulong)8L)));
        if ((flags & 1) != 0)
        {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }

    internal static unsafe void ConnectionPP_Destruct(ConnectionPP* self)
    {
        SysFreeString(*(int*)(((ulong)self) + ((ulong)8L)));
    }

    /// <summary>
    /// Follows the same contract as SymbolSelectPP_GetString: failure on a null out-pointer,
    /// otherwise a caller-owned copy.
    /// </summary>
    internal static unsafe int ConnectionPP_GetString(ConnectionPP* self, char** str)
    {
        if (str == null)
        {
            return -2147467261;
        }
        *(int*)str = (int)CopyBStr((CComBSTR*)(((ulong)self) + ((ulong)8L)));
        return 0;
    }

    internal static unsafe int ConnectionPP_SetString(ConnectionPP* self, char* str)
    {
        AssignBStrFromChars((CComBSTR*)(((ulong)self) + ((ulong)8L)), str);
        return 0;
    }

    internal static unsafe CComBSTR* AssignBStrFromChars(CComBSTR* self, char* pSrc)
    {
        // Assigning the string that is already held returns early; freeing it first would leave
        // the copy reading freed memory.
        uint current = (uint)(*(int*)self);
        if (pSrc == ((void*)current))
        {
            return self;
        }
        SysFreeString(current);
        if (pSrc != null)
        {
            // The new pointer is stored before the null check, so on allocation failure the field
            // is null rather than pointing to the freed string.
            char* copy = SysAllocString(pSrc);
            *(int*)self = (int)copy;
            if (copy != null)
            {
                return self;
            }
            AtlThrow(-2147024882);
        }
        *(int*)self = 0;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBStrNull(CComBSTR* self)
    {
        return ((long)(*(int*)self) == 0);
    }

    internal static unsafe char* CopyBStr(CComBSTR* self)
    {
        uint source = (uint)(*(int*)self);
        if (source == 0)
        {
            return null;
        }
        // Copying by byte length keeps the exact size, including any embedded zero characters,
        // rather than stopping at the first terminator.
        uint length = SysStringByteLen(source);
        return (char*)SysAllocStringByteLen((char*)source, length);
    }

    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        byte* left = (byte*)rguid1;
        byte* right = (byte*)rguid2;
        // Compares all 16 bytes one by one and returns 0 at the first mismatch, 1 if none differ.
        for (uint remaining = 0x10; remaining > 0; remaining--)
        {
            if (*left != *right)
            {
                return 0;
            }
            left++;
            right++;
        }
        return 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GuidEquals(_GUID* guidOne, _GUID* guidOther)
    {
        return (IsEqualGUID(guidOne, guidOther) != 0);
    }

    internal static unsafe IUnknown* bky(IUnknown* self)
    {
        return self;
    }

    internal static unsafe void DestroyBStr(CComBSTR* self)
    {
        SysFreeString(*(int*)self);
    }

    internal static unsafe CComBSTR* InitEmptyBStr(CComBSTR* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe void blb(std.ca* self)
    {
        blc(self);
    }

    /// <summary>
    /// A zero size succeeds before any pointer check, so null buffers are accepted when nothing is
    /// copied; memmove makes overlapping ranges valid.
    /// </summary>
    internal static unsafe int SecureMemoryCopy(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return 0;
        }
        // Each failure sets errno, calls the CRT invalid-parameter handler and returns the same
        // code that was put in errno.
        if (_Destination == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        if (_Source == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        // A source larger than the destination is refused outright rather than truncated.
        if (_DestinationSize < _SourceSize)
        {
            *(int*)_errno() = 0x22;
            _invalid_parameter_noinfo();
            return 0x22;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal static unsafe std.EmptyTuple* aux(std.EmptyTuple* self)
    {
        return self;
    }

    internal static unsafe void blf(std.fy* self)
    {
        bgg((std.du*)self);
    }

    internal static unsafe uint blg(std.cm* allocator)
    {
        return 178956970u;
    }

    /// <summary>
    /// Packs a pointer at offset 0 and a bool at offset 4.
    /// </summary>
    internal static unsafe std.fv* ConstructPointerBoolPair(std.fv* self, std.di** _Val1, bool* _Val2)
    {
        *(int*)self = *(int*)_Val1;
        *(bool*)(((ulong)self) + ((ulong)4L)) = *_Val2;
        return self;
    }

    internal static unsafe std.CStringWRefTuple* ConstructCStringWRefTuple(std.CStringWRefTuple* self, CStringW* h)
    {
        *(int*)self = (int)h;
        return self;
    }

    internal static unsafe std.EmptyTuple* blj(std.EmptyTuple* self)
    {
        return self;
    }

    internal static unsafe std.fv* ConstructPointerBoolPair2(std.fv* self, std.di** _Val1, bool* _Val2)
    {
        *(int*)self = *(int*)_Val1;
        *(bool*)(((ulong)self) + ((ulong)4L)) = *_Val2;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LessCStringW(std.cn* self, CStringW* _Left, CStringW* _Right)
    {
        // Passes the right string's raw character buffer, and CompareCStringW's negative result
        // means the left string orders first.
        char* right = (char*)(*(int*)_Right);
        return (CompareCStringW(_Left, right) < 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CStringWLessThan(CStringW* str1, CStringW* str2)
    {
        char* other = (char*)(*(int*)str2);
        return (CompareCStringW(str1, other) < 0);
    }

    /// <summary>
    /// Returns the address it was given, adding no copy.
    /// </summary>
    internal static unsafe bool* ForwardBool(bool* _Arg)
    {
        return &(*_Arg);
    }

    internal static unsafe std.CStringWRefTuple* ConstructCStringWRefTuple2(std.CStringWRefTuple* self, CStringW* _This_arg)
    {
        *(int*)self = (int)_This_arg;
        return self;
    }

    internal static unsafe std.piecewise_construct_t* ForwardPiecewiseConstruct(std.piecewise_construct_t* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.CStringWRefTuple* ForwardCStringWRefTuple(std.CStringWRefTuple* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.EmptyTuple* ForwardEmptyTuple(std.EmptyTuple* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.di** blu(std.di** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.CStringWRefTuple* ConstructCStringWRefTupleExact(std.CStringWRefTuple* self, std._Exact_args_t tag, CStringW* _This_arg)
    {
        *(int*)self = (int)_This_arg;
        return self;
    }

    internal static unsafe std.EmptyTuple* ConstructEmptyTuple(std.EmptyTuple* self, std._Exact_args_t tag)
    {
        return self;
    }

    internal static unsafe std.gc* blz(std.gc* self, CStringW* _Arg)
    {
        *(int*)self = (int)_Arg;
        return self;
    }

    internal static unsafe std.CStringWRefTuple* ForwardCStringWRefTuple2(std.CStringWRefTuple* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The tuple holds a single pointer to a CStringW, which is returned directly.
    /// </summary>
    internal static unsafe CStringW* GetCStringWRefTupleItem(std.CStringWRefTuple* _Tuple)
    {
        return (CStringW*)(*(int*)_Tuple);
    }

    /// <summary>
    /// Placement form: ignores size and constructs at the caller's address.
    /// </summary>
    internal static unsafe void* @new(uint size, void* _Where, j.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Ordinal comparison by character code, stopping at the first difference; "ab" vs "abc"
    /// reaches 0 against 'c' and returns -1.
    /// </summary>
    internal static unsafe int CompareWideStrings(char* pszA, char* pszB)
    {
        while (true)
        {
            char left = *pszA;
            char right = *pszB;
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
            // Checked only after the characters were found equal, so both strings end here
            // together.
            if (left == 0)
            {
                return 0;
            }
            pszA++;
            pszB++;
        }
    }

    /// <summary>
    /// Only tests for null; nMaxLength is not used.
    /// </summary>
    internal static unsafe int IsNonNullWidePointer(char* psz, uint nMaxLength)
    {
        return (psz == null) ? 0 : 1;
    }

    internal static unsafe char* GetSimpleStringWChars(CSimpleStringW* self)
    {
        return (char*)(*(int*)self);
    }

    internal static unsafe int SecureMemoryCopy2(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        if (_Source == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        if (_DestinationSize < _SourceSize)
        {
            *(int*)_errno() = 0x22;
            _invalid_parameter_noinfo();
            return 0x22;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Builds an empty string bound to the manager returned by bjx.
    /// </summary>
    internal static unsafe CStringW* ConstructCStringW(CStringW* self)
    {
        IAtlStringMgr* manager = bjx();
        ConstructSimpleStringW((CSimpleStringW*)self, manager);
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsVersionValid(Versioning.Version* self)
    {
        // ulong.MaxValue marks a version that is not valid; the comparison operators below use the
        // same sentinel.
        return (GetVersionNumber(self) != ulong.MaxValue);
    }

    internal static unsafe ushort ParseCStringWUInt16(CStringW* value)
    {
        // _wtoi's int result is truncated to 16 bits, so "70000" yields 70000 mod 65536 = 4464.
        return (ushort)_wtoi(*(int*)value);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VersionLessThan(Versioning.Version* left, Versioning.Version* right)
    {
        // Two invalid versions are never less than each other.
        if ((GetVersionNumber(left) == ulong.MaxValue) && (GetVersionNumber(right) == ulong.MaxValue))
        {
            return false;
        }
        // When exactly one side is valid, the invalid one orders first: an invalid left against a
        // valid right returns true.
        if ((GetVersionNumber(left) != ulong.MaxValue) != (GetVersionNumber(right) != ulong.MaxValue))
        {
            return (GetVersionNumber(right) != ulong.MaxValue);
        }
        return (GetVersionNumber(left) < GetVersionNumber(right));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VersionEquals(Versioning.Version* left, Versioning.Version* right)
    {
        // Equal only when both sides share validity and number; two invalid versions compare
        // equal.
        return (((GetVersionNumber(left) != ulong.MaxValue) == (GetVersionNumber(right) != ulong.MaxValue)) && (GetVersionNumber(left) == GetVersionNumber(right)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VersionNotEquals(Versioning.Version* left, Versioning.Version* right)
    {
        return !(((GetVersionNumber(left) != ulong.MaxValue) == (GetVersionNumber(right) != ulong.MaxValue)) && (GetVersionNumber(left) == GetVersionNumber(right)));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VersionGreaterThan(Versioning.Version* left, Versioning.Version* right)
    {
        // Mirrors VersionLessThan: a valid version is greater than an invalid one, and two invalid
        // ones are not greater.
        if ((GetVersionNumber(left) == ulong.MaxValue) && (GetVersionNumber(right) == ulong.MaxValue))
        {
            return false;
        }
        if ((GetVersionNumber(left) != ulong.MaxValue) != (GetVersionNumber(right) != ulong.MaxValue))
        {
            return (GetVersionNumber(left) != ulong.MaxValue);
        }
        return (GetVersionNumber(left) > GetVersionNumber(right));
    }

    /// <summary>
    /// Unchecked indexing over 4-byte elements; _Pos must be below CStringWVectorSize.
    /// </summary>
    internal static unsafe CStringW* CStringWVectorAt(std.CStringWVector* self, uint _Pos)
    {
        return (CStringW*)(((int)(_Pos * 4u)) + *(int*)self);
    }

    internal static unsafe uint CStringWVectorSize(std.CStringWVector* self)
    {
        // Element count is the byte distance between the used end (offset 4) and the start (offset
        // 0) divided by the 4-byte element size.
        return (uint)((((*(int*)(((ulong)self) + ((ulong)4L))) - *(int*)self) / 4));
    }

    internal static unsafe void CStringWVectorPushBack(std.CStringWVector* self, CStringW* _Val)
    {
        CStringWVectorEmplaceBack(self, _Val);
    }

    internal static unsafe CStringW* CStringWVectorEmplaceBack(std.CStringWVector* self, CStringW* h)
    {
        uint last = (uint)(*(int*)(((ulong)self) + ((ulong)4L)));
        // Capacity is full when the used end equals the capacity end at offset 8; only then is
        // reallocation needed.
        if ((int)last != *(int*)(((ulong)self) + ((ulong)8L)))
        {
            return CStringWVectorEmplaceBackWithUnusedCapacity(self, h);
        }
        return CStringWVectorEmplaceReallocate(self, (int)last, h);
    }

    internal static unsafe CStringW* CStringWVectorEmplaceBackWithUnusedCapacity(std.CStringWVector* self, CStringW* h)
    {
        CStringW* slot = (CStringW*)(*(int*)(((ulong)self) + ((ulong)4L)));
        // The new slot receives a cloned header from the source string and stores its character
        // pointer, 0x10 past that header.
        CStringData* data = CloneStringData((CStringData*)((*(int*)h) - 0x10));
        *(int*)slot = (((int)data) + 0x10);
        // The used end advances by one 4-byte element, and the slot that was just filled is
        // returned.
        int last = *(int*)(((ulong)self) + ((ulong)4L));
        *(int*)(((ulong)self) + ((ulong)4L)) = last + 4;
        return (CStringW*)last;
    }

    internal static unsafe CStringW* ConstructCStringW(CStringW* self, IAtlStringMgr* pStringMgr)
    {
        ConstructSimpleStringW((CSimpleStringW*)self, pStringMgr);
        return self;
    }

    internal static unsafe CStringW* ConstructCStringW(CStringW* self, char* pch, int nLength, IAtlStringMgr* pStringMgr)
    {
        ConstructSimpleStringW((CSimpleStringW*)self, pch, nLength, pStringMgr);
        return self;
    }

    internal static unsafe CStringW* ForwardCStringW(CStringW* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same clone-then-offset pattern as the vector append, writing into caller-provided storage.
    /// </summary>
    internal static unsafe void ConstructCStringWCopy(std.cp* allocator, CStringW* _Ptr, CStringW* source)
    {
        CStringData* data = CloneStringData((CStringData*)((*(int*)source) - 0x10));
        *(int*)_Ptr = (((int)data) + 0x10);
    }

    internal static int AddInt32OrThrow(int tLeft, int tRight)
    {
        int sum = 0;
        // The sum is kept only when it fits below int.MaxValue; otherwise AtlThrow is called with
        // a failure code.
        if ((int.MaxValue - tLeft) >= tRight)
        {
            sum = tLeft + tRight;
        }
        else
        {
            AtlThrow(-2147024362);
        }
        return sum;
    }

    /// <summary>
    /// Returns how many leading characters contain none from pszSet; e.g. "abc;d" with ";" gives 3.
    /// </summary>
    internal static unsafe int WideStringSpanExcluding(char* pszBlock, char* pszSet)
    {
        return (int)wcscspn(pszBlock, pszSet);
    }

    /// <summary>
    /// Returns how many leading characters all come from pszSet; e.g. "  x" with " " gives 2.
    /// </summary>
    internal static unsafe int WideStringSpanIncluding(char* pszBlock, char* pszSet)
    {
        return (int)wcsspn(pszBlock, pszSet);
    }

    internal static unsafe int SecureMemoryCopy3(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        if (_SourceSize == 0)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        if (_Source == null)
        {
            *(int*)_errno() = 0x16;
            _invalid_parameter_noinfo();
            return 0x16;
        }
        if (_DestinationSize < _SourceSize)
        {
            *(int*)_errno() = 0x22;
            _invalid_parameter_noinfo();
            return 0x22;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    internal static PropertyInfo[] GetDeclaredPublicInstanceProperties(Type type)
    {
        // DeclaredOnly drops inherited properties, so only public instance properties defined on
        // this exact type are returned.
        return type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
    }

    internal static unsafe void PluginErrorInfo_Destruct(PluginErrorInfo* self)
    {
        // The message string lives at offset 4 and is released through its header, like
        // DestroyCStringW.
        CStringW* message = (CStringW*)(((ulong)self) + ((ulong)4L));
        ReleaseStringData((CStringData*)((*(int*)message) - 0x10));
    }

    /// <summary>
    /// Stores a pointer to the VARIANT array and the element count side by side; the array is not
    /// copied.
    /// </summary>
    internal static unsafe Input* Input_Construct(Input* self, tagVARIANT* data, int count)
    {
        *(int*)self = (int)data;
        *(int*)(((ulong)self) + ((ulong)4L)) = count;
        return self;
    }

    internal static unsafe int* GetVariantIntPointer(CComVariant* value)
    {
        // VARIANT keeps its value union at offset 8, after the 2-byte type tag and reserved words;
        // the double and BSTR accessors use the same offset.
        return (int*)(((ulong)value) + ((ulong)8L));
    }

    internal static unsafe double* GetVariantDoublePointer(CComVariant* value)
    {
        return (double*)(((ulong)value) + ((ulong)8L));
    }

    internal static unsafe char** GetVariantBstrPointer(CComVariant* value)
    {
        return (char**)(((ulong)value) + ((ulong)8L));
    }

    internal static unsafe DateTime ConvertVariantToDateTime(Trading.PluginDataConverter converter, CComVariant* value, Trading.PluginField field)
    {
        return (DateTime)converter.ConvertVariantToObject(value, field);
    }

    internal static unsafe OrderExpiry ConvertVariantToOrderExpiry(Trading.PluginDataConverter converter, CComVariant* value, Trading.PluginField field)
    {
        // Reads the int at the value offset and passes it to the converter as an expiry constant,
        // with no type-tag check here.
        return converter.ConvertOrderExpiry((OrderExpiryConstant)(*(int*)(((ulong)value) + ((ulong)8L))));
    }

    internal static unsafe OrderAction ConvertVariantToOrderAction(Trading.PluginDataConverter converter, CComVariant* value, Trading.PluginField field)
    {
        return converter.ConvertOrderAction((OrderActionConstant)(*(int*)(((ulong)value) + ((ulong)8L))));
    }

    internal static unsafe void ValidateVariantType(CComVariant* value, ushort type)
    {
        // The type tag is the first 16-bit field of the VARIANT; a mismatch throws with both
        // values in the message.
        ushort actualType = *(ushort*)value;
        if (actualType != type)
        {
            throw new ArgumentException(string.Format("Application provided value with unexpected type. Value type: {0}, expected type: {1}", actualType, type));
        }
    }

    /// <summary>
    /// Casts the input to object[] and unboxes each element, so a wrong element type throws
    /// InvalidCastException; an empty array gives an empty result.
    /// </summary>
    internal static OrderType[] ObjectArrayToOrderTypeArray(object value)
    {
        List<OrderType> list = new List<OrderType>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            OrderType item = (OrderType)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Uses the same cast-and-unbox loop as ObjectArrayToOrderTypeArray: each element must be a
    /// boxed double.
    /// </summary>
    internal static double[] ObjectArrayToDoubleArray(object value)
    {
        List<double> list = new List<double>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            double item = (double)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    internal static int[] ObjectArrayToIntArray(object value)
    {
        List<int> list = new List<int>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            int item = (int)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    internal static string[] ObjectArrayToStringArray(object value)
    {
        List<string> list = new List<string>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            string item = (string)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    internal static OrderAction[] ObjectArrayToOrderActionArray(object value)
    {
        List<OrderAction> list = new List<OrderAction>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            OrderAction item = (OrderAction)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    internal static OrderExpiry[] ObjectArrayToOrderExpiryArray(object value)
    {
        List<OrderExpiry> list = new List<OrderExpiry>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            OrderExpiry item = (OrderExpiry)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Follows the same pattern again: each element must be a boxed DateTime.
    /// </summary>
    internal static DateTime[] ObjectArrayToDateTimeArray(object value)
    {
        List<DateTime> list = new List<DateTime>();
        object[] items = (object[])value;
        for (int index = 0; index < items.Length; index++)
        {
            DateTime item = (DateTime)items[index];
            list.Add(item);
        }
        return list.ToArray();
    }

    internal static unsafe CComVariant* CComVariantVectorAt(std.CComVariantVector* self, uint _Pos)
    {
        int first = *(int*)self;
        // Bounds-checked access: the count is the byte span shifted right by 4 (16-byte VARIANTs),
        // and _Pos equal to or past it throws.
        if (((uint)(((*(int*)(((ulong)self) + ((ulong)4L))) - first) >> 4)) <= _Pos)
        {
            ThrowVectorOutOfRange();
        }
        return (CComVariant*)(((int)(_Pos * 16u)) + first);
    }

    /// <summary>
    /// Unlike CComVariantVectorAt this does not check bounds; the caller must keep _Pos below the
    /// size.
    /// </summary>
    internal static unsafe CComVariant* CComVariantVectorItem(std.CComVariantVector* self, uint _Pos)
    {
        return (CComVariant*)(((int)(_Pos * 16u)) + *(int*)self);
    }

    internal static unsafe CComVariant* CComVariantVectorItem2(std.CComVariantVector* self, uint _Pos)
    {
        return (CComVariant*)(((int)(_Pos * 16u)) + *(int*)self);
    }

    internal static unsafe uint CComVariantVectorSize(std.CComVariantVector* self)
    {
        return (uint)((((*(int*)(((ulong)self) + ((ulong)4L))) - *(int*)self) / 0x10));
    }

    internal static unsafe void CComVariantVectorPushBack(std.CComVariantVector* self, CComVariant* _Val)
    {
        CComVariantVectorEmplaceBack(self, _Val);
    }

    internal static unsafe CComVariant* CComVariantVectorEmplaceBack(std.CComVariantVector* self, CComVariant* h)
    {
        uint last = (uint)(*(int*)(((ulong)self) + ((ulong)4L)));
        // As with the string vector, spare capacity is used in place and a full vector is
        // reallocated.
        if ((int)last != *(int*)(((ulong)self) + ((ulong)8L)))
        {
            return CComVariantVectorEmplaceBackWithUnusedCapacity(self, h);
        }
        return CComVariantVectorEmplaceReallocate(self, (int)last, h);
    }

    internal static unsafe CComVariant* CComVariantVectorEmplaceBackWithUnusedCapacity(std.CComVariantVector* self, CComVariant* h)
    {
        CComVariant* slot = (CComVariant*)(*(int*)(((ulong)self) + ((ulong)4L)));
        *(short*)slot = 0;
        int result = VariantCopy((tagVARIANT*)slot, (tagVARIANT*)h);
        // On failure the slot becomes VT_ERROR (0xa) holding the failure code and the call throws;
        // the used end is not advanced, so the size is unchanged.
        if (result < 0)
        {
            *(short*)slot = 0xa;
            *(int*)(((ulong)slot) + ((ulong)8L)) = result;
            AtlThrow(result);
        }
        // On success the used end moves by one 16-byte element, and the new element's address is
        // returned.
        int last = *(int*)(((ulong)self) + ((ulong)4L));
        *(int*)(((ulong)self) + ((ulong)4L)) = last + 0x10;
        return (CComVariant*)last;
    }

    internal static unsafe void bpb(std.CComVariantVector* self)
    {
        bph(self);
    }

    /// <summary>
    /// Move construction takes the three pointers and zeroes them in _Right, so destroying _Right
    /// later releases nothing.
    /// </summary>
    internal static unsafe std.CComVariantVector* ConstructCComVariantVector(std.CComVariantVector* self, std.CComVariantVector* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)(((ulong)self) + ((ulong)4L)) = *(int*)(((ulong)_Right) + ((ulong)4L));
        *(int*)(((ulong)self) + ((ulong)8L)) = *(int*)(((ulong)_Right) + ((ulong)8L));
        *(int*)_Right = 0;
        *(int*)(((ulong)_Right) + ((ulong)4L)) = 0;
        *(int*)(((ulong)_Right) + ((ulong)8L)) = 0;
        return self;
    }

    /// <summary>
    /// An empty vector has all three pointers null, giving size 0.
    /// </summary>
    internal static unsafe std.CComVariantVector* ConstructCComVariantVector(std.CComVariantVector* self)
    {
        *(int*)self = 0;
        *(int*)(((ulong)self) + ((ulong)4L)) = 0;
        *(int*)(((ulong)self) + ((ulong)8L)) = 0;
        return self;
    }

    internal static unsafe std.CComVariantAllocator* bpd(std.CComVariantAllocator* self)
    {
        return self;
    }

    internal static unsafe std.CComVariantAllocator* GetCComVariantVectorAllocator(std.CComVariantVector* self)
    {
        return (std.CComVariantAllocator*)self;
    }

    internal static unsafe void bpf(std.CComVariantVector* self, CComVariant* _First, CComVariant* _Last)
    {
    }

    /// <summary>
    /// Same pointer transfer as the moving constructor, applied to an existing object.
    /// </summary>
    internal static unsafe void MoveCComVariantVectorFrom(std.CComVariantVector* self, std.CComVariantVector* _Right, std.bq tag)
    {
        *(int*)self = *(int*)_Right;
        *(int*)(((ulong)self) + ((ulong)4L)) = *(int*)(((ulong)_Right) + ((ulong)4L));
        *(int*)(((ulong)self) + ((ulong)8L)) = *(int*)(((ulong)_Right) + ((ulong)8L));
        *(int*)_Right = 0;
        *(int*)(((ulong)_Right) + ((ulong)4L)) = 0;
        *(int*)(((ulong)_Right) + ((ulong)8L)) = 0;
    }

    internal static unsafe std.jg* bpj(std.jm* self)
    {
        return (std.jg*)self;
    }

    internal static unsafe std.CComVariantAllocator* GetCComVariantStorageAllocator(std.jw* self)
    {
        return (std.CComVariantAllocator*)self;
    }

    internal static unsafe void bpl(std.jx* self, std.jx* _Right)
    {
        *(int*)self = *(int*)_Right;
        *(int*)(((ulong)self) + ((ulong)4L)) = *(int*)(((ulong)_Right) + ((ulong)4L));
        *(int*)(((ulong)self) + ((ulong)8L)) = *(int*)(((ulong)_Right) + ((ulong)8L));
        *(int*)_Right = 0;
        *(int*)(((ulong)_Right) + ((ulong)4L)) = 0;
        *(int*)(((ulong)_Right) + ((ulong)8L)) = 0;
    }

    internal static unsafe void DestroyCComVariantRange(std.CComVariantVector* self, CComVariant* _First, CComVariant* _Last)
    {
        // Clears each 16-byte VARIANT from _First up to, but not including, _Last; storage is not
        // freed here.
        for (CComVariant* current = _First; current != _Last; current = (CComVariant*)(((ulong)current) + 0x10))
        {
            VariantClear((tagVARIANT*)current);
        }
    }

    internal static unsafe std.ji* bpo(std.ka* self)
    {
        return (std.ji*)self;
    }

    internal static unsafe std.ji* bpp(std.ji* self, std.ji* _Al)
    {
        return self;
    }

    internal static unsafe std.jj* bpq(std.ke* self)
    {
        return (std.jj*)self;
    }

    internal static unsafe std.ji* dhd(std.ka* self)
    {
        return (std.ji*)self;
    }

    internal static void ValidateStringFieldType(Type actualType, Trading.PluginField field, [MarshalAs(UnmanagedType.U1)] bool domainOfValues)
    {
        Type expectedType;
        // domainOfValues selects a single string; otherwise a string array is expected.
        if (domainOfValues)
        {
            expectedType = typeof(string);
        }
        else
        {
            expectedType = typeof(string[]);
        }
        // Only field.Type is compared; actualType is used only in the error message.
        if (field.Type != expectedType)
        {
            string fieldId = field.LongId;
            string expectedName = expectedType.FullName;
            string actualName = actualType.FullName;
            throw new ArgumentException(string.Format("Value type '{0}' does not match expected '{1}' when converting value of field '{2}'.", actualName, expectedName, fieldId));
        }
    }
}
