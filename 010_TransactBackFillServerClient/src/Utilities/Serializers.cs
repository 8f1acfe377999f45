/*
 * Converts a struct to the byte array of its marshalled layout and back, through a block of
 * unmanaged memory that each call allocates and frees in finally.
 */
using System;
using System.Runtime.InteropServices;

namespace Transact.Utilities.Serialize
{
    /// <summary>
    /// Copies structs to and from their marshalled byte layout.
    /// </summary>
    public static class Serializers
    {
        public static byte[] RawSerialize(object value)
        {
            // Marshal.SizeOf gives the unmanaged layout size, which can differ from the managed
            // size.
            int size = Marshal.SizeOf(value);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false, because the newly allocated block holds no earlier structure whose fields
                // would need freeing.
                Marshal.StructureToPtr(value, buffer, false);
                byte[] data = new byte[size];
                Marshal.Copy(buffer, data, 0, size);
                return data;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Bytes missing at the end of a short array read as zero.
        /// </summary>
        public static object RawDeserialize(byte[] data, Type type)
        {
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // AllocHGlobal leaves memory uninitialized, so the whole block is cleared before
                // the data is copied over it.
                Marshal.Copy(new byte[size], 0, buffer, size);
                // Longer input is cut to the struct size; with size 16 and 10 bytes of data, 10
                // are copied and the last 6 stay zero.
                Marshal.Copy(data, 0, buffer, Math.Min(size, data.Length));
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
