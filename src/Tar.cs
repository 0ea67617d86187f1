/*
 * Gzip-compresses byte arrays and UTF-8 strings in memory, and exposes compression of a file or
 * byte array to COM clients through Tar. Tar and the String helpers all call Compression.Array,
 * which pumps data between memory streams and a GZipStream using the buffered CopyTo helper.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;

namespace GalneLio.Compression
{
    /// <summary>
    /// Static extension class for synchronous copy of stream.
    /// </summary>
    static class DeflateStreamExtension
    {
        /// <summary>
        /// Copies the input stream from its start into the output stream.
        /// </summary>
        /// <remarks>
        /// 128 kilobyte buffer for synchronous copies is better than Microsoft's 81 kilobytes
        /// </remarks>
        public static void CopyTo(this Stream input, Stream output)
        {
            byte[] buffer = new byte[131072];
            // Seekable input is rewound so the whole array is copied; non-seekable input, such as
            // a decompressing GZipStream, is read from its current position.
            if (input.CanSeek)
            {
                input.Position = 0;
            }
            int len;
            // Read returns 0 only at end of stream, and only len bytes are written because the
            // last read may be partial; 300000 bytes arrive as 131072, 131072 and 37856.
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }
    }

    #region Interface and wrapping class

    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2DAF0B48-60B5-479C-AB08-3330E179FD29")]
    [ProgId("Compression.Tar")]
    /// <summary>
    /// Wrapping class for COM exposure
    /// </summary>
    public class Tar : ITar
    {
        public byte[] FromFile(string FullFileName)
        {
            // The whole file is loaded into memory before compression.
            return Compression.Array.Compress(File.ReadAllBytes(FullFileName));
        }

        public byte[] FromArray(ref byte[] UncompressedArray)
        {
            return Compression.Array.Compress(UncompressedArray);
        }
    }

    #endregion Interface and wrapping class

    static class Compression
    {
        public static class String
        {
            public static byte[] Compress(string uncompressedString)
            {
                // Inside Compression, Array resolves to the nested Compression.Array rather than
                // System.Array.
                return Array.Compress(Encoding.UTF8.GetBytes(uncompressedString));
            }

            public static string Decompress(byte[] compressedBytes)
            {
                return System.Text.Encoding.UTF8.GetString(Array.Decompress(compressedBytes));
            }
        }

        public static class Array
        {
            public static byte[] Compress(byte[] uncompressedArray)
            {
                using (MemoryStream uncompressedStream = new MemoryStream(uncompressedArray))
                {
                    MemoryStream compressedStream = new MemoryStream();
                    // Disposing the GZipStream writes the final block and gzip footer, so ToArray
                    // must come after this block; leaveOpen true keeps compressedStream usable.
                    using (GZipStream zippingStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                    {
                        DeflateStreamExtension.CopyTo(uncompressedStream, zippingStream);
                    }
                    return compressedStream.ToArray();
                }
            }

            public static byte[] Decompress(byte[] compressedBytes)
            {
                using (MemoryStream compressedStream = new MemoryStream(compressedBytes))
                using (GZipStream unZippingStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                using (MemoryStream uncompressedStream = new MemoryStream())
                {
                    // Malformed gzip input makes GZipStream throw during this copy.
                    DeflateStreamExtension.CopyTo(unZippingStream, uncompressedStream);
                    return uncompressedStream.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// IDispatch lets late-bound COM clients call the methods by name.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("D2672A5A-2A67-40FF-89B9-5C149ED18E4D")]
    public interface ITar
    {
        byte[] FromFile(string FullFileName);

        byte[] FromArray(ref byte[] UncompressedArray);
    }
}
