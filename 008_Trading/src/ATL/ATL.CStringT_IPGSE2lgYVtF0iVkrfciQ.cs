/*
 * Copies and releases a native string pointer that sits just past a 16-byte data header.
 */
using System.Runtime.InteropServices;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct BstrWrapper
    {
        private const int StringDataHeaderSize = 16;

        public static unsafe void AssignFrom(BstrWrapper* target, BstrWrapper* source)
        {
            // Steps back over the header to the data block, clones it, and stores the pointer just
            // past the clone's header.
            CStringData* data = Module1.CloneStringData((CStringData*)(*(byte**)source - StringDataHeaderSize));
            *(byte**)target = (byte*)data + StringDataHeaderSize;
        }

        public static unsafe void ReleaseReference(BstrWrapper* value)
        {
            Module1.ReleaseStringBase((AtlStringBase*)value);
        }
    }
}
