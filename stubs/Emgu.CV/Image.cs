// Stand-in for the Emgu CV image library: an image of byte channels kept in a managed array, with
// the OpenCV-style operations the program calls, done in plain managed code.
//
// Pixels live in Data, [row, column, channel], each row padded to a multiple of 4 bytes. An ROI
// narrows Width, Height and every operation to a part of the image. Bitmap hands out a 24-bit
// copy of a Bgr image; what is drawn on that bitmap is taken back into the image before the image
// is next read, and reading Data or writing the image makes a new bitmap on the next Bitmap call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    public interface IImage : IDisposable
    {
        Bitmap Bitmap { get; }
    }

    public class Image<TColor, TDepth> : DisposableObject, IImage
        where TColor : struct, IColor
        where TDepth : new()
    {
        private readonly byte[,,] data;
        private readonly int width;
        private readonly int height;
        private readonly int paddedWidth;
        private readonly int channels;
        private Rectangle roi;
        private Bitmap lent;

        public Image(Size size) : this(size.Width, size.Height)
        {
        }

        public Image(Bitmap bitmap) : this(bitmap.Width, bitmap.Height)
        {
            if (typeof(TColor) == typeof(Bgr))
            {
                ReadBitmap(bitmap);
                return;
            }
            using (var bgr = new Image<Bgr, byte>(bitmap))
                ConvertFrom(bgr);
        }

        internal Image(int width, int height)
        {
            if (typeof(TDepth) != typeof(byte))
                throw new NotSupportedException("Only byte depth images are supported.");
            this.width = width;
            this.height = height;
            channels = default(TColor).Dimension;
            paddedWidth = (width + 3) & ~3;
            data = new byte[height, paddedWidth, channels];
        }

        #region Geometry

        public int Width => roi.IsEmpty ? width : roi.Width;

        public int Height => roi.IsEmpty ? height : roi.Height;

        public int Cols => Width;

        public int Rows => Height;

        public Size Size => new Size(Width, Height);

        /// <summary>
        /// The part of the image that operations see. Setting Rectangle.Empty selects the whole
        /// image; other rectangles are clipped to the image.
        /// </summary>
        public Rectangle ROI
        {
            get { return roi.IsEmpty ? new Rectangle(0, 0, width, height) : roi; }
            set
            {
                WritePixels();
                roi = value.IsEmpty ? Rectangle.Empty : Rectangle.Intersect(value, new Rectangle(0, 0, width, height));
            }
        }

        internal int Stride => paddedWidth * channels;

        /// <summary>Offset of the ROI's first byte from the start of the array.</summary>
        internal int Origin => roi.IsEmpty ? 0 : (roi.Y * paddedWidth + roi.X) * channels;

        #endregion

        #region Pixel access

        /// <summary>The whole pixel array, [row, column, channel], ignoring the ROI.</summary>
        public TDepth[,,] Data => (TDepth[,,])(object)WritePixels();

        /// <summary>Pixels for reading: takes back what was drawn on the handed-out bitmap.</summary>
        internal byte[,,] ReadPixels()
        {
            if (lent == null) return data;
            if (lent.Width == Width && lent.Height == Height)
                CopyFromBitmap(lent);
            else
                lent = null;
            return data;
        }

        /// <summary>Pixels about to change: the handed-out bitmap stops being this image's.</summary>
        internal byte[,,] WritePixels()
        {
            ReadPixels();
            lent = null;
            return data;
        }

        /// <summary>A 24-bit bitmap of a Bgr image (of its ROI). The same one is returned until the
        /// image changes; disposing the image leaves it usable.</summary>
        public Bitmap Bitmap
        {
            get
            {
                if (typeof(TColor) != typeof(Bgr))
                    throw new NotSupportedException("Only Bgr images convert to a bitmap.");
                if (lent == null) lent = MakeBitmap();
                return lent;
            }
        }

        /// <summary>A 24-bit bitmap of a Bgr image of its own, which the image no longer changes.</summary>
        public Bitmap ToBitmap()
        {
            return (Bitmap)Bitmap.Clone();
        }

        /// <summary>Copy of one channel as a gray image.</summary>
        public unsafe Image<Gray, TDepth> this[int channel]
        {
            get
            {
                var res = new Image<Gray, TDepth>(Width, Height);
                ForEachPair(res, (s, d) => d[0] = s[channel]);
                return res;
            }
        }

        private unsafe delegate void PixelAction(byte* src, byte* dst);

        /// <summary>Runs an action on every pixel of this image's ROI and the same pixel of dst.</summary>
        private unsafe void ForEachPair<TC2, TD2>(Image<TC2, TD2> dst, PixelAction action)
            where TC2 : struct, IColor where TD2 : new()
        {
            if (dst.Width != Width || dst.Height != Height)
                throw new ArgumentException("Images differ in size.");
            int w = Width, h = Height, sc = channels, dc = dst.channels;
            // dst may be this image: each pixel is then read before it is written.
            var src = ReadPixels();
            var dstData = dst.WritePixels();
            fixed (byte* ps0 = src, pd0 = dstData)
            {
                byte* ps = ps0 + Origin, pd = pd0 + dst.Origin;
                for (int y = 0; y < h; y++)
                {
                    byte* s = ps + y * Stride, d = pd + y * dst.Stride;
                    for (int x = 0; x < w; x++, s += sc, d += dc)
                        action(s, d);
                }
            }
        }

        #endregion

        #region Bitmaps

        private unsafe void ReadBitmap(Bitmap bitmap)
        {
            var format = bitmap.PixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
            int step = format == PixelFormat.Format24bppRgb ? 3 : 4;
            var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, format);
            try
            {
                fixed (byte* p0 = data)
                {
                    for (int y = 0; y < height; y++)
                    {
                        byte* s = (byte*)bits.Scan0 + y * bits.Stride, d = p0 + y * Stride;
                        for (int x = 0; x < width; x++, s += step, d += 3)
                        {
                            d[0] = s[0];
                            d[1] = s[1];
                            d[2] = s[2];
                        }
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }

        private Bitmap MakeBitmap()
        {
            var bitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            CopyBitmapRows(bitmap, ImageLockMode.WriteOnly, true);
            return bitmap;
        }

        private void CopyFromBitmap(Bitmap bitmap)
        {
            CopyBitmapRows(bitmap, ImageLockMode.ReadOnly, false);
        }

        private unsafe void CopyBitmapRows(Bitmap bitmap, ImageLockMode mode, bool toBitmap)
        {
            int w = Width, h = Height;
            var bits = bitmap.LockBits(new Rectangle(0, 0, w, h), mode, PixelFormat.Format24bppRgb);
            try
            {
                fixed (byte* p0 = data)
                {
                    for (int y = 0; y < h; y++)
                    {
                        byte* b = (byte*)bits.Scan0 + y * bits.Stride, p = p0 + Origin + y * Stride;
                        for (int i = 0; i < w * 3; i++)
                        {
                            if (toBitmap) b[i] = p[i];
                            else p[i] = b[i];
                        }
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }

        #endregion

        #region Copies and conversions

        /// <summary>Copy of the ROI.</summary>
        public Image<TColor, TDepth> Copy()
        {
            var res = new Image<TColor, TDepth>(Width, Height);
            int n = channels;
            unsafe
            {
                ForEachPair(res, (s, d) => { for (int c = 0; c < n; c++) d[c] = s[c]; });
            }
            return res;
        }

        public Image<TColor, TDepth> Clone()
        {
            return Copy();
        }

        public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>()
            where TOtherColor : struct, IColor
            where TOtherDepth : new()
        {
            var res = new Image<TOtherColor, TOtherDepth>(Width, Height);
            res.ConvertFrom(this);
            return res;
        }

        /// <summary>Fills this image (its ROI) with src converted to this image's colour type.</summary>
        public unsafe void ConvertFrom<TSrcColor, TSrcDepth>(Image<TSrcColor, TSrcDepth> src)
            where TSrcColor : struct, IColor
            where TSrcDepth : new()
        {
            Type from = typeof(TSrcColor), to = typeof(TColor);
            if (from == to)
            {
                int n = channels;
                src.ForEachPair(this, (s, d) => { for (int c = 0; c < n; c++) d[c] = s[c]; });
            }
            else if (from == typeof(Bgr) && to == typeof(Gray))
                src.ForEachPair(this, (s, d) => d[0] = Saturate(0.114 * s[0] + 0.587 * s[1] + 0.299 * s[2]));
            else if (from == typeof(Gray) && to == typeof(Bgr))
                src.ForEachPair(this, (s, d) => d[0] = d[1] = d[2] = s[0]);
            else if (from == typeof(Bgr) && to == typeof(Hls))
                src.ForEachPair(this, BgrToHls);
            else
                throw new NotSupportedException("No conversion from " + from.Name + " to " + to.Name);
        }

        private static unsafe void BgrToHls(byte* s, byte* d)
        {
            double b = s[0] / 255.0, g = s[1] / 255.0, r = s[2] / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            double diff = max - min, l = (max + min) / 2, h = 0, sat = 0;
            if (diff > 0)
            {
                sat = l < 0.5 ? diff / (max + min) : diff / (2 - max - min);
                if (max == r) h = 60 * (g - b) / diff;
                else if (max == g) h = 120 + 60 * (b - r) / diff;
                else h = 240 + 60 * (r - g) / diff;
                if (h < 0) h += 360;
            }
            d[0] = Saturate(h / 2);
            d[1] = Saturate(l * 255);
            d[2] = Saturate(sat * 255);
        }

        internal static byte Saturate(double v)
        {
            if (v <= 0) return 0;
            if (v >= 255) return 255;
            return (byte)(v + 0.5);
        }

        #endregion

        #region Operations

        public Image<TColor, TDepth> Resize(double scale, Inter interpolationType)
        {
            return Resize((int)Math.Round(Width * scale), (int)Math.Round(Height * scale), interpolationType);
        }

        /// <summary>Bilinear resize; pixel centres of the result map onto the source's.</summary>
        public unsafe Image<TColor, TDepth> Resize(int width, int height, Inter interpolationType)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var res = new Image<TColor, TDepth>(width, height);
            int sw = Width, sh = Height, n = channels;
            Sample(sw, width, out var x0, out var x1, out var wx);
            Sample(sh, height, out var y0, out var y1, out var wy);
            fixed (byte* ps0 = ReadPixels(), pd0 = res.data)
            {
                byte* ps = ps0 + Origin;
                for (int y = 0; y < height; y++)
                {
                    byte* r0 = ps + y0[y] * Stride, r1 = ps + y1[y] * Stride, d = pd0 + y * res.Stride;
                    double fy = wy[y];
                    for (int x = 0; x < width; x++)
                    {
                        int a = x0[x] * n, b = x1[x] * n;
                        double fx = wx[x];
                        for (int c = 0; c < n; c++, d++)
                        {
                            double top = r0[a + c] + (r0[b + c] - r0[a + c]) * fx;
                            double bottom = r1[a + c] + (r1[b + c] - r1[a + c]) * fx;
                            *d = Saturate(top + (bottom - top) * fy);
                        }
                    }
                }
            }
            return res;
        }

        private static void Sample(int srcSize, int dstSize, out int[] i0, out int[] i1, out double[] weight)
        {
            i0 = new int[dstSize];
            i1 = new int[dstSize];
            weight = new double[dstSize];
            double scale = (double)srcSize / dstSize;
            for (int i = 0; i < dstSize; i++)
            {
                double f = Math.Max(0, (i + 0.5) * scale - 0.5);
                int a = Math.Min((int)f, srcSize - 1);
                i0[i] = a;
                i1[i] = Math.Min(a + 1, srcSize - 1);
                weight[i] = a == srcSize - 1 ? 0 : f - a;
            }
        }

        /// <summary>Normalized box filter of the given size, anchored at its centre.</summary>
        public Image<TColor, TDepth> SmoothBlur(int width, int height)
        {
            var kernel = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    kernel[y, x] = 1f / (width * height);
            var res = new Image<TColor, TDepth>(Width, Height);
            Filter(res, kernel, new Point(width / 2, height / 2));
            return res;
        }

        /// <summary>
        /// Correlates the ROI with the kernel into dst (dst may be this image). Borders are
        /// mirrored without repeating the edge pixel.
        /// </summary>
        internal unsafe void Filter(Image<TColor, TDepth> dst, float[,] kernel, Point anchor)
        {
            if (dst.Width != Width || dst.Height != Height)
                throw new ArgumentException("Images differ in size.");
            int w = Width, h = Height, n = channels, kh = kernel.GetLength(0), kw = kernel.GetLength(1);
            // A copy with the mirrored border around it: filtering in place then reads only the
            // original pixels, and the sums below need no bounds checks.
            int pw = w + kw - 1, ph = h + kh - 1, rowLength = w * n;
            var padded = new byte[pw * ph * n];
            var xs = new int[pw];
            for (int px = 0; px < pw; px++)
                xs[px] = Reflect(px - anchor.X, w) * n;
            // Sums are kept in fixed point, 16 fractional bits.
            var k = new int[kh * kw];
            for (int ky = 0; ky < kh; ky++)
                for (int kx = 0; kx < kw; kx++)
                    k[ky * kw + kx] = (int)Math.Round(kernel[ky, kx] * 65536.0);
            var taps = new int[kh * kw];
            for (int ky = 0; ky < kh; ky++)
                for (int kx = 0; kx < kw; kx++)
                    taps[ky * kw + kx] = (ky * pw + kx) * n;
            int count = taps.Length;
            fixed (byte* ps0 = ReadPixels(), pp = padded)
            {
                byte* ps = ps0 + Origin;
                for (int py = 0; py < ph; py++)
                {
                    byte* s = ps + Reflect(py - anchor.Y, h) * Stride, d = pp + py * pw * n;
                    for (int px = 0; px < pw; px++)
                        for (int c = 0; c < n; c++)
                            *d++ = s[xs[px] + c];
                }
                fixed (byte* pd0 = dst.WritePixels())
                fixed (int* pk = k, pt = taps)
                {
                    for (int y = 0; y < h; y++)
                    {
                        byte* s = pp + y * pw * n, d = pd0 + dst.Origin + y * dst.Stride;
                        for (int i = 0; i < rowLength; i++)
                        {
                            int sum = 32768;
                            for (int t = 0; t < count; t++)
                                sum += pk[t] * s[pt[t] + i];
                            int v = sum >> 16;
                            d[i] = v < 0 ? (byte)0 : v > 255 ? (byte)255 : (byte)v;
                        }
                    }
                }
            }
        }

        private static int Reflect(int i, int n)
        {
            if (n == 1) return 0;
            while (i < 0 || i >= n)
                i = i < 0 ? -i : 2 * n - 2 - i;
            return i;
        }

        /// <summary>
        /// Canny edge detector on a one-channel image: 3x3 Sobel gradients, |gx|+|gy| magnitude,
        /// non-maximum suppression across the gradient, then hysteresis. The larger threshold
        /// starts edges, the smaller one continues them. Edges are 255, the rest 0.
        /// </summary>
        public unsafe Image<Gray, TDepth> Canny(double thresh, double threshLinking)
        {
            if (channels != 1) throw new NotSupportedException("Canny needs a one-channel image.");
            double high = Math.Max(thresh, threshLinking), low = Math.Min(thresh, threshLinking);
            int w = Width, h = Height;
            var gx = new int[w * h];
            var gy = new int[w * h];
            var mag = new int[w * h];
            fixed (byte* p0 = ReadPixels())
            {
                byte* p = p0 + Origin;
                int stride = Stride;
                for (int y = 0; y < h; y++)
                {
                    byte* up = p + Reflect(y - 1, h) * stride, mid = p + y * stride, down = p + Reflect(y + 1, h) * stride;
                    for (int x = 0; x < w; x++)
                    {
                        int l = Reflect(x - 1, w), r = Reflect(x + 1, w), i = y * w + x;
                        gx[i] = up[r] + 2 * mid[r] + down[r] - up[l] - 2 * mid[l] - down[l];
                        gy[i] = down[l] + 2 * down[x] + down[r] - up[l] - 2 * up[x] - up[r];
                        mag[i] = Math.Abs(gx[i]) + Math.Abs(gy[i]);
                    }
                }
            }

            Func<int, int, int> magAt = (x, y) => x < 0 || y < 0 || x >= w || y >= h ? 0 : mag[y * w + x];
            var res = new Image<Gray, TDepth>(w, h);
            var edge = new bool[w * h];
            var candidate = new bool[w * h];
            var stack = new Stack<int>();
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = y * w + x, m = mag[i];
                    if (m <= low) continue;
                    long ax = Math.Abs(gx[i]), ay = Math.Abs(gy[i]);
                    int dx, dy;
                    if (ay * 1000 <= ax * 414) { dx = 1; dy = 0; }          // within 22.5 degrees of horizontal
                    else if (ay * 1000 >= ax * 2414) { dx = 0; dy = 1; }    // within 22.5 degrees of vertical
                    else { dx = (gx[i] > 0) == (gy[i] > 0) ? 1 : -1; dy = 1; }
                    if (m <= magAt(x - dx, y - dy) || m < magAt(x + dx, y + dy)) continue;
                    if (m > high)
                    {
                        edge[i] = true;
                        stack.Push(i);
                    }
                    else
                        candidate[i] = true;
                }
            while (stack.Count > 0)
            {
                int i = stack.Pop(), x = i % w, y = i / w;
                for (int ny = Math.Max(0, y - 1); ny <= Math.Min(h - 1, y + 1); ny++)
                    for (int nx = Math.Max(0, x - 1); nx <= Math.Min(w - 1, x + 1); nx++)
                    {
                        int j = ny * w + nx;
                        if (!candidate[j] || edge[j]) continue;
                        edge[j] = true;
                        stack.Push(j);
                    }
            }
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    res.data[y, x, 0] = edge[y * w + x] ? (byte)255 : (byte)0;
            return res;
        }

        /// <summary>Dilation with a 3x3 square: each pixel takes the largest value around it.</summary>
        public unsafe Image<TColor, TDepth> Dilate(int iterations)
        {
            var res = Copy();
            int n = channels, w = res.width, h = res.height, stride = res.Stride;
            var rowMax = new byte[res.data.Length];
            fixed (byte* p = res.data, r = rowMax)
            {
                for (int it = 0; it < iterations; it++)
                {
                    // Largest of each pixel and its left and right neighbours, then of each
                    // result and the ones above and below.
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                            for (int c = 0; c < n; c++)
                            {
                                byte* s = p + y * stride + x * n + c;
                                byte m = *s;
                                if (x > 0 && s[-n] > m) m = s[-n];
                                if (x < w - 1 && s[n] > m) m = s[n];
                                r[y * stride + x * n + c] = m;
                            }
                    for (int y = 0; y < h; y++)
                        for (int i = 0; i < w * n; i++)
                        {
                            byte* s = r + y * stride + i;
                            byte m = *s;
                            if (y > 0 && s[-stride] > m) m = s[-stride];
                            if (y < h - 1 && s[stride] > m) m = s[stride];
                            p[y * stride + i] = m;
                        }
                }
            }
            return res;
        }

        /// <summary>Channel values above the threshold become maxValue, the others 0.</summary>
        public Image<TColor, TDepth> ThresholdBinary(TColor threshold, TColor maxValue)
        {
            return Threshold(threshold, maxValue, false);
        }

        /// <summary>Channel values above the threshold become 0, the others maxValue.</summary>
        public Image<TColor, TDepth> ThresholdBinaryInv(TColor threshold, TColor maxValue)
        {
            return Threshold(threshold, maxValue, true);
        }

        private unsafe Image<TColor, TDepth> Threshold(TColor threshold, TColor maxValue, bool inverse)
        {
            var t = ColorValues.Of(threshold);
            var max = ColorValues.Of(maxValue);
            var res = new Image<TColor, TDepth>(Width, Height);
            int n = channels;
            ForEachPair(res, (s, d) =>
            {
                for (int c = 0; c < n; c++)
                    d[c] = (s[c] > t[c]) != inverse ? Saturate(max[c]) : (byte)0;
            });
            return res;
        }

        /// <summary>Paints the colour on every pixel whose mask value is not 0.</summary>
        public unsafe void SetValue(TColor color, Image<Gray, byte> mask)
        {
            var v = ColorValues.Of(color);
            var bytes = new byte[channels];
            for (int c = 0; c < channels; c++) bytes[c] = Saturate(v[c]);
            int n = channels;
            mask.ForEachPair(this, (m, d) =>
            {
                if (m[0] == 0) return;
                for (int c = 0; c < n; c++) d[c] = bytes[c];
            });
        }

        /// <summary>Replaces each channel value v with table[v], into dst (dst may be this image).</summary>
        internal unsafe void Lookup(Image<TColor, TDepth> dst, byte[] table)
        {
            int n = channels;
            ForEachPair(dst, (s, d) => { for (int c = 0; c < n; c++) d[c] = table[s[c]]; });
        }

        #endregion

        protected override void DisposeObject()
        {
            // A handed-out bitmap stays with whoever holds it.
            lent = null;
        }
    }
}
