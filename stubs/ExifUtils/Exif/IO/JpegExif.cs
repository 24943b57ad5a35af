// Part of the EXIF library stand-in: finds, reads and replaces the EXIF block (APP1 segment
// holding a TIFF structure) of a JPEG file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ExifUtils.Exif.IO
{
    /// <summary>
    /// Reads and rewrites the EXIF APP1 segment of a JPEG file held in memory. Segments walks the
    /// marker segments after the start-of-image marker up to start-of-scan or end-of-image, and
    /// throws ArgumentException when the data does not begin with 0xFFD8. Read decodes only the
    /// first IFD of the first segment that carries the Exif header, skipping entries with unhandled
    /// types, pointer tags, or values outside the segment. Write merges the given properties over
    /// what Read found and drops the old EXIF segment. It writes one new EXIF segment before the
    /// first segment that is not JFIF APP0, copies the rest unchanged, and sets the JFIF density
    /// from the merged resolution. WriteExif throws InvalidOperationException when the block
    /// exceeds 65535 bytes.
    /// </summary>
    internal static class JpegExif
    {
        private static readonly byte[] ExifHeader = Encoding.ASCII.GetBytes("Exif\0\0");
        private static readonly byte[] JfifHeader = Encoding.ASCII.GetBytes("JFIF\0");
        // Tags that point to further IFDs; their offsets mean nothing once the block is rewritten.
        private static readonly ushort[] PointerTags = { 0x8769, 0x8825, 0xA005 };

        public static ExifPropertyCollection Read(byte[] jpeg)
        {
            var result = new ExifPropertyCollection();
            foreach (var segment in Segments(jpeg).Where(s => Is(jpeg, s, 0xE1, ExifHeader)))
            {
                var tiff = segment.Start + 4 + ExifHeader.Length;
                var end = segment.Start + segment.Length;
                var littleEndian = jpeg[tiff] == (byte) 'I';
                var ifd = tiff + (int) ExifCodec.Read(jpeg, tiff + 4, 4, littleEndian);
                var entries = (int) ExifCodec.Read(jpeg, ifd, 2, littleEndian);
                for (var i = 0; i < entries; i++)
                {
                    var entry = ifd + 2 + 12 * i;
                    var tag = (ushort) ExifCodec.Read(jpeg, entry, 2, littleEndian);
                    var type = (ExifType) ExifCodec.Read(jpeg, entry + 2, 2, littleEndian);
                    var count = (int) ExifCodec.Read(jpeg, entry + 4, 4, littleEndian);
                    var size = ExifCodec.SizeOf(type) * count;
                    var value = size <= 4 ? entry + 8 : tiff + (int) ExifCodec.Read(jpeg, entry + 8, 4, littleEndian);
                    if (size == 0 || PointerTags.Contains(tag) || value < tiff || value + size > end)
                    {
                        continue;
                    }
                    result.Set(ExifCodec.Decode((ExifTag) tag, type, jpeg, value, count, littleEndian));
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// The new EXIF block goes after the JFIF header (if any) and before the other segments;
        /// an old EXIF block is left out.
        /// </summary>
        public static byte[] Write(byte[] jpeg, IEnumerable<ExifProperty> properties)
        {
            var merged = Read(jpeg);
            foreach (var property in properties)
            {
                merged.Set(property);
            }

            var output = new MemoryStream();
            output.Write(jpeg, 0, 2);
            var exifWritten = false;
            var position = 2;
            foreach (var segment in Segments(jpeg))
            {
                position = segment.Start + segment.Length;
                if (Is(jpeg, segment, 0xE1, ExifHeader))
                {
                    continue;
                }
                var bytes = new byte[segment.Length];
                Array.Copy(jpeg, segment.Start, bytes, 0, segment.Length);
                if (Is(jpeg, segment, 0xE0, JfifHeader))
                {
                    SetDensity(bytes, merged);
                }
                else if (!exifWritten)
                {
                    WriteExif(output, merged);
                    exifWritten = true;
                }
                output.Write(bytes, 0, bytes.Length);
            }
            if (!exifWritten)
            {
                WriteExif(output, merged);
            }
            output.Write(jpeg, position, jpeg.Length - position);
            return output.ToArray();
        }

        /// <summary>
        /// The segments before the image data, each from its marker to its end.
        /// </summary>
        private static IEnumerable<(int Start, int Length)> Segments(byte[] jpeg)
        {
            if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
            {
                throw new ArgumentException("Not a JPEG file.");
            }
            var position = 2;
            while (position + 4 <= jpeg.Length && jpeg[position] == 0xFF && jpeg[position + 1] != 0xDA && jpeg[position + 1] != 0xD9)
            {
                var length = 2 + (jpeg[position + 2] << 8 | jpeg[position + 3]);
                yield return (position, length);
                position += length;
            }
        }

        private static bool Is(byte[] jpeg, (int Start, int Length) segment, byte marker, byte[] header)
        {
            return jpeg[segment.Start + 1] == marker && segment.Length >= 4 + header.Length &&
                   header.Select((b, i) => jpeg[segment.Start + 4 + i] == b).All(x => x);
        }

        /// <summary>
        /// TIFF structure in Intel byte order with a single IFD, entries sorted by tag; values
        /// longer than 4 bytes follow the IFD at even offsets.
        /// </summary>
        private static void WriteExif(Stream output, ExifPropertyCollection properties)
        {
            var entries = properties.OrderBy(p => (ushort) p.Tag).ToList();
            var ifd = new MemoryStream();
            var data = new MemoryStream();
            var dataStart = 8 + 2 + 12 * entries.Count + 4;
            Write(ifd, entries.Count, 2);
            foreach (var property in entries)
            {
                var bytes = ExifCodec.Encode(property, out var type, out var count);
                Write(ifd, (ushort) property.Tag, 2);
                Write(ifd, (int) type, 2);
                Write(ifd, count, 4);
                if (bytes.Length <= 4)
                {
                    ifd.Write(bytes, 0, bytes.Length);
                    ifd.Write(new byte[4 - bytes.Length], 0, 4 - bytes.Length);
                }
                else
                {
                    Write(ifd, dataStart + (int) data.Length, 4);
                    data.Write(bytes, 0, bytes.Length);
                    if (data.Length % 2 == 1)
                    {
                        data.WriteByte(0);
                    }
                }
            }
            Write(ifd, 0, 4);

            var length = 2 + ExifHeader.Length + 8 + ifd.Length + data.Length;
            if (length > 0xFFFF)
            {
                throw new InvalidOperationException("The EXIF data do not fit in a JPEG segment.");
            }
            output.WriteByte(0xFF);
            output.WriteByte(0xE1);
            output.WriteByte((byte) (length >> 8));
            output.WriteByte((byte) length);
            output.Write(ExifHeader, 0, ExifHeader.Length);
            output.Write(new byte[] { (byte) 'I', (byte) 'I', 42, 0, 8, 0, 0, 0 }, 0, 8);
            ifd.WriteTo(output);
            data.WriteTo(output);
        }

        /// <summary>
        /// Copies XResolution and YResolution (dots per inch, or per cm when ResolutionUnit says
        /// so) into the JFIF header's density fields.
        /// </summary>
        private static void SetDensity(byte[] app0, ExifPropertyCollection properties)
        {
            if (app0.Length < 16 || !properties.Contains(ExifTag.XResolution) || !properties.Contains(ExifTag.YResolution))
            {
                return;
            }
            var perCm = properties.Contains(ExifTag.ResolutionUnit) && Convert.ToInt32(properties[ExifTag.ResolutionUnit].Value) == 3;
            app0[11] = (byte) (perCm ? 2 : 1);
            SetDensity(app0, 12, properties[ExifTag.XResolution].Value);
            SetDensity(app0, 14, properties[ExifTag.YResolution].Value);
        }

        private static void SetDensity(byte[] app0, int offset, object resolution)
        {
            var rational = resolution as IRational;
            var value = rational == null || rational.Denominator == 0 ? 0 : Math.Round((double) rational.Numerator / rational.Denominator);
            var density = (int) Math.Max(1, Math.Min(0xFFFF, value));
            app0[offset] = (byte) (density >> 8);
            app0[offset + 1] = (byte) density;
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
