using System;
using System.Collections.Generic;
using System.Text;

namespace TagLib
{
    /// <summary>
    /// This class represents a resizable list of bytes with the conversions the tags use to read
    /// and write their fields.
    /// </summary>
    public class ByteVector
    {
        /// <summary>
        /// Contains the bytes of the current instance.
        /// </summary>
        private readonly List<byte> data;

        /// <summary>
        /// Constructs and initializes a new, empty instance of <see cref="ByteVector" />.
        /// </summary>
        public ByteVector()
        {
            data = new List<byte>();
        }

        /// <summary>
        /// Constructs and initializes a new instance of <see cref="ByteVector" /> holding
        /// <paramref name="size" /> zero bytes.
        /// </summary>
        /// <param name="size">
        /// The number of zero bytes.
        /// </param>
        public ByteVector(int size)
        {
            data = new List<byte>(new byte[size]);
        }

        /// <summary>
        /// Gets the number of bytes in the current instance.
        /// </summary>
        public int Count
        {
            get { return data.Count; }
        }

        /// <summary>
        /// Adds a byte to the end of the current instance.
        /// </summary>
        /// <param name="item">
        /// The <see cref="byte" /> to add.
        /// </param>
        public void Add(byte item)
        {
            data.Add(item);
        }

        /// <summary>
        /// Adds the bytes of another <see cref="ByteVector" /> to the end of the current instance.
        /// </summary>
        /// <param name="vector">
        /// The <see cref="ByteVector" /> to add.
        /// </param>
        public void Add(ByteVector vector)
        {
            data.AddRange(vector.data);
        }

        /// <summary>
        /// Gets a copy of a range of the current instance.
        /// </summary>
        /// <param name="startIndex">
        /// The index of the first byte to copy.
        /// </param>
        /// <param name="length">
        /// The number of bytes to copy.
        /// </param>
        /// <returns>
        /// A new <see cref="ByteVector" /> with the bytes of the range.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The range does not lie inside the current instance.
        /// </exception>
        public ByteVector Mid(int startIndex, int length)
        {
            if (startIndex < 0 || length < 0 || startIndex + length > data.Count)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            ByteVector output = new ByteVector();
            output.data.AddRange(data.GetRange(startIndex, length));
            return output;
        }

        /// <summary>
        /// Pads the current instance with a byte, or cuts it, to the given size.
        /// </summary>
        /// <param name="size">
        /// The new number of bytes.
        /// </param>
        /// <param name="padding">
        /// The <see cref="byte" /> added when the current instance grows.
        /// </param>
        /// <returns>
        /// The current instance.
        /// </returns>
        public ByteVector Resize(int size, byte padding)
        {
            if (size < data.Count)
            {
                data.RemoveRange(size, data.Count - size);
            }

            while (data.Count < size)
            {
                data.Add(padding);
            }

            return this;
        }

        /// <summary>
        /// Converts the current instance to a <see cref="string" />.
        /// </summary>
        /// <param name="type">
        /// The <see cref="StringType" /> of the text.
        /// </param>
        /// <returns>
        /// The text of the whole current instance.
        /// </returns>
        public string ToString(StringType type)
        {
            return ToString(type, 0, data.Count);
        }

        /// <summary>
        /// Converts a range of the current instance to a <see cref="string" />.
        /// </summary>
        /// <param name="type">
        /// The <see cref="StringType" /> of the text.
        /// </param>
        /// <param name="offset">
        /// The index of the first byte of the text.
        /// </param>
        /// <param name="count">
        /// The number of bytes of the text.
        /// </param>
        /// <returns>
        /// The text of the range.
        /// </returns>
        public string ToString(StringType type, int offset, int count)
        {
            return Encoding.ASCII.GetString(Mid(offset, count).data.ToArray());
        }

        /// <summary>
        /// Converts the current instance to a <see cref="uint" /> of its first 4 bytes.
        /// </summary>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public uint ToUInt(bool mostSignificantByteFirst)
        {
            return (uint)ToNumber(4, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts the current instance to a <see cref="ushort" /> of its first 2 bytes.
        /// </summary>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public ushort ToUShort(bool mostSignificantByteFirst)
        {
            return (ushort)ToNumber(2, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts the current instance to a <see cref="ulong" /> of its first 8 bytes.
        /// </summary>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public ulong ToULong(bool mostSignificantByteFirst)
        {
            return ToNumber(8, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts a <see cref="uint" /> to 4 bytes.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public static ByteVector FromUInt(uint value, bool mostSignificantByteFirst)
        {
            return FromNumber(value, 4, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts a <see cref="ushort" /> to 2 bytes.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public static ByteVector FromUShort(ushort value, bool mostSignificantByteFirst)
        {
            return FromNumber(value, 2, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts a <see cref="ulong" /> to 8 bytes.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <param name="mostSignificantByteFirst">
        /// <see langword="true" /> for big-endian, <see langword="false" /> for little-endian.
        /// </param>
        public static ByteVector FromULong(ulong value, bool mostSignificantByteFirst)
        {
            return FromNumber(value, 8, mostSignificantByteFirst);
        }

        /// <summary>
        /// Converts a <see cref="string" /> to its bytes.
        /// </summary>
        /// <param name="text">
        /// The text to convert. <see langword="null" /> gives an empty vector.
        /// </param>
        /// <param name="type">
        /// The <see cref="StringType" /> of the text.
        /// </param>
        public static ByteVector FromString(string text, StringType type)
        {
            ByteVector output = new ByteVector();
            if (!string.IsNullOrEmpty(text))
            {
                output.data.AddRange(Encoding.ASCII.GetBytes(text));
            }

            return output;
        }

        /// <summary>
        /// Converts a <see cref="string" /> implicitly to a <see cref="ByteVector" /> of its ASCII bytes.
        /// </summary>
        /// <param name="value">
        /// The text to convert.
        /// </param>
        public static implicit operator ByteVector(string value)
        {
            return FromString(value, StringType.ASCII);
        }

        /// <summary>
        /// Converts the current instance to hexadecimal text, two digits a byte.
        /// </summary>
        /// <returns>
        /// The hexadecimal text, empty when the current instance is empty.
        /// </returns>
        public string ToHexString()
        {
            StringBuilder output = new StringBuilder();
            foreach (byte item in data)
            {
                output.Append(item.ToString("x2"));
            }

            return output.ToString();
        }

        /// <summary>
        /// Converts hexadecimal text, two digits a byte, to its bytes.
        /// </summary>
        /// <param name="hex">
        /// The hexadecimal text.
        /// </param>
        /// <param name="length">
        /// The largest number of bytes to convert.
        /// </param>
        public static ByteVector FromHexString(string hex, int length)
        {
            ByteVector output = new ByteVector();
            for (int i = 0; i + 1 < hex.Length && output.Count < length; i += 2)
            {
                output.Add(Convert.ToByte(hex.Substring(i, 2), 16));
            }

            return output;
        }

        /// <summary>
        /// Converts the first bytes of the current instance to a number.
        /// </summary>
        private ulong ToNumber(int size, bool mostSignificantByteFirst)
        {
            ulong value = 0;
            int last = Math.Min(size, data.Count) - 1;
            for (int i = 0; i <= last; i++)
            {
                value |= (ulong)data[i] << (8 * (mostSignificantByteFirst ? last - i : i));
            }

            return value;
        }

        /// <summary>
        /// Converts a number to the given number of bytes.
        /// </summary>
        private static ByteVector FromNumber(ulong value, int size, bool mostSignificantByteFirst)
        {
            ByteVector output = new ByteVector();
            for (int i = 0; i < size; i++)
            {
                output.Add((byte)(value >> (8 * (mostSignificantByteFirst ? size - 1 - i : i))));
            }

            return output;
        }
    }
}
