/*
 * Wraps a 4-byte value that points 16 bytes past a CStringData header; copying and releasing pass
 * that value to Module1 routines.
 */
using System;

namespace ATL
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal struct StringHandle
    {
        [System.Runtime.CompilerServices.SpecialName]
        unsafe public static void CopyFrom(StringHandle* target, StringHandle* source)
        {
            // Stepping back 16 bytes reaches the header; the target receives the returned header
            // plus 16.
            CStringData* stringData = Module1.bpt(*(System.Int32*)source + -16);
            *(System.Int32*)target = (System.Int32)((System.IntPtr)stringData + 16);
        }

        [System.Runtime.CompilerServices.SpecialName]
        unsafe public static void Release(StringHandle* target)
        {
            Module1.brh((AtlRefCounted*)target);
        }
    };
}
