/*
 * Static helpers that work on native objects through raw pointers and fixed byte offsets. They
 * cover node allocation and release for the A, C, D and E allocators, construction and destruction
 * of values, growth of ATL string buffers, a vector of string handles, overflow-checked addition,
 * version comparison with an unset marker, and forwarding or empty hooks for the plugin base and
 * the trading adaptor. Pointers are read and written as 4-byte int words, so every layout here
 * assumes 32-bit addresses. Offsets such as +4, +80 or -52 must match the native types' layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ATL;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading.Internals.Attributes;

internal partial class Module1
{
	/// <summary>
	/// Converts nSrcLength UTF-16 units from pszSrc into at most nDestLength bytes at pszDest with
	/// the Win32 WideCharToMultiByte. The call's result, the byte count written or zero on failure,
	/// is not passed back, so the caller cannot tell whether the buffer was filled.
	/// </summary>
	internal unsafe static void WideToMultiByte(sbyte* pszDest, int nDestLength, ushort* pszSrc, int nSrcLength)
	{
		WideCharToMultiByte(3U, 0U, pszSrc, nSrcLength, pszDest, nDestLength, 0, 0);
	}

	/// <summary>
	/// The Deallocate methods ignore the count and the allocator and free the whole block with one
	/// delete, so _Ptr must be a block that an Allocate method of the same kind returned.
	/// </summary>
	internal unsafe static void DeallocateNodesA(std.NodeAllocatorA* self, std.NodeA* _Ptr, uint _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static void DeallocateNodesC(std.NodeAllocatorC* self, std.NodeC* _Ptr, uint _Count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The Identity methods return their argument unchanged.
	/// </summary>
	internal unsafe static std.NodeAllocatorA* IdentityAllocatorA(std.NodeAllocatorA* self)
	{
		return self;
	}

	internal unsafe static void DeallocateNodesD(std.NodeAllocatorD* self, std.NodeA* _Ptr, uint unusedCount)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static std.NodeAllocatorC* IdentityAllocatorC(std.NodeAllocatorC* self)
	{
		return self;
	}

	internal unsafe static void DeallocateNodesE(std.NodeAllocatorE* self, std.NodeC* _Ptr, uint unusedCount)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static std.NodeAllocatorD* IdentityAllocatorD(std.NodeAllocatorD* self)
	{
		return self;
	}

	internal unsafe static std.NodeAllocatorE* IdentityAllocatorE(std.NodeAllocatorE* self)
	{
		return self;
	}

	/// <summary>
	/// Returns a block for _Count nodes of 28 bytes each; for example, 10 nodes ask new for 280
	/// bytes. Zero returns null without an error. A count above 153391689 is refused: 153391689 ×
	/// 28 = 4294967292 is the largest multiple of 28 that fits in a uint, so the product cannot
	/// wrap. Both a refused count and a failed new call ResetErrorState and return null.
	/// </summary>
	internal unsafe static std.NodeA* AllocateNodesA(std.NodeAllocatorA* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeA*)ptr;
	}

	internal unsafe static std.NodeC* AllocateNodesC(std.NodeAllocatorC* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeC*)ptr;
	}

	/// <summary>
	/// D and E repeat the same size check and limit; D returns A nodes and E returns C nodes.
	/// </summary>
	internal unsafe static std.NodeA* AllocateNodesD(std.NodeAllocatorD* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeA*)ptr;
	}

	internal unsafe static std.NodeC* AllocateNodesE(std.NodeAllocatorE* self, uint _Count)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeC*)ptr;
	}

	internal unsafe static TextBuffer.TextFragmentA* IdentityValueA(TextBuffer.TextFragmentA* _Val)
	{
		return _Val;
	}

	internal unsafe static TextBuffer.TextFragmentB* IdentityValueW(TextBuffer.TextFragmentB* _Val)
	{
		return _Val;
	}

	internal unsafe static TextBuffer.TextFragmentA* IdentityValueA2(TextBuffer.TextFragmentA* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// A values hold their string base at offset 0, so the string is destroyed in place; the node
	/// memory itself is not freed here.
	/// </summary>
	internal unsafe static void DestroyValueA(std.NodeAllocatorA* self, TextBuffer.TextFragmentA* _Ptr)
	{
		Module1.DestroyStringBase((ATL.AtlStringBase*)_Ptr);
	}

	internal unsafe static std.NodeA** IdentityNodePtrA(std.NodeA** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Clearing a node pointer slot does nothing; the slot holds a plain pointer.
	/// </summary>
	internal unsafe static void ClearNodePtrA(std.NodeAllocatorA* self, std.NodeA** _Ptr)
	{
	}

	internal unsafe static TextBuffer.TextFragmentB* IdentityValueW2(TextBuffer.TextFragmentB* _Val)
	{
		return _Val;
	}

	internal unsafe static void DestroyValueW(std.NodeAllocatorC* self, TextBuffer.TextFragmentB* _Ptr)
	{
		// A B value keeps its string base 4 bytes in, after a leading word, so the pointer is
		// advanced before destruction.
		TextBuffer.ValueHeader* ptr = (TextBuffer.ValueHeader*)((byte*)_Ptr + 4);
		Module1.DestroyStringBase((ATL.AtlStringBase*)ptr);
	}

	internal unsafe static std.NodeC** IdentityNodePtrC(std.NodeC** _Val)
	{
		return _Val;
	}

	internal unsafe static void ClearNodePtrC(std.NodeAllocatorC* self, std.NodeC** _Ptr)
	{
	}

	/// <summary>
	/// Copies the 4-byte pointer from _V0 into the slot _Ptr when the slot is not null. The flag is
	/// set only after the body finishes, so the two-argument delete in finally runs only if an
	/// exception escapes the copy.
	/// </summary>
	internal unsafe static void ConstructNodePtrA(std.NodeAllocatorA* self, std.NodeA** _Ptr, std.NodeA** _V0)
	{
		std.NodeA** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	internal unsafe static void ConstructNodePtrC(std.NodeAllocatorC* self, std.NodeC** _Ptr, std.NodeC** _V0)
	{
		std.NodeC** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	/// <summary>
	/// Same allocation rule and limit as AllocateNodesA; the hint is not used.
	/// </summary>
	internal unsafe static std.NodeA* AllocateNodeBlockA(uint _Count, std.NodeA* hint)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeA*)ptr;
	}

	internal unsafe static std.NodeC* AllocateNodeBlockC(uint _Count, std.NodeC* hint)
	{
		void* ptr = null;
		if (_Count != 0U)
		{
			if (153391689U >= _Count)
			{
				ptr = @new(_Count * 28U);
			}
			if (ptr == null)
			{
				Module1.ResetErrorState();
				return null;
			}
		}
		return (std.NodeC*)ptr;
	}

	internal unsafe static std.NodeRefD* IdentityNodeD(std.NodeRefD* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.NodeRefG* IdentityNodeG(std.NodeRefG* _Arg)
	{
		return _Arg;
	}

	internal unsafe static TextBuffer.TextFragmentA* IdentityValueA3(TextBuffer.TextFragmentA* _Arg)
	{
		return _Arg;
	}

	internal unsafe static TextBuffer.TextFragmentB* IdentityValueW3(TextBuffer.TextFragmentB* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyValueD(std.NodeAllocatorD* _Al, TextBuffer.TextFragmentA* _Ptr)
	{
		Module1.DestroyStringBase((ATL.AtlStringBase*)_Ptr);
	}

	internal unsafe static void ClearNodePtrD(std.NodeAllocatorD* _Al, std.NodeA** _Ptr)
	{
	}

	internal unsafe static void DestroyValueE(std.NodeAllocatorE* _Al, TextBuffer.TextFragmentB* _Ptr)
	{
		TextBuffer.ValueHeader* ptr = (TextBuffer.ValueHeader*)((byte*)_Ptr + 4);
		Module1.DestroyStringBase((ATL.AtlStringBase*)ptr);
	}

	internal unsafe static void ClearNodePtrE(std.NodeAllocatorE* _Al, std.NodeC** _Ptr)
	{
	}

	internal unsafe static std.NodeA** IdentityNodePtrA2(std.NodeA** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructNodePtrD(std.NodeAllocatorD* _Al, std.NodeA** _Ptr, std.NodeA** _V0)
	{
		std.NodeA** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	internal unsafe static std.NodeC** IdentityNodePtrC2(std.NodeC** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructNodePtrE(std.NodeAllocatorE* _Al, std.NodeC** _Ptr, std.NodeC** _V0)
	{
		std.NodeC** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	/// <summary>
	/// The MaxNodeCount methods report the same 153391689 limit that the allocators check, so a
	/// count within it is not refused for its size.
	/// </summary>
	internal unsafe static uint MaxNodeCountA(std.NodeAllocatorA* self)
	{
		return 153391689U;
	}

	internal unsafe static uint MaxNodeCountC(std.NodeAllocatorC* self)
	{
		return 153391689U;
	}

	internal unsafe static uint MaxNodeCountD(std.NodeAllocatorD* _Al)
	{
		return 153391689U;
	}

	internal unsafe static uint MaxNodeCountE(std.NodeAllocatorE* _Al)
	{
		return 153391689U;
	}

	internal unsafe static uint MaxNodeCountD2(std.NodeAllocatorD* self)
	{
		return 153391689U;
	}

	internal unsafe static uint MaxNodeCountE2(std.NodeAllocatorE* self)
	{
		return 153391689U;
	}

	internal unsafe static std.NodeRefD* IdentityNodeD2(std.NodeRefD* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.NodeRefG* IdentityNodeG2(std.NodeRefG* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyValueD2(std.NodeAllocatorD* self, TextBuffer.TextFragmentA* _Ptr)
	{
		Module1.DestroyStringBase((ATL.AtlStringBase*)_Ptr);
	}

	internal unsafe static void ClearNodePtrD2(std.NodeAllocatorD* self, std.NodeA** _Ptr)
	{
	}

	internal unsafe static void DestroyValueE2(std.NodeAllocatorE* self, TextBuffer.TextFragmentB* _Ptr)
	{
		TextBuffer.ValueHeader* ptr = (TextBuffer.ValueHeader*)((byte*)_Ptr + 4);
		Module1.DestroyStringBase((ATL.AtlStringBase*)ptr);
	}

	internal unsafe static void ClearNodePtrE2(std.NodeAllocatorE* self, std.NodeC** _Ptr)
	{
	}

	internal unsafe static void ConstructNodePtrD2(std.NodeAllocatorD* self, std.NodeA** _Ptr, std.NodeA** _V0)
	{
		std.NodeA** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	internal unsafe static void ConstructNodePtrE2(std.NodeAllocatorE* self, std.NodeC** _Ptr, std.NodeC** _V0)
	{
		std.NodeC** ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)_V0;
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

	/// <summary>
	/// Destroys the A value's string and, when bit 0 of flags is set, also frees the value's own
	/// memory. For example, flags 1 destroys and frees, while flags 0 only destroys. Self is
	/// returned in both cases, so after a freeing call the result must not be dereferenced.
	/// </summary>
	internal unsafe static void* ReleaseValueA(TextBuffer.TextFragmentA* self, uint flags)
	{
		Module1.DestroyStringBase((ATL.AtlStringBase*)self);
		if ((flags & 1U) != 0U)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	internal unsafe static void* ReleaseValueW(TextBuffer.TextFragmentB* self, uint flags)
	{
		// As in DestroyValueW, the string base sits 4 bytes into a B value; delete still receives
		// the original self.
		TextBuffer.ValueHeader* ptr = (TextBuffer.ValueHeader*)((byte*)self + 4);
		Module1.DestroyStringBase((ATL.AtlStringBase*)ptr);
		if ((flags & 1U) != 0U)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreStringPairsEqual(std.DataCursor* _Left, std.DataCursor* _Right)
	{
		// Each DataCursor holds two 4-byte words: the left ones are used as string handles and the
		// right ones are read as raw UTF-16 pointers. The pair is equal only when both
		// CompareStringTo calls return 0, and the second call is skipped once the first differs.
		return Module1.CompareStringTo((ATL.StringHandle*)_Left, (ushort*)(*(int*)_Right)) == 0 && Module1.CompareStringTo((ATL.StringHandle*)((byte*)_Left + 4), (ushort*)(*(int*)((byte*)_Right + 4))) == 0;
	}

	internal unsafe static void CopyValueA(std.NodeAllocatorA* self, TextBuffer.TextFragmentA* _Ptr, TextBuffer.TextFragmentA* _V0)
	{
		// A and D allocators share one copy routine: self is reinterpreted as a D allocator, and
		// CopyConstructValueD builds the copy.
		std.NodeAllocatorD* allocator = (std.NodeAllocatorD*)self;
		TextBuffer.TextFragmentA* ptr = _Ptr;
		TextBuffer.TextFragmentA* p = _V0;
		Module1.CopyConstructValueD(allocator, ptr, p);
	}

	internal unsafe static void CopyValueWC(std.NodeAllocatorC* self, TextBuffer.TextFragmentB* _Ptr, TextBuffer.TextFragmentB* _V0)
	{
		TextBuffer.TextFragmentB* ptr = _Ptr;
		TextBuffer.TextFragmentB* ptr2 = _V0;
		bool flag = false;
		try
		{
			// The B value is copy-constructed only into a non-null slot; as in the
			// ConstructNodePtr methods, the finally deletes only when copying threw.
			if (_Ptr != null)
			{
				Module1.CopyConstructFragmentB(_Ptr, ptr2);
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

	internal unsafe static void CopyValueD(std.NodeAllocatorD* _Al, TextBuffer.TextFragmentA* _Ptr, TextBuffer.TextFragmentA* _V0)
	{
		Module1.CopyConstructValueD(_Al, _Ptr, _V0);
	}

	internal unsafe static void CopyValueWE(std.NodeAllocatorE* _Al, TextBuffer.TextFragmentB* _Ptr, TextBuffer.TextFragmentB* _V0)
	{
		TextBuffer.TextFragmentB* ptr = _Ptr;
		TextBuffer.TextFragmentB* ptr2 = _V0;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				Module1.CopyConstructFragmentB(_Ptr, ptr2);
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

	internal unsafe static void CopyValueWE2(std.NodeAllocatorE* self, TextBuffer.TextFragmentB* _Ptr, TextBuffer.TextFragmentB* _V0)
	{
		TextBuffer.TextFragmentB* ptr = _Ptr;
		TextBuffer.TextFragmentB* ptr2 = _V0;
		bool flag = false;
		try
		{
			if (_Ptr != null)
			{
				Module1.CopyConstructFragmentB(_Ptr, ptr2);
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

	/// <summary>
	/// Returns null whatever the iterator is.
	/// </summary>
	internal unsafe static std._Container_base0* NullContainerBase(std._Iterator_base0* self)
	{
		return null;
	}

	internal static uint GetCodeThree()
	{
		return 3U;
	}

	internal unsafe static void GrowStringBuffer(ATL.AtlStringBase* self, int nLength)
	{
		// ATL's CStringData header sits 16 bytes before the characters; its words at +4, +8 and
		// +12 are the data length, the allocated length and the reference count.
		ATL.CStringData* data = (ATL.CStringData*)(*(int*)self - 16);
		int dataLength = *(int*)((byte*)data + 4);
		int requiredLength;
		// The requested length is raised to at least the current data length, so the length passed
		// on is never below it.
		if (dataLength > nLength)
		{
			requiredLength = dataLength;
		}
		else
		{
			requiredLength = nLength;
		}
		nLength = requiredLength;
		// A reference count above 1 means the buffer is shared, so it goes to ForkStringData with
		// the length instead of being reallocated.
		if (*(int*)((byte*)data + 12) > 1)
		{
			Module1.ForkStringData(self, nLength);
			return;
		}
		int allocLength = *(int*)((byte*)data + 8);
		// Nothing is reallocated when the current allocation already holds nLength characters.
		if (allocLength < nLength)
		{
			int newLength = allocLength;
			// Above 1073741824 the allocation grows by 1048576; otherwise it grows by half, and
			// never to less than the request. For example, with 100 allocated, a need of 120 gives
			// 150, while a need of 200 finds 150 too small and gives 200.
			if (newLength > 1073741824)
			{
				newLength += 1048576;
			}
			else
			{
				newLength = newLength / 2 + newLength;
			}
			int finalLength;
			if (newLength < nLength)
			{
				finalLength = nLength;
			}
			else
			{
				finalLength = newLength;
			}
			newLength = finalLength;
			Module1.ReallocateStringData(self, newLength);
		}
	}

	internal unsafe static sbyte* PrepareStringBuffer(ATL.AtlStringBase* self, int nLength)
	{
		// A negative length is refused through ThrowHResult.
		if (nLength < 0)
		{
			Module1.ThrowHResult(unchecked((int)(-2147024809L)));
		}
		ATL.CStringData* ptr = (ATL.CStringData*)(*(int*)self - 16);
		// 1 - refs is negative when the data is shared, and alloc - nLength is negative when the
		// buffer is too small. OR-ing the two ints is negative exactly when either one is, so one
		// test catches both. For example, refs 1, alloc 10 and nLength 12 give 0 | -2 < 0, so the
		// buffer grows; alloc 20 gives 0 | 8, and the buffer is returned as it is.
		if (((1 - *(int*)((byte*)ptr + 12)) | (*(int*)((byte*)ptr + 8) - nLength)) < 0)
		{
			Module1.GrowStringBuffer(self, nLength);
		}
		// The pointer is read after any growth, because growing can move the buffer.
		return (sbyte*)(*(int*)self);
	}

	internal unsafe static sbyte* PrepareStringBufferForward(ATL.AtlStringBase* self, int nMinBufferLength)
	{
		return Module1.PrepareStringBuffer(self, nMinBufferLength);
	}

	/// <summary>
	/// Returns 1 for a non-null pointer and 0 for null; nMaxLength is not looked at.
	/// </summary>
	internal unsafe static int IsNonNullPointer(sbyte* psz, uint nMaxLength)
	{
		int result;
		if (psz == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	internal unsafe static sbyte* GetStringBuffer(ATL.AtlStringBase* self)
	{
		return (sbyte*)(*(int*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVersionSet(Versioning.Version* self)
	{
		// ulong.MaxValue is the number of an unset version; each comparison below checks for it
		// first.
		return Module1.GetVersionNumber(self) != ulong.MaxValue;
	}

	internal unsafe static ushort ParseUshortValue(ATL.StringHandle* value)
	{
		// _wtoi yields 0 for text that does not start with a number, and the int is cut to 16
		// bits, so "70000" gives 70000 - 65536 = 4464.
		return (ushort)Module1._wtoi((ushort*)(*(int*)value));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVersionLess(Versioning.Version* left, Versioning.Version* right)
	{
		// When both versions are set, the numbers are compared. When only one is set, the unset
		// one counts as smaller, so the result is true only when right is the set one. When
		// neither is set, the result is false.
		if (Module1.GetVersionNumber(left) != ulong.MaxValue && Module1.GetVersionNumber(right) != ulong.MaxValue)
		{
			return Module1.GetVersionNumber(left) < Module1.GetVersionNumber(right);
		}
		if (Module1.GetVersionNumber(left) != ulong.MaxValue != (Module1.GetVersionNumber(right) != ulong.MaxValue))
		{
			return Module1.GetVersionNumber(right) != ulong.MaxValue;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVersionEqual(Versioning.Version* left, Versioning.Version* right)
	{
		// Two versions are equal when both are unset, or when both are set with the same number;
		// one set and one unset are unequal.
		return Module1.GetVersionNumber(left) != ulong.MaxValue == (Module1.GetVersionNumber(right) != ulong.MaxValue) && Module1.GetVersionNumber(left) == Module1.GetVersionNumber(right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVersionNotEqual(Versioning.Version* left, Versioning.Version* right)
	{
		// The exact negation of IsVersionEqual.
		return Module1.GetVersionNumber(left) != ulong.MaxValue != (Module1.GetVersionNumber(right) != ulong.MaxValue) || Module1.GetVersionNumber(left) != Module1.GetVersionNumber(right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsVersionGreaterOrEqual(Versioning.Version* left, Versioning.Version* right)
	{
		// When both versions are set, the result is a numeric >=. When only one is set, the result
		// is true only when left is the set one, which matches IsVersionLess's rule that an unset
		// version is smaller.
		if (Module1.GetVersionNumber(left) != ulong.MaxValue && Module1.GetVersionNumber(right) != ulong.MaxValue)
		{
			return Module1.GetVersionNumber(left) >= Module1.GetVersionNumber(right);
		}
		if (Module1.GetVersionNumber(left) != ulong.MaxValue != (Module1.GetVersionNumber(right) != ulong.MaxValue))
		{
			return Module1.GetVersionNumber(left) != ulong.MaxValue;
		}
		return false;
	}

	/// <summary>
	/// Zeroes the three words (first, last, end of capacity) and then takes over _Right's storage,
	/// leaving _Right empty; no element is duplicated.
	/// </summary>
	internal unsafe static std.CStringVector* ConstructVectorCopy(std.CStringVector* self, std.CStringVector* _Right)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		Module1.MoveVectorFrom(self, _Right);
		return self;
	}

	internal unsafe static ATL.StringHandle* GetVectorElementAddress(std.CStringVector* self, uint _Pos)
	{
		// The element address is the base plus 4 × _Pos, with no bounds check, so _Pos must be
		// below the element count; _Pos 3 gives base + 12.
		return (ATL.StringHandle*)((int)(_Pos * 4U) + *(int*)self);
	}

	internal unsafe static void InsertVectorElement(std.CStringVector* self, ATL.StringHandle* _Val)
	{
		// Appends a copy of *_Val. If _Val points inside this vector, its index is saved before
		// any reserve, because reserving can move the storage, and the source is then rebuilt from
		// the new base. For example, _Val at base + 8 gives index 2, and after a move the source
		// becomes newBase + 8.
		uint last = (uint)(*(int*)((byte*)self + 4));
		bool isInside = (uint)_Val < last && (uint)(*(int*)self) <= (uint)_Val;
		int index = 0;
		if (isInside)
		{
			index = ((int)_Val - *(int*)self) >> 2;
		}
		// A full vector, with last equal to the end of capacity, reserves room for one more
		// element before the write.
		if ((int)last == *(int*)((byte*)self + 8))
		{
			Module1.ReserveVectorCapacity(self, 1U);
		}
		ATL.StringHandle* source = _Val;
		if (isInside)
		{
			source = (ATL.StringHandle*)(index * 4 + *(int*)self);
		}
		int* slot = (int*)(*(int*)((byte*)self + 4));
		bool flag = false;
		try
		{
			if (slot != null)
			{
				// The string's header, 16 bytes before its characters, is cloned, and the slot
				// stores the new header's address plus 16, the character pointer that a string
				// handle holds.
				ATL.CStringData* data = Module1.CloneStringData((ATL.CStringData*)(*(int*)source - 16));
				*slot = (int)((byte*)data + 16);
			}
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				delete((void*)slot, (void*)slot);
			}
		}
		*(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 4;
	}

	/// <summary>
	/// Both Init methods forward to InitRefCounted and return self; the second one starts from
	/// nLength characters at pch.
	/// </summary>
	internal unsafe static ATL.StringHandle* InitStringWithManager(ATL.StringHandle* self, ATL.IAtlStringMgr* pStringMgr)
	{
		Module1.InitRefCounted((ATL.AtlRefCounted*)self, pStringMgr);
		return self;
	}

	internal unsafe static void MoveVectorFrom(std.CStringVector* self, std.CStringVector* _Right)
	{
		// After the container bases are swapped, the three words are copied and _Right's are
		// zeroed, so only one vector owns the storage.
		Module1.SwapContainers((std._Container_base0*)self, (std._Container_base0*)_Right);
		*(int*)self = *(int*)_Right;
		*(int*)((byte*)self + 4) = *(int*)((byte*)_Right + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((byte*)_Right + 4) = 0;
		*(int*)((byte*)_Right + 8) = 0;
	}

	internal unsafe static ATL.StringHandle* InitStringFromBufferWithManager(ATL.StringHandle* self, ushort* pch, int nLength, ATL.IAtlStringMgr* pStringMgr)
	{
		Module1.InitRefCounted((ATL.AtlRefCounted*)self, pch, nLength, pStringMgr);
		return self;
	}

	internal unsafe static std.CStringVector* IdentityVectorA(std.CStringVector* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ATL.StringHandle* IdentityStringValue(ATL.StringHandle* _Val)
	{
		return _Val;
	}

	internal static int CheckedAddInt(int tLeft, int tRight)
	{
		int result;
		// Adds only when the sum fits, tested as 2147483647 - tLeft >= tRight. For example, tLeft
		// 2147483600 allows tRight up to 47, for a sum of 2147483647; a tRight of 48 goes to
		// ThrowHResult.
		if (2147483647 - tLeft >= tRight)
		{
			result = tLeft + tRight;
		}
		else
		{
			Module1.ThrowHResult(unchecked((int)(-2147024362L)));
			result = 0;
		}
		return result;
	}

	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result;
		// Values that are 0 or negative as an int pass through unchanged. Positive codes keep
		// their low 16 bits and are ORed with 0x80070000 (-2147024896), so 2 becomes 0x80070002,
		// which is -2147024894.
		if ((int)x <= 0)
		{
			result = x;
		}
		else
		{
			result = ((x & ushort.MaxValue) | unchecked((uint)(-2147024896)));
		}
		return (int)result;
	}

	internal unsafe static int TryCheckedAddInt(int* ptResult, int tLeft, int tRight)
	{
		int result;
		// Uses the same overflow test as CheckedAddInt but returns an error code instead of
		// throwing; *ptResult is written only on success, when 0 is returned.
		if (2147483647 - tLeft < tRight)
		{
			result = unchecked((int)(-2147024362L));
		}
		else
		{
			*ptResult = tLeft + tRight;
			result = 0;
		}
		return result;
	}

	internal unsafe static int CountLeadingNonSetChars(ushort* pszBlock, ushort* pszSet)
	{
		// wcscspn counts the leading characters of pszBlock that are not in pszSet, and wcsspn
		// below counts those that are. For the block "ab,c" and the set ",", this gives 2 here and
		// 0 below.
		return (int)Module1.wcscspn(pszBlock, pszSet);
	}

	internal unsafe static int CountLeadingSetChars(ushort* pszBlock, ushort* pszSet)
	{
		return (int)Module1.wcsspn(pszBlock, pszSet);
	}

	internal unsafe static ATL.CComBSTR* MoveBstrFrom(ATL.CComBSTR* self, ATL.CComBSTR* src)
	{
		uint current = (uint)(*(int*)self);
		// When both already hold the same BSTR nothing happens, so self's string is not freed
		// while it is still kept. Otherwise self's string is freed and src's pointer moves over,
		// leaving src null.
		if ((int)current != *(int*)src)
		{
			Module1.SysFreeString(current);
			*(int*)self = *(int*)src;
			*(int*)src = 0;
		}
		return self;
	}

	/// <summary>
	/// Stores the VARIANT array pointer and its count without copying the array, so the array must
	/// outlive the Input.
	/// </summary>
	internal unsafe static Input* InitInputFromVariants(Input* self, tagVARIANT* data, int count)
	{
		*(int*)self = (int)data;
		*(int*)((byte*)self + 4) = count;
		return self;
	}

	internal unsafe static EldarelPluginBase.RequestInfo* InitRequestInfo(EldarelPluginBase.RequestInfo* self)
	{
		*(int*)self = 0;
		*((byte*)self + 4) = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsRequestsEmpty(EldarelPluginBase.RequestsForTopic* self)
	{
		// The requests list counts as empty when the word at offset 4 is zero.
		return *(int*)((byte*)self + 4) == 0;
	}

	internal unsafe static EldarelDfStateConstant GetDfState(EldarelPluginBase* self)
	{
		// Self points into a larger object, and the state is the int 24 bytes before it.
		return (EldarelDfStateConstant)(*(int*)((byte*)self - 24));
	}

	/// <summary>
	/// The methods with empty bodies here and below have no effect when called.
	/// </summary>
	internal unsafe static void OnPluginStarting(EldarelPluginBase* self)
	{
	}

	internal unsafe static void OnPluginStopping(EldarelPluginBase* self)
	{
	}

	internal unsafe static void OnSymbolAdded(EldarelPluginBase* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void OnSymbolRemoved(EldarelPluginBase* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void OnSymbolUpdated(EldarelPluginBase* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void OnSymbolReset(EldarelPluginBase* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void SubmitTopicRequest(EldarelPluginBase* self, DataRequest* request)
	{
		// Self is 52 bytes into the plugin object, so that base is found first. The request is
		// then appended to the Rtd topic's list, and that topic is flushed at once with false as
		// the flag.
		EldarelPluginBase* ptr = (EldarelPluginBase*)((byte*)self - 52);
		Module1.PushBackRequest((DataRequest**)Module1.GetRequestsForTopic(ptr, EldarelPluginBase.Topic.Rtd), request);
		Module1.FlushTopicRequests(ptr, EldarelPluginBase.Topic.Rtd, false);
	}

	internal unsafe static void ClearTopicRequests(EldarelPluginBase* self)
	{
		// Uses the same -52 adjustment as SubmitTopicRequest and clears the Rtd topic's requests.
		Module1.ClearRequestsForTopic((EldarelPluginBase*)((byte*)self - 52), EldarelPluginBase.Topic.Rtd);
	}

	internal unsafe static void OnTransactionStarted(EldarelPluginBase* self, int transactionID)
	{
	}

	internal unsafe static void OnTransactionCompleted(EldarelPluginBase* self, int transactionID)
	{
	}

	internal unsafe static void OnSymbolIdChanged(EldarelPluginBase* self, ushort* symbolid)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPluginBusy(EldarelPluginBase* self)
	{
		// Always reports that the plugin is not busy.
		return false;
	}

	internal unsafe static void OnPluginIdle(EldarelPluginBase* self)
	{
	}

	internal unsafe static void PublishTopicRecord(EldarelPluginBase* self, EldarelPluginBase.Topic topic, std.NativeRecordVector* record)
	{
		// The topic's request info is looked up first, and the record is published against it.
		EldarelPluginBase.RequestInfo* ptr = Module1.GetRequestInfo(self, topic);
		Module1.PublishRequestRecord(self, ptr, record);
	}

	internal unsafe static void ReleaseBinding(std.BindingHandle* self)
	{
		// A binding is released as the ref-counted object at its start.
		Module1.ReleaseRefCounted((ATL.AtlRefCounted*)self);
	}

	internal unsafe static AllocatorBlock* AssignHsFrom(AllocatorBlock* self, AllocatorBlock* other)
	{
		Module1.AssignHsBase((std.HsBase*)self, (std.HsBase*)other);
		return self;
	}

	internal unsafe static void OnAdaptorSymbolAdded(Trading.NativeTradingPluginAdaptor* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void OnAdaptorSymbolRemoved(Trading.NativeTradingPluginAdaptor* self, ATL.StringHandle* symbolid)
	{
	}

	internal unsafe static void OnInputDomainsSet(Trading.NativeTradingPluginAdaptor* self, Input input, tagVARIANT* domains)
	{
	}

	internal unsafe static void OnInputReadonlySet(Trading.NativeTradingPluginAdaptor* self, Input input, tagVARIANT* @readonly)
	{
	}

	internal unsafe static void OnInputDomainsCleared(Trading.NativeTradingPluginAdaptor* self, Input input, tagVARIANT* domains)
	{
	}

	internal unsafe static void OnInputReadonlyCleared(Trading.NativeTradingPluginAdaptor* self, Input input, tagVARIANT* @readonly)
	{
	}

	internal unsafe static void ReleaseWrongFieldValueMessage(WrongFieldValueException* self)
	{
		// The message handle sits 8 bytes into a WrongFieldValueException and 4 bytes into a
		// BrokerException, below; each is released through its reference count.
		ATL.StringHandle* ptr = (ATL.StringHandle*)((byte*)self + 8);
		Module1.ReleaseRefCounted((ATL.AtlRefCounted*)ptr);
	}

	internal unsafe static void ReleaseBrokerExceptionMessage(BrokerException* self)
	{
		ATL.StringHandle* ptr = (ATL.StringHandle*)((byte*)self + 4);
		Module1.ReleaseRefCounted((ATL.AtlRefCounted*)ptr);
	}

	internal unsafe static void ReportUnexpectedException(Trading.NativeTradingPluginAdaptor* self, Exception exception)
	{
		// Self is not used; the exception goes to the static hook's sink, as set by
		// SetUnhandledExceptionSinkForAdaptor.
		Trading.UnhandledExceptionHook.SendUnexpectedExceptionToSink(exception);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAdaptorInitialized(Trading.NativeTradingPluginAdaptor* self)
	{
		// Counts as initialized only when both the plugin target, 40 bytes before self, and the
		// host target, 44 bytes before it, are non-null.
		return Module1.GetPluginTarget((PluginHandle*)((byte*)self - 40)) != null && Module1.GetPluginHostTarget((PluginHostHandle*)((byte*)self - 44)) != null;
	}

	internal unsafe static void ClearAdaptorCollections(Trading.NativeTradingPluginAdaptor* self)
	{
		// Clears the validator at +76, the converter at +68 and the request manager at +56, in
		// that order.
		Module1.GetDataValidatorTargetCopy((DataValidatorHandle*)((byte*)self + 76)).Clear();
		Module1.GetDataConverterTarget((DataConverterHandle*)((byte*)self + 68)).Clear();
		Module1.GetRequestManagerTarget((RequestManagerHandle*)((byte*)self + 56)).Clear();
	}

	internal unsafe static void SetUnhandledExceptionSinkForAdaptor(Trading.NativeTradingPluginAdaptor* self, IUnhandledExceptionSink* pSink)
	{
		// Self is not used, and the sink goes to a static member rather than to this adaptor; the
		// event-log sink below is set the same way.
		Trading.UnhandledExceptionHook.SetUnhandledExceptionSink(pSink);
	}

	internal unsafe static void SetEventLogSinkForAdaptor(Trading.NativeTradingPluginAdaptor* self, IEventLogSink* pSink)
	{
		Trading.EventLog.SetEventLogSink(pSink);
	}

	internal unsafe static void OnAdaptorShutdown(Trading.NativeTradingPluginAdaptor* self)
	{
	}

	internal unsafe static void LoadOrderFieldsFromProvider(Trading.NativeTradingPluginAdaptor* self, IPluginMetaInformationProvider provider)
	{
		// Takes the topic stored under default(TopicType) and the IDs of its order inputs and
		// multileg order inputs. Two new empty lists are installed at +80 and +84 first, so fields
		// from an earlier load do not remain. Each field is then added to the first list if its
		// attribute ID is an order input, and to the second if it is a multileg input; a field can
		// land in both lists or in neither.
		TopicObject topicObject = PluginMetaInfo.GetPluginTopics(provider)[default(TopicType)];
		List<string> list = Enumerable.ToList<string>(PluginMetaInfo.GetOrderInputs(provider, topicObject));
		List<string> list2 = Enumerable.ToList<string>(PluginMetaInfo.GetMultilegOrderInputs(provider, topicObject));
		Module1.SetTopicFieldListTarget((FieldListHandle*)((byte*)self + 80), new List<TopicField>());
		Module1.SetTopicFieldListTarget((FieldListHandle*)((byte*)self + 84), new List<TopicField>());
		foreach (TopicField topicField in topicObject.Fields)
		{
			FieldAttribute attribute = topicField.Attribute;
			if (list.Contains(attribute.Id))
			{
				Module1.GetTopicFieldListTargetCopy((FieldListHandle*)((byte*)self + 80)).Add(topicField);
			}
			if (list2.Contains(attribute.Id))
			{
				Module1.GetTopicFieldListTargetCopy((FieldListHandle*)((byte*)self + 84)).Add(topicField);
			}
		}
	}

	/// <summary>
	/// Resets the sizes at +16 and +20, tidies the container, then counts the bytes before the
	/// terminating zero and assigns them. For example, "abc" gives length 3. An empty string is
	/// caught by the first test and gives 0, which is needed because the loop steps forward before
	/// it checks.
	/// </summary>
	internal unsafe static std.SizedContainer* AssignStringFromPointer(std.SizedContainer* self, sbyte* _Ptr)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 0;
		Module1.TidyContainer(self, false, 0U);
		uint length;
		if (*_Ptr == 0)
		{
			length = 0U;
		}
		else
		{
			sbyte* ptr = _Ptr;
			do
			{
				ptr++;
			}
			while (*ptr != 0);
			length = (uint)((uint)ptr - (uint)_Ptr);
		}
		Module1.AssignFromBuffer(self, _Ptr, length);
		return self;
	}

	internal unsafe static void ClearStringWrapper(std.SizedContainer* self)
	{
		// Tidies with true, where AssignStringFromPointer passes false.
		Module1.TidyContainer(self, true, 0U);
	}
}
