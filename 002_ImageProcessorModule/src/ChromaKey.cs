/*
 * Replaces green- or blue-screen pixels with a chosen background. When enabled, each frame gets a
 * cached background of the frame's size. A per-pixel alpha is read from a lookup table indexed by
 * how far the key channel exceeds the other two. Where alpha drops, key-colour spill is reduced.
 * The keyed frame is then drawn over the background into a new bitmap. The background and the
 * keyed buffer are kept between calls, owned by the instance and released in Dispose. Settings are
 * copied to and from the application settings.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mars.Common.Logging;

namespace ImageProcessorModule
{
    public class ChromaKey : IDisposable
    {
        public enum ChromaColor
        {
            Green,
            Blue
        }

        public enum ChromaBackground
        {
            White,
            Gray25,
            Gray50,
            Gray75,
            CustomColor,
            CustomImage
        }

        //Input Parameters
        public bool IsEnabled { get; set; }
        public ChromaColor Color { get; set; }
        public ChromaBackground Background { get; set; }
        /// <summary>
        /// Index into the alpha table (0..1020): key differences below it stay fully opaque. It
        /// must not exceed the table size of 1021.
        /// </summary>
        public int LowerBound { get; set; }
        /// <summary>
        /// Index at and above which pixels become fully transparent. If it is below LowerBound it
        /// is raised to LowerBound, which removes the ramp.
        /// </summary>
        public int UpperBound { get; set; }
        /// <summary>
        /// Strength of spill removal: at 255 a fully transparent pixel loses its whole key channel,
        /// and at 0 colours are never changed.
        /// </summary>
        public int Soften { get; set; }
        public Color CustomColor { get; set; }
        public string CustomImage { get; set; }

        //Processing Members
        private Bitmap procImageCache;
        private Bitmap backgroundImage;
        /// <summary>
        /// Values used to build the current background; a change in any of them, or in frame size,
        /// forces a rebuild.
        /// </summary>
        private ChromaBackground lastBackground;
        private Color lastCustomColor;
        private string lastCustomImage;

        public Bitmap ProcessImage(Bitmap image)
        {
            // When disabled, the caller gets back the same bitmap instance it passed. When
            // enabled, it gets a new bitmap.
            return IsEnabled ? ApplyChromaKey(image) : image;
        }

        #region Procesing

        private Bitmap ApplyChromaKey(Bitmap image)
        {
            // Must come first so that the background matches this frame's size before it is drawn.
            MakeBackgroundImage(image);

            Bitmap res = new Bitmap(image.Width, image.Height);

            using (Graphics gr = Graphics.FromImage(res)) 
            {
                
                gr.DrawImageUnscaled(backgroundImage, 0, 0);
                // Drawn second so its alpha lets the background show through the keyed areas.
                gr.DrawImageUnscaled(ProcImage_ChromaKey(image), 0, 0);
            }

            return res;
        }

        private byte[] GetAlphaMap_ChromaKey()
        {
            int npUp = UpperBound;
            int npLow = LowerBound;
            // Index = 2*key - other1 - other2 + 510, which ranges from 0 (key 0, others 255) to
            // 1020 (key 255, others 0), so 1021 entries are needed.
            var alphaMap = new byte[1021];
            if (npUp < npLow)
            {
                npUp = npLow;
            }
            for (int i = 0; i < npLow; i++)
            {
                alphaMap[i] = 255;
            }
            // Entry 1020 is not touched here but keeps the array default of 0, which is the same
            // transparent value.
            for (int i = npUp; i < 1020; i++)
            {
                alphaMap[i] = 0;
            }
            for (int i = npLow; i < npUp; i++)
            {
                // Linear ramp from nearly opaque to 0. For example, with LowerBound 600 and
                // UpperBound 700, index 600 gives 255 - 255/100 = 253 and index 699 gives 255 -
                // 100*255/100 = 0. Equal bounds skip this loop, so it never divides by zero.
                alphaMap[i] = (byte)(255 - ((((i - npLow) + 1) * 255) / (npUp - npLow)));
            }

            return alphaMap;
        }

        unsafe private Bitmap ProcImage_ChromaKey(Bitmap image)
        {
            // The output bitmap is reused while the size stays the same, so each call overwrites
            // the bitmap returned by the previous one; one of another size is disposed.
            if ((procImageCache == null) || (procImageCache.Width != image.Width) || (procImageCache.Height != image.Height)) 
            {
                procImageCache?.Dispose();
                procImageCache = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            }

            Bitmap keyedImage = procImageCache;
            byte[] alphaMap = GetAlphaMap_ChromaKey();

            Rectangle r = new Rectangle(0, 0, image.Width, image.Height);

            // Both bitmaps are locked as 32bpp ARGB, so each pixel is 4 bytes stored in memory as
            // B, G, R, A.
            BitmapData srcStat = image.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData resStat = keyedImage.LockBits(r, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            bool isGreen = Color == ChromaColor.Green;

            for (int i = 0; i < image.Height; i++) 
            {
                // Rows are addressed through Stride because a row may be padded beyond Width*4
                // bytes.
                byte* ps = (((byte*)srcStat.Scan0.ToPointer()) + (srcStat.Stride * i));
                byte* pd = (((byte*)resStat.Scan0.ToPointer()) + (resStat.Stride * i));

                for (int j = 0; j < image.Width; j++) 
                {
                    byte B = *ps++;
                    byte G = *ps++;
                    byte R = *ps++;
                    byte A = *ps++;
                    // Pure green (G=255, R=0, B=0) gives index 1020, which is transparent. A
                    // neutral gray (128,128,128) gives 510, which is opaque whenever LowerBound is
                    // above 510.
                    byte New_A = isGreen ? alphaMap[(G << 1) - R - B + 510] : alphaMap[(B << 1) - R - G + 510];

                    // Alpha is only ever lowered, so pixels that were already more transparent
                    // keep their own alpha.
                    if (A > New_A) 
                    {
                        A = New_A;
                        if (New_A < 255) 
                        {
                            if (isGreen)
                                G = (byte)(G - (((G * ((255 - A) * Soften)) / 65025)));
                            else
                                B = (byte)(B - (((B * ((255 - A) * Soften)) / 65025)));
                        }
                    }

                    *pd++ = B; //blue
                    *pd++ = G; //green
                    *pd++ = R; //red
                    *pd++ = A; //alpha
                }
            }

            // Both locks are released before the cached bitmap is handed out. Later calls lock it
            // again.
            image.UnlockBits(srcStat);
            keyedImage.UnlockBits(resStat);
            return keyedImage;
        }

        public void MakeBackgroundImage(Bitmap image)
        {
            bool isSameSize = backgroundImage != null && image.Width == backgroundImage.Width && image.Height == backgroundImage.Height;
            // A custom image whose size differs from the frame fails the size test, so it is
            // loaded from file again on every call.
            if (isSameSize && lastBackground == Background && lastCustomColor == CustomColor && lastCustomImage == CustomImage)
            {
                return;
            }

            lastBackground = Background;
            lastCustomColor = CustomColor;
            lastCustomImage = CustomImage;

            // The background it replaces is disposed, and so is the blank one when a custom
            // image takes its place.
            backgroundImage?.Dispose();
            Bitmap background = new Bitmap(image.Width, image.Height);
            // White is the fallback for a failed custom image load and for any Background value
            // that matches no case.
            Color color = System.Drawing.Color.White;
            switch (Background) 
            {
                case ChromaBackground.White:
                    color = System.Drawing.Color.White;
                    break;

                case ChromaBackground.Gray25:
                    // Colour levels of 64, 127 and 191 match the 25, 50 and 75 names.
                    color = System.Drawing.Color.FromArgb(255, 64, 64, 64);
                    break;

                case ChromaBackground.Gray50:
                    color = System.Drawing.Color.FromArgb(255, 127, 127, 127);
                    break;

                case ChromaBackground.Gray75:
                    color = System.Drawing.Color.FromArgb(255, 191, 191, 191);
                    break;

                case ChromaBackground.CustomColor:
                    color = CustomColor;
                    break;

                case ChromaBackground.CustomImage:
                    try {
                        // On success the loaded file replaces the blank bitmap as the background,
                        // whatever its size.
                        backgroundImage = (Bitmap)Image.FromFile(CustomImage);
                        background.Dispose();
                        return;
                    }
                    catch (Exception ex) {
                        // After logging, control falls out of the switch and the frame is filled
                        // with the default white.
                        Log.Error(string.Format("Cann't read custom background image for Chromakey: {0}", ex));                        
                    }
                    break;
            }

            using (Graphics gr = Graphics.FromImage(background))
            using (var brush = new SolidBrush(color))
                gr.FillRectangle(brush, 0, 0, image.Width, image.Height);

            backgroundImage = background;
        }

        #endregion

        #region Settings

        public void LoadSettings()
        {
            IsEnabled = Properties.Settings.Default.ApplyChromakey;
            // Enum.Parse throws if the stored name is not Green or Blue.
            Color = (ChromaColor)Enum.Parse(typeof(ChromaColor), Properties.Settings.Default.ChromakeyColor);
            LowerBound = Properties.Settings.Default.ChromakeyLowerBound;
            UpperBound = Properties.Settings.Default.ChromakeyUpperBound;
            Soften = Properties.Settings.Default.ChromakeyGain;
            // The stored integer is cast without a check. A number outside the enum matches no
            // case in MakeBackgroundImage and gives white.
            Background = (ChromaBackground)Properties.Settings.Default.ChromakeyBackground;
            CustomColor = Properties.Settings.Default.ChromakeyBackgroundCustomColor;
            CustomImage = Properties.Settings.Default.ChromakeyBackgroundCustomImage;
        }

        public void SaveSettings()
        {
            // Values are only assigned to Properties.Settings.Default here; nothing in this method
            // writes them to storage.
            Properties.Settings.Default.ApplyChromakey = IsEnabled;
            Properties.Settings.Default.ChromakeyColor = Enum.GetName(typeof(ChromaColor), Color);
            Properties.Settings.Default.ChromakeyBackground = (int)Background;
            Properties.Settings.Default.ChromakeyLowerBound = LowerBound;
            Properties.Settings.Default.ChromakeyUpperBound = UpperBound;
            Properties.Settings.Default.ChromakeyGain = Soften;
            Properties.Settings.Default.ChromakeyBackground = (int)Background;
            Properties.Settings.Default.ChromakeyBackgroundCustomColor = CustomColor;
            Properties.Settings.Default.ChromakeyBackgroundCustomImage = CustomImage;            
        }

        #endregion

        /// <summary>
        /// Disposes the cached output buffer, which is also the bitmap last returned by
        /// ProcImage_ChromaKey.
        /// </summary>
        public void Dispose()
        {
            procImageCache?.Dispose();
            backgroundImage?.Dispose();
        }
    }
}
