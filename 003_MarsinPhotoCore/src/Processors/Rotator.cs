/*
 * Rotates a bitmap by quarter turns and returns a newly decoded copy. The turn is made in place on
 * the given bitmap. That bitmap is then encoded into the instance's memory stream and read back
 * from it. When no rotation is set, the same bitmap is returned unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Mars.inPhoto.Core.Processors
{
    public class Rotator : IDisposable
    {
        private readonly MemoryStream stream = new MemoryStream();
        
        public Bitmap Rotate(Bitmap bitmap, Rotation rotation)
        {
            if (rotation == Rotation.None)
                return bitmap;

            var flip = ToRotateFlip(rotation);
            bitmap.RotateFlip(flip);

            // An in-memory bitmap has no encoder of its own, so it is written as BMP.
            var format = bitmap.RawFormat.Equals(ImageFormat.MemoryBmp)
                             ? ImageFormat.Bmp
                             : bitmap.RawFormat;

        
            stream.Position = 0;
            // The stream is rewound before writing and again before reading, so each call writes
            // from the start and decodes from the start.
            bitmap.Save(stream, format);
            stream.Position = 0;
            // GDI+ needs the stream kept open while the decoded bitmap lives, which is why the
            // stream belongs to the instance.
            var rotated = (Bitmap)Image.FromStream(stream);
            // libgdiplus reads the BMP back without its resolution.
            rotated.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
            return rotated;
        }

        public void Dispose()
        {
            if (stream != null)
                stream.Dispose();
        }

        static RotateFlipType ToRotateFlip(Rotation rotation)
        {
            switch (rotation)
            {
                case Rotation.Rotate90:
                    return RotateFlipType.Rotate90FlipNone;
                case Rotation.Rotate180:
                    return RotateFlipType.Rotate180FlipNone;
                case Rotation.Rotate270:
                    return RotateFlipType.Rotate270FlipNone;
                default:
                    return RotateFlipType.RotateNoneFlipNone;
            }
        }
    }
}
