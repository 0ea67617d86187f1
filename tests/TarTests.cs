/*
 * Checks Tar through its ITar interface by gunzipping what FromArray and FromFile return and
 * comparing that with the original bytes, and checks that FromFile throws FileNotFoundException
 * for an absent path.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace GalneLio.Compression.Tests
{
    public class TarTests
    {
        /// <summary>
        /// Inflates the whole gzip stream into a new array, so tests can compare it byte for byte
        /// with the input.
        /// </summary>
        static byte[] Gunzip(byte[] compressedBytes)
        {
            using (GZipStream unZippingStream = new GZipStream(new MemoryStream(compressedBytes), CompressionMode.Decompress))
            using (MemoryStream uncompressedStream = new MemoryStream())
            {
                unZippingStream.CopyTo(uncompressedStream);
                return uncompressedStream.ToArray();
            }
        }

        [Fact]
        public void FromArrayLargerThanTheCopyBufferGivesBackTheSameBytes()
        {
            ITar tar = new Tar();
            byte[] data = new byte[300001];
            // Seed 1 makes the random content the same on every run.
            new Random(1).NextBytes(data);
            // FromArray takes its array by ref, so it gets a clone and data keeps the bytes to
            // compare against.
            byte[] input = (byte[])data.Clone();

            Assert.Equal(data, Gunzip(tar.FromArray(ref input)));
        }

        [Fact]
        public void FromFileGivesBackTheFileBytes()
        {
            ITar tar = new Tar();
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "Compression.Tar reads this file.");

                Assert.Equal(File.ReadAllBytes(path), Gunzip(tar.FromFile(path)));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FromFileOnAMissingPathThrowsFileNotFoundException()
        {
            ITar tar = new Tar();

            // A new Guid in the file name makes it unlikely that a file already exists at this
            // path.
            Assert.Throws<FileNotFoundException>(() => tar.FromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".missing")));
        }
    }
}
