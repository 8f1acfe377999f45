/*
 * Low-level helpers shared by the module. They read or reset the first words of native list, tree,
 * vector and BSTR structures, and they copy, clear, construct and allocate 16-byte COM VARIANT
 * slots through VariantCopy and VariantClear. Other helpers copy trading records and look up ids
 * by reflection, and a set of methods backs a native property-page adaptor that hosts a Windows
 * Forms settings page. The adaptor reaches its managed objects through GCHandle values stored as
 * 32-bit integers in its fields, so each Allocate* must be paired with its Free*, and the matching
 * Get* only works between the two calls.
 */
using System;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using MiroZa.quaviRel.Trading;
using System.Reflection;
using System.Runtime.InteropServices;

internal partial class Module1
{

    /// <summary>
    /// The value held by a map node starts 12 bytes past the node's address, and the result points
    /// there as a byte pointer.
    /// </summary>
    internal static unsafe sbyte* GetValueAddress ( MapNodeHandle* _Pnode )
    {
        return (sbyte*)( (byte*)_Pnode+12 );
    }

    /// <summary>
    /// Zeroes the words at offsets 0 and 4 and returns the same pointer so the call can be chained.
    /// </summary>
    internal static unsafe std.cu* ResetContainer ( std.cu* container )
    {
        *(int*)container = 0;
        *(int*)((byte*)container+4) = 0;
        return container;
    }

    /// <summary>
    /// Only the node pointer is stored, in the iterator's first word, and the list argument is
    /// ignored. The cast to int relies on 32-bit pointers, as all the offset arithmetic in this
    /// file does.
    /// </summary>
    internal static unsafe DataList* MakeIteratorAt ( DataList* iterator, MarkerBuffer* _Pnode, std.cu* _Plist )
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    internal static unsafe MapIterator* MakeTreeIterator ( MapIterator* iterator, MapNodeHandle* _Pnode, std.je* _Plist )
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Hands the map iterator to cdk as a list iterator; in this file both keep a single node
    /// pointer in their first word.
    /// </summary>
    internal static unsafe MapIterator* ClearTreeIterator ( MapIterator* iterator )
    {
        cdk( (ListIterator*)iterator );
        return iterator;
    }

    /// <summary>
    /// Reads back the node pointer that MakeNodeIterator or MakeTreeIterator stored in the first
    /// word.
    /// </summary>
    internal static unsafe MapNodeHandle* GetNodePointer ( ListIterator* iterator )
    {
        return (MapNodeHandle*)*(int*)iterator;
    }

    internal static unsafe std.je* InitializeListHead ( std.je* list )
    {
        *(int*)list = 0;
        *(int*)((byte*)list+4) = 0;
        return list;
    }

    /// <summary>
    /// Same layout as MakeTreeIterator: the node pointer goes into the first word and the list
    /// argument is unused.
    /// </summary>
    internal static unsafe ListIterator* MakeNodeIterator ( ListIterator* iterator, MapNodeHandle* _Pnode, std.je* _Plist )
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Copies every field key present in the source content into the destination through the
    /// content indexer. Fields that the destination has but the source lacks keep their values. The
    /// four methods that follow repeat this loop for their own record types.
    /// </summary>
    internal static void CopyConnectionStateData ( ConnectionStateData source, ConnectionStateData destination )
    {
        var content = RecordData.GetContent( source );
        var destinationContent = RecordData.GetContent( destination );
        foreach (var field in content.Fields.Keys)
        {
            var value = content[field];
            destinationContent[field] = value;
        }
    }

    internal static void CopyPositionData ( PositionData source, PositionData destination )
    {
        var content = RecordData.GetContent( source );
        var destinationContent = RecordData.GetContent( destination );
        foreach (var field in content.Fields.Keys)
        {
            var value = content[field];
            destinationContent[field] = value;
        }
    }

    internal static void CopyAccountData ( AccountData source, AccountData destination )
    {
        var content = RecordData.GetContent( source );
        var destinationContent = RecordData.GetContent( destination );
        foreach (var field in content.Fields.Keys)
        {
            var value = content[field];
            destinationContent[field] = value;
        }
    }

    internal static void CopyOrderData ( OrderData source, OrderData destination )
    {
        var content = RecordData.GetContent( source );
        var destinationContent = RecordData.GetContent( destination );
        foreach (var field in content.Fields.Keys)
        {
            var value = content[field];
            destinationContent[field] = value;
        }
    }

    internal static void CopyExecutionData ( ExecutionData source, ExecutionData destination )
    {
        var content = RecordData.GetContent( source );
        var destinationContent = RecordData.GetContent( destination );
        foreach (var field in content.Fields.Keys)
        {
            var value = content[field];
            destinationContent[field] = value;
        }
    }

    internal static unsafe ATL.CComVariant* PassThroughVariant ( ATL.CComVariant* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Copy-constructs a VARIANT at _Ptr from _V0, and skips the copy when _Ptr is null. The type
    /// tag at offset 0 is zeroed first, so VariantCopy sees an empty destination and does not
    /// release uninitialized bytes. A negative HRESULT sets the tag to 10 and stores the code at
    /// offset 8 before brb receives it. The allocator argument is not read.
    /// </summary>
    internal static unsafe void AssignVariant ( std.gw* allocator, ATL.CComVariant* _Ptr, ATL.CComVariant* _V0 )
    {
        bool ok;
        ATL.CComVariant* all_released;
        int num2;

        all_released = _Ptr;
        ok = false;

        try
        {
            if (_Ptr != null)
            {
                *(short*)_Ptr = 0;
                num2 = VariantCopy( (tagVARIANT*)_Ptr, (tagVARIANT*)_V0 );

                if (num2 < 0)
                {
                    *(short*)_Ptr = 10;
                    *(int*)((byte*)_Ptr+8) = num2;
                    brb( num2 );
                }
            }

            ok = true;
        }
        finally
        {
            // If the try block is left by an exception before ok is set, the slot is handed to
            // @delete; on normal completion it is kept.
            if (!ok)
            {
                @delete( all_released, _Ptr );
            }
        }
    }

    /// <summary>
    /// Forwards to cee with a zero fill argument; the default tag carries no data and only selects
    /// the overload.
    /// </summary>
    internal static unsafe void FillVariantRange ( ATL.CComVariant* _First, uint _Count, std.gw* _Al )
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);

        cee( _First, _Count, _Al, 0u, tag );
    }

    /// <summary>
    /// Copies the VARIANTs in [_First, _Last) onto already-constructed slots at _Dest, stepping 16
    /// bytes per element, and returns the slot reached. A slot at the same address as its source is
    /// skipped. On a failed copy the loop breaks before advancing, so copying three elements where
    /// the second fails returns _Dest+16.
    /// </summary>
    internal static unsafe ATL.CComVariant* CopyVariantRange ( ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest )
    {
        ATL.CComVariant* _Next;
        ATL.CComVariant* _Ptr;
        int num;

        _Next = _Dest;
        _Ptr = _First;

        // An empty range writes nothing and returns _Dest.
        if (_First != _Last)
        {
            do
            {
                if (_Next != _Ptr)
                {
                    num = VariantCopy( (tagVARIANT*)_Next, (tagVARIANT*)_Ptr );

                    if (num < 0)
                    {
                        *(short*)_Next = 10;
                        *(int*)((byte*)_Next+8) = num;
                        brb( num );
                        break;
                    }
                }

                _Next = (ATL.CComVariant*)( (byte*)_Next+16 );
                _Ptr = (ATL.CComVariant*)( (byte*)_Ptr+16 );
            }
            while (_Ptr != _Last);
        }

        return _Next;
    }

    /// <summary>
    /// Runs VariantClear on each 16-byte slot in [_First, _Last). The memory stays allocated, and
    /// an empty range does nothing.
    /// </summary>
    internal static unsafe void ClearVariantRange ( ATL.CComVariant* _First, ATL.CComVariant* _Last, std.gw* _Al )
    {
        ATL.CComVariant* _Ptr;

        _Ptr = _First;

        if (_First != _Last)
        {
            do
            {
                VariantClear( (tagVARIANT*)_Ptr );
                _Ptr = (ATL.CComVariant*)( (byte*)_Ptr+16 );
            }
            while (_Ptr != _Last);
        }
    }

    /// <summary>
    /// Returns raw memory for _Count VARIANTs of 16 bytes each, without constructing them. A zero
    /// count returns null and allocates nothing.
    /// </summary>
    internal static unsafe ATL.CComVariant* AllocateVariantArray ( uint _Count, ATL.CComVariant* typeHint )
    {
        void* _Ptr;

        _Ptr = null;

        if (_Count != 0u)
        {
            // 268435455 is the largest count whose byte size fits in 32 bits: 268435455*16 =
            // 4294967280, and one more would wrap past 4294967295. Larger counts and a failed @new
            // both call ResetErrorState and return null.
            if (268435455u < _Count)
            {
                ResetErrorState();
                return null;
            }

            _Ptr = @new( _Count*16u );

            if (_Ptr == null)
            {
                ResetErrorState();
                return null;
            }
        }

        return (ATL.CComVariant*)_Ptr;
    }

    /// <summary>
    /// Reads the 32-bit count at offset 4 of the tree header; GetCount does the same for the other
    /// tree type.
    /// </summary>
    internal static unsafe uint GetSize ( HsBase* tree )
    {
        return (uint)*(int*)((byte*)tree+4);
    }

    internal static unsafe uint GetCount ( LocaleRef* tree )
    {
        return (uint)*(int*)((byte*)tree+4);
    }

    internal static unsafe void ConstructVariant ( std.gu* _Al, ATL.CComVariant* _Ptr, ATL.CComVariant* _V0 )
    {
        bool ok;
        ATL.CComVariant* all_released;
        int num2;

        all_released = _Ptr;
        ok = false;

        try
        {
            if (_Ptr != null)
            {
                *(short*)_Ptr = 0;
                num2 = VariantCopy( (tagVARIANT*)_Ptr, (tagVARIANT*)_V0 );

                if (num2 < 0)
                {
                    *(short*)_Ptr = 10;
                    *(int*)((byte*)_Ptr+8) = num2;
                    brb( num2 );
                }
            }

            ok = true;
        }
        finally
        {
            if (!ok)
            {
                @delete( all_released, _Ptr );
            }
        }
    }

    /// <summary>
    /// Ignores its argument and returns null.
    /// </summary>
    internal static unsafe ATL.CComVariant* GetEndVariant ( ATL.CComVariant* variant )
    {
        return null;
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag CreateIteratorTag ( ATL.CComVariant* first, ATL.CComVariant* last )
    {
        std._Nonscalar_ptr_iterator_tag typeTag = default(std._Nonscalar_ptr_iterator_tag);

        return typeTag;
    }

    /// <summary>
    /// Same loop as CopyVariantRange, advancing the parameters themselves; the tag is not read. On
    /// failure the return value points at the slot that failed.
    /// </summary>
    internal static unsafe ATL.CComVariant* CopyVariantRangeTagged ( ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest, std._Nonscalar_ptr_iterator_tag tag )
    {
        int num;

        if (_First != _Last)
        {
            do
            {
                if (_Dest != _First)
                {
                    num = VariantCopy( (tagVARIANT*)_Dest, (tagVARIANT*)_First );

                    if (num < 0)
                    {
                        *(short*)_Dest = 10;
                        *(int*)((byte*)_Dest+8) = num;
                        brb( num );
                        break;
                    }
                }

                _Dest = (ATL.CComVariant*)( (byte*)_Dest+16 );
                _First = (ATL.CComVariant*)( (byte*)_First+16 );
            }
            while (_First != _Last);
        }

        return _Dest;
    }

    /// <summary>
    /// Same as ClearVariantRange, walking _First itself.
    /// </summary>
    internal static unsafe void ClearVariantRangeTagged ( ATL.CComVariant* _First, ATL.CComVariant* _Last, std.gw* _Al, std._Nonscalar_ptr_iterator_tag tag )
    {
        if (_First != _Last)
        {
            do
            {
                VariantClear( (tagVARIANT*)_First );
                _First = (ATL.CComVariant*)( (byte*)_First+16 );
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Forwards to ceq with zero and a default tag, and returns ceq's result.
    /// </summary>
    internal static unsafe ATL.CComVariant* UninitializedCopyVariants ( ATL.CComVariant* _First, ATL.CComVariant* _Last, ATL.CComVariant* _Dest, std.gw* _Al )
    {
        std._Nonscalar_ptr_iterator_tag typeTag = default(std._Nonscalar_ptr_iterator_tag);

        return ceq( _First, _Last, _Dest, _Al, 0u, typeTag );
    }

    internal static unsafe void DeallocateNode ( std.jo* allocator, LinkedNodeHandle* _Pnode )
    {
        @delete( _Pnode );
    }

    /// <summary>
    /// A third copy of the AssignVariant construct-and-release pattern.
    /// </summary>
    internal static unsafe void ConstructVariantInPlace ( std.gu* allocator, ATL.CComVariant* _Ptr, ATL.CComVariant* _V0 )
    {
        bool ok;
        ATL.CComVariant* all_released;
        int num2;

        all_released = _Ptr;
        ok = false;

        try
        {
            if (_Ptr != null)
            {
                *(short*)_Ptr = 0;
                num2 = VariantCopy( (tagVARIANT*)_Ptr, (tagVARIANT*)_V0 );

                if (num2 < 0)
                {
                    *(short*)_Ptr = 10;
                    *(int*)((byte*)_Ptr+8) = num2;
                    brb( num2 );
                }
            }

            ok = true;
        }
        finally
        {
            if (!ok)
            {
                @delete( all_released, _Ptr );
            }
        }
    }

    /// <summary>
    /// Releases the VARIANT's contents and leaves its storage in place.
    /// </summary>
    internal static unsafe void ClearVariant ( std.gw* allocator, ATL.CComVariant* _Ptr )
    {
        VariantClear( (tagVARIANT*)_Ptr );
    }

    /// <summary>
    /// The key/value part of a node begins 16 bytes into it; that address and the tree header go to
    /// cfe, whose node is returned. The tag parameters are not read.
    /// </summary>
    internal static unsafe MapNodeHandle* GetNodeLowerBound ( HsBase* tree, MapNodeHandle* _Rootnode, std.dm keyTag, std.dn valueTag )
    {
        return cfe( (MapHeader*)tree, (MapValueSlot*)((byte*)_Rootnode+16) );
    }

    /// <summary>
    /// Same 16-byte offset as GetNodeLowerBound, passed to cff for the other tree type.
    /// </summary>
    internal static unsafe MarkerBuffer* GetNodeUpperBound ( LocaleRef* tree, MarkerBuffer* _Rootnode, std.dm keyTag, std.dn valueTag )
    {
        return cff( (IteratorBaseAlt*)tree, (DataCursor*)((byte*)_Rootnode+16) );
    }

    internal static unsafe ATL.CComVariant* GetVariantPointer ( ATL.CComVariant* _Arg )
    {
        return _Arg;
    }

    /// <summary>
    /// Frees the block whose address sits in the buffer's first word, not the buffer itself, and
    /// leaves that word unchanged.
    /// </summary>
    internal static unsafe void DeallocateBuffer ( ListNodeBase* buffer )
    {
        @delete( (void*)*(int*)buffer );
    }

    /// <summary>
    /// Both words are zeroed before cfb runs, so it sees no stale values, and cfb's result then
    /// becomes the first word. InitializeHeadNode and InitializeBuffer below follow the same order.
    /// </summary>
    internal static unsafe BufferBase* InitializeTree ( BufferBase* tree, BufferTag* tag, LinkedList2* _Al )
    {
        *(int*)tree = 0;
        *(int*)((byte*)tree+4) = 0;
        *(int*)tree = (int)cfb( (ListNodeBase*)tree );
        return tree;
    }

    internal static unsafe void DeallocateTreeNode ( ListNodeBase* buffer, LinkedNodeHandle* _Pnode )
    {
        @delete( _Pnode );
    }

    internal static unsafe std.jo* InitializeHeadNode ( std.jo* list, LinkedList2* _Al )
    {
        *(int*)list = 0;
        *(int*)((byte*)list+4) = 0;
        *(int*)list = (int)cfb( (ListNodeBase*)list );
        return list;
    }

    internal static unsafe ListNodeBase* InitializeBuffer ( ListNodeBase* buffer, LinkedList2* allocator )
    {
        *(int*)buffer = 0;
        *(int*)((byte*)buffer+4) = 0;
        *(int*)buffer = (int)cfb( buffer );
        return buffer;
    }

    internal static unsafe std.he* ResetHeader ( std.he* header )
    {
        *(int*)header = 0;
        *(int*)((byte*)header+4) = 0;
        return header;
    }

    internal static unsafe void ClearVariantValue ( std.gu* _Al, ATL.CComVariant* _Ptr )
    {
        VariantClear( (tagVARIANT*)_Ptr );
    }

    internal static unsafe void DeallocateNodeValue ( MapHeader* header, MapNodeHandle* _Pnode )
    {
        @delete( _Pnode );
    }

    internal static unsafe void DeallocateNodeRecord ( IteratorBaseAlt* tree, MarkerBuffer* _Pnode )
    {
        @delete( _Pnode );
    }

    internal static unsafe void ClearVariantAt ( std.gu* allocator, ATL.CComVariant* _Ptr )
    {
        VariantClear( (tagVARIANT*)_Ptr );
    }

    internal static unsafe LinkedNodeHandle* FindNodeByKey ( LinkedNode* list, LinkedNodeHandle* _Rootnode, std.dm keyTag, std.dn valueTag )
    {
        return cfo( (std.jo*)list, (NodePointerWrapper*)((byte*)_Rootnode+16) );
    }

    /// <summary>
    /// Clears the VARIANT and frees its memory only when bit 0 of flags is set. The pointer is
    /// returned either way, so after a freeing call it must not be dereferenced.
    /// </summary>
    internal static unsafe void* ReleaseVariant ( ATL.CComVariant* variant, uint flags )
    {
        VariantClear( (tagVARIANT*)variant );

        if ((1u&flags) != 0u)
        {
            @delete( variant );
        }

        return variant;
    }

    internal static unsafe BufferTag* PassThroughAllocator ( LinkedNode* list, BufferTag* _Val )
    {
        return _Val;
    }

    /// <summary>
    /// Assignment into an existing slot, skipped on self-assignment. On a negative HRESULT the tag
    /// is set to 10 and the code is stored at offset 8 before brb receives it.
    /// </summary>
    internal static unsafe ATL.CComVariant* AssignVariantCopy ( ATL.CComVariant* variant, ATL.CComVariant* varSrc )
    {
        int num;

        if (variant != varSrc)
        {
            num = VariantCopy( (tagVARIANT*)variant, (tagVARIANT*)varSrc );

            if (num < 0)
            {
                *(short*)variant = 10;
                *(int*)((byte*)variant+8) = num;
                brb( num );
            }
        }

        return variant;
    }

    /// <summary>
    /// Returns VariantClear's HRESULT, whereas ClearVariantStorage discards it.
    /// </summary>
    internal static unsafe int ClearVariantResult ( ATL.CComVariant* variant )
    {
        return VariantClear( (tagVARIANT*)variant );
    }

    internal static unsafe void ClearVariantStorage ( ATL.CComVariant* variant )
    {
        VariantClear( (tagVARIANT*)variant );
    }

    /// <summary>
    /// Validates a price step given by minmovement/pricescale together with minmovement2. All three
    /// must be positive, and minmovement2 must be 1 or even: 3 fails, while 1, 2 and 4 pass.
    /// minmovement and pricescale may not exceed 1000000000. The final verdict comes from cfw
    /// applied to the ratio, so 5 and 100 give 0.05.
    /// </summary>
    [return: MarshalAs( UnmanagedType.U1 )]
    internal static unsafe bool IsValidTickSize ( int pricescale, int minmovement, int minmovement2 )
    {
        if (0 < pricescale && 0 < minmovement && 0 < minmovement2)
        {
            if (minmovement2 != 1 && minmovement2 % 2 != 0)
                return false;

            if (1000000000 < minmovement)
                return false;

            if (1000000000 < pricescale)
                return false;

            // Dividing as doubles keeps the fraction: 1/100 as ints would be 0, while as doubles
            // it is 0.01.
            ushort valid = cfw( (double)minmovement/(double)pricescale, 0, 0 ) == false ? ((ushort)0) : ((ushort)1);

            return valid != 0;
        }

        return false;
    }

    internal static string GetFieldIdForProperty ( IRecordData Object, string Name )
    {
        return RecordData.GetContent( Object ).GetFieldIdByPropertyName( Name );
    }

    /// <summary>
    /// Uses reflection to find the first public property on the runtime type that carries
    /// OrderPositionIdAttribute directly, with inherited attributes not considered, and returns its
    /// value. The result is null when no property has the attribute, and the cast throws if the
    /// value is not a string.
    /// </summary>
    internal static string GetOrderPositionId ( OrderData data )
    {
        PropertyInfo[] properties;
        PropertyInfo property;

        property = null;
        properties = ((object)data).GetType().GetProperties();

        for (int num = 0; num < properties.Length; num++)
        {
            if (properties[num].IsDefined( typeof( OrderPositionIdAttribute ), false ))
            {
                property = properties[num];
                break;
            }
        }

        if ((object)property == null)
        {
            return null;
        }

        return (string)property.GetValue( data, null );
    }

    /// <summary>
    /// Same reflection lookup as GetOrderPositionId, keyed on PositionDisplayedIdAttribute.
    /// </summary>
    internal static string GetPositionDisplayedId ( PositionData data )
    {
        PropertyInfo[] properties;
        PropertyInfo property;

        property = null;
        properties = ((object)data).GetType().GetProperties();

        for (int num = 0; num < properties.Length; num++)
        {
            if (properties[num].IsDefined( typeof( PositionDisplayedIdAttribute ), false ))
            {
                property = properties[num];
                break;
            }
        }

        if ((object)property == null)
        {
            return null;
        }

        return (string)property.GetValue( data, null );
    }

    internal static unsafe IPropertyPage* GetPropertyPage ( IPropertyPage* page )
    {
        return page;
    }

    /// <summary>
    /// Stores the site pointer at offset 16 without touching its reference count, and returns 0.
    /// </summary>
    internal static unsafe int SetPageSite ( NativePropertyPageAdaptor* adaptor, IPropertyPageSite* pPageSite )
    {
        *(int*)((byte*)adaptor+16) = (int)(void*)pPageSite;
        return 0;
    }

    /// <summary>
    /// Returns a fixed negative HRESULT and does nothing; IsPageDirty and SetPageHelpDirectory
    /// behave the same way.
    /// </summary>
    internal static unsafe int DeactivatePage ( NativePropertyPageAdaptor* adaptor )
    {
        return -2147467263;
    }

    /// <summary>
    /// Fills the page info from the hosted form: its caption as task-memory Unicode at offset 4,
    /// its width at 8 and its height at 12. The settings page comes from the GCHandle stored 4
    /// bytes into the adaptor, so AllocateSettingsPageHandle must already have run. Offset 0 of
    /// pPageInfo is not written.
    /// </summary>
    internal static unsafe int GetPageInfo ( NativePropertyPageAdaptor* adaptor, tagPROPPAGEINFO* pPageInfo )
    {
        NativePropertyPageAdaptor* _ptr;
        int val;

        _ptr = (NativePropertyPageAdaptor*)((byte*)adaptor+4);
        // The string allocated here is handed over through the info structure and is not freed in
        // this method.
        val = (int)(void*)Marshal.StringToCoTaskMemUni( GetSettingsPage( (lg*)_ptr ).Form.Text );

        *(int*)((byte*)pPageInfo+4) = val;
        *(int*)((byte*)pPageInfo+8) = GetSettingsPage( (lg*)_ptr ).Form.Width;
        *(int*)((byte*)pPageInfo+12) = GetSettingsPage( (lg*)_ptr ).Form.Height;
        return 0;
    }

    /// <summary>
    /// Recursively finds the tab-stop control with the lowest TabIndex under parent. Each child is
    /// first replaced by the best control in its own subtree, or by itself when that subtree has
    /// none. Among the candidates with TabStop set, the lowest index wins and a tie keeps the
    /// earlier one. With children A (TabStop, index 3) and B (TabStop, index 1) the result is B,
    /// and with no candidates parent itself is returned.
    /// </summary>
    internal static Control findFirstTabIndexControl ( Control parent )
    {
        Control tabIndexControl;
        Control control;
        bool firstControl;

        tabIndexControl = parent;
        firstControl = true;

        foreach (Control child in parent.Controls)
        {
            control = findFirstTabIndexControl( child );

            if (control.TabStop)
            {
                if (firstControl || (tabIndexControl.TabIndex > control.TabIndex))
                {
                    tabIndexControl = control;
                    firstControl = false;
                }
            }
        }

        return tabIndexControl;
    }

    /// <summary>
    /// Re-parents the form's window under the native handle at offset 20 and sets the target of the
    /// form GCHandle at offset 12 to null. It then makes the form visible. Reading Form.Handle
    /// creates the window if it does not exist yet.
    /// </summary>
    internal static unsafe int ActivatePage ( NativePropertyPageAdaptor* adaptor, uint nCmdShow )
    {
        NativePropertyPageAdaptor* _ptr;
        IntPtr handle;

        _ptr = (NativePropertyPageAdaptor*)((byte*)adaptor+4);
        handle = GetSettingsPage( (lg*)_ptr ).Form.Handle;
        SetParent( (WindowHandle*)handle.ToPointer(), (WindowHandle*)*(int*)((byte*)adaptor+20) );
        SetFormHandleTarget( (li*)((byte*)adaptor+12), null );
        GetSettingsPage( (lg*)_ptr ).Form.Visible = true;
        return 0;
    }

    /// <summary>
    /// Applies a RECT, whose left, top, right and bottom sit at offsets 0, 4, 8 and 12. Width and
    /// height are differences, so left 10 and right 310 give a width of 300.
    /// </summary>
    internal static unsafe int MovePage ( NativePropertyPageAdaptor* adaptor, tagRECT* pRect )
    {
        NativePropertyPageAdaptor* _ptr;

        _ptr = (NativePropertyPageAdaptor*)((byte*)adaptor+4);
        GetSettingsPage( (lg*)_ptr ).Form.Left = *(int*)pRect;
        GetSettingsPage( (lg*)_ptr ).Form.Top = *(int*)((byte*)pRect+4);
        GetSettingsPage( (lg*)_ptr ).Form.Width = *(int*)((byte*)pRect+8)-*(int*)pRect;
        GetSettingsPage( (lg*)_ptr ).Form.Height = *(int*)((byte*)pRect+12)-*(int*)((byte*)pRect+4);
        return 0;
    }

    internal static unsafe int IsPageDirty ( NativePropertyPageAdaptor* adaptor )
    {
        return -2147467263;
    }

    internal static unsafe int ApplyPage ( NativePropertyPageAdaptor* adaptor )
    {
        // OnApply returning true maps to 0, and false maps to a fixed negative failure code.
        return GetSettingsPage( (lg*)((byte*)adaptor+4) ).OnApply() == false ? -2147467259 : 0;
    }

    internal static unsafe int SetPageHelpDirectory ( NativePropertyPageAdaptor* adaptor, ushort* pszHelpDir )
    {
        return -2147467263;
    }

    /// <summary>
    /// Reports success without writing ppvObject. The reference-count methods below return 1 and
    /// keep no count.
    /// </summary>
    internal static unsafe int QueryPageInterface ( NativePropertyPageAdaptor* adaptor, _GUID* riid, void** ppvObject )
    {
        return 0;
    }

    internal static unsafe uint AddPageRef ( NativePropertyPageAdaptor* adaptor )
    {
        return 1u;
    }

    internal static unsafe uint ReleasePageRef ( NativePropertyPageAdaptor* adaptor )
    {
        return 1u;
    }

    /// <summary>
    /// Hides the form and removes its border, caption buttons and taskbar entry, with manual
    /// positioning, so it can be embedded in the native page.
    /// </summary>
    internal static unsafe void ConfigurePageForm ( Form form )
    {
        int num;

        form.Visible = false;
        form.FormBorderStyle = FormBorderStyle.None;
        form.ControlBox = false;
        form.MaximizeBox = false;
        form.MinimizeBox = false;
        form.ShowInTaskbar = false;
        form.StartPosition = FormStartPosition.Manual;
        form.WindowState = FormWindowState.Normal;
        // Reads the window long at index -16, keeps only the bits in mask 1060372479, sets bit
        // 1073741824 and writes the result back.
        num = GetWindowLongW( (WindowHandle*)form.Handle.ToPointer(), -16 ) & 1060372479 | 1073741824;
        SetWindowLongW( (WindowHandle*)form.Handle.ToPointer(), -16, num );
    }

    /// <summary>
    /// Re-parents the form's window under the native handle stored at offset 20 of the adaptor.
    /// </summary>
    internal static unsafe void AttachPageForm ( NativePropertyPageAdaptor* adaptor, Form form )
    {
        SetParent( (WindowHandle*)form.Handle.ToPointer(), (WindowHandle*)*(int*)((byte*)adaptor+20) );
    }

    /// <summary>
    /// The converter's GCHandle lives at offset 8 of the adaptor.
    /// </summary>
    internal static unsafe Trading.PluginDataConverter GetPagePluginConverter ( NativePropertyPageAdaptor* adaptor )
    {
        return GetConverterFromHandle( (DataConverterHandle*)((byte*)adaptor+8) );
    }

    /// <summary>
    /// Stores a new normal GCHandle to page as a 32-bit integer, which keeps page reachable until
    /// FreeSettingsPageHandle runs.
    /// </summary>
    internal static unsafe lg* AllocateSettingsPageHandle ( lg* handle, ISettingsPage page )
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc( page );
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSettingsPageHandle ( lg* handle )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ISettingsPage GetSettingsPage ( lg* handle )
    {
        // Rebuilds the GCHandle from the stored integer and casts its target; the cast throws if
        // the target has a different type.
        return (ISettingsPage)((GCHandle)new IntPtr( *(int*)handle )).Target;
    }

    /// <summary>
    /// Same allocate, free and get pattern as the settings-page handle, here for the converter.
    /// </summary>
    internal static unsafe DataConverterHandle* AllocateConverterHandle ( DataConverterHandle* handle, Trading.PluginDataConverter converter )
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc( converter );
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeConverterHandle ( DataConverterHandle* handle )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Trading.PluginDataConverter GetConverterFromHandle ( DataConverterHandle* handle )
    {
        return (Trading.PluginDataConverter)((GCHandle)new IntPtr( *(int*)handle )).Target;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe li* AllocateFormHandle ( li* handle )
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc( null );
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeFormHandle ( li* handle )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe li* SetFormHandleTarget ( li* handle, Form form )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        // Replaces the target of the existing handle in place; the stored integer does not change.
        gCHandle.Target = form;
        return handle;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Form GetFormFromHandle ( li* handle )
    {
        return (Form)((GCHandle)new IntPtr( *(int*)handle )).Target;
    }

    /// <summary>
    /// Same GCHandle pattern, for connection settings pages; AllocateSymbolLookupHandle below
    /// repeats it for symbol lookup pages.
    /// </summary>
    internal static unsafe lj* AllocateConnectionPageHandle ( lj* handle, IConnectionSettingsPage page )
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc( page );
        return handle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeConnectionPageHandle ( lj* handle )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe IConnectionSettingsPage GetConnectionPageFromHandle ( lj* handle )
    {
        return (IConnectionSettingsPage)((GCHandle)new IntPtr( *(int*)handle )).Target;
    }

    internal static unsafe lk* AllocateSymbolLookupHandle ( lk* handle, ISymbolLookupPage page )
    {
        *(int*)handle = (int)(IntPtr)GCHandle.Alloc( page );
        return handle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeSymbolLookupHandle ( lk* handle )
    {
        GCHandle gCHandle;

        gCHandle = (GCHandle)new IntPtr( *(int*)handle );
        gCHandle.Free();
        *(int*)handle = 0;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ISymbolLookupPage GetSymbolLookupFromHandle ( lk* handle )
    {
        return (ISymbolLookupPage)((GCHandle)new IntPtr( *(int*)handle )).Target;
    }

    internal static unsafe IConnectionPP* GetConnectionPointer ( ATL.ll* pointer )
    {
        // Reads the interface pointer from the smart pointer's first word without changing its
        // reference count.
        return (IConnectionPP*)*(int*)pointer;
    }

    internal static unsafe ISymbolSelectPP* GetSymbolSelectPointer ( ATL.lm* pointer )
    {
        return (ISymbolSelectPP*)*(int*)pointer;
    }

    /// <summary>
    /// Zeroes the pointer word without releasing what it held; the three Reset methods that follow
    /// do the same for their types.
    /// </summary>
    internal static unsafe ATL.ld* ResetFirstPointer ( ATL.ld* pointer )
    {
        *(int*)pointer = 0;
        return pointer;
    }

    internal static unsafe ATL.lf* ResetSecondPointer ( ATL.lf* pointer )
    {
        *(int*)pointer = 0;
        return pointer;
    }

    internal static unsafe ATL.ll* ResetThirdPointer ( ATL.ll* pointer )
    {
        *(int*)pointer = 0;
        return pointer;
    }

    internal static unsafe ATL.lm* ResetFourthPointer ( ATL.lm* pointer )
    {
        *(int*)pointer = 0;
        return pointer;
    }

    internal static unsafe uint GetBstrLength ( ATL.CComBSTR* bstr )
    {
        // Reads the stored BSTR and returns its length in characters as reported by SysStringLen.
        return (uint)SysStringLen( (ushort*)*(int*)bstr );
    }

    internal static unsafe string ConvertBstrToString ( ATL.CComBSTR* _from_object )
    {
        uint num;

        num = (uint)*(int*)_from_object;
        // A zero BSTR pointer gives a null string rather than an empty one. Otherwise a managed
        // string is built from the BSTR, and the native BSTR is left as it is.
        return num == 0u ? null : Marshal.PtrToStringBSTR( new IntPtr( num ) );
    }

    internal static unsafe ushort** GetBstrBuffer ( ATL.CComBSTR* bstr )
    {
        // Returns the address of the BSTR slot itself, so a callee can write a new BSTR into it.
        return (ushort**)(void*)bstr;
    }

    internal static unsafe ATL.CComBSTR* ResetBstrHandle ( ATL.CComBSTR* bstr )
    {
        *(int*)bstr = 0;
        return bstr;
    }

    internal static unsafe IUnknown* GetUnknownPointer ( IUnknown* unknown )
    {
        return unknown;
    }

    /// <summary>
    /// Compares the stored wide string with psz using _wcsicmp, ignoring case, and returns a
    /// negative, zero or positive result. A null psz first passes a failure HRESULT to brb.
    /// </summary>
    internal static unsafe int CompareStringIgnoreCase ( StringHandle* str, ushort* psz )
    {
        if (psz == null)
            brb( -2147467259 );
        return _wcsicmp( (ushort*)*(int*)str, psz );
    }

    internal static unsafe void DestroyVector ( TopicList* list )
    {
        cja( list );
    }

    /// <summary>
    /// In this vector layout the begin pointer is the first word and the end pointer the second.
    /// Each is copied into the caller's result, which is returned.
    /// </summary>
    internal static unsafe std.lt* GetBeginIterator ( TopicList* list, std.lt* result )
    {
        *(int*)result = *(int*)list;
        return result;
    }

    internal static unsafe std.lt* GetEndIterator ( TopicList* list, std.lt* result )
    {
        *(int*)result = *(int*)((byte*)list+4);
        return result;
    }

    internal static unsafe ushort** GetElementAt ( TopicList* list, uint _Pos )
    {
        // Elements are 4 bytes apart, so position 3 gives base+12. No check against the end word
        // is made.
        return (ushort**)( (int)(_Pos*4u)+*(int*)list );
    }

    internal static unsafe int GetIteratorDistance ( std.lt* iterator, std.lt* _Right )
    {
        // Subtracts the raw addresses and shifts right by 2 to count 4-byte elements, so a 12-byte
        // gap gives 3.
        return ( *(int*)iterator-*(int*)_Right )>>2;
    }

    [return: MarshalAs( UnmanagedType.U1 )]
    internal static unsafe bool IsSameIterator ( std.lt* iterator, std.lt* _Right )
    {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// These overloads copy the begin word (offset 0) or the end word (offset 4) of the native
    /// topic list into either iterator type.
    /// </summary>
    internal static unsafe std.lw* GetIteratorBase ( NativeTopicList* list, std.lw* result )
    {
        *(int*)result = *(int*)list;
        return result;
    }

    internal static unsafe std.ls* GetIteratorBase ( NativeTopicList* list, std.ls* result )
    {
        *(int*)result = *(int*)list;
        return result;
    }

    internal static unsafe std.lw* GetIteratorEnd ( NativeTopicList* list, std.lw* result )
    {
        *(int*)result = *(int*)((byte*)list+4);
        return result;
    }

    internal static unsafe std.ls* GetIteratorEnd ( NativeTopicList* list, std.ls* result )
    {
        *(int*)result = *(int*)((byte*)list+4);
        return result;
    }

}
