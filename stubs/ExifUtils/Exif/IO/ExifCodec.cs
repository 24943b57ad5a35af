// Part of the EXIF library stand-in: turns EXIF values to and from their bytes.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ExifUtils.Exif.IO
{
    /// <summary>
    /// Converts single EXIF values between their .NET form and raw bytes. Decode reads a value at
    /// an offset in either byte order, while Encode always writes little-endian and takes the EXIF
    /// type from the value's .NET type when the property's Type is 0. Ascii decodes to a string
    /// without trailing NULs, and Byte and Undefined decode to a byte array. Other types decode to
    /// an unsigned or signed number or a Rational: one element stays a single value, and several
    /// become a typed array. SizeOf gives 0 for types not handled, which callers use to skip an
    /// entry, and Encode throws NotSupportedException for such a type.
    /// </summary>
    internal static class ExifCodec
    {
        /// <summary>
        /// Bytes of one element of the type; 0 for types this stand-in does not handle.
        /// </summary>
        public static int SizeOf(ExifType type)
        {
            switch (type)
            {
                case ExifType.Byte:
                case ExifType.Ascii:
                case ExifType.Undefined:
                    return 1;
                case ExifType.Short:
                    return 2;
                case ExifType.Long:
                case ExifType.SLong:
                    return 4;
                case ExifType.Rational:
                case ExifType.SRational:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A single number stays a single value; several become an array.
        /// </summary>
        public static ExifProperty Decode(ExifTag tag, ExifType type, byte[] data, int offset, int count, bool littleEndian)
        {
            object value;
            if (type == ExifType.Ascii)
            {
                value = Encoding.ASCII.GetString(data, offset, count).TrimEnd('\0');
            }
            else if (type == ExifType.Byte || type == ExifType.Undefined)
            {
                var bytes = new byte[count];
                Array.Copy(data, offset, bytes, 0, count);
                value = bytes;
            }
            else
            {
                var size = SizeOf(type);
                var elements = Enumerable.Range(0, count)
                    .Select(i => DecodeNumber(type, data, offset + i * size, littleEndian))
                    .ToArray();
                if (count == 1)
                {
                    value = elements[0];
                }
                else
                {
                    var array = Array.CreateInstance(elements[0].GetType(), count);
                    Array.Copy(elements, array, count);
                    value = array;
                }
            }
            return new ExifProperty(tag, value) { Type = type };
        }

        /// <summary>
        /// Little-endian bytes of the value. A type left at 0 is taken from the value.
        /// </summary>
        public static byte[] Encode(ExifProperty property, out ExifType type, out int count)
        {
            var value = property.Value;
            type = property.Type != 0 ? property.Type : TypeOf(value);
            if (type == ExifType.Ascii)
            {
                var text = Encoding.ASCII.GetBytes(Convert.ToString(value) + "\0");
                count = text.Length;
                return text;
            }
            if (type == ExifType.Byte || type == ExifType.Undefined)
            {
                var bytes = value as byte[] ?? new[] { Convert.ToByte(value) };
                count = bytes.Length;
                return bytes;
            }
            var size = SizeOf(type);
            if (size == 0)
            {
                throw new NotSupportedException("EXIF type " + type + " is not supported.");
            }
            var elements = value is Array array ? array.Cast<object>().ToArray() : new[] { value };
            var stream = new MemoryStream();
            foreach (var element in elements)
            {
                if (type == ExifType.Rational || type == ExifType.SRational)
                {
                    var rational = (IRational) element;
                    Write(stream, rational.Numerator, 4);
                    Write(stream, rational.Denominator, 4);
                }
                else
                {
                    Write(stream, Convert.ToInt64(element), size);
                }
            }
            count = elements.Length;
            return stream.ToArray();
        }

        public static long Read(byte[] data, int offset, int size, bool littleEndian)
        {
            long value = 0;
            for (var i = 0; i < size; i++)
            {
                value |= (long) data[offset + (littleEndian ? i : size - 1 - i)] << (8 * i);
            }
            return value;
        }

        private static object DecodeNumber(ExifType type, byte[] data, int offset, bool littleEndian)
        {
            switch (type)
            {
                case ExifType.Short:
                    return (ushort) Read(data, offset, 2, littleEndian);
                case ExifType.Long:
                    return (uint) Read(data, offset, 4, littleEndian);
                case ExifType.SLong:
                    return (int) Read(data, offset, 4, littleEndian);
                case ExifType.Rational:
                    return new Rational<uint>((uint) Read(data, offset, 4, littleEndian), (uint) Read(data, offset + 4, 4, littleEndian));
                default:
                    return new Rational<int>((int) Read(data, offset, 4, littleEndian), (int) Read(data, offset + 4, 4, littleEndian));
            }
        }

        private static ExifType TypeOf(object value)
        {
            if (value is string)
            {
                return ExifType.Ascii;
            }
            if (value is byte[])
            {
                return ExifType.Undefined;
            }
            var element = value is Array array && array.Length > 0 ? array.GetValue(0) : value;
            if (element is Rational<int>)
            {
                return ExifType.SRational;
            }
            if (element is IRational)
            {
                return ExifType.Rational;
            }
            if (element is int)
            {
                return ExifType.SLong;
            }
            if (element is uint || element is long)
            {
                return ExifType.Long;
            }
            return ExifType.Short;
        }

        private static void Write(Stream stream, long value, int size)
        {
            for (var i = 0; i < size; i++)
            {
                stream.WriteByte((byte) (value >> (8 * i)));
            }
        }
    }
}
