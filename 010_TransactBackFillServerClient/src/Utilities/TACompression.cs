using System;
using System.IO;
using System.IO.Compression;

namespace Transact.Utilities.Compression
{
    public static class TACompression
    {
        /// <summary>
        /// Inflates deflate-compressed data whose uncompressed size is known. Returns the bytes
        /// read, fewer than rawSize if the data ends early, or null if it is not valid deflate data.
        /// </summary>
        public static byte[] UnCompressData(byte[] data, int rawSize)
        {
            byte[] result = new byte[rawSize];
            int total = 0;
            try
            {
                using (var stream = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                {
                    int read;
                    while (total < rawSize && (read = stream.Read(result, total, rawSize - total)) > 0)
                        total += read;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            if (total < rawSize)
                Array.Resize(ref result, total);
            return result;
        }
    }
}
