/*
 * Prepares a photo for output by finding an object rectangle in it, deriving a crop from that
 * rectangle and the stored settings, and building a corrected image on demand. Initialize converts
 * the input to 24bpp, runs the algorithm's detection on a copy no wider than 4000 pixels, falls
 * back to a centred square when nothing is found, loads the settings and computes the crop. Each
 * read of ProcessedImage or PreviewImage reruns the whole chain from realImage: sharpen, crop
 * through the ROI, gamma and brightness/contrast tables, grayscale, chroma key, an optional magic
 * wand task, resizing and rounded corners. ProcessImage uses Mode and Outcome to decide whether
 * the editing form and then the magic wand form are shown, and later reads apply the wand's task.
 * Settings are read from and written to Settings.Default.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.Common.Tools;
using ImageProcessorModule.Properties;
using MagicWandCore;
using MagicWandForm = MagicWandCore.MagicWandForm;
using StringExtensions = Mars.Common.Tools.StringExtensions;

namespace ImageProcessorModule
{
    public class ImageProcessor: IDisposable
    {
        /// <summary>
        /// Full-resolution 24bpp source, rebuilt by each Initialize call; it is the base for
        /// non-preview output and the coordinate space of the face and crop rectangles.
        /// </summary>
        private Image<Bgr, Byte> realImage;
        /// <summary>
        /// Source for preview output. Initialize assigns it the same instance as realImage, so the
        /// translation in ApplyCrop keeps the crop unchanged.
        /// </summary>
        private Image<Bgr, Byte> previewImage;
        /// <summary>
        /// Working copy rebuilt by ApplySharpness on every GetProcessedImage call. ApplyCrop sets
        /// its ROI, and the Copy that follows takes only that region.
        /// </summary>
        private Image<Bgr, Byte> sharpedImage;
        /// <summary>
        /// Detection runs on an image no wider than this; see MakeSearchImage.
        /// </summary>
        private const int MaxImageWidth = 4000;
        private const int MaxPreviewImageWidth = 1000;
        private readonly IImageProcessingAlgorithm processingAlgorithm;
        /// <summary>
        /// Kept in realImage pixel coordinates, including after detection on a shrunken search
        /// image.
        /// </summary>
        private Rectangle faceRectangle = Rectangle.Empty;
        /// <summary>
        /// Set only when the magic wand form returns OK; while null, GetProcessedImage skips the
        /// wand step.
        /// </summary>
        private Task magicWandTask;

        /// <summary>
        /// Sets the defaults that Initialize may then change: Outcome can become NotFound or Fail
        /// there.
        /// </summary>
        private ImageProcessor(IImageProcessingAlgorithm processingAlgorithm)
        {
            CropRectangle = Rectangle.Empty;
            Outcome = ImageProcessingOutcome.Success;
            Mode = ImageProcessorMode.ManualProcessing;
            this.processingAlgorithm = processingAlgorithm;
            ChromaKey = new ChromaKey();
        }

        public ImageProcessor(Bitmap image, IImageProcessingAlgorithm algorythm): this(algorythm)
        {
            Initialize(image);
        }

        /// <summary>
        /// Returns a new 24bpp bitmap that the caller disposes, scaled proportionally when wider
        /// than MaxImageWidth. For example, 6000x4000 gives ratio 0.6667 and a 4000x2667 result;
        /// narrower images are copied at their own size.
        /// </summary>
        private static Bitmap MakeSearchImage(Bitmap original)
        {
            int w = original.Width;
            int h = original.Height;
            if (original.Width > MaxImageWidth)
            {
                var ratio = (float)MaxImageWidth / original.Width;
                w = MaxImageWidth;
                h = (int)Math.Round(h * ratio);
            }
            var res = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (var graphics = Graphics.FromImage(res))
            {
                graphics.DrawImage(original,
                    new Rectangle(0, 0, w, h),
                    0, 0, original.Width, original.Height,
                    GraphicsUnit.Pixel);
                return res;
            }
        }

        private void Initialize(Bitmap image)
        {
            // Releases the previous images, which lets RotateCW and RotateCCW run Initialize again
            // on the same instance.
            ResetImages();
            // Non-24bpp input is drawn onto a white 24bpp bitmap, so transparent pixels end up
            // white rather than black. Image<Bgr, byte> receives three-channel data. That copy is
            // released once realImage and the search image are made from it.
            var source = image;
            if (image.PixelFormat != PixelFormat.Format24bppRgb)
            {
                var newImage = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
                var r = new Rectangle(Point.Empty, image.Size);
                using (var g = Graphics.FromImage(newImage))
                {
                    g.Clear(Color.White);
                    g.DrawImageUnscaledAndClipped(image, r);
                }
                image = newImage;
            }
            Gamma = 1;
            realImage = new Image<Bgr, byte>(image);
            var searchImage = MakeSearchImage(image);
            // True when the search image was scaled down, so a found rectangle must be mapped back
            // to full size.
            var shrinked = searchImage.Width < image.Width;
            faceRectangle = processingAlgorithm.GetObjectRectangle(searchImage);
            NotFound = faceRectangle.IsEmpty;
            if (NotFound)
            {
                Outcome = ImageProcessingOutcome.NotFound;
                // Fallback rectangle: shrinking by width/2.5 on each side leaves a fifth of each
                // side, and the height is then made equal to the width. For 1000x1500 this gives
                // (400, 600) and a 200x300 rectangle, which becomes 200x200.
                faceRectangle = new Rectangle(0, 0, image.Width, image.Height);
                faceRectangle.Inflate(-(int)(image.Width / 2.5f), -(int)(image.Height / 2.5f));
                faceRectangle.Height = faceRectangle.Width;
            }
            else if (shrinked)
            {
                // Maps the rectangle from search-image to full-image coordinates.
                faceRectangle = TranslateRectangle(searchImage.Size, image.Size, faceRectangle);
            }
            searchImage.Dispose();
            // Disposes only the temporary 24bpp bitmap, never the caller's own.
            if (image != source) image.Dispose();
            previewImage = realImage;
            // Settings must be loaded before the crop is computed, because the crop depends on
            // ApplyCropRectangle, Zoom, the offsets and the ratios.
            LoadSettings();
            CropRectangle = GetCropRectangle();
            // A found object whose crop does not fit is reported as Fail; NotFound keeps its own
            // outcome.
            if (NotFit && Outcome != ImageProcessingOutcome.NotFound) Outcome = ImageProcessingOutcome.Fail;
        }

        public void Dispose()
        {
            ResetImages();
        }

        private void ResetImages()
        {
            // Initialize assigns new images to realImage and previewImage right after this call.
            if (realImage != null) realImage.Dispose();
            if (sharpedImage != null) sharpedImage.Dispose();
            if (previewImage != null) previewImage.Dispose();
        }

        public bool SkipButtonEnabled { get; set; }

        /// <summary>
        /// Setting the rectangle recomputes CropRectangle and, with it, NotFit.
        /// </summary>
        public Rectangle FaceRectangle
        {
            get { return faceRectangle; }
            set
            {
                faceRectangle = value;
                CropRectangle = GetCropRectangle();
            }
        }

        /// <summary>
        /// Given in realImage coordinates; Rectangle.Empty makes ApplyCrop leave the ROI unset.
        /// </summary>
        public Rectangle CropRectangle { get; set; }

        public bool NotFound { get; private set; }

        /// <summary>
        /// Set by GetCropRectangle only when cropping is enabled: true when the requested crop,
        /// grown by one pixel, reaches past the image before being clamped.
        /// </summary>
        public bool NotFit { get; private set; }

        public ImageProcessingOutcome Outcome { get; set; }

        public ImageProcessorMode Mode { get; set; }

        /// <summary>
        /// Each read runs the full pipeline and returns a new image, which the callers shown here
        /// dispose.
        /// </summary>
        public Image<Bgr, byte> ProcessedImage
        {
            get { return GetProcessedImage(false); }
        }

        public Image<Bgr, byte> PreviewImage
        {
            get { return GetProcessedImage(true); }
        }

        public Image<Bgr, byte> RealImage
        {
            get { return realImage; }
        }
        
        public int Brightness { get; set; }
        public int Contrast { get; set; }
        /// <summary>
        /// A value of 1 skips the gamma table in GetProcessedImage.
        /// </summary>
        public float Gamma { get; set; }
        public int Sharpness { get; set; }
        public bool ConvertToGrayscale { get; set; }

        /// <summary>
        /// A percentage: the crop height is the face height times 100/Zoom.
        /// </summary>
        public int Zoom { get; set; }
        /// <summary>
        /// Offsets are percentages of the crop size around 50; see GetCropRectangle for the
        /// direction of each.
        /// </summary>
        public int VerticalOffset { get; set; }
        public int HorizontalOffset { get; set; }

        public decimal WidthRatio { get; set; }
        public decimal HeightRatio { get; set; }

        /// <summary>
        /// Only the value 1 draws rounded corners.
        /// </summary>
        public int FrameEffect { get; set; }

        /// <summary>
        /// Percentage of a quarter of the image's shorter side; see DrawRoundCorner.
        /// </summary>
        public uint RoundedCornerRad { get; set; }
        public Color RoundedCornerBackground { get; set; }

        public bool ShowFaceRectangle { get; set; }
        public bool ShowFaceCenter { get; set; }
        public bool ApplyCropRectangle { get; set; }

        public bool ResizingEnabled { get; set; }
        public bool EnlargeEnabled { get; set; }
        public Size ResultSize { get; set; }

        public bool LockedMode { get; set; }

        public string Title
        {
            get
            {
                return GetTitle();
            }
        }

        public string ObjectName
        {
            get
            {
                return processingAlgorithm.ObjectName;
            }
        }

        public string SourceFile { get; set; }

        public ChromaKey ChromaKey { get; set; }

        public bool UseMagicWand { get; set; }

        public Color MagicWandColor1 { get; set; }
        public Color MagicWandColor2 { get; set; }
        public uint MagicWandThreshold { get; set; }
        public uint MagicWandBrushSize { get; set; }

        private string GetTitle()
        {
            // For example, a SourceFile of "C:\in\a.jpg" gives the algorithm title followed by " -
            // a.jpg".
            return StringExtensions.IsNullOrEmpty(SourceFile) ? processingAlgorithm.Title : String.Format("{0} - {1}", processingAlgorithm.Title, Path.GetFileName(SourceFile));
        }

        /// <summary>
        /// Save current settings
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.ApplyCropSettings = ApplyCropRectangle;
            Settings.Default.ZoomV2 = Zoom;
            Settings.Default.VerticalOffsetV2 = VerticalOffset;
            Settings.Default.HorizontalOffsetV2 = HorizontalOffset;
            Settings.Default.WidthRatio = WidthRatio;
            Settings.Default.HeightRatio = HeightRatio;
            Settings.Default.Brightness = Brightness;
            Settings.Default.Contrast = Contrast;
            Settings.Default.Gamma = Gamma;
            Settings.Default.Sharpness = Sharpness;
            Settings.Default.ResultSize = ResultSize;
            Settings.Default.ResizingEnabled = ResizingEnabled;
            Settings.Default.EnlargeEnabled = EnlargeEnabled;
            Settings.Default.FrameEffect = FrameEffect;
            Settings.Default.RoundedCornerRad = RoundedCornerRad;
            Settings.Default.RoundedCornerBackground = RoundedCornerBackground;
            Settings.Default.ShowFaceRectangle = ShowFaceRectangle;
            Settings.Default.ShowFaceCenter = ShowFaceCenter;
            Settings.Default.ConvertToGrayscale = ConvertToGrayscale;
            Settings.Default.UseMagicWand = UseMagicWand;
            Settings.Default.MagicWandColor1 = MagicWandColor1;
            Settings.Default.MagicWandColor2 = MagicWandColor2;
            Settings.Default.MagicWandThreshold = MagicWandThreshold;
            Settings.Default.MagicWandBrushSize = MagicWandBrushSize;
            // The chroma key stores its own values before Save commits the whole settings store.
            ChromaKey.SaveSettings();
            Settings.Default.Save();
        }

        public void ResetSettings()
        {
            Settings.Default.Reset();
            // Reset only reloads the stored values when the provider cannot reset them, as the
            // module's provider cannot, so each setting is also set back to its default here.
            foreach (SettingsProperty property in Settings.Default.Properties)
                Settings.Default[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
            Settings.Default.Save();
            // Copies the defaults back into the properties; CropRectangle is not recomputed by
            // this call.
            LoadSettings();
        }

        public void LoadCropSettings()
        {
            // Reloads only the crop and frame values and leaves the corrections and chroma key
            // untouched.
            ApplyCropRectangle = Settings.Default.ApplyCropSettings;
            Zoom = Settings.Default.ZoomV2;
            VerticalOffset = Settings.Default.VerticalOffsetV2;
            HorizontalOffset = Settings.Default.HorizontalOffsetV2;
            WidthRatio = Settings.Default.WidthRatio;
            HeightRatio = Settings.Default.HeightRatio;
            FrameEffect = Settings.Default.FrameEffect;
            RoundedCornerRad = Settings.Default.RoundedCornerRad;
            RoundedCornerBackground = Settings.Default.RoundedCornerBackground;
        }

        public void LoadCorrectionSettings()
        {
            Brightness = Settings.Default.Brightness;
            Contrast = Settings.Default.Contrast;
            Gamma = Settings.Default.Gamma;
            Sharpness = Settings.Default.Sharpness;
            ConvertToGrayscale = Settings.Default.ConvertToGrayscale;
        }

        public void LoadChromakeySettings()
        {
            ChromaKey.LoadSettings();
        }

        private void LoadSettings()
        {
            // Fills every setting-backed property from Settings.Default; Initialize calls it
            // before computing the crop.
            LoadCropSettings();
            LoadCorrectionSettings();
            LoadChromakeySettings();
            ResizingEnabled = Settings.Default.ResizingEnabled;
            EnlargeEnabled = Settings.Default.EnlargeEnabled;
            ResultSize = Settings.Default.ResultSize;
            ShowFaceRectangle = Settings.Default.ShowFaceRectangle;
            ShowFaceCenter = Settings.Default.ShowFaceCenter;
            UseMagicWand = Settings.Default.UseMagicWand;
            MagicWandColor1 = Settings.Default.MagicWandColor1;
            MagicWandColor2 = Settings.Default.MagicWandColor2;
            MagicWandThreshold = Settings.Default.MagicWandThreshold;
            MagicWandBrushSize = Settings.Default.MagicWandBrushSize;
        }

        private Image<Bgr, Byte> GetProcessedImage(bool preview)
        {
            // Order matters: ApplySharpness replaces sharpedImage and clears its ROI, so the crop
            // has to be set afterwards for the Copy below to take only the cropped region.
            ApplySharpness(preview);
            ApplyCrop(preview);
            var lutForBrightnessAndContrast = GetLutForBrightnessAndContrast();
            var lutForGamma = GetLutForGamma();
            // Copy returns a new image of the ROI size, so res is already cropped and independent
            // of sharpedImage.
            var res = sharpedImage.Copy();
            using (var lutForGammaMat = new Matrix<byte>(lutForGamma))
                if (Gamma != 1) CvInvoke.LUT(res, lutForGammaMat, res);
            using (var lutForBrightnessAndContrastMat = new Matrix<byte>(lutForBrightnessAndContrast))
                if (!(Brightness == 0 && Contrast == 0)) CvInvoke.LUT(res, lutForBrightnessAndContrastMat, res);
            ApplyGrayscale(res);
            // Disposes the incoming res and returns a new image.
            res = ApplyChromkey(res);
            if (magicWandTask != null)
            {
                Bitmap resMWB = null;
                // Large images are processed on a worker thread while a modal wait form keeps the
                // UI responsive. The worker starts once the form is shown, closes the form through
                // Invoke, also when the task fails, and ShowDialog returns only after that happens.
                // A failure is then thrown here, as on the small-image path.
                if (res.Width >= 2000 || res.Height >= 2000)
                {
                    var waitDialog = new Form
                    {
                        Name = "WaitForm",
                        Text = "Please Wait...",
                        ControlBox = false,
                        FormBorderStyle = FormBorderStyle.FixedDialog,
                        StartPosition = FormStartPosition.CenterParent,
                        Width = 240,
                        Height = 50,
                        Enabled = true,
                        ShowInTaskbar = false
                    };
                    Exception error = null;
                    var th = new Thread(() =>
                    {
                        try { resMWB = Worker.ApplyTask(res.Bitmap, magicWandTask); }
                        catch (Exception ex) { error = ex; }
                        waitDialog.Invoke(new MethodInvoker(() => waitDialog.Close()));
                    });
                    waitDialog.Shown += (s, e) => th.Start();
                    waitDialog.ShowDialog();
                    // Join makes sure the worker has finished before error and resMWB are read.
                    th.Join();
                    waitDialog.Dispose();
                    if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
                }
                else
                {
                    resMWB = Worker.ApplyTask(res.Bitmap, magicWandTask);
                }
                // The task's bitmap and the image it was made from are released once copied.
                var wandImage = new Image<Bgr, byte>(resMWB);
                resMWB.Dispose();
                res.Dispose();
                res = wandImage;
            }
            // Returns either the same image or a resized new one, after disposing the input.
            res = ApplyResizing(res, preview);
            // Draws in place, so nothing is reassigned.
            DrawRoundCorner(res);
            return res;
        }

        public void RotateCW()
        {
            // This rotates a copy of the bitmap behind realImage, as Initialize disposes realImage
            // and the memory behind that bitmap. Initialize then rebuilds every image from the copy
            // and repeats face detection.
            using (Bitmap bmp = new Bitmap(realImage.Bitmap))
            {
                bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                Initialize(bmp);
            }
        }

        public void RotateCCW()
        {
            // Same as RotateCW, with a 270-degree turn.
            using (Bitmap bmp = new Bitmap(realImage.Bitmap))
            {
                bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                Initialize(bmp);
            }
        }

        /// <summary>
        /// On the full-output path an empty ResultSize is first set to the image size and stays
        /// stored. The image is returned unchanged when there is no target size, when resizing is
        /// off, or when FillsIn reports true and enlarging is off; otherwise the input is disposed
        /// and a new resized image is returned.
        /// </summary>
        private Image<Bgr, byte> ApplyResizing(Image<Bgr, byte> image, bool preview)
        {
            if (ResultSize.IsEmpty && !preview) ResultSize = image.Size;
            var destSizeFillsIn = ResizingUtils.FillsIn(image.Size, ResultSize);
            if (ResultSize.IsEmpty || !ResizingEnabled || destSizeFillsIn && !EnlargeEnabled)
                return image;
            using (image)
            {
                var resizer = new ImageResizer();
                return resizer.Resize(image, ResultSize);
            }
        }

        private void DrawRoundCorner(Image<Bgr, byte> img)
        {
            // Only FrameEffect 1 draws corners; other values leave the image as it is.
            if (FrameEffect != 1) return;
            var nImageWidth = img.Bitmap.Width;
            var nImageHeight = img.Bitmap.Height;
            // Snapshot of the pixels taken before the whole bitmap is filled with the background
            // colour. It is then drawn back only inside the rounded clip, so the background shows
            // only in the corners.
            using (var imgMask = new Bitmap(img.Bitmap))
            {
                using (var g = Graphics.FromImage(img.Bitmap))
                {
                    // The radius is RoundedCornerRad percent of a quarter of the shorter side. For
                    // example, for 400x600 at 50, 400/4 = 100, and 50% of that is a radius of 50.
                    var radCoeff = RoundedCornerRad / 100f;
                    float minSide = img.Bitmap.Width / 4f;
                    if (img.Bitmap.Width > img.Bitmap.Height)
                        minSide = img.Bitmap.Height / 4f;
                    var radius = (int)(minSide * radCoeff);
                    var roundRect = CreateRoundRect(0, 0, nImageWidth, nImageHeight, radius);
                    using (var brush = new SolidBrush(RoundedCornerBackground))
                        g.FillRectangle(brush, 0, 0, nImageWidth, nImageHeight);
                    g.SetClip(roundRect);
                    g.DrawImage(imgMask, 0, 0);
                    roundRect.Dispose();
                }
            }
        }

        private void ApplyGrayscale(Image<Bgr, byte> image)
        {
            if (!ConvertToGrayscale) return;
            // The gray copy has one channel; ConvertFrom writes it back as three equal channels
            // into the same image.
            using (var gray = image.Convert<Gray, byte>())
            {
                image.ConvertFrom(gray);
            }
        }
        
        private Image<Bgr, byte> ApplyChromkey(Image<Bgr, byte> image)
        {
            // The input image is released once copied, and so is the keyed bitmap when it is a new
            // one (the key is on).
            using (image)
            {
                var source = image.Bitmap;
                var res = ChromaKey.ProcessImage(source);
                var keyed = new Image<Bgr, byte>(res);
                if (res != source) res.Dispose();
                return keyed;
            }
        }

        /// <summary>
        /// Builds a closed path of four quarter arcs of diameter 2*radius, joined by straight edges
        /// and running clockwise from the top-left corner. For (0, 0, 400, 600, 50), the arcs'
        /// boxes are 100x100 at (0, 0), (300, 0), (300, 500) and (0, 500). The caller disposes the
        /// path.
        /// </summary>
        public static GraphicsPath CreateRoundRect(int x, int y, int width, int height, int radius)
        {
            int xw = x + width;
            int yh = y + height;
            int xwr = xw - radius;
            int yhr = yh - radius;
            int xr = x + radius;
            int yr = y + radius;
            int r2 = radius * 2;
            int xwr2 = xw - r2;
            int yhr2 = yh - r2;

            GraphicsPath p = new GraphicsPath();
            p.StartFigure();

            p.AddArc(x, y, r2, r2, 180, 90);
            p.AddLine(xr, y, xwr, y);
            p.AddArc(xwr2, y, r2, r2, 270, 90);
            p.AddLine(xw, yr, xw, yhr);
            p.AddArc(xwr2, yhr2, r2, r2, 0, 90);
            p.AddLine(xwr, yh, xr, yh);
            p.AddArc(x, yhr2, r2, r2, 90, 90);
            p.AddLine(x, yhr, x, yr);

            p.CloseFigure();
            return p;
        }

        /// <summary>
        /// Maps each level i to 255*(i/255)^(1/Gamma), rounded by adding 0.5 and truncating, capped
        /// at 255. With Gamma 2, level 64 becomes 255*0.501+0.5 = 128.25, stored as 128, so a Gamma
        /// above 1 brightens the midtones.
        /// </summary>
        private byte[] GetLutForGamma()
        {
            var lutForGamma = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                lutForGamma[i] = (byte)Math.Min(255, (int)(255.0 *
                    Math.Pow((double)(i / 255f), 1f / Gamma) + 0.5));
            }
            return lutForGamma;
        }

        /// <summary>
        /// Builds a linear map a*i+b, rounded and clamped to 0..255. For Contrast 50 and Brightness
        /// 0: d = 63.5, a = 1.992 and b = -126.5, so 64 maps to 1 and 128 to 128. For Contrast -50:
        /// d = 64 and a = 0.502, so 0..255 maps to 64..192.
        /// </summary>
        private byte[] GetLutForBrightnessAndContrast()
        {
            var lutForContrast = new byte[256];
            double a, b;
            if (Contrast > 0)
            {
                double d = 127f * Contrast / 100f;
                a = 255 / (255 - d * 2);
                b = a * (Brightness - d);
            }
            else
            {
                double d = -128f * Contrast / 100f;
                a = (256 - d * 2) / 255;
                b = a * Brightness + d;
            }
            for (int i = 0; i < 256; i++)
            {
                int value = (int)Math.Round(a * i + b);
                value = Math.Max(0, value);
                value = Math.Min(255, value);
                lutForContrast[i] = (byte)value;
            }
            return lutForContrast;
        }

        /// <summary>
        /// Здесь к sharpedImage применяется crop rectangle
        /// </summary>
        /// <param name="preview"></param>
        private void ApplyCrop(bool preview)
        {
            // The crop is kept in realImage coordinates and is scaled to the preview size only for
            // preview output.
            if (CropRectangle != Rectangle.Empty)
            {
                var r = CropRectangle;
                if (preview)
                    r = TranslateRectangle(realImage.Size, previewImage.Size, CropRectangle);
                sharpedImage.ROI = r;
            }
        }

        private void ApplySharpness(bool preview)
        {
            // Starts from a fresh copy every call, so sharpening never builds up across reads.
            if (sharpedImage != null) sharpedImage.Dispose();
            sharpedImage = preview ? previewImage.Copy() : realImage.Copy();
            // The weights sum to 1 (1.48 - 8*0.06), so flat areas keep their level while edges are
            // emphasised; a Sharpness of zero or less applies no pass.
            var kernel = new ConvolutionKernelF(new float[,]
            { { -0.06f, -0.06f, -0.06f},
              {-0.06f,  1.48f, -0.06f},
              {-0.06f,  -0.06f, -0.06f} },
                new Point(1, 1));
            for (int i = 0; i < Sharpness; i++)
            {
                CvInvoke.Filter2D(sharpedImage, sharpedImage, kernel, kernel.Center);
            }
            // Clears the ROI so that ApplyCrop sets a fresh one on the new copy.
            sharpedImage.ROI = Rectangle.Empty;
        }

        /// <summary>
        /// расчет crop rectangle
        /// </summary>
        /// <returns></returns>
        private Rectangle GetCropRectangle()
        {
            // With cropping off, the whole image is the crop and NotFit keeps its previous value.
            if (!ApplyCropRectangle) return new Rectangle(new Point(0, 0), realImage.Size);
            var size = realImage.Size;
            var r = (RectangleF)faceRectangle;
            var rCenterX = r.X + r.Width / 2f;
            var rCenterY = r.Y + r.Height / 2f;
            // Keeps the centre and sets the height to H*100/Zoom; for example, a face 200 pixels
            // high at Zoom 50 gives 400.
            r.Inflate(0, -(r.Height - r.Height * 100f / Zoom) / 2f);
            float ratioW = (float)WidthRatio;
            float ratioH = (float)HeightRatio;
            float ratio = ratioW / ratioH;
            // Sets the width to height*WidthRatio/HeightRatio, keeping the centre.
            r.Inflate(-(r.Width - r.Height * ratio) / 2f, 0);

            // A crop wider or taller than the image is shrunk to fit that side, keeping the ratio
            // and the centre.
            if (r.Width > size.Width)
            {
                float newWidth = size.Width;
                float newHeight = newWidth / ratio;
                r.Inflate((newWidth - r.Width) / 2f, (newHeight - r.Height) / 2f);
            }
            if (r.Height > size.Height)
            {
                float newHeight = size.Height;
                float newWidth = newHeight * ratio;
                r.Inflate((newWidth - r.Width) / 2f, (newHeight - r.Height) / 2f);
            }
            // A crop rectangle's inflate steps keep it centred on the face, so after the Offset
            // the new centre is the face centre plus width*(HorizontalOffset-50)/100 across and
            // minus height*(VerticalOffset-50)/100 down. For example, HorizontalOffset 60 on a
            // crop 300 wide moves it 30 pixels right, and VerticalOffset 60 on one 400 high moves
            // it 40 pixels up.
            float xOffsetPixels = (r.Width / 100f) * (100 - HorizontalOffset - 50);
            float yOffsetPixels = (r.Height / 100f) * (VerticalOffset - 50);
            float xModif = xOffsetPixels + rCenterX;
            float yModif = yOffsetPixels + rCenterY;
            r.Offset(r.Left + r.Width / 2f - xModif, r.Top + r.Height / 2f - yModif);

            var sz = new RectangleF(PointF.Empty, size);
            // Judged on the crop before clamping and grown by one pixel on each side, so a crop
            // touching the image edge also counts as not fitting.
            NotFit = !sz.Contains(RectangleF.Inflate(r, 1, 1));

            // The crop is shifted back inside the image; if it still starts before the edge
            // because it is larger than the image, it is clipped to the image.
            if (r.Left < 0) r.Offset(-r.Left, 0);
            if (r.Right >= size.Width) r.Offset(size.Width - r.Right, 0);
            if (r.Left < 0) r.Intersect(new RectangleF(0, 0, size.Width, size.Height));

            if (r.Top < 0) r.Offset(0, -r.Top);
            if (r.Bottom >= size.Height) r.Offset(0, size.Height - r.Bottom);
            if (r.Top < 0) r.Intersect(new RectangleF(0, 0, size.Width, size.Height));
            // The result is never smaller than 5x5 pixels.
            if (r.Width < 5) r.Width = 5;
            if (r.Height < 5) r.Height = 5;
            return Rectangle.Round(r);
        }

        /// <summary>
        /// Scales position and size by the per-axis ratio destSize/srcSize and rounds. For example,
        /// from 4000x2667 to 6000x4000, an X of 100 becomes 150.
        /// </summary>
        public static Rectangle TranslateRectangle(Size srcSize, Size destSize, Rectangle rectangle)
        {
            var newr = (RectangleF)rectangle;
            var wscale = (float)destSize.Width / srcSize.Width;
            var hscale = (float)destSize.Height / srcSize.Height;
            newr.Width = newr.Width * wscale;
            newr.Height = newr.Height * hscale;
            newr.X = newr.X * wscale;
            newr.Y = newr.Y * hscale;
            return Rectangle.Round(newr);
        }

        /// <summary>
        /// Manual and Configure modes always need the form; AutoProcessing needs it on NotFound or
        /// Fail, AutoProcessingPop3 only on NotFound, and any other mode never.
        /// </summary>
        public bool NeedManualProcess()
        {
            bool manual = false;
            switch (Mode)
            {
                case ImageProcessorMode.ManualProcessing:
                case ImageProcessorMode.Configure: 
                    manual = true;
                    break;
                case ImageProcessorMode.AutoProcessing:
                    manual = Outcome == ImageProcessingOutcome.NotFound || Outcome == ImageProcessingOutcome.Fail;
                    break;
                case ImageProcessorMode.AutoProcessingPop3: 
                    manual = Outcome == ImageProcessingOutcome.NotFound;
                    break;
            }
            return manual;
        }

        public void ProcessImage()
        {
            if (NeedManualProcess())
            {
                using (var processingForm = new ImageProcessorForm(this))
                {
                    processingForm.ShowDialog();
                }
                // The wand step runs only after the form leaves Outcome as Success, and never in
                // Configure mode.
                if (Outcome == ImageProcessingOutcome.Success && Mode != ImageProcessorMode.Configure && UseMagicWand)
                {
                    MagicWandForm.BackgroundColor1 = MagicWandColor1;
                    MagicWandForm.BackgroundColor2 = MagicWandColor2;
                    MagicWandForm.Threshold = (int)MagicWandThreshold;
                    MagicWandForm.BrushSize = MagicWandBrushSize;
                    MagicWandForm.LogDir = AppInfo.UserDataDir;
                    // The wand works on the image as processed with the current settings; its
                    // resulting task is replayed on each later GetProcessedImage call.
                    using (var processed = ProcessedImage)
                    using (var frm = new MagicWandForm(processed.Bitmap, null))
                    {
                        if (!Settings.Default.MagicWandWindowLocation.IsEmpty)
                            frm.Location = Settings.Default.MagicWandWindowLocation;
                        else
                        {
                            frm.StartPosition = FormStartPosition.CenterParent;
                        }
                        if (frm.ShowDialog() != DialogResult.OK)
                        {
                            // On cancel the task stays null, so later output has no wand step.
                            Outcome = ImageProcessingOutcome.CancelPhoto;
                        }
                        else
                        {
                            MagicWandColor1 = MagicWandForm.BackgroundColor1;
                            MagicWandColor2 = MagicWandForm.BackgroundColor2;
                            MagicWandThreshold = (uint)MagicWandForm.Threshold;
                            MagicWandBrushSize = MagicWandForm.BrushSize;
                            Settings.Default.MagicWandWindowLocation = frm.Location;
                            // Stores every setting, not only the wand values.
                            SaveSettings();
                            magicWandTask = frm.Task;
                        }
                    }
                }
            }
        }
        
        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        public static ImageProcessorResult InstantProcessImage(Bitmap image, string sourceFile, 
            ImageProcessorMode mode, IImageProcessingAlgorithm algorythm, bool isLockedMode)
        {
            // Runs the interactive step, then reads ProcessedImage once more so the result carries
            // the form's edits and any wand task. The bitmap is cloned before the processor and
            // its image are disposed, so the returned bitmap does not depend on them.
            using (var proc = new ImageProcessor(image, algorythm))
            {
                proc.SourceFile = sourceFile;
                proc.Mode = mode;
                proc.SkipButtonEnabled = true;
                proc.LockedMode = isLockedMode;
                proc.ProcessImage();
                using (var procImage = proc.ProcessedImage)
                {
                    Log.Info("InstantProcessImage: before getting res bitmap");
                    var resImg = procImage.Bitmap;
                    Log.Info("InstantProcessImage: before getting cloning bitmap (DeepClone)");
                    var res = DeepClone(resImg);
                    return new ImageProcessorResult(proc.Outcome) { Image = res };
                }
            }
        }

        /// <summary>
        /// Round-trips through PNG to get an independent bitmap. The stream stays open, because a
        /// Bitmap built from a stream needs that stream for its lifetime.
        /// </summary>
        private static Bitmap DeepClone(Bitmap source)
        {
            if (ReferenceEquals(source, null))
            {
                return null;
            }
            var stream = new MemoryStream();
            source.Save(stream, ImageFormat.Png);
            stream.Seek(0, SeekOrigin.Begin);
            return new Bitmap(stream);
        }

        public static void Configure(IImageProcessingAlgorithm algorythm)
        {
            // Runs the algorithm's test image in Configure mode, so the form is always shown and
            // the wand step is skipped.
            using (var img = algorythm.TestImage)
                using (var proc = new ImageProcessor(img, algorythm))
                {
                    proc.Mode = ImageProcessorMode.Configure;
                    proc.ProcessImage();
                }
        }
    }
}
