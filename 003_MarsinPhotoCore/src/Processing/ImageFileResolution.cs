using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mars.inPhoto.Core.Processing
{
    /// <summary>
    /// Writes the resolution into a saved image file's own header: the pHYs chunk of a PNG, the
    /// pixels per metre of a BMP and the resolution tags of a TIFF; other files are left as they
    /// are (a JPEG gets it through the EXIF writer, GIF has no place for it). Needed where the
    /// imaging library does not write the bitmap's resolution into the files it saves (libgdiplus
    /// under Mono).
    /// </summary>
    public static class ImageFileResolution
    {
        public static void Write(string fileName, int dpi)
        {
            var data = File.ReadAllBytes(fileName);
            byte[] result;
            if (data.Length > 33 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
                result = WritePng(data, dpi);
            else if (data.Length > 46 && data[0] == 'B' && data[1] == 'M')
                result = WriteBmp(data, dpi);
            else if (data.Length > 8 && (data[0] == 'I' && data[1] == 'I' || data[0] == 'M' && data[1] == 'M'))
                result = WriteTiff(data, dpi);
            else
                return;
            File.WriteAllBytes(fileName, result);
        }

        /// <summary>
        /// Replaces any pHYs chunk by one in pixels per metre right after IHDR.
        /// </summary>
        static byte[] WritePng(byte[] data, int dpi)
        {
            var ppm = DotsPerMetre(dpi);
            var chunk = new byte[21];
            PutBigEndian(chunk, 0, 9, 4);
            new[] { 'p', 'H', 'Y', 's' }.Select(c => (byte)c).ToArray().CopyTo(chunk, 4);
            PutBigEndian(chunk, 8, ppm, 4);
            PutBigEndian(chunk, 12, ppm, 4);
            chunk[16] = 1;
            PutBigEndian(chunk, 17, (int)Crc32(chunk, 4, 13), 4);

            var output = new List<byte>(data.Take(8));
            var pos = 8;
            while (pos + 12 <= data.Length)
            {
                var length = (int)GetBigEndian(data, pos, 4);
                var type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                var size = Math.Min(length + 12, data.Length - pos);
                if (type != "pHYs")
                    output.AddRange(data.Skip(pos).Take(size));
                if (type == "IHDR")
                    output.AddRange(chunk);
                pos += size;
            }
            return output.ToArray();
        }

        static byte[] WriteBmp(byte[] data, int dpi)
        {
            // Only an info header of 40 bytes or more holds the resolution.
            if (BitConverter.ToInt32(data, 14) >= 40)
            {
                BitConverter.GetBytes(DotsPerMetre(dpi)).CopyTo(data, 38);
                BitConverter.GetBytes(DotsPerMetre(dpi)).CopyTo(data, 42);
            }
            return data;
        }

        /// <summary>
        /// Writes a copy of the first directory at the end of the file with XResolution,
        /// YResolution (dpi/1) and ResolutionUnit (inch) set, and points the header to it; the
        /// values the other entries point to stay where they are.
        /// </summary>
        static byte[] WriteTiff(byte[] data, int dpi)
        {
            var bigEndian = data[0] == 'M';
            Func<int, int, long> get = (offset, size) => bigEndian ? GetBigEndian(data, offset, size) : GetLittleEndian(data, offset, size);
            var ifd = (int)get(4, 4);
            var count = (int)get(ifd, 2);
            var entries = new SortedDictionary<int, byte[]>();
            for (var i = 0; i < count; i++)
                entries[(int)get(ifd + 2 + i * 12, 2)] = data.Skip(ifd + 2 + i * 12).Take(12).ToArray();
            var next = data.Skip(ifd + 2 + count * 12).Take(4).ToArray();

            var output = new List<byte>(data);
            if (output.Count % 2 == 1)
                output.Add(0);
            var rational = output.Count;
            output.AddRange(Number(dpi, 4, bigEndian).Concat(Number(1, 4, bigEndian)));
            entries[0x11A] = Entry(0x11A, 5, 1, rational, bigEndian);
            entries[0x11B] = Entry(0x11B, 5, 1, rational, bigEndian);
            entries[0x128] = Entry(0x128, 3, 1, bigEndian ? 2 << 16 : 2, bigEndian);

            var newIfd = output.Count;
            output.AddRange(Number(entries.Count, 2, bigEndian));
            foreach (var entry in entries.Values)
                output.AddRange(entry);
            output.AddRange(next);
            var result = output.ToArray();
            Number(newIfd, 4, bigEndian).CopyTo(result, 4);
            return result;
        }

        static byte[] Entry(int tag, int type, int count, int value, bool bigEndian)
        {
            return Number(tag, 2, bigEndian).Concat(Number(type, 2, bigEndian))
                .Concat(Number(count, 4, bigEndian)).Concat(Number(value, 4, bigEndian)).ToArray();
        }

        static byte[] Number(int value, int size, bool bigEndian)
        {
            var bytes = new byte[size];
            if (bigEndian)
                PutBigEndian(bytes, 0, value, size);
            else
                BitConverter.GetBytes(value).Take(size).ToArray().CopyTo(bytes, 0);
            return bytes;
        }

        static int DotsPerMetre(int dpi)
        {
            return (int)Math.Round(dpi / 0.0254);
        }

        static void PutBigEndian(byte[] data, int offset, int value, int size)
        {
            for (var i = 0; i < size; i++)
                data[offset + i] = (byte)(value >> (8 * (size - 1 - i)));
        }

        static long GetBigEndian(byte[] data, int offset, int size)
        {
            long value = 0;
            for (var i = 0; i < size; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        static long GetLittleEndian(byte[] data, int offset, int size)
        {
            long value = 0;
            for (var i = size - 1; i >= 0; i--)
                value = (value << 8) | data[offset + i];
            return value;
        }

        static uint Crc32(byte[] data, int offset, int count)
        {
            var crc = 0xFFFFFFFFu;
            for (var i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}
