/*
 * Works directly on native memory read as structured objects: character buffers, vectors, deques,
 * plugin structs, and 4-byte slots holding GCHandles to managed objects. The string accessors
 * share one layout rule. A capacity word at offset 20 decides whether the characters sit inline
 * starting at offset 0 or behind a pointer stored there. The threshold is 8 for the wide forms and
 * 16 for the narrow ones, and the length is at offset 16. The GCHandle helpers come as store, get
 * and free groups over one slot. Each store needs exactly one matching free, which also zeroes the
 * slot. Many members only return, forward or reinterpret their argument.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Checks run in a fixed order: zero source size, then null destination, then null source, then
    /// a destination smaller than the source. Because size 0 is tested first, null pointers with
    /// size 0 still return 0. Each failure stores its code in errno, calls
    /// _invalid_parameter_noinfo and returns the same code. For example, destination size 4 with
    /// source size 8 returns 34. The copy uses memmove, so overlapping regions are allowed.
    /// </summary>
    internal static unsafe int memcpy_s(void* _Destination, uint _DestinationSize, void* _Source, uint _SourceSize)
    {
        if (_SourceSize == 0u)
        {
            return 0;
        }
        if (_Destination == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_Source == null)
        {
            *(_errno()) = 22;
            _invalid_parameter_noinfo();
            return 22;
        }
        if (_DestinationSize < _SourceSize)
        {
            *(_errno()) = 34;
            _invalid_parameter_noinfo();
            return 34;
        }
        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Returns the pointer kept in the first word of e, as written by ConstructPluginInfoSetterPtr.
    /// </summary>
    internal static unsafe PluginInfoSetter* GetPluginInfoSetter(std.nk* e)
    {
        return *(PluginInfoSetter**)e;
    }

    /// <summary>
    /// Chooses the character data by the capacity rule: below 8, the characters are inline at e;
    /// otherwise the pointer at offset 0 is followed. It then hands that data, the length from
    /// offset 16, the start offset and the character to cdr and returns cdr's result.
    /// </summary>
    internal static unsafe uint FindWideChar(std.ie* e, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char _Ch, uint _Off)
    {
        char* h;
        uint n = (uint)(*(int*)((nint)e + 16));
        h = (char*)e;
        bool p;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            p = false;
        }
        else
        {
            p = true;
        }
        if (p)
        {
            h = *(char**)e;
        }
        return cdr(h, n, _Off, _Ch);
    }

    /// <summary>
    /// Same inline-or-pointer choice as FindWideChar. For example, capacity 7 returns e itself,
    /// while capacity 15 returns the pointer read from offset 0.
    /// </summary>
    internal static unsafe char* WideStringPointer(std.ie* e)
    {
        char* h = (char*)e;
        bool n;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(char**)e;
        }
        return h;
    }

    /// <summary>
    /// Writes into h the address just past the last character: data start plus length times 2
    /// bytes. For example, data at 1000 with length 5 gives 1010.
    /// </summary>
    internal static unsafe std.nl* WideStringEnd(std.ie* e, std.nl* h)
    {
        char* n = (char*)e;
        bool p;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            p = false;
        }
        else
        {
            p = true;
        }
        if (p)
        {
            n = *(char**)e;
        }
        *(int*)h = (int)(*(int*)((nint)e + 16) * 2 + (nint)n);
        return h;
    }

    /// <summary>
    /// Stores the address of the first character into h, chosen by the same capacity rule as
    /// WideStringEnd.
    /// </summary>
    internal static unsafe std.nl* WideStringBegin(std.ie* e, std.nl* h)
    {
        char* n = (char*)e;
        bool p;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            p = false;
        }
        else
        {
            p = true;
        }
        if (p)
        {
            n = *(char**)e;
        }
        *(char**)h = n;
        return h;
    }

    /// <summary>
    /// Keeps only the character pointer in e; the container argument is not recorded.
    /// </summary>
    internal static unsafe std.nl* ConstructWideIterator(std.nl* e, char* A_0, std._Container_base0* A_1)
    {
        *(char**)e = A_0;
        return e;
    }

    internal static unsafe void DestroyWideVector(std.iu* e)
    {
    }

    internal static unsafe void DestroyWideString(std.iy* e)
    {
    }

    /// <summary>
    /// Each ReleaseGuard overload reads the first 32-bit word and passes it to its own release
    /// routine only when it is non-zero, so a guard holding zero releases nothing.
    /// </summary>
    internal static unsafe void ReleaseGuard(std.nm* e)
    {
        uint h = (uint)(*(int*)e);
        if (h != 0u)
        {
            ddb(h);
        }
    }

    /// <summary>
    /// Same zero test as the other ReleaseGuard overloads, releasing through dda.
    /// </summary>
    internal static unsafe void ReleaseGuard(std.nn* e)
    {
        uint h = (uint)(*(int*)e);
        if (h != 0u)
        {
            dda(h);
        }
    }

    /// <summary>
    /// Same zero test as the other ReleaseGuard overloads, releasing through blc.
    /// </summary>
    internal static unsafe void ReleaseGuard(std.no* e)
    {
        uint h = (uint)(*(int*)e);
        if (h != 0u)
        {
            blc(h);
        }
    }

    /// <summary>
    /// Same zero test as the other ReleaseGuard overloads, releasing through dcz.
    /// </summary>
    internal static unsafe void ReleaseGuard(std.np* e)
    {
        uint h = (uint)(*(int*)e);
        if (h != 0u)
        {
            dcz(h);
        }
    }

    /// <summary>
    /// Reinterprets e in place; no memory is read.
    /// </summary>
    internal static unsafe std.nr* GetBoolVectorValue(std.nq* e)
    {
        return (std.nr*)e;
    }

    /// <summary>
    /// Narrow counterpart of ConstructWideIterator; only the character pointer is stored.
    /// </summary>
    internal static unsafe std.ns* ConstructNarrowIterator(std.ns* e, char* _Parg, std._Container_base0* _Pstring)
    {
        *(char**)e = _Parg;
        return e;
    }

    /// <summary>
    /// The allocator is taken to live at the object's own address, so e is returned under the
    /// allocator type.
    /// </summary>
    internal static unsafe std.jq* GetWideAllocator(std.ie* e)
    {
        return (std.jq*)e;
    }

    internal static unsafe std.jq* GetWideStringAllocator(std.ie* e)
    {
        return (std.jq*)e;
    }

    /// <summary>
    /// Puts the object into its empty inline state. Length becomes 0 and capacity becomes 7, which
    /// is below 8, so the accessors read characters from e itself. The first character becomes a
    /// terminating zero. A buffer pointer previously at offset 0 is overwritten here, not released.
    /// </summary>
    internal static unsafe void ResetWideString(std.ie* e)
    {
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 7;
        *(short*)e = 0;
    }

    internal static unsafe std.jq* MoveWideAllocator(std.ie* e, std.jq* h)
    {
        return h;
    }

    internal static unsafe void DestroyWideBuffer(std.iy._Bxty* e)
    {
    }

    internal static unsafe char* WideStringData(std.iy* e)
    {
        char* h = (char*)e;
        bool n;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(char**)e;
        }
        return h;
    }

    internal static unsafe char* WideCStr(std.iy* e)
    {
        char* h = (char*)e;
        bool n;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(char**)e;
        }
        return h;
    }

    internal static unsafe std.jq* ConvertAllocator(std.jq* e, std.jq* _Al)
    {
        return e;
    }

    internal static unsafe std.ch* ConvertAllocator(std.ch* e, std.ch* _Al)
    {
        return e;
    }

    internal static unsafe std.ci* ConvertAllocator(std.ci* e, std.ci* _Al)
    {
        return e;
    }

    internal static unsafe std.cj* ConvertAllocator(std.cj* e, std.cj* _Al)
    {
        return e;
    }

    internal static unsafe std.ck* ConvertAllocator(std.ck* e, std.ck* _Al)
    {
        return e;
    }

    /// <summary>
    /// Compares the pointed-to values as unsigned and returns the winning pointer, not the value;
    /// on a tie the left pointer is returned.
    /// </summary>
    internal static unsafe uint* MaxOf(uint* _Left, uint* _Right)
    {
        uint* e;
        if ((uint)(*(int*)_Left) >= (uint)(*(int*)_Right))
        {
            e = _Left;
        }
        else
        {
            e = _Right;
        }
        return e;
    }

    internal static unsafe std.jq* GetVectorAllocator(std.iu* e)
    {
        return (std.jq*)e;
    }

    internal static unsafe std.jq* GetVectorAllocatorRef(std.iu* e)
    {
        return (std.jq*)e;
    }

    /// <summary>
    /// Fixed bound that ignores e, one below the 2147483647 reported by AllocatorMaxSize.
    /// </summary>
    internal static unsafe uint WideMaxSize(std.ie* e)
    {
        return 2147483646u;
    }

    /// <summary>
    /// True when the capacity at offset 20 is 8 or more, which is the same test the accessors use
    /// to decide whether to follow the pointer at offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsWideStringLarge(std.iy* e)
    {
        bool h;
        if (8u > (uint)(*(int*)((nint)e + 20)))
        {
            h = false;
        }
        else
        {
            h = true;
        }
        return h;
    }

    /// <summary>
    /// Counts above 2147483647 call bhd before the byte size is computed, since doubling them would
    /// overflow 32 bits. Byte sizes of 4096 and up go through bdb, smaller non-zero sizes through
    /// new, and 0 gives null. For example, 3000 characters is 6000 bytes and takes the bdb path,
    /// while 100 characters is 200 bytes and uses new.
    /// </summary>
    internal static unsafe char* AllocateWideChars(std.jq* e, uint _Count)
    {
        if (_Count > 2147483647u)
        {
            bhd();
        }
        uint h = _Count * 2u;
        void* n;
        if (h >= 4096u)
        {
            n = bdb(h);
        }
        else if (h != 0u)
        {
            n = @new(h);
        }
        else
        {
            n = null;
        }
        return (char*)n;
    }

    /// <summary>
    /// Copies one 16-bit unit.
    /// </summary>
    internal static unsafe void CopyWideChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// The count is in characters; shifting left by one turns it into bytes for memmove, which
    /// tolerates overlapping ranges.
    /// </summary>
    internal static unsafe char* CopyWideChars(char* _First1, char* _First2, uint _Count)
    {
        return (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
    }

    /// <summary>
    /// Steps 2 bytes at a time up to the first zero unit and returns the distance in characters.
    /// For example, "ab" followed by a zero gives 2, and an empty string returns 0 without entering
    /// the loop.
    /// </summary>
    internal static unsafe uint WideStringLength(char* _First)
    {
        char* e = _First;
        if (*_First != 0)
        {
            do
            {
                e = (char*)((nint)e + 2);
            }
            while (*e != 0);
        }
        return (uint)(int)((nint)e - (nint)_First >> 1);
    }

    /// <summary>
    /// Offsets up to and including the length at offset 16 pass, so the end position is accepted;
    /// only an offset beyond the length calls cdm.
    /// </summary>
    internal static unsafe void ValidateWideRange(std.iy* e, uint _Off)
    {
        if ((uint)(*(int*)((nint)e + 16)) < _Off)
        {
            cdm();
        }
    }

    /// <summary>
    /// Fixed bound matching the count limit that AllocateWideChars and ConvertWideSize enforce.
    /// </summary>
    internal static unsafe uint AllocatorMaxSize(std.jq* A_0)
    {
        return 2147483647u;
    }

    internal static unsafe char* UnwrapWideIterator(std.nl* _It)
    {
        return *(char**)_It;
    }

    /// <summary>
    /// Stores the pointer in the first word of e, where GetPluginInfoSetter reads it back.
    /// </summary>
    internal static unsafe std.nk* ConstructPluginInfoSetterPtr(std.nk* e, PluginInfoSetter* _Ptr)
    {
        *(PluginInfoSetter**)e = _Ptr;
        return e;
    }

    internal static unsafe char* UnfancyWide(char* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.iy* UnfancyWideString(std.iy* _Val)
    {
        return _Val;
    }

    internal static unsafe std.jq* UnfancyAllocator(std.jq* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Each ConstructTuple overload ignores its tag and value arguments and only runs its
    /// initialiser (ddc, ddd, dde or ddf) on e. The one-value and no-value forms therefore give the
    /// same result.
    /// </summary>
    internal static unsafe std.ct* ConstructTuple(std.ct* e, std._One_then_variadic_args_t __unnamed000, std.ch* _Val1)
    {
        ddc((std.dk*)e);
        return e;
    }

    internal static unsafe std.ct* ConstructTuple(std.ct* e, std._Zero_then_variadic_args_t A_0)
    {
        ddc((std.dk*)e);
        return e;
    }

    internal static unsafe std.cu* ConstructTuple(std.cu* e, std._One_then_variadic_args_t __unnamed000, std.ci* _Val1)
    {
        ddd((std.dg*)e);
        return e;
    }

    internal static unsafe std.cu* ConstructTuple(std.cu* e, std._Zero_then_variadic_args_t A_0)
    {
        ddd((std.dg*)e);
        return e;
    }

    internal static unsafe std.cv* ConstructTuple(std.cv* e, std._One_then_variadic_args_t __unnamed000, std.cj* _Val1)
    {
        dde((std.dl*)e);
        return e;
    }

    internal static unsafe std.cv* ConstructTuple(std.cv* e, std._Zero_then_variadic_args_t A_0)
    {
        dde((std.dl*)e);
        return e;
    }

    internal static unsafe std.cw* ConstructTuple(std.cw* e, std._One_then_variadic_args_t __unnamed000, std.ck* _Val1)
    {
        ddf((std.dm*)e);
        return e;
    }

    internal static unsafe std.cw* ConstructTuple(std.cw* e, std._Zero_then_variadic_args_t A_0)
    {
        ddf((std.dm*)e);
        return e;
    }

    internal static unsafe void ConstructWidePointer(char** _Obj)
    {
    }

    internal static unsafe void ConstructWidePointer(char** _Obj, char** e)
    {
        *(int*)_Obj = *(int*)e;
    }

    internal static unsafe char* UnfancyWidePointer(char* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.iy* UnfancyWideStringValue(std.iy* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Same overflow guard as AllocateWideChars, then returns the byte count. For example, 10
    /// characters gives 20.
    /// </summary>
    internal static uint ConvertWideSize(uint _Count)
    {
        if (_Count > 2147483647u)
        {
            bhd();
        }
        return _Count << 1;
    }

    internal static unsafe char* UnwrapWideIteratorValue(std.nl* e)
    {
        return *(char**)e;
    }

    /// <summary>
    /// Reads the length word at offset 16 without looking at the characters.
    /// </summary>
    internal static unsafe uint WideLength(std.ie* e)
    {
        return (uint)(*(int*)((nint)e + 16));
    }

    internal static unsafe std.jq* VoidifyAllocator(std.jq* e)
    {
        return e;
    }

    /// <summary>
    /// Compares the raw 16-bit values, so no case folding or normalisation takes place.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool WideCharsEqual(char* _Left, char* _Right)
    {
        return (byte)(*(ushort*)_Left == *(ushort*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe std.ch* UnfancyAllocator(std.ch* e)
    {
        return e;
    }

    internal static unsafe std.ci* UnfancyAllocator(std.ci* e)
    {
        return e;
    }

    internal static unsafe std.cj* UnfancyAllocator(std.cj* e)
    {
        return e;
    }

    internal static unsafe std.ck* UnfancyAllocator(std.ck* e)
    {
        return e;
    }

    internal static unsafe std.iy._Bxty* UnfancyBuffer(std.iy._Bxty* e)
    {
        return e;
    }

    internal static unsafe void DestroyWideIteratorRange(std.nl* _First, std.nl* _Last)
    {
    }

    internal static unsafe std.ie* ForwardWideString(std.ie* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the first word of h into e; the tag argument plays no part.
    /// </summary>
    internal static unsafe std.nq* ConstructBoolVectorValue(std.nq* e, std._Zero_then_variadic_args_t __unnamed000, PluginInfoSetter** h)
    {
        *(int*)e = *(int*)h;
        return e;
    }

    internal static unsafe std.jq* ForwardAllocator(std.jq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ch* ForwardAllocator(std.ch* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ci* ForwardAllocator(std.ci* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.cj* ForwardAllocator(std.cj* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ck* ForwardAllocator(std.ck* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Moves the bytes between _First and _Last to _Dest and returns _Dest advanced by the number
    /// of whole ints moved. For example, 12 bytes (3 ints) returns _Dest plus 12.
    /// </summary>
    internal static unsafe int* MoveInts(int* _First, int* _Last, int* _Dest, std.ck* _Al)
    {
        int e = (int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, (uint)e);
        return (int*)((e >> 2) * 4 + (nint)_Dest);
    }

    internal static unsafe char** ForwardWidePointerRef(char** _Val)
    {
        return _Val;
    }

    internal static unsafe char** ForwardWidePointerArg(char** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.jq* ForwardWideAllocator(std.jq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe char* ForwardWidePointer(char* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Hands ReleaseStringData the value stored at e moved back by 16, not the stored value itself.
    /// </summary>
    internal static unsafe void ReleaseDependency(Versioning.Dependency* e)
    {
        ReleaseStringData(*(int*)e - 16);
    }

    internal static unsafe PluginInfoSetter** ForwardPluginInfoSetter(PluginInfoSetter** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Length is in characters; shifting by one converts it to bytes for memmove, and the
    /// destination pointer is returned.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        return (char*)memmove((void*)_S1, (void*)_S2, _N << 1);
    }

    internal static uint ConstCastLength(uint _Len)
    {
        return _Len;
    }

    /// <summary>
    /// Changes the current directory for the whole process, which affects relative path resolution
    /// on every thread.
    /// </summary>
    internal static unsafe int SetCurrentDirectory(char* lpPathName)
    {
        return SetCurrentDirectoryW(lpPathName);
    }

    /// <summary>
    /// Reports success without reading e.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EldarelPluginExtender_PluginInit(EldarelPluginExtender* e)
    {
        return true;
    }

    /// <summary>
    /// This handler and the eleven after it ignore all their arguments and return the same fixed
    /// negative value. Under COM conventions a negative result marks failure, so callers get a
    /// failure result for every such request.
    /// </summary>
    internal static unsafe int EldarelPluginExtender_PluginOnParameterChanged(EldarelPluginExtender* e, tagVARIANT* A_0, int A_1, tagVARIANT* A_2)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginOnInputSymbolsChanged(EldarelPluginExtender* e, tagVARIANT* A_0, int A_1, tagVARIANT* A_2)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginOnOutputSymbolsRequested(EldarelPluginExtender* e, tagVARIANT* A_0, int A_1, tagVARIANT* A_2)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginOnInputDataRequestedQueue(EldarelPluginExtender* e, tagVARIANT* A_0, int A_1, tagVARIANT* A_2)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_CanPluginProvideData(EldarelPluginExtender* e, char* A_0, char* A_1, char** A_2)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginRequestData(EldarelPluginExtender* e, char* A_0, int A_1, int A_2, double A_3, double A_4, HistoryRequest* A_5, int* A_6)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_CancelPluginRequest(EldarelPluginExtender* e, int A_0)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginRequestInterval(EldarelPluginExtender* e, char* A_0, double A_1, double A_2, HistoryRequest* A_3, int* A_4)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_CancelPluginRequestInterval(EldarelPluginExtender* e, int A_0)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_EldarelCanPluginProvideData(EldarelPluginExtender* e, char* A_0, HistoryRequest* A_1)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_EldarelIsSymbolValid(EldarelPluginExtender* e, char* A_0)
    {
        return -2147467263;
    }

    internal static unsafe int EldarelPluginExtender_PluginOnExport(EldarelPluginExtender* e, tagVARIANT* A_0, int A_1, tagVARIANT* A_2, tagVARIANT* A_3, [MarshalAs(UnmanagedType.U1)] bool A_4)
    {
        return -2147467263;
    }

    internal static unsafe void ExtendedPluginEntryImpl_SetUnhandledExceptionSink(ExtendedPluginEntryImpl* e, IUnhandledExceptionSink* pUnhandledExceptionSink)
    {
    }

    internal static unsafe void ExtendedPluginEntryImpl_SetEventLogSink(ExtendedPluginEntryImpl* e, IEventLogSink* pEventLogSink)
    {
    }

    /// <summary>
    /// An entry is valid only when all five 32-bit words at offsets 0, 4, 8, 12 and 16 are
    /// non-zero; any zero among them makes it invalid.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsValidPluginEntry(PluginEntry* entry)
    {
        int e = 0 != *(int*)((nint)entry + 8) && 0 != *(int*)entry && 0 != *(int*)((nint)entry + 4) && 0 != *(int*)((nint)entry + 12) && 0 != *(int*)((nint)entry + 16) ? 1 : 0;
        return (byte)e != 0;
    }

    /// <summary>
    /// The channel keeps its topic as an int at offset 4 and the sink's GCHandle slot at offset 8.
    /// The record's variant fields and count are handed to the sink's OnRecord unchanged.
    /// </summary>
    internal static unsafe void DataRequestChannel_ExecuteOnRecord(ManagedPluginHost.DataRequestChannel* e, tagVARIANT* fields, int count)
    {
        GetDataRequestSink((oj*)((nint)e + 8)).OnRecord((PluginTopic)(*(int*)((nint)e + 4)), fields, count);
    }

    /// <summary>
    /// Uses the same topic and sink slots as DataRequestChannel_ExecuteOnRecord to signal the end
    /// of a snapshot.
    /// </summary>
    internal static unsafe void DataRequestChannel_ExecuteOnEndSnapshot(ManagedPluginHost.DataRequestChannel* e)
    {
        GetDataRequestSink((oj*)((nint)e + 8)).OnEndSnapshot((PluginTopic)(*(int*)((nint)e + 4)));
    }

    /// <summary>
    /// Zeroes all six 32-bit words, 24 bytes in total, which is the stride InputSymbol_Construct
    /// uses between legs.
    /// </summary>
    internal static unsafe InputSymbolLeg* InputSymbolLeg_Construct(InputSymbolLeg* e)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)((nint)e + 8) = 0;
        *(int*)((nint)e + 12) = 0;
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 0;
        return e;
    }

    /// <summary>
    /// Sets the root pointer and category and zeroes the other four words.
    /// </summary>
    internal static unsafe InputSymbolLeg* InputSymbolLeg_Construct(InputSymbolLeg* e, char* root, SymbolCategoryConstant type)
    {
        *(char**)e = root;
        *(int*)((nint)e + 4) = (int)type;
        *(int*)((nint)e + 8) = 0;
        *(int*)((nint)e + 12) = 0;
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 0;
        return e;
    }

    /// <summary>
    /// Stores the original symbol pointer at 0 and its category at 4. Words 8 through 44 are
    /// zeroed, a zero double goes at 48, and three zero bytes go at 56 to 58. Words 60 to 68 are
    /// zeroed, eight legs are built at offsets 72 to 263, and a final zeroed word is placed at 268.
    /// </summary>
    internal static unsafe InputSymbol* InputSymbol_Construct(InputSymbol* e, char* originalSymbol, SymbolCategoryConstant originalSymbolType)
    {
        *(char**)e = originalSymbol;
        *(int*)((nint)e + 4) = (int)originalSymbolType;
        *(int*)((nint)e + 8) = 0;
        *(int*)((nint)e + 12) = 0;
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 0;
        *(int*)((nint)e + 24) = 0;
        *(int*)((nint)e + 28) = 0;
        *(int*)((nint)e + 32) = 0;
        *(int*)((nint)e + 36) = 0;
        *(int*)((nint)e + 40) = 0;
        *(int*)((nint)e + 44) = 0;
        *(double*)((nint)e + 48) = 0d;
        *(sbyte*)((nint)e + 56) = 0;
        *(sbyte*)((nint)e + 57) = 0;
        *(sbyte*)((nint)e + 58) = 0;
        *(int*)((nint)e + 60) = 0;
        *(int*)((nint)e + 64) = 0;
        *(int*)((nint)e + 68) = 0;
        void* h;
        // The counter is decremented before each leg and the loop continues while it is above
        // zero, which builds exactly eight legs.
        uint n = 8u;
        h = (void*)((nint)e + 72);
        do
        {
            n = n - 1u;
            Module1.InputSymbolLeg_Construct((InputSymbolLeg*)h);
            h = (void*)((nint)h + 24);
        }
        while (n > 0u);
        *(int*)((nint)e + 268) = 0;
        return e;
    }

    /// <summary>
    /// Frees with SysFreeString the strings in words 0, 8, 12, 16, 20, 24, 28 and 268, plus each
    /// leg's first word. SysFreeString ignores null, so words still zero from construction free
    /// nothing. The words are not reset afterwards, so this must run only once per constructed
    /// symbol.
    /// </summary>
    internal static unsafe void InputSymbol_Destruct(InputSymbol* e)
    {
        SysFreeString(*(int*)e);
        SysFreeString(*(int*)((nint)e + 8));
        SysFreeString(*(int*)((nint)e + 12));
        SysFreeString(*(int*)((nint)e + 16));
        SysFreeString(*(int*)((nint)e + 268));
        SysFreeString(*(int*)((nint)e + 20));
        SysFreeString(*(int*)((nint)e + 24));
        SysFreeString(*(int*)((nint)e + 28));
        uint h;
        // Steps through the legs at the same 24-byte stride as construction, freeing the root
        // pointer that InputSymbolLeg_Construct placed in each leg's first word.
        InputSymbol* n = (InputSymbol*)((nint)e + 72);
        h = 8u;
        do
        {
            SysFreeString(*(int*)n);
            n = (InputSymbol*)((nint)n + 24);
            h = h - 1u;
        }
        while (h > 0u);
    }

    internal static unsafe void DestroySymbolDeque(std.oa* e)
    {
        cmz((std.ok*)e, (std.ol*)e);
    }

    /// <summary>
    /// Always frees the sink handle at offset 8. Only when bit 0 of A_0 is set is the 12-byte
    /// channel block deleted as well; otherwise the block stays allocated.
    /// </summary>
    internal static unsafe void* DataRequestChannel_DeletingDestructor(ManagedPluginHost.DataRequestChannel* e, uint A_0)
    {
        Module1.FreeDataRequestSinkHandle((oj*)((nint)e + 8));
        if ((A_0 & 1u) != 0u)
        {
            delete((void*)e, 12u);
        }
        return (void*)e;
    }

    /// <summary>
    /// Frees only the sink handle and leaves the channel block allocated. Freeing zeroes the slot,
    /// so a later free of the same slot throws when the zero is converted back to a GCHandle.
    /// </summary>
    internal static unsafe void DataRequestChannel_RemoveReference(ManagedPluginHost.DataRequestChannel* e)
    {
        Module1.FreeDataRequestSinkHandle((oj*)((nint)e + 8));
    }

    /// <summary>
    /// Elements are 12 bytes apart from the start pointer at offset 0, so index 3 is 36 bytes in.
    /// The index is not checked against SymbolVectorSize.
    /// </summary>
    internal static unsafe Symbology.DbcSymbol* SymbolVectorAt(std.oc* e, uint _Pos)
    {
        return (Symbology.DbcSymbol*)((int)(_Pos * 12u) + *(int*)e);
    }

    /// <summary>
    /// Takes the end at offset 4 minus the start at offset 0 and divides by 12. For example, a
    /// 60-byte span holds 5 symbols.
    /// </summary>
    internal static unsafe uint SymbolVectorSize(std.oc* e)
    {
        return (uint)((*(int*)((nint)e + 4) - *(int*)e) / 12);
    }

    internal static unsafe void DestroySymbolVector(std.oc* e)
    {
        clk(e);
    }

    /// <summary>
    /// Same indexing with 16-byte variant elements; index 2 lies 32 bytes past the start pointer.
    /// </summary>
    internal static unsafe tagVARIANT* VariantVectorAt(std.od* e, uint _Pos)
    {
        return (tagVARIANT*)((int)(_Pos * 16u) + *(int*)e);
    }

    internal static unsafe void DestroyVariantVector(std.od* e)
    {
        cll(e);
    }

    internal static unsafe std.oe* GetVariantAllocator(std.oe* e)
    {
        return e;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the 32-bit value in the slot and casts its target to the handler
    /// type. The slot must hold a handle from StoreOrderCompletedHandler that has not yet been
    /// freed.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ManagedPluginHost.OrderOperationCompletedEventHandler GetOrderCompletedHandler(of* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        return (ManagedPluginHost.OrderOperationCompletedEventHandler)n.Target;
    }

    /// <summary>
    /// Frees the handle so the delegate can be collected, then zeroes the slot so it no longer
    /// names a handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeOrderCompletedHandler(of* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        n.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Allocates a normal, unpinned handle that keeps the delegate alive until
    /// FreeOrderCompletedHandler. Storing into a slot that still holds a handle leaves the earlier
    /// handle allocated.
    /// </summary>
    internal static unsafe of* StoreOrderCompletedHandler(of* e, ManagedPluginHost.OrderOperationCompletedEventHandler t)
    {
        System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
        *(int*)e = (int)h.ToPointer();
        return e;
    }

    /// <summary>
    /// Same lookup as GetRecordDataTarget; both need a slot filled by StoreRecordData and not yet
    /// freed.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Trading.ApplicationSideRecordData GetRecordData(og* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        return (Trading.ApplicationSideRecordData)n.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Trading.ApplicationSideRecordData GetRecordDataTarget(og* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        return (Trading.ApplicationSideRecordData)n.Target;
    }

    /// <summary>
    /// Frees the record's handle and zeroes the slot, pairing with StoreRecordData.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeRecordData(og* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        n.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Keeps the record reachable from native memory until FreeRecordData is called on the same
    /// slot.
    /// </summary>
    internal static unsafe og* StoreRecordData(og* e, Trading.ApplicationSideRecordData t)
    {
        System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
        *(int*)e = (int)h.ToPointer();
        return e;
    }

    /// <summary>
    /// Goes through ConstructDequeValue. _Right's two words move into e, and _Right is left with
    /// e's freshly initialised words.
    /// </summary>
    internal static unsafe std.oa* ConstructSymbolDeque(std.oa* e, std.oa* _Right)
    {
        ConstructDequeValue((std.oh*)e, (std.oh*)_Right);
        return e;
    }

    /// <summary>
    /// Clears both words, then puts cnk's result in word 0.
    /// </summary>
    internal static unsafe std.oa* ConstructSymbolDeque(std.oa* e)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)e = cnk((std.ol*)e);
        return e;
    }

    internal static unsafe void DestroyDequeAlloc(std.oh* e)
    {
        cmz((std.ok*)e, (std.ol*)e);
    }

    /// <summary>
    /// Narrow form of the inline-or-pointer rule with threshold 16: capacity 15 means the bytes are
    /// stored at e itself.
    /// </summary>
    internal static unsafe sbyte* NarrowStringPointer(std.hg* e)
    {
        sbyte* h = (sbyte*)e;
        bool n;
        if (16u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(sbyte**)e;
        }
        return h;
    }

    /// <summary>
    /// A slot zeroed by FreeDataRequestSinkHandle makes the conversion to GCHandle throw
    /// InvalidOperationException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ManagedPluginHost.IDataRequestSink GetDataRequestSink(oj* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        return (ManagedPluginHost.IDataRequestSink)n.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDataRequestSinkHandle(oj* e)
    {
        nint h = new System.IntPtr(*(int*)e);
        System.Runtime.InteropServices.GCHandle n = (System.Runtime.InteropServices.GCHandle)h;
        n.Free();
        *(int*)e = 0;
    }

    /// <summary>
    /// Keeps the sink alive until FreeDataRequestSinkHandle; the channel destructor and
    /// DataRequestChannel_RemoveReference both free the slot at offset 8.
    /// </summary>
    internal static unsafe oj* StoreDataRequestSink(oj* e, ManagedPluginHost.IDataRequestSink t)
    {
        System.IntPtr h = (nint)System.Runtime.InteropServices.GCHandle.Alloc((object)t);
        *(int*)e = (int)h.ToPointer();
        return e;
    }

    internal static unsafe void DestroyNarrowVector(std.iv* e)
    {
    }

    internal static unsafe void DestroyNarrowString(std.iz* e)
    {
    }

    internal static unsafe std.ok* GetDequeContainerAllocator(std.oh* e)
    {
        return (std.ok*)e;
    }

    internal static unsafe std.ol* GetDequeProxyAllocator(std.oh* e)
    {
        return (std.ol*)e;
    }

    /// <summary>
    /// Initialises e to the empty state, then exchanges both words with _Right.
    /// </summary>
    internal static unsafe std.oh* ConstructDequeValue(std.oh* e, std.oh* _Right)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)e = cnk((std.ol*)e);
        SwapDequeAll(e, _Right);
        return e;
    }

    internal static unsafe std.oh* ConstructDequeValue(std.oh* e, std.om* _Parg)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)e = cnk((std.ol*)e);
        return e;
    }

    internal static unsafe std.jr* GetNarrowStringAllocator(std.hg* e)
    {
        return (std.jr*)e;
    }

    /// <summary>
    /// Narrow counterpart of ResetWideString: length 0, capacity 15, which is below the narrow
    /// threshold of 16, and a terminating zero byte at e.
    /// </summary>
    internal static unsafe void ResetNarrowString(std.hg* e)
    {
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 15;
        *(sbyte*)e = 0;
    }

    /// <summary>
    /// Measures the zero-terminated source byte by byte, so "abc" gives 3. It then passes the
    /// pointer and that length, terminator excluded, to cls and returns cls's result.
    /// </summary>
    internal static unsafe std.hg* AssignNarrowString(std.hg* e, sbyte* _Ptr)
    {
        sbyte* h = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                h = (sbyte*)((nint)h + 1);
            }
            while (*h != 0);
        }
        int n = (int)((nint)h - (nint)_Ptr);
        return cls(e, _Ptr, (uint)n);
    }

    internal static unsafe void DestroyNarrowBuffer(std.iz._Bxty* e)
    {
    }

    /// <summary>
    /// Same threshold-16 choice as NarrowStringPointer, giving the address of the first byte.
    /// </summary>
    internal static unsafe sbyte* NarrowStringData(std.iz* e)
    {
        sbyte* h = (sbyte*)e;
        bool n;
        if (16u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(sbyte**)e;
        }
        return h;
    }

    internal static unsafe sbyte* NarrowCStr(std.iz* e)
    {
        sbyte* h = (sbyte*)e;
        bool n;
        if (16u > (uint)(*(int*)((nint)e + 20)))
        {
            n = false;
        }
        else
        {
            n = true;
        }
        if (n)
        {
            h = *(sbyte**)e;
        }
        return h;
    }

    internal static unsafe std.op* GetSymbolTupleAllocator(std.oc* e)
    {
        return (std.op*)e;
    }

    /// <summary>
    /// Runs ddg on each 12-byte element from _First up to but not including _Last, and an empty
    /// range does nothing. _Last must be reachable from _First in 12-byte steps for the loop to
    /// stop.
    /// </summary>
    internal static unsafe void DestroySymbolRange(std.oc* e, Symbology.DbcSymbol* _First, Symbology.DbcSymbol* _Last)
    {
        Symbology.DbcSymbol* h = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                ddg(h);
                h = (Symbology.DbcSymbol*)((nint)h + 12);
            }
            while ((nint)h != (nint)_Last);
        }
    }

    internal static unsafe std.oe* GetVariantVectorAllocator(std.od* e)
    {
        return (std.oe*)e;
    }

    internal static unsafe void DestroyVariantRange(std.od* e, tagVARIANT* _First, tagVARIANT* _Last)
    {
    }

    internal static unsafe std.ol* GetProxyAllocator(std.oq* e)
    {
        return (std.ol*)e;
    }

    /// <summary>
    /// Replaces word 0 with a fresh cnk result and leaves word 4 as it is.
    /// </summary>
    internal static unsafe void TidyDeque(std.oh* e)
    {
        *(int*)e = cnk((std.ol*)e);
    }

    internal static unsafe std.om* GetDequeAllocator(std.oh* e, std.om* h)
    {
        return h;
    }

    /// <summary>
    /// Exchanges both 32-bit words of the two objects. For example, e = (A, 3) and _Right = (B, 5)
    /// become (B, 5) and (A, 3). No memory is allocated or freed.
    /// </summary>
    internal static unsafe void SwapDequeAll(std.oh* e, std.oh* _Right)
    {
        uint h;
        std.ox* n = *(std.ox**)e;
        *(int*)e = *(int*)_Right;
        *(std.ox**)_Right = n;
        h = (uint)(*(int*)((nint)e + 4));
        *(int*)((nint)e + 4) = *(int*)((nint)_Right + 4);
        *(int*)((nint)_Right + 4) = (int)h;
    }

    internal static unsafe std.jr* GetNarrowAllocator(std.iv* e)
    {
        return (std.jr*)e;
    }

    /// <summary>
    /// True when the capacity at offset 20 is 16 or more, the point at which the narrow accessors
    /// follow the pointer at offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNarrowStringLarge(std.iz* e)
    {
        bool h;
        if (16u > (uint)(*(int*)((nint)e + 20)))
        {
            h = false;
        }
        else
        {
            h = true;
        }
        return h;
    }

    internal static unsafe void CopyNarrowChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Unlike CopyWideChars, the count is already in bytes and is passed to memmove unchanged.
    /// </summary>
    internal static unsafe sbyte* CopyNarrowChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        return (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
    }

    /// <summary>
    /// Counts bytes up to the first zero; an empty string returns 0.
    /// </summary>
    internal static unsafe uint NarrowStringLength(sbyte* _First)
    {
        sbyte* e = _First;
        if (*_First != 0)
        {
            do
            {
                e = (sbyte*)((nint)e + 1);
            }
            while (*e != 0);
        }
        return (uint)(int)((nint)e - (nint)_First);
    }

    internal static unsafe std.op* GetTupleAllocator(std.os* e)
    {
        return (std.op*)e;
    }

    internal static unsafe std.oe* GetVariantPairAllocator(std.ot* e)
    {
        return (std.oe*)e;
    }

    internal static unsafe std.om* GetDequeValueAllocator(std.oh* e)
    {
        return (std.om*)e;
    }

    internal static unsafe std.om* GetDequeValueAllocatorRef(std.oh* e)
    {
        return (std.om*)e;
    }

    internal static unsafe std.om* GetProxyPairAllocator(std.ou* e)
    {
        return (std.om*)e;
    }

    internal static unsafe std.om* GetProxyPairAllocatorRef(std.ou* e)
    {
        return (std.om*)e;
    }

    /// <summary>
    /// A null pointer gives a null string, not an empty one; otherwise a new managed string is
    /// built from the zero-terminated characters.
    /// </summary>
    internal static unsafe string MarshalWideString(char** _from_object)
    {
        char* e = *_from_object;
        string h;
        if (e == null)
        {
            h = null;
        }
        else
        {
            h = new string(e);
        }
        return h;
    }

    /// <summary>
    /// Zeroes the three words at offsets 0, 4 and 8, giving an empty vector.
    /// </summary>
    internal static unsafe std.ot* ConstructVariantVectorPair(std.ot* e, std._One_then_variadic_args_t __unnamed000, std.oe* _Val1)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)((nint)e + 8) = 0;
        return e;
    }

    internal static unsafe Symbology.DbcSymbolType* ForwardSymbolType(Symbology.DbcSymbolType* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.oa* ForwardSymbolDeque(std.oa* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// True only when the byte at offset 13 of the bound is zero and the key is not less than the
    /// int at offset 16. For example, key 5 against a stored 3 or 5 gives true, while against 7 it
    /// gives false. A non-zero byte at 13 always gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool BoundMatchesKey(std.oh* e, std.ox* _Bound, Symbology.DbcSymbolType* _Keyval)
    {
        bool h;
        if (*(sbyte*)((nint)_Bound + 13) == 0 && (byte)(*(int*)_Keyval < *(int*)((nint)_Bound + 16) ? 1 : 0) == 0)
        {
            h = true;
        }
        else
        {
            h = false;
        }
        return h;
    }

    internal static unsafe std.ok* ForwardContainerAllocator(std.ok* _Val)
    {
        return _Val;
    }

    internal static unsafe std.ol* ForwardProxyAllocator(std.ol* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Both ConstructProxyPair overloads leave e with both words zero, whatever the other arguments
    /// hold.
    /// </summary>
    internal static unsafe std.ou* ConstructProxyPair(std.ou* e, std._One_then_variadic_args_t __unnamed000, std.om* _Val1, std._One_then_variadic_args_t* h, std.ol* n)
    {
        std._One_then_variadic_args_t p = *h;
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        return e;
    }

    internal static unsafe std.ou* ConstructProxyPair(std.ou* e, std._One_then_variadic_args_t __unnamed000, std.om* _Val1, std._Zero_then_variadic_args_t* h)
    {
        std._Zero_then_variadic_args_t n = *h;
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        return e;
    }

    internal static unsafe void DestroyNarrowPointer(sbyte** _Obj)
    {
    }

    internal static unsafe sbyte* UnfancyNarrow(sbyte* _Ptr)
    {
        return _Ptr;
    }
}
