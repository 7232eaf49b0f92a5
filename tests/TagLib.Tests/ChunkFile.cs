using System;
using System.Collections.Generic;
using System.Text;

namespace TagLib.Tests
{
    /// <summary>
    /// Writes chunk bytes into a temporary file behind two leading bytes and reads a tag from it
    /// as a caller does.
    /// </summary>
    internal static class ChunkFile
    {
        /// <summary>
        /// The position of the chunk in every file written here.
        /// </summary>
        public const long Position = 2;

        /// <summary>
        /// Builds a chunk header with the given identifier and size, followed by the body.
        /// </summary>
        public static byte[] Chunk(string ident, uint size, byte[] body)
        {
            List<byte> bytes = new List<byte>(Encoding.ASCII.GetBytes(ident));
            bytes.AddRange(BitConverter.GetBytes(size));
            bytes.AddRange(body);
            return bytes.ToArray();
        }

        /// <summary>
        /// Writes the bytes behind two leading bytes and reads a tag at <paramref name="position" />.
        /// </summary>
        public static T Read<T>(byte[] chunk, long position, Func<TagLib.File, long, T> read)
        {
            string path = System.IO.Path.GetTempFileName();
            byte[] bytes = new byte[chunk.Length + Position];
            chunk.CopyTo(bytes, Position);
            System.IO.File.WriteAllBytes(path, bytes);
            TagLib.File file = new TagLib.File(path);
            try
            {
                return read(file, position);
            }
            finally
            {
                file.Mode = TagLib.File.AccessMode.Closed;
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Gets the bytes of a rendered <see cref="ByteVector" /> through its hexadecimal text.
        /// </summary>
        public static byte[] Bytes(ByteVector data)
        {
            string hex = data.ToHexString();
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }

            return bytes;
        }
    }
}
