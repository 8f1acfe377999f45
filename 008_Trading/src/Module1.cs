/*
 * Helpers that let managed code work on raw native memory laid out as ATL strings, COM BSTRs and
 * VARIANTs, vectors and tree-shaped containers, reading and writing their fields at fixed byte
 * offsets. Managed objects (string lists, temporary log entry lists, strings, boxed verbosity
 * values) stay reachable from native memory through a GCHandle stored as a 32-bit word in a slot.
 * Each slot is filled by an Alloc method, can then be retargeted by a Set method or read by a Get
 * method, and is released by the matching Free method, which zeroes it. Vectors are three words
 * (first element, last element, end of storage) over 16-byte VARIANT elements, so every size is a
 * byte difference shifted right by 4. Tree containers keep a head-node pointer at offset 0 and a
 * count at offset 4. Bad arguments and failed allocations are raised through AtlThrow with an
 * HRESULT.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	internal static unsafe int FormatWide(ushort* pszBuffer, uint nLength, ushort* pszFormat, sbyte* args)
	{
		// Passes the result of vswprintf_s straight back; nLength is the buffer capacity in wide
		// characters, not in bytes.
		return vswprintf_s(pszBuffer, nLength, pszFormat, args);
	}

	internal static unsafe int MeasureWideFormat(ushort* pszFormat, sbyte* args)
	{
		// _vscwprintf returns the number of characters the format would produce, not counting the
		// terminator, so a FormatWide buffer needs that count plus one.
		return _vscwprintf(pszFormat, args);
	}

	internal static void ThrowOutOfMemory()
	{
		// AtlThrow throws, so control never comes back here normally.
		AtlThrow(-2147024882);
	}

	internal static unsafe void CopyCharsSecure(sbyte* pchDest, uint nDestLen, sbyte* pchSrc, int nChars)
	{
		// A negative nChars becomes a very large uint after the cast, so memcpy_s rejects it as
		// larger than nDestLen instead of copying.
		memcpy_s(pchDest, nDestLen, pchSrc, (uint)nChars);
	}

	internal static unsafe AtlStringBase* AssignStringPointer(AtlStringBase* f, AtlStringBase* strSrc)
	{
		// An ATL string pointer addresses the character data, which sits 16 bytes past its
		// CStringData header. The code steps back 16 bytes to reach the header, clones it, and
		// stores clone + 16 so f addresses the clone's characters.
		ATL.CStringData* str = (ATL.CStringData*)(*(int*)strSrc - 16);
		*(int*)f = (int)CloneStringData(str) + 16;
		return f;
	}

	internal static unsafe BstrWrapper* AssignStringPointerChecked(BstrWrapper* f, BstrWrapper* strSrc)
	{
		// Uses the same header-minus-16 layout as AssignStringPointer, applied to a BstrWrapper
		// slot.
		ATL.CStringData* cloneData = CloneStringData((ATL.CStringData*)(*(int*)strSrc - 16));
		*(int*)f = (int)cloneData + 16;
		return f;
	}

	/// <summary>
	/// Stores the character address, 16 bytes past the header, rather than the header address
	/// itself.
	/// </summary>
	internal static unsafe void SetStringDataPointer(AtlStringBase* f, ATL.CStringData* pData)
	{
		*(int*)f = (int)pData + 16;
	}

	internal static unsafe string BstrToStringOrNull(ushort** _from_object)
	{
		// The slot holds a 32-bit character pointer. Zero yields a null string rather than an
		// empty one. Otherwise new string(char*) copies up to the first null character, so any
		// text after an embedded null is dropped.
		uint num = (uint)(*(int*)_from_object);
		string result;
		if (num == 0U)
		{
			result = null;
		}
		else
		{
			result = new string((char*)num);
		}
		return result;
	}

	internal static unsafe string BstrToStringChecked(ushort** _from_object)
	{
		// Does the same as BstrToStringOrNull: zero gives null, otherwise the characters are
		// copied up to the first null.
		uint num = (uint)(*(int*)_from_object);
		string result;
		if (num == 0U)
		{
			result = null;
		}
		else
		{
			result = new string((char*)num);
		}
		return result;
	}

	internal static unsafe void RethrowInvalidArgument(std.invalid_argument* _This)
	{
		// Views the object as its base exception type and hands it to DestroyException.
		DestroyException((std.exception*)_This);
	}

	internal static unsafe ATL.CStringData* GetStringDataHeader(AtlStringBase* f)
	{
		// Inverse of SetStringDataPointer: steps back the same 16 bytes from the character pointer
		// to its header.
		return (ATL.CStringData*)(*(int*)f - 16);
	}

	internal static unsafe void ReleaseStringRef(BstrWrapper* f)
	{
		// Reinterprets the wrapper as an AtlStringBase so the shared release routine can be used.
		ReleaseAtlString((AtlStringBase*)f);
	}

	internal static unsafe void RethrowLogicError(std.logic_error* _This)
	{
		DestroyException((std.exception*)_This);
	}

	internal static unsafe int CopyVariant2(ATL.CComVariant* f, tagVARIANT* pSrc)
	{
		// Returns the VariantCopy HRESULT unchecked; the caller decides what a failure means.
		return VariantCopy((tagVARIANT*)f, pSrc);
	}

	internal static unsafe void CopyVariantOrThrow(ATL.CComVariant* f, tagVARIANT* pSrc)
	{
		// A negative HRESULT means failure. The destination then gets a fixed type tag in its
		// first short and the failure code at offset 8, and that code is thrown.
		int num = VariantCopy((tagVARIANT*)f, pSrc);
		if (num < 0)
		{
			*(short*)f = 10;
			*(int*)((long)f + 8L) = num;
			AtlThrow(num);
		}
	}

	internal static unsafe void AddTemporaryLogEntry(Trading.TemporaryEventLogSink* f, EventLogVerbosity verbosity, ushort* bstrFunction, ushort* bstrCategory, ushort* bstrMessage)
	{
		// The entry is built before the lock is taken, so the lock covers only the Add.
		Trading.TemporaryEventLogSinkEntry temporaryEventLogSinkEntry = new Trading.TemporaryEventLogSinkEntry(verbosity, bstrFunction, bstrCategory, bstrMessage);
		// The list's handle slot lies 8 bytes before f.
		Trading.TemporaryEventLogSink* ptr = (Trading.TemporaryEventLogSink*)((long)f - 8L);
		List<Trading.TemporaryEventLogSinkEntry> list = GetEntryListHandle((EntryListHandle*)ptr);
		// The list object itself is the lock, so any other code touching this list must lock the
		// same object.
		Monitor.Enter(list);
		List<Trading.TemporaryEventLogSinkEntry> entries = GetEntryListHandleValue((EntryListHandle*)ptr);
		entries.Add(temporaryEventLogSinkEntry);
		Monitor.Exit(list);
	}

	internal static unsafe List<Trading.TemporaryEventLogSinkEntry> SnapshotTemporaryLogEntries(Trading.TemporaryEventLogSink* f)
	{
		// Takes the handle slot 4 bytes after f. The copy is made under the lock, so the returned
		// list is independent and later Adds do not change it.
		Trading.TemporaryEventLogSink* ptr = (Trading.TemporaryEventLogSink*)((long)f + 4L);
		List<Trading.TemporaryEventLogSinkEntry> list = GetEntryListHandle((EntryListHandle*)ptr);
		Monitor.Enter(list);
		List<Trading.TemporaryEventLogSinkEntry> result = new List<Trading.TemporaryEventLogSinkEntry>(GetEntryListHandle((EntryListHandle*)ptr));
		Monitor.Exit(list);
		return result;
	}

	internal static unsafe void FreeTemporaryLogSink(Trading.TemporaryEventLogSink* f)
	{
		// Frees the handle in the slot 8 bytes before f and zeroes that slot. After this, the list
		// is reachable only through other managed references.
		FreeEntryListHandle((EntryListHandle*)((long)f - 8L));
	}

	internal static unsafe void AppendLogText(Trading.EventLogWrapper* f, string value)
	{
		// The list handle slot is at offset 0 of f. No lock is taken here.
		GetHandleListValue((ListHandle*)f).Add(value);
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe ListHandle* AllocHandleSlot(ListHandle* f)
	{
		// Allocates a normal handle with no target and stores it as a 32-bit word; SetHandleList
		// supplies the list later.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)f = (int)intPtr.ToPointer();
		return f;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeHandleSlot(ListHandle* f)
	{
		// The slot must hold a live handle. Zeroing it after Free leaves zero as the mark of a
		// released slot.
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)f = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ListHandle* SetHandleList(ListHandle* f, List<string> t)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Retargets the existing handle in place, with no new allocation, so the slot value stays
		// the same.
		gchandle.Target = t;
		return f;
	}

	[SecuritySafeCritical]
	internal static unsafe List<string> GetHandleList(ListHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// A target that is not a List<string> makes the cast throw InvalidCastException; a null
		// target returns null.
		return (List<string>)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe List<string> GetHandleListValue(ListHandle* f)
	{
		// Reads the slot exactly as GetHandleList does.
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		return (List<string>)gchandle.Target;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe StringHandle* AllocStringHandle(StringHandle* f)
	{
		// Creates an empty string handle; nothing in the code shown sets its target afterwards.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)f = (int)intPtr.ToPointer();
		return f;
	}

	internal static unsafe StringHandle* AllocStringHandle(StringHandle* f, string t)
	{
		// The handle holds the given string as its target, keeping it alive until FreeStringHandle
		// runs.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)f = (int)intPtr.ToPointer();
		return f;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeStringHandle(StringHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Releases the handle, then zeroes the slot so it reads as released.
		gchandle.Free();
		*(int*)f = 0;
	}

	[SecuritySafeCritical]
	internal static unsafe string GetStringHandleValue(StringHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Returns the handle's target cast to string; a null target gives null.
		return (string)gchandle.Target;
	}

	internal static unsafe VerbosityHandle* AllocVerbosityHandle(VerbosityHandle* f, Trading.EventLog.Verbosity t)
	{
		// Passing the enum to GCHandle.Alloc boxes it, so the handle keeps a copy of the value
		// taken at this moment.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(int*)f = (int)intPtr.ToPointer();
		return f;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeVerbosityHandle(VerbosityHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)f = 0;
	}

	[SecuritySafeCritical]
	internal static unsafe Trading.EventLog.Verbosity GetVerbosityHandleValue(VerbosityHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Unboxes the stored value; a null target makes the unbox throw NullReferenceException.
		return (Trading.EventLog.Verbosity)gchandle.Target;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe EntryListHandle* AllocEntryListHandle(EntryListHandle* f)
	{
		// Starts with no target; SetEntryListHandle attaches the entry list later.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)f = (int)intPtr.ToPointer();
		return f;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeEntryListHandle(EntryListHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(int*)f = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe EntryListHandle* SetEntryListHandle(EntryListHandle* f, List<Trading.TemporaryEventLogSinkEntry> t)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Swaps in a new list without reallocating the handle.
		gchandle.Target = t;
		return f;
	}

	[SecuritySafeCritical]
	internal static unsafe List<Trading.TemporaryEventLogSinkEntry> GetEntryListHandle(EntryListHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Reads the entry list the slot's handle points to.
		return (List<Trading.TemporaryEventLogSinkEntry>)gchandle.Target;
	}

	[SecuritySafeCritical]
	internal static unsafe List<Trading.TemporaryEventLogSinkEntry> GetEntryListHandleValue(EntryListHandle* f)
	{
		IntPtr intPtr = new IntPtr(*(int*)f);
		GCHandle gchandle = (GCHandle)intPtr;
		// Reads the slot exactly as GetEntryListHandle does.
		return (List<Trading.TemporaryEventLogSinkEntry>)gchandle.Target;
	}

	internal static unsafe string PointerToString(ushort* _from_object)
	{
		string result;
		// A null pointer yields a null string, not an empty one.
		if (_from_object == null)
		{
			result = null;
		}
		else
		{
			result = new string((char*)_from_object);
		}
		return result;
	}

	internal static string JoinStrings(string[] values)
	{
		// For example {"a","b"} gives "a, b", and an empty array gives "".
		return string.Join(", ", values);
	}

	internal static unsafe ATL.CComBSTR* InitBStrWithLength(ATL.CComBSTR* f, int nSize)
	{
		// A negative size throws. A size of zero stores a null BSTR and allocates nothing.
		if (nSize < 0)
		{
			AtlThrow(-2147024809);
		}
		if (nSize == 0)
		{
			*(int*)f = 0;
		}
		else
		{
			// With a null source, SysAllocStringLen allocates nSize characters without filling
			// them in. The pointer is stored before the null check, so if allocation fails the
			// slot holds null when AtlThrow runs.
			ushort* ptr = SysAllocStringLen(null, (uint)nSize);
			*(int*)f = (int)ptr;
			if (ptr == null)
			{
				AtlThrow(-2147024882);
			}
		}
		return f;
	}

	internal static unsafe ATL.CComBSTR* InitBStrFromString(ATL.CComBSTR* f, ushort* pSrc)
	{
		// A null source gives a null BSTR and allocates nothing.
		if (pSrc == null)
		{
			*(int*)f = 0;
		}
		else
		{
			ushort* m_str = SysAllocString(pSrc);
			*(int*)f = (int)m_str;
			if (m_str == null)
			{
				AtlThrow(-2147024882);
			}
		}
		return f;
	}

	internal static unsafe bool IsBStrEmpty(ATL.CComBSTR* f)
	{
		// Checks only for a null pointer, so an allocated zero-length BSTR counts as not empty.
		return *(int*)f == 0;
	}

	internal static unsafe ATL.CComBSTR* InitBStrFromChars(ATL.CComBSTR* f, int nSize, ushort* sz)
	{
		if (nSize < 0)
		{
			AtlThrow(-2147024809);
		}
		if (nSize == 0)
		{
			*(int*)f = 0;
		}
		else
		{
			// Copies exactly nSize characters from sz. For example, nSize 3 copies three
			// characters and adds a terminator.
			ushort* m_str = SysAllocStringLen(sz, (uint)nSize);
			*(int*)f = (int)m_str;
			if (m_str == null)
			{
				AtlThrow(-2147024882);
			}
		}
		return f;
	}

	internal static unsafe void FreeBStr(ATL.CComBSTR* f)
	{
		// SysFreeString ignores null. The slot is not cleared afterwards.
		SysFreeString((ushort*)(*(int*)f));
	}

	internal static unsafe ushort* GetBStrPointer(ATL.CComBSTR* f)
	{
		// Ownership of the BSTR stays with f; the caller must not free the pointer.
		ushort* m_str = (ushort*)(*(int*)f);
		return m_str;
	}

	internal static unsafe NativeRecordVector* InitVectorWithCount(NativeRecordVector* f, uint _Count)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)((long)f + 8L) = 0;
		// The three pointers are zeroed first so InsertDefaultElements starts from an empty
		// vector.
		InsertDefaultElements(f, _Count);
		return f;
	}

	internal static unsafe void DestroyVector(NativeRecordVector* f)
	{
		ClearVectorStorage(f);
	}

	internal static unsafe uint GetVectorSize(NativeRecordVector* f)
	{
		// Counts elements as (last − first) / 16. For example, first 0x1000 and last 0x1030 give
		// 48 bytes, so 3 elements.
		return (uint)(*(int*)((long)f + 4L) - *(int*)f >> 4);
	}

	internal static unsafe IteratorTarget* CopyIteratorState(LinkedNode* f, IteratorTarget* h)
	{
		*(int*)h = *(int*)f;
		return h;
	}

	internal static unsafe uint GetSizeField(LinkedNode* f)
	{
		// The container's element count is stored at offset 4.
		return (uint)(*(int*)((long)f + 4L));
	}

	internal static unsafe bool IteratorNotEquals(IteratorWrapper* f, IteratorWrapper* _Right)
	{
		// Two iterators compare by the node or element address in their first word.
		return *(int*)f != *(int*)_Right;
	}

	internal static unsafe void ClearVectorStorage(NativeRecordVector* f)
	{
		// Does nothing if there is no buffer. Otherwise it clears the elements from first to last,
		// deletes the buffer, and zeroes all three pointers so the vector is empty and can be
		// reused.
		if (*(int*)f != 0)
		{
			ReleaseContainerBase((std._Container_base0*)f);
			DestroyVariantRange(f, (ATL.CComVariant*)(*(int*)f), (ATL.CComVariant*)(*(int*)((long)f + 4L)));
			delete((void*)(*(int*)f));
			*(int*)f = 0;
			*(int*)((long)f + 4L) = 0;
			*(int*)((long)f + 8L) = 0;
		}
	}

	internal static unsafe std.VariantAllocator* ReturnSameGu(std.VariantAllocator* f)
	{
		return f;
	}

	internal static unsafe std.VariantVectorValue* InitEmptyContainer(std.VariantVectorValue* f, std.VariantAllocator* A_0)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)((long)f + 8L) = 0;
		return f;
	}

	internal static unsafe std.VariantAllocatorAlt* ReturnSameGw(std.VariantVectorValue* f, std.VariantAllocatorAlt* h)
	{
		return h;
	}

	internal static unsafe void DestroyTreeNodes(LinkedNode* f, LinkedNodeHandle* _Rootnode)
	{
		LinkedNodeHandle* ptr = _Rootnode;
		// A nonzero byte at offset 13 marks the sentinel node, which stops the walk. Each pass
		// recurses into the subtree linked at offset 8, moves to the node linked at offset 0,
		// releases the value at offset 16 and deletes the node. Recursion runs only along the
		// offset-8 links; the offset-0 side is walked in the loop.
		if (*(sbyte*)((long)_Rootnode + 13L) == 0)
		{
			do
			{
				DestroyTreeNodes(f, (LinkedNodeHandle*)(*(int*)((long)ptr + 8L)));
				ptr = (LinkedNodeHandle*)(*(int*)ptr);
				// The value address is taken from the node about to be deleted, and is used before
				// the delete.
				LinkedNodeHandle* ptr2 = (LinkedNodeHandle*)((long)_Rootnode + 16L);
				ReleaseRefCounted((AtlRefCounted*)ptr2);
				delete(_Rootnode);
				_Rootnode = ptr;
			}
			while (*(sbyte*)((long)ptr + 13L) == 0);
		}
	}

	internal static unsafe LinkedNodeHandle** GetTreeRootSlot(LinkedNode* f)
	{
		// Returns the head node pointer reinterpreted, which is the address of the head node's
		// word at offset 0. The methods below add 8 and 4 to reach its other link words.
		return (LinkedNodeHandle**)(*(int*)f);
	}

	internal static unsafe LinkedNodeHandle** GetTreeRightSlot(LinkedNode* f)
	{
		return (LinkedNodeHandle**)(*(int*)f + 8);
	}

	internal static unsafe LinkedNodeHandle** GetTreeLeftSlot(LinkedNode* f)
	{
		return (LinkedNodeHandle**)(*(int*)f + 4);
	}

	internal static unsafe BufferTag* PassThroughBf(BufferBase* f, BufferTag* h)
	{
		return h;
	}

	internal static unsafe EqualityBase* PassThroughHd(ListNodeBase* f, EqualityBase* h)
	{
		return h;
	}

	internal static unsafe sbyte* GetNodeColorField(LinkedNodeHandle* _Pnode)
	{
		// A node holds link words at offsets 0, 4 and 8, flag bytes at 12 and 13, and its value
		// from offset 16.
		return (sbyte*)((long)_Pnode + 12L);
	}

	internal static unsafe sbyte* GetNodeIsNilField(LinkedNodeHandle* _Pnode)
	{
		return (sbyte*)((long)_Pnode + 13L);
	}

	internal static unsafe LinkedNodeHandle** GetNodeLeftSlot(LinkedNodeHandle* _Pnode)
	{
		return (LinkedNodeHandle**)_Pnode;
	}

	internal static unsafe LinkedNodeHandle** GetNodeParentSlot(LinkedNodeHandle* _Pnode)
	{
		return (LinkedNodeHandle**)((long)_Pnode + 4L);
	}

	internal static unsafe LinkedNodeHandle** GetNodeRightSlot(LinkedNodeHandle* _Pnode)
	{
		return (LinkedNodeHandle**)((long)_Pnode + 8L);
	}

	internal static unsafe NodePointerWrapper* GetNodeValueField(LinkedNodeHandle* _Pnode)
	{
		return (NodePointerWrapper*)((long)_Pnode + 16L);
	}

	internal static unsafe IteratorTarget* InitIteratorFromNode(IteratorTarget* f, LinkedNodeHandle* _Pnode, std.NodeContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe IteratorWrapper* ResetIterator(IteratorWrapper* f)
	{
		// Despite the name, this advances the iterator in place through IncrementTreeIterator and
		// returns the same pointer.
		IncrementTreeIterator((IteratorBase2*)f);
		return f;
	}

	internal static unsafe bool IteratorEquals(IteratorWrapper* f, IteratorWrapper* _Right)
	{
		return *(int*)f == *(int*)_Right;
	}

	internal static unsafe LinkedNodeHandle* GetTreeHeadNode(IteratorBase2* f)
	{
		return (LinkedNodeHandle*)(*(int*)f);
	}

	internal static unsafe void FreeHeldPointer(IteratorBaseCore* f)
	{
		delete((void*)(*(int*)f));
	}

	internal static unsafe IntAllocator* PassThroughBi(IteratorBaseCore* f, IntAllocator* h)
	{
		return h;
	}

	internal static unsafe uint GetVectorSpan(NativeRecordVector* f)
	{
		// Unused capacity is (end − last) / 16. For example, 0x1040 − 0x1030 gives 1 free slot.
		return (uint)(*(int*)((long)f + 8L) - *(int*)((long)f + 4L) >> 4);
	}

	internal static unsafe std.VariantIterator* InitIteratorAtBegin(NativeRecordVector* f, std.VariantIterator* h)
	{
		*(int*)h = *(int*)f;
		return h;
	}

	internal static unsafe std.VariantIterator* InitIteratorAtEnd(NativeRecordVector* f, std.VariantIterator* h)
	{
		*(int*)h = *(int*)((long)f + 4L);
		return h;
	}

	internal static unsafe uint GetMaxVectorSize(NativeRecordVector* f)
	{
		// This is the largest element count. Multiplied by the 16-byte element size it is
		// 4294967280, which still fits in a uint.
		return 268435455U;
	}

	internal static unsafe void DestroyVariantRange(NativeRecordVector* f, ATL.CComVariant* _First, ATL.CComVariant* _Last)
	{
		ATL.CComVariant* ptr = _First;
		// Clears each VARIANT in the half-open range [first, last), moving 16 bytes per element;
		// an empty range clears nothing.
		if (_First != _Last)
		{
			do
			{
				VariantClear((tagVARIANT*)ptr);
				ptr = (ATL.CComVariant*)((long)ptr + 16L);
			}
			while (ptr != _Last);
		}
	}

	internal static unsafe uint CalculateVectorGrowth(NativeRecordVector* f, uint _Count)
	{
		// Capacity is (end − first) / 16, and the proposed growth is capacity plus half of it. For
		// example, capacity 10 grows to 15, and a request for 20 raises the result to 20.
		uint num = (uint)(*(int*)((long)f + 8L) - *(int*)f >> 4);
		uint num2 = num >> 1;
		uint result;
		// The test is written as a subtraction so that num2 + num is never computed past the
		// maximum. If it would go past, the result falls to 0 and is then lifted to _Count.
		if (268435455U - num2 < num)
		{
			result = 0U;
		}
		else
		{
			result = num2 + num;
		}
		if (result < _Count)
		{
			result = _Count;
		}
		return result;
	}

	internal static unsafe std.VariantAllocatorAlt* PassThroughGw(std.VariantAllocatorAlt* f)
	{
		return f;
	}

	internal static unsafe void FreeVariantBuffer(std.VariantAllocatorAlt* f, ATL.CComVariant* _Ptr, uint _Count)
	{
		// The count is ignored; the whole block is freed with delete.
		delete(_Ptr);
	}

	internal static unsafe std.VectorStorage* InitEmptyVectorStorage(std.VectorStorage* f)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)((long)f + 8L) = 0;
		return f;
	}

	internal static unsafe KeyComparer* PassThroughIl(std.MapAllocatorBase* f, KeyComparer* h)
	{
		return h;
	}

	internal static unsafe void FreeIoPointer(std.MapNodeHolder* f)
	{
		delete((void*)(*(int*)f));
	}

	internal static unsafe ValueComparer* PassThroughIp(std.MapNodeHolder* f, ValueComparer* h)
	{
		return h;
	}

	internal static unsafe IteratorWrapper* InitFoFromNode(IteratorWrapper* f, LinkedNodeHandle* _Pnode, std.NodeContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe CollateKey* CopyIteratorFrom(LocaleRef* f, CollateKey* h)
	{
		*(int*)h = *(int*)f;
		return h;
	}

	internal static unsafe BufferTag* PassThroughBfAlt(LocaleRef* f, BufferTag* h)
	{
		return h;
	}

	internal static unsafe IteratorBase* InitNodeAllocator(IteratorBase* f, BufferTag* __unnamed000, CStringNodeAllocator* _Al)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyTreeHeadNode((IteratorBaseCore*)f);
		return f;
	}

	internal static unsafe void FreeCmNode(IteratorBaseCore* f, MarkerBuffer* _Pnode)
	{
		delete(_Pnode);
	}

	internal static unsafe uint GetVectorCount(NativeRecordVector* f)
	{
		// Despite the name, this is total capacity (end − first) / 16, not the number of elements
		// in use.
		return (uint)(*(int*)((long)f + 8L) - *(int*)f >> 4);
	}

	internal static unsafe void ResetVectorStorage(NativeRecordVector* f)
	{
		ReleaseContainerBase((std._Container_base0*)f);
		// Keeps the buffer. Setting last = first makes the size 0 while the capacity stays the
		// same.
		DestroyVariantRange(f, (ATL.CComVariant*)(*(int*)f), (ATL.CComVariant*)(*(int*)((long)f + 4L)));
		*(int*)((long)f + 4L) = *(int*)f;
	}

	internal static unsafe void FreeGuBuffer(std.VariantAllocator* f, ATL.CComVariant* _Ptr, uint __unnamed001)
	{
		delete(_Ptr);
	}

	internal static unsafe ATL.CComVariant* AllocVariantArray(std.VariantAllocatorAlt* f, uint _Count)
	{
		void* ptr = null;
		// A count of zero returns null without touching the error state. A count above the maximum
		// leaves ptr null, which goes through ResetErrorState. For example, a count of 3 requests
		// 48 bytes.
		if (_Count != 0)
		{
			if (_Count <= 268435455U)
			{
				ptr = @new(_Count * 16U);
			}
			if (ptr == null)
			{
				ResetErrorState();
				return null;
			}
		}
		return (ATL.CComVariant*)ptr;
	}

	internal static unsafe uint GetMaxGwSize(std.VariantAllocatorAlt* f)
	{
		return 268435455U;
	}

	internal static unsafe MapNode* CopyIteratorIt(HsBase* f, MapNode* h)
	{
		*(int*)h = *(int*)f;
		return h;
	}

	internal static unsafe MapNodeHandle** GetHsRootSlot(HsBase* f)
	{
		return (MapNodeHandle**)(*(int*)f);
	}

	internal static unsafe MapNodeHandle** GetHsRightSlot(HsBase* f)
	{
		return (MapNodeHandle**)(*(int*)f + 8);
	}

	internal static unsafe MapNodeHandle** GetHsLeftSlot(HsBase* f)
	{
		return (MapNodeHandle**)(*(int*)f + 4);
	}

	internal static unsafe std.MapAllocatorBase* InitHwAllocator(std.MapAllocatorBase* f, KeyComparer* __unnamed000, std.MapNodeAllocator* _Al)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyMapHeadNode((std.MapNodeHolder*)f);
		return f;
	}

	internal static unsafe void FreeIoNode(std.MapNodeHolder* f, MapNodeHandle* _Pnode)
	{
		delete(_Pnode);
	}

	internal static unsafe IteratorBase2* InitHtFromNode(IteratorBase2* f, LinkedNodeHandle* _Pnode, std.NodeContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe MarkerBuffer** GetAkRootSlot(LocaleRef* f)
	{
		return (MarkerBuffer**)(*(int*)f);
	}

	internal static unsafe BufferTag* PassThroughBfAt(IteratorBase* f, BufferTag* h)
	{
		return h;
	}

	internal static unsafe IteratorBaseAlt* InitAuAllocator(IteratorBaseAlt* f, CStringNodeAllocator* _Al)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyTreeHeadNode((IteratorBaseCore*)f);
		return f;
	}

	internal static unsafe MarkerBuffer** GetCmRootSlot(MarkerBuffer* _Pnode)
	{
		// For these nodes the link words are at offsets 0, 4 and 8, with flags at 12 and 13 and
		// the value at 16.
		return (MarkerBuffer**)_Pnode;
	}

	internal static unsafe MarkerBuffer** GetCmLeftSlot(MarkerBuffer* _Pnode)
	{
		return (MarkerBuffer**)((long)_Pnode + 4L);
	}

	internal static unsafe MarkerBuffer** GetCmRightSlot(MarkerBuffer* _Pnode)
	{
		return (MarkerBuffer**)((long)_Pnode + 8L);
	}

	internal static unsafe std.VariantIterator* InitIgFromArg(std.VariantIterator* f, ATL.CComVariant* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)f = (int)_Parg;
		return f;
	}

	internal static unsafe std.VariantIterator* AdvanceIgIterator(std.VariantIterator* f, int _Off)
	{
		*(int*)f = *(int*)f + _Off * 16;
		return f;
	}

	internal static unsafe bool IsGbEqual(std.VariantConstIterator* f, std.VariantConstIterator* _Right)
	{
		return *(int*)f == *(int*)_Right;
	}

	internal static unsafe bool IsGbNotEqual(std.VariantConstIterator* f, std.VariantConstIterator* _Right)
	{
		return *(int*)f != *(int*)_Right;
	}

	internal static unsafe CollateKey* InitCkFromNode(CollateKey* f, MarkerBuffer* _Pnode, std.CollateContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe bool IsClEqual(CollateResult* f, CollateResult* _Right)
	{
		return *(int*)f == *(int*)_Right;
	}

	internal static unsafe bool IsClNotEqual(CollateResult* f, CollateResult* _Right)
	{
		return *(int*)f != *(int*)_Right;
	}

	internal static unsafe ATL.CComVariant* AllocComVariantArray(std.VariantAllocator* f, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0)
		{
			if (_Count <= 268435455U)
			{
				ptr = @new(_Count * 16U);
			}
			if (ptr == null)
			{
				ResetErrorState();
				return null;
			}
		}
		return (ATL.CComVariant*)ptr;
	}

	internal static unsafe uint GetMaxGuSize(std.VariantAllocator* _Al)
	{
		return 268435455U;
	}

	internal static unsafe KeyComparer* PassThroughIl2(HsBase* f, KeyComparer* h)
	{
		return h;
	}

	internal static unsafe MapHeader* InitHxAllocator(MapHeader* f, std.MapNodeAllocator* _Al)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyMapHeadNode((std.MapNodeHolder*)f);
		return f;
	}

	internal static unsafe sbyte* GetIvColorField(MapNodeHandle* _Pnode)
	{
		// The flag byte read for map nodes is at offset 13.
		return (sbyte*)((long)_Pnode + 13L);
	}

	internal static unsafe MapNodeHandle** GetIvRootSlot(MapNodeHandle* _Pnode)
	{
		return (MapNodeHandle**)_Pnode;
	}

	internal static unsafe MapNodeHandle** GetIvLeftSlot(MapNodeHandle* _Pnode)
	{
		return (MapNodeHandle**)((long)_Pnode + 4L);
	}

	internal static unsafe MapNodeHandle** GetIvRightSlot(MapNodeHandle* _Pnode)
	{
		return (MapNodeHandle**)((long)_Pnode + 8L);
	}

	internal static unsafe MapValueSlot* GetIvValueField(MapNodeHandle* _Pnode)
	{
		// The map node's value starts 16 bytes into the node.
		return (MapValueSlot*)((long)_Pnode + 16L);
	}

	internal static unsafe MarkerBuffer** GetAkRightSlot(LocaleRef* f)
	{
		return (MarkerBuffer**)(*(int*)f + 8);
	}

	internal static unsafe MarkerBuffer** GetAkLeftSlot(LocaleRef* f)
	{
		return (MarkerBuffer**)(*(int*)f + 4);
	}

	internal static unsafe IteratorBaseCore* InitBhAllocator(IteratorBaseCore* f, CStringNodeAllocator* A_0)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyTreeHeadNode(f);
		return f;
	}

	internal static unsafe sbyte* GetCmColorField(MarkerBuffer* _Pnode)
	{
		return (sbyte*)((long)_Pnode + 12L);
	}

	internal static unsafe sbyte* GetCmIsNilField(MarkerBuffer* _Pnode)
	{
		return (sbyte*)((long)_Pnode + 13L);
	}

	internal static unsafe DataCursor* GetCmValueField(MarkerBuffer* _Pnode)
	{
		return (DataCursor*)((long)_Pnode + 16L);
	}

	internal static unsafe std.VariantConstIterator* InitGbFromArg(std.VariantConstIterator* f, ATL.CComVariant* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)f = (int)_Parg;
		return f;
	}

	internal static unsafe std.VariantConstIterator* AdvanceGbIterator(std.VariantConstIterator* f, int _Off)
	{
		*(int*)f = *(int*)f + _Off * 16;
		return f;
	}

	internal static unsafe void CopyGbNoop(std.VariantConstIterator* f, std.VariantConstIterator* A_0)
	{
	}

	internal static unsafe CollateResult* InitClFromNode(CollateResult* f, MarkerBuffer* _Pnode, std.CollateContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe CollateResult* ResetClIterator(CollateResult* f)
	{
		// Moves the iterator back one node through DecrementTreeIterator and returns the same
		// pointer.
		DecrementTreeIterator((DataList*)f);
		return f;
	}

	internal static unsafe MarkerBuffer* GetDlNodeSlot(DataList* f)
	{
		return (MarkerBuffer*)(*(int*)f);
	}

	internal static unsafe MapNode* InitItFromNode(MapNode* f, MapNodeHandle* _Pnode, std.MapContainer* _Plist)
	{
		*(int*)f = (int)_Pnode;
		return f;
	}

	internal static unsafe bool IsIuEqual(MapIterator* f, MapIterator* _Right)
	{
		return *(int*)f == *(int*)_Right;
	}

	internal static unsafe bool IsIuNotEqual(MapIterator* f, MapIterator* _Right)
	{
		return *(int*)f != *(int*)_Right;
	}

	internal static unsafe uint GetMaxGuCount(std.VariantAllocator* f)
	{
		return 268435455U;
	}

	internal static unsafe std.MapNodeHolder* InitIoAllocator(std.MapNodeHolder* f, std.MapNodeAllocator* A_0)
	{
		*(int*)f = 0;
		*(int*)((long)f + 4L) = 0;
		*(int*)f = (int)BuyMapHeadNode(f);
		return f;
	}
}
