/*
 * Interactive editor window that lets the user adjust an ImageProcessor's crop, correction,
 * chroma-key and magic-wand settings while looking at a scaled preview of the source image and a
 * rendered result. LoadImage runs from the Load event. It scales the processor's full image into
 * imgSource, builds a grayscale copy, and places a draggable ResizableRectangle over the face
 * area. DrawResult then pushes every control value into the processor, maps the face rectangle
 * back to full-resolution pixels and shows the processor's preview in imgResult. The
 * Set*ControlsValues methods raise the shared controlsEventsDisabled flag while they copy
 * processor values into controls, and every value-changed handler checks that flag. Three
 * coordinate systems meet here: full-image pixels, preview pixels, and imgSource box pixels, which
 * are preview pixels shifted by imageOffset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.UI;
using Mars.Common;
using Mars.Common.FormState;
using Mars.Common.Processing;

namespace ImageProcessorModule
{
    /// <summary>
    /// Представляет форму для обработки изображений.
    /// </summary>
    public class ImageProcessorForm : Form, ISaveableForm
    {
        #region Fields

        /// <summary>
        /// Full-resolution image taken from the processor; its size is the reference whenever face
        /// and crop rectangles are translated to or from preview coordinates.
        /// </summary>
        private Image<Bgr, byte> realImage;
        /// <summary>
        /// Color preview: realImage resized to fit imgSource. ImgSourceRepaint indexes its pixels
        /// directly, so rectangles used there must lie inside its bounds.
        /// </summary>
        private Image<Bgr, byte> image;
        /// <summary>
        /// Grayscale copy of image, used as the base picture of imgSource so that everything
        /// outside the crop frame appears gray.
        /// </summary>
        private Image<Bgr, byte> grayImage;
        /// <summary>
        /// Face rectangle in imgSource box coordinates (preview coordinates shifted by
        /// imageOffset). While it is Rectangle.Empty no face control is created and DrawResult
        /// returns before rendering.
        /// </summary>
        private Rectangle faceRectangle;
        /// <summary>
        /// Crop frame in preview-image coordinates without imageOffset, shrunk by 2 pixels per side
        /// in DrawResult. ImgSourceRepaint and ImgResultPaint use it unshifted; ImgSourcePaint and
        /// the face control receive it shifted by imageOffset.
        /// </summary>
        private Rectangle cropRectangle = Rectangle.Empty;
        /// <summary>
        /// Draggable, resizable face frame drawn over imgSource. It stays null until LoadImage
        /// finds a face rectangle, which is why several handlers test it for null.
        /// </summary>
        private ResizableRectangle faceRectControl;
        /// <summary>
        /// Factor from ResizingUtils.CalcScale that maps realImage onto imgSource; later rectangle
        /// translations work from the two image sizes instead.
        /// </summary>
        private double scale;
        /// <summary>
        /// Raised by the Set*ControlsValues methods while they assign control values; each
        /// value-changed handler returns early while it is true, so a batch of assignments does not
        /// render once per control.
        /// </summary>
        private bool controlsEventsDisabled;
        /// <summary>
        /// Holds all processing settings and images; set to null when the form closes.
        /// </summary>
        private ImageProcessor imageProcessor;
        /// <summary>
        /// Top-left position of the preview inside imgSource, computed in LoadImage; added to turn
        /// preview coordinates into box coordinates and subtracted for the reverse.
        /// </summary>
        private Point imageOffset;
        /// <summary>
        /// Size of the last preview placed in imgResult, kept so ImgResultPaint can find where that
        /// image is drawn inside the box.
        /// </summary>
        private Size imgResultSize;
        /// <summary>
        /// Ctrl-based track bar shortcuts registered in the constructor and consulted first in
        /// ProcessCmdKey.
        /// </summary>
        private readonly ShortcutManager shortcutManager = new ShortcutManager();
        /// <summary>
        /// Modifier keys from the last KeyDown or KeyUp. The offset and zoom buttons read it, so a
        /// mouse click uses whatever modifiers the keyboard last reported.
        /// </summary>
        private Keys modifiers = Keys.None;

        /// <summary>
        /// Fraction of the face rectangle's size used per move or zoom step without Ctrl: 2
        /// percent.
        /// </summary>
        private const float StandardStep = 0.02f;
        /// <summary>
        /// Fraction used per move or zoom step while Ctrl is held: 5 percent.
        /// </summary>
        private const float LargeStep = 0.05f;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Создает экземпляр класса ImageProcessorForm.
        /// </summary>
        /// <param name="processor">Экземпляр ImageProcessor, в рамках которого происходит возможная
        /// обработка изображений с помощью данной формы.</param>
        internal ImageProcessorForm(ImageProcessor processor)
        {
            // The constructor runs before the Load event, so no preview exists and faceRectControl
            // is still null here; LoadImage fills both in later.
            if (processor == null)
            {
                throw new ArgumentNullException("processor");
            }

            InitializeComponent();
            // Stored window settings are applied before the Location test further down, so that
            // test sees whatever the settings loader assigned.
            ApplySettings();
            this.imageProcessor = processor;
            // Overlays such as the crop frame and face center marks are drawn in these Paint
            // handlers, on top of the picture each box holds.
            imgSource.Paint += ImgSourcePaint;
            imgResult.Paint += ImgResultPaint;

            imgSource.SizeMode = PictureBoxSizeMode.Zoom;
            imgResult.SizeMode = PictureBoxSizeMode.Zoom;
            this.Text = imageProcessor.Title;
            chkShowFace.Text = imageProcessor.ObjectName;

            // Without a source file path the label is hidden rather than left empty.
            if (!imageProcessor.SourceFile.IsNullOrEmpty())
            {
                lblSourePath.Text = imageProcessor.SourceFile;
            }
            else
            {
                lblSourePath.Visible = false;
            }

            // Background
            var backgrounds = Enum.GetNames(typeof(ChromaKey.ChromaBackground));
            // Enum.GetNames returns names in the order of their underlying values.
            // SetChromakeyControlsValues and SetImageProcessorValues use the item index as the
            // ChromaBackground value, which matches while the values run 0, 1, 2 and so on.
            cmbBackground.Items.AddRange(backgrounds.ToObjectArray());

            // A stored value out of a control's range is reset here as LoadImage does.
            try { SetControlsValues(); }
            catch (ArgumentException) { imageProcessor.ResetSettings(); SetControlsValues(); }
            UpdateValuesLabels();

            // Shortcuts
            shortcutManager.AddShortcut(Keys.D9 | Keys.Control, () => HandleTrackBarShortcut(trackBrightness, -trackBrightness.SmallChange));

            // Together with the Ctrl+9 line above, these pairs move one track bar down or up by
            // its SmallChange: Ctrl+9 and Ctrl+0 for brightness, Ctrl+[ and Ctrl+] for contrast,
            // Ctrl+comma and Ctrl+period for gamma, and Ctrl+semicolon and Ctrl+quote for
            // sharpness. A changed Value fires the bar's ValueChanged handler, which renders
            // again.
            shortcutManager.AddShortcut(Keys.D0 | Keys.Control, () => HandleTrackBarShortcut(trackBrightness,
                trackBrightness.SmallChange));

            shortcutManager.AddShortcut(Keys.OemOpenBrackets | Keys.Control, () => HandleTrackBarShortcut(trackContrast,
                -trackContrast.SmallChange));

            shortcutManager.AddShortcut(Keys.OemCloseBrackets | Keys.Control, () => HandleTrackBarShortcut(trackContrast,
                trackContrast.SmallChange));

            shortcutManager.AddShortcut(Keys.Oemcomma | Keys.Control, () => HandleTrackBarShortcut(trackGamma, -trackGamma.SmallChange));

            shortcutManager.AddShortcut(Keys.OemPeriod | Keys.Control, () => HandleTrackBarShortcut(trackGamma,
                trackGamma.SmallChange));

            shortcutManager.AddShortcut(Keys.OemSemicolon | Keys.Control, () => HandleTrackBarShortcut(trackSharpness,
                -trackSharpness.SmallChange));

            shortcutManager.AddShortcut(Keys.OemQuotes | Keys.Control, () => HandleTrackBarShortcut(trackSharpness,
                trackSharpness.SmallChange));

            // Preview mode shows only OK, which stores the settings as defaults. Every other mode
            // shows Save and Close, which record an outcome instead.
            var normalMode = imageProcessor.Mode != ImageProcessorMode.Preview;
            btnSave.Visible = btnClose.Visible = normalMode;
            btnOK.Visible = !normalMode;

            // In locked mode the window offers no way to change the result size or the default
            // settings.
            btnSetResultSize.Visible = !processor.LockedMode;
            btnSetAsDefault.Visible = !processor.LockedMode && normalMode;
            btnSkip.Visible = processor.SkipButtonEnabled;
            
            chkShowFace.Checked = imageProcessor.ShowFaceRectangle;
            chkShowCenter.Checked = imageProcessor.ShowFaceCenter;

            if (normalMode)
            {
                btnCancel.Text = Properties.Resources.ImageProcessorForm_Back;
            }

            // Point.Empty is treated as no saved position, so the form is centered over its
            // parent.
            if (Location == Point.Empty)
            {
                StartPosition = FormStartPosition.CenterParent;
            }

            imgSource.Focus();

            // The magic-wand tab (tabPage4) is kept only when AppInfo.Name equals the single
            // application name tested here; in every other application it is removed.
            var removePhotoRoomSpecificControls = false;
            if (AppInfo.Name != "ID Photo Processor")
            {
                removePhotoRoomSpecificControls = true;
            }

            if (removePhotoRoomSpecificControls)
                tabControl1.TabPages.Remove(tabPage4);
        }

        /// <summary>
        /// Создает экземпляр класса ImageProcessorForm.
        /// </summary>
        /// <param name="processor">Экземпляр ImageProcessor, в рамках которого происходит возможная
        /// обработка изображений с помощью данной формы.</param>
        /// <param name="owner">Хозяин окна.</param>
        public ImageProcessorForm(ImageProcessor processor, Form owner)
            : this(processor)
        {
            Owner = owner;
        }

        #endregion Constructors

        #region Event Handling

        /// <summary>
        /// Registered Ctrl shortcuts are handled here, before normal key routing, and are consumed.
        /// Keys without a shortcut continue through the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return shortcutManager.Handle(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The bar is not clamped to its range. For example, brightness at its maximum of 100 with
        /// a step of 1 would reach 101, so nothing changes. An applied step fires ValueChanged and
        /// so FiltersTrackScroll.
        /// </summary>
        private void HandleTrackBarShortcut(TrackBar trackBar, int offset)
        {
            // Игнорируем шорткат, если он приводит к выходу значения за диапазон
            var offsetIsApplicable =
                   trackBar.Value + offset >= trackBar.Minimum
                && trackBar.Value + offset <= trackBar.Maximum;
            if (offsetIsApplicable)
            {
                trackBar.Value += offset;
            }
        }

        #endregion Event Handling

        #region Private Methods

        /// <summary>
        /// ImageProcessorFormSettings receives this form. Loading happens once in the constructor
        /// and saving once when the form closes.
        /// </summary>
        private void ApplySettings()
        {
            var settings = new ImageProcessorFormSettings(this);
            settings.Load();
        }

        private void SaveSettings()
        {
            var settings = new ImageProcessorFormSettings(this);
            settings.Save();
        }

        #region Public Methods

        /// <summary>
        /// Resets <see cref="Form"/> elements to its default position.
        /// </summary>
        public static void ResetStartPosition()
        {
            // Point.Empty is the value the constructor treats as no saved position. Both stored
            // window locations are cleared and persisted in one save.
            Properties.Settings.Default.ProcessingWindowLocation = Point.Empty;
            Properties.Settings.Default.MagicWandWindowLocation = Point.Empty;
            Properties.Settings.Default.Save();
        }

        #endregion Public Methods

        /// <summary>
        /// Copies crop settings from the processor into the crop controls. chkCropFrame is set
        /// first because the next statement enables or disables the crop controls from its state.
        /// </summary>
        private void SetCropControlsValues()
        {
            // Without this flag each assignment below would fire its handler and render with a
            // half-updated set of values.
            controlsEventsDisabled = true;

            chkCropFrame.Checked = imageProcessor.ApplyCropRectangle;
                trackZoom.Enabled
                = numHOffset.Enabled
                    = numVOffset.Enabled
                        = numWidthRatio.Enabled
                            = cbFrameEffect.Enabled
                                = btnFrameEffectSettings.Enabled
                                = numHeightRatio.Enabled
                                        = chkCropFrame.Checked;

            // faceRectControl is null when this runs from the constructor, before LoadImage.
            if (faceRectControl != null)
            {
                faceRectControl.Enabled = imageProcessor.ApplyCropRectangle;
            }

            // Assigning a value outside a control's Minimum..Maximum throws, for example a stored
            // Zoom of 10 against trackZoom's 20..100, or an offset outside 20..80. Both callers of
            // SetControlsValues catch that and reset the settings.
            trackZoom.Value = imageProcessor.Zoom;
            numVOffset.Value = imageProcessor.VerticalOffset;
            numHOffset.Value = imageProcessor.HorizontalOffset;
            numWidthRatio.Value = imageProcessor.WidthRatio;
            numHeightRatio.Value = imageProcessor.HeightRatio;
            // The frame effect is stored as the combo index, and its settings button is enabled
            // only for an index above 0.
            cbFrameEffect.SelectedIndex = imageProcessor.FrameEffect;
            btnFrameEffectSettings.Enabled = imageProcessor.FrameEffect > 0;

            controlsEventsDisabled = false;
            UpdateValuesLabels();
        }

        /// <summary>
        /// Copies brightness, contrast, gamma, sharpness and the grayscale flag into their controls
        /// under the same event guard.
        /// </summary>
        private void SetFiltersControlsValues()
        {
            controlsEventsDisabled = true;

            // Brightness and contrast accept -100..100. Sharpness accepts 0..4, since its Minimum
            // keeps the TrackBar default of 0.
            trackBrightness.Value = imageProcessor.Brightness;
            trackContrast.Value = imageProcessor.Contrast;
            // The gamma track stores tenths. The range 1..30 maps to 0.1..3.0, and rounding keeps
            // a value such as 1.2999 at 13 rather than 12. Assigning a value outside 1..30 throws
            // ArgumentOutOfRangeException (ArgumentException on Mono).
            trackGamma.Value = (int)Math.Round(imageProcessor.Gamma * 10);
            trackSharpness.Value = imageProcessor.Sharpness;
            chkGrayscale.Checked = imageProcessor.ConvertToGrayscale;
            
            controlsEventsDisabled = false;
            UpdateValuesLabels();
        }

        /// <summary>
        /// Sets <see cref="ChromaKey"/> controls values to
        /// current <see cref="ImageProcessor"/> settings.
        /// </summary>
        void SetChromakeyControlsValues()
        {
            // Copies the chroma-key settings into their controls. Each radio button is set from
            // its own comparison, so a Color other than Green or Blue leaves both unchecked.
            controlsEventsDisabled = true;

            chkApplyChromakey.Checked = imageProcessor.ChromaKey.IsEnabled;
            rbChromaKey_Green.Checked = imageProcessor.ChromaKey.Color == ChromaKey.ChromaColor.Green;
            rbChromaKey_Blue.Checked = imageProcessor.ChromaKey.Color == ChromaKey.ChromaColor.Blue;
            // Both bounds accept 0..1020 and softening accepts 0..255; a stored value beyond these
            // throws like the other setters.
            trackLowerBound.Value = imageProcessor.ChromaKey.LowerBound;
            trackUpperBound.Value = imageProcessor.ChromaKey.UpperBound;
            trackGain.Value = imageProcessor.ChromaKey.Soften;
            // The enum value is used directly as the item index; see how the constructor fills the
            // list.
            cmbBackground.SelectedIndex = (int)imageProcessor.ChromaKey.Background;

            // Called while the guard is still up, so the enabled state matches the restored
            // checkbox and background choice without triggering a render.
            EnableChromakeyControls();
            
            controlsEventsDisabled = false;
            UpdateValuesLabels();
        }

        /// <summary>
        /// Only the checkbox is updated; no label shows a magic-wand value.
        /// </summary>
        private void SetMagicWandsControlsValues()
        {
            controlsEventsDisabled = true;
            cbUseMagicWand.Checked = imageProcessor.UseMagicWand;
            controlsEventsDisabled = false;
        }

        /// <summary>
        /// Fills every control group from the processor, then the two size labels. Any setter may
        /// throw ArgumentException on an out-of-range stored value. Both callers catch it, reset
        /// the settings and call this again.
        /// </summary>
        private void SetControlsValues()
        {
            SetCropControlsValues();
            SetFiltersControlsValues();
            SetChromakeyControlsValues();
            SetMagicWandsControlsValues();
            SetSourceSizeLabel();
            SetResultSizeLabel();
        }

        /// <summary>
        /// Shows the full-resolution size, not the size of the preview.
        /// </summary>
        private void SetSourceSizeLabel()
        {
            lblSourceSize.Text = string.Format(Properties.Resources.ImageSizeLabel,
                imageProcessor.RealImage.Width, imageProcessor.RealImage.Height);
        }

        /// <summary>
        /// The processed image is obtained only to read its size and is disposed when the using
        /// block ends. The label combines that size with an enabled or disabled word for resizing.
        /// </summary>
        private void SetResultSizeLabel()
        {
            using (var tempImg = imageProcessor.ProcessedImage)
            {
                var size = tempImg.Size;
                var message = imageProcessor.ResizingEnabled
                    ? Properties.Resources.Enabled
                    : Properties.Resources.Disabled;

                var sizeText = string.Format(Properties.Resources.ImageSizeLabel, size.Width, size.Height);
                var text = string.Format(Properties.Resources.ImageProcessorForm_ResultSizeLabelFormat,
                    sizeText, message);

                lblResultSize.Text = text;
            }
        }

        /// <summary>
        /// Reverse of the Set*ControlsValues methods: it copies every control into the processor.
        /// DrawResult calls it first, so the processor renders with what the controls show.
        /// </summary>
        private void SetImageProcessorValues()
        {
            imageProcessor.Brightness = trackBrightness.Value;
            imageProcessor.Contrast = trackContrast.Value;
            // Example: a gamma bar at 13 gives 13 / 10f = 1.3.
            imageProcessor.Gamma = trackGamma.Value / 10f;
            imageProcessor.Sharpness = trackSharpness.Value;
            imageProcessor.ConvertToGrayscale = chkGrayscale.Checked;
            imageProcessor.Zoom = trackZoom.Value;
            imageProcessor.VerticalOffset = (int)numVOffset.Value;
            imageProcessor.HorizontalOffset = (int)numHOffset.Value;
            imageProcessor.WidthRatio = numWidthRatio.Value;
            imageProcessor.HeightRatio = numHeightRatio.Value;
            imageProcessor.FrameEffect = cbFrameEffect.SelectedIndex;

            // Chromakey
            imageProcessor.ChromaKey.IsEnabled = chkApplyChromakey.Checked;
            // Any state other than Green being checked is stored as Blue.
            imageProcessor.ChromaKey.Color = rbChromaKey_Green.Checked ?
                ChromaKey.ChromaColor.Green
                : ChromaKey.ChromaColor.Blue;
            imageProcessor.ChromaKey.LowerBound = trackLowerBound.Value;
            imageProcessor.ChromaKey.UpperBound = trackUpperBound.Value;
            imageProcessor.ChromaKey.Soften = trackGain.Value;
            // Depends on the combo item index matching the ChromaBackground value.
            imageProcessor.ChromaKey.Background =
                (ChromaKey.ChromaBackground)cmbBackground.SelectedIndex;

            // Magic wand
            imageProcessor.UseMagicWand = cbUseMagicWand.Checked;
        }

        /// <summary>
        /// Refreshes the numeric labels beside the track bars. Gamma is shown in tenths, so a bar
        /// value of 7 reads 0.7.
        /// </summary>
        private void UpdateValuesLabels()
        {
            lblBrightnessValue.Text = trackBrightness.Value.ToString();
            lblContrastValue.Text = trackContrast.Value.ToString();
            lblGammaValue.Text = (trackGamma.Value / 10f).ToString();
            lblSharpnessValue.Text = trackSharpness.Value.ToString();
            lblZoom.Text = trackZoom.Value.ToString();

            // Chromakey
            lblLowerBoundValue.Text = trackLowerBound.Value.ToString();
            lblUpperBoundValue.Text = trackUpperBound.Value.ToString();
            lblGainValue.Text = trackGain.Value.ToString();
        }

        #region Image Operations

        /// <summary>
        /// Builds everything the editor draws from the processor's current image: the scaled
        /// preview, its gray copy, the preview's offset inside imgSource and the face rectangle
        /// control. It runs on Load and again after each rotation.
        /// </summary>
        private void LoadImage()
        {
            Cursor.Current = Cursors.WaitCursor;
            realImage = imageProcessor.RealImage;
            scale = ResizingUtils.CalcScale(
                realImage.Size, imgSource.Size);
            // The preview is resized with bilinear interpolation; all later rectangle translations
            // use the sizes of realImage and image.
            image = realImage.Resize(scale, Emgu.CV.CvEnum.Inter.Linear);
            MakeGrayscaledImage();
            imgSource.Image = grayImage;

            // Делим надвое, т.к. примитивная процедура вычисления 
            // середины не корректно работает на нечетных числах,
            // а так точность достигается в пикселах.
            int offsetX = imgSource.Width - image.Width;
            int offsetY = imgSource.Height - image.Height;
            // Example: a 400 pixel wide box and a 301 pixel wide preview leave 99; 99 / 2 = 49 in
            // integer division, and minus 2 gives 47.
            offsetX = (offsetX / 2) - 2;
            offsetY = (offsetY / 2) - 2;
            imageOffset = new Point(offsetX, offsetY);

            // The processor's face rectangle is in full-image pixels. It is translated to preview
            // pixels, then shifted into box coordinates. When the processor has none,
            // faceRectangle keeps its earlier value.
            if (imageProcessor.FaceRectangle != Rectangle.Empty)
            {
                faceRectangle = ImageProcessor.TranslateRectangle(
                realImage.Size, image.Size, imageProcessor.FaceRectangle);

                faceRectangle.Offset(imageOffset);
            }

            if (faceRectangle != Rectangle.Empty)
            {
                faceRectControl = new ResizableRectangle(faceRectangle);
                faceRectControl.SetControl(imgSource);
                // The control cannot leave the preview area, given here in box coordinates.
                faceRectControl.LimitRectangle = new Rectangle(
                    imageOffset, new Size(image.Width, image.Height));
                faceRectControl.OnChanged += faceRect_OnChanged;
                // Visibility follows the stored ShowFaceRectangle setting.
                faceRectControl.Visible = imageProcessor.ShowFaceRectangle;
            }

            // A stored value outside a control's Minimum..Maximum makes the Value setter throw an
            // ArgumentException (on Mono a track bar throws that base type). The settings are
            // reset to defaults and the values are applied once more.
            try
            {
                SetControlsValues();
            }
            catch (ArgumentException)
            {
                // Config most likely became corrupted.
                // Reseting settings will remedy the situation
                // and provide default values.
                imageProcessor.ResetSettings();
                SetControlsValues();
            }

            UpdateValuesLabels();
            // DrawResult must run before ImgSourceRepaint because it computes cropRectangle, the
            // area the repaint shows in color.
            DrawResult();
            ImgSourceRepaint();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Makes the source image grayscaled preview
        /// and assigns it to grayImage.
        /// </summary>
        private void MakeGrayscaledImage()
        {
            // Starts from a copy of the color preview's bitmap and replaces each pixel with the
            // plain mean of its three channels, so channel order does not matter. Example:
            // channels 30, 90 and 200 sum to 320, and 320 / 3 = 106 in integer division. The sum
            // is an int, so it cannot overflow; the largest result is 765 / 3 = 255.
            grayImage = new Image<Bgr, byte>(image.Bitmap);
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {

                    var r = grayImage.Data[y, x, 0];
                    var g = grayImage.Data[y, x, 1];
                    var b = grayImage.Data[y, x, 2];
                    var gray = (byte)((r + g + b) / 3);
                    grayImage.Data[y, x, 0] = grayImage.Data[y, x, 1]
                        = grayImage.Data[y, x, 2] = gray;
                }
            }
        }

        /// <summary>
        /// Overlay for imgSource. The crop frame is shifted into box coordinates and drawn red when
        /// the processor reports NotFit, green otherwise. A center mark is drawn on the face
        /// control's rectangle when ShowFaceCenter is set.
        /// </summary>
        private void ImgSourcePaint(object sender, PaintEventArgs e)
        {
            if (chkCropFrame.Checked)
            {
                // Draw red/green lines around cropped rectangle area.
                var rect = cropRectangle;
                rect.Offset(imageOffset);
                var pen = imageProcessor.NotFit ? Pens.Red : Pens.Green;
                e.Graphics.DrawRectangle(pen, rect);
            }

            if (imageProcessor.ShowFaceCenter)
            {
                e.Graphics.DrawSimpleCenter(faceRectControl.Rectangle, Pens.Yellow);
            }
        }

        /// <summary>
        /// Rebuilds imgSource's picture. With the crop frame on, the crop area shows the color
        /// pixels from image and the rest stays gray. With it off, the whole color preview is
        /// shown.
        /// </summary>
        private void ImgSourceRepaint()
        {
            // The box's previous picture is disposed once replaced, unless it is grayImage.
            var shown = imgSource.Image;
            if (chkCropFrame.Checked)
            {
                // Repaint around cropped rectangle area.
                var rect = cropRectangle;
                // cropRectangle is in preview pixels, the same grid as image and grayImage, so one
                // x and y index both images. A rectangle reaching past the preview would index
                // past the Data arrays and throw.
                var tempImg = new Image<Bgr, byte>(grayImage.Bitmap);

                for (int y = rect.Y; y < rect.Bottom; y++)
                {
                    for (int x = rect.X; x < rect.Right; x++)
                    {
                        tempImg.Data[y, x, 0] = image.Data[y, x, 0];
                        tempImg.Data[y, x, 1] = image.Data[y, x, 1];
                        tempImg.Data[y, x, 2] = image.Data[y, x, 2];
                    }
                }

                // The box receives a clone and the working copy is disposed at once.
                imgSource.Image = tempImg.Clone();
                tempImg.Dispose();
            }
            else
            {
                imgSource.Image = image.Clone();
            }

            if (shown != grayImage) shown?.Dispose();
            // Invalidate leads to ImgSourcePaint, which draws the overlays on the new picture.
            imgSource.Invalidate();
        }

        /// <summary>
        /// Draws result image.
        /// </summary>
        private void DrawResult()
        {
            // Control values reach the processor first, so they are stored even when no face is
            // known and the method returns early.
            SetImageProcessorValues();

            if (faceRectangle == Rectangle.Empty)
            {
                return;
            }

            // The face control's rectangle loses imageOffset to become preview pixels, then is
            // scaled to full-image pixels and stored in the processor.
            var face = faceRectControl.Rectangle;
            face.Offset(-imageOffset.X, -imageOffset.Y);
            imageProcessor.FaceRectangle = ImageProcessor.TranslateRectangle(
                image.Size, realImage.Size, face);

            // The processor's crop rectangle is read only after the face rectangle is stored, then
            // mapped back to preview pixels. Inflate(-2, -2) shrinks it by 2 pixels per side: a
            // 100x120 frame at (10, 10) becomes 96x116 at (12, 12).
            cropRectangle = ImageProcessor.TranslateRectangle(
                realImage.Size, image.Size, imageProcessor.CropRectangle);
            cropRectangle.Inflate(-2, -2);

            // The face control receives the crop frame in box coordinates.
            var rect = cropRectangle;
            rect.Offset(imageOffset);
            faceRectControl.CropRectangle = rect;
            // The box gets its own clone of the preview. The rendered preview and the box's previous
            // image are released.
            var shown = imgResult.Image;
            using (var preview = imageProcessor.PreviewImage)
            {
                imgResult.Image = preview.Clone();
                imgResultSize = preview.Size;
            }
            shown?.Dispose();
        }

        /// <summary>
        /// Draws the face center over the result image. The face rectangle is made relative to the
        /// crop frame's origin, scaled from the crop frame's size to the area StretchTo gives for
        /// the preview inside imgResult, then moved to that area's position.
        /// </summary>
        private void ImgResultPaint(object sender, PaintEventArgs e)
        {
            if (imageProcessor.ShowFaceCenter)
            {
                var faceRectangle = faceRectControl.Rectangle;
                faceRectangle.X -= cropRectangle.X;
                faceRectangle.Y -= cropRectangle.Y;

                var destRect = imgResultSize.StretchTo(imgResult.Size);
                faceRectangle = ImageProcessor.TranslateRectangle(cropRectangle.Size, destRect.Size, faceRectangle);
                faceRectangle.Offset(destRect.Location);
                e.Graphics.DrawSimpleCenter(faceRectangle, Pens.Yellow);
            }
        }

        #endregion Image Operations

        #region Generic Events

        /// <summary>
        /// The face control was moved or resized. Unless a control update is in progress, this
        /// renders again, recolors the crop area and refreshes the result size.
        /// </summary>
        private void faceRect_OnChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
            ImgSourceRepaint();
            SetResultSizeLabel();
        }

        /// <summary>
        /// Zoom track handler. Unlike FiltersTrackScroll, it also refreshes the result size label.
        /// </summary>
        private void CropTrackScroll(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
            UpdateValuesLabels();
            ImgSourceRepaint();
            SetResultSizeLabel();
        }

        /// <summary>
        /// Filter track handler. It leaves the result size label as it is.
        /// </summary>
        private void FiltersTrackScroll(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
            UpdateValuesLabels();
            ImgSourceRepaint();
        }

        /// <summary>
        /// Renders once more when a track bar gains or loses mouse capture, such as at the end of a
        /// drag.
        /// </summary>
        private void TrackMouseCaptureChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
        }

        #endregion Generic Events

        #region Crop Events

        /// <summary>
        /// Each reset button reloads one settings group in the processor and writes it into the
        /// controls under the event guard. It then renders and repaints explicitly, because the
        /// guarded handlers returned early.
        /// </summary>
        private void BtnCropResetClick(object sender, EventArgs e)
        {
            imageProcessor.LoadCropSettings();
            SetCropControlsValues();
            DrawResult();
            ImgSourceRepaint();
        }

        #endregion Crop Events

        #region Image Correction Events

        private void BtnImageCorrectionResetClick(object sender, EventArgs e)
        {
            imageProcessor.LoadCorrectionSettings();
            SetFiltersControlsValues();
            DrawResult();
            ImgSourceRepaint();
        }

        #endregion Image Correction Events

        #region Chromakey Events

        private void BtnChromakeyResetClick(object sender, EventArgs e)
        {
            imageProcessor.LoadChromakeySettings();
            SetChromakeyControlsValues();
            DrawResult();
            ImgSourceRepaint();
        }

        #endregion Chromakey Events

        #region Processing Events

        /// <summary>
        /// Cancel records the outcome on the processor as well as in DialogResult.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            imageProcessor.Outcome = ImageProcessingOutcome.Cancel;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion Processing Events

        #region Face rectangle Events

        /// <summary>
        /// Releasing the mouse over imgSource renders with the face control's current rectangle.
        /// </summary>
        private void ImgSourceMouseUp(object sender, MouseEventArgs e)
        {
            DrawResult();
        }

        #endregion Face rectangle Events

        #region Crop Frame Events

        /// <summary>
        /// Shared by the offset and ratio numeric boxes.
        /// </summary>
        private void NumRatioValueChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
            ImgSourceRepaint();
            SetResultSizeLabel();
        }

        /// <summary>
        /// The crop frame checkbox switches the whole crop group. ApplyCropRectangle is assigned
        /// inside the null check, so it changes only once a face control exists.
        /// </summary>
        private void ChkCropFrameCheckedChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            if (faceRectControl != null)
            {
                faceRectControl.Enabled
                    = imageProcessor.ApplyCropRectangle
                    = chkCropFrame.Checked;
            }

            // This list also covers the move and zoom buttons and the two show checkboxes, which
            // SetCropControlsValues leaves alone.
            ControlUtils.EnableControls(chkCropFrame.Checked,
                trackZoom, numHOffset, numVOffset, numWidthRatio,
                numHeightRatio, cbFrameEffect, btnZoomIn, btnZoomOut,
                btnOffsetLeft, btnOffsetRight, btnOffsetTop,
                btnOffsetBottom, chkShowFace, chkShowCenter);

            DrawResult();
            ImgSourceRepaint();
            SetResultSizeLabel();
        }

        #endregion Crop Frame Events

        #region ChromaKey Events

        /// <summary>
        /// Called when "Enable chromakey" checkbox is checked or unchecked.
        /// </summary>
        void ChkApplyChromakeyCheckedChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            imageProcessor.ChromaKey.IsEnabled = chkApplyChromakey.Checked;
            EnableChromakeyControls();
            DrawResult();
            ImgSourceRepaint();
        }

        /// <summary>
        /// Enables the chroma-key controls from the checkbox state. The settings-button test
        /// compares enum values, so any background declared after CustomColor enables it too.
        /// </summary>
        void EnableChromakeyControls()
        {
            ControlUtils.EnableControls(chkApplyChromakey.Checked,
                rbChromaKey_Green, rbChromaKey_Blue,
                trackLowerBound, trackUpperBound, trackGain,
                cmbBackground, btnChromakeyReset);

            // Enable Background settings button only
            // if chromakey is enabled and current background type
            // is either CustomColor or CustomImage.
            btnChromaSettings.Enabled = chkApplyChromakey.Checked && cmbBackground.SelectedIndex >= (int)ChromaKey.ChromaBackground.CustomColor;
        }

        #endregion ChromaKey Events

        #region Finishing Events

        /// <summary>
        /// Save records Ok as the outcome and closes.
        /// </summary>
        private void BtnSaveClick(object sender, EventArgs e)
        {
            imageProcessor.Outcome = ImageProcessingOutcome.Ok;
            Close();
        }

        /// <summary>
        /// In preview mode OK stores the current settings as the processor's defaults; no outcome
        /// is assigned here.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            imageProcessor.SaveSettings();
            Close();
        }

        /// <summary>
        /// Disposes the face control, both preview images, both boxes and their current pictures,
        /// skipping nulls. It then drops the references and saves window settings. realImage is
        /// only unreferenced here, not disposed.
        /// </summary>
        private void ImageProcessorFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // Release unmanaged resources.
            var disposables = new IDisposable[]
                {
                    faceRectControl,
                    image,
                    grayImage,
                    imgResult.Image,
                    imgResult,
                    imgSource.Image,
                    imgSource
                };

            foreach (IDisposable disp in disposables)
            {
                if (disp == null)
                {
                    continue;
                }

                disp.Dispose();
            }

            imageProcessor = null;
            realImage = null;
            image = null;
            grayImage = null;
            imgSource.Image = null;
            imgResult.Image = null;

            // Window settings are saved on every close, whichever button led to it.
            SaveSettings();
        }

        #endregion Finishing Events

        #region Form Events

        /// <summary>
        /// LoadImage runs here rather than in the constructor; the scale and offsets depend on
        /// imgSource's size at this point.
        /// </summary>
        private void ImageProcessorFormLoad(object sender, EventArgs e)
        {
            LoadImage();
        }

        /// <summary>
        /// The Skip button is visible only when the processor enables it.
        /// </summary>
        private void BtnSkipClick(object sender, EventArgs e)
        {
            imageProcessor.Outcome = ImageProcessingOutcome.Skip;
            Close();
        }

        /// <summary>
        /// Stores the current settings as defaults without closing the window.
        /// </summary>
        private void BtnSetAsDefaultClick(object sender, EventArgs e)
        {
            imageProcessor.SaveSettings();
        }

        #endregion Form Events

        /// <summary>
        /// Close records CloseProcessor, an outcome separate from Cancel.
        /// </summary>
        private void BtnCloseClick(object sender, EventArgs e)
        {
            imageProcessor.Outcome = ImageProcessingOutcome.CloseProcessor;
            Close();
        }

        /// <summary>
        /// Opens the resizing dialog with the processor's values. Only on OK are they copied back,
        /// followed by a render and a size label refresh.
        /// </summary>
        private void BtnSetResultSizeClick(object sender, EventArgs e)
        {
            var form = new ResizingOptionsForm
            {
                ResizingEnabled = imageProcessor.ResizingEnabled,
                EnlargeEnabled = imageProcessor.EnlargeEnabled,
                ResultSize = imageProcessor.ResultSize
            };

            using (form)
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    imageProcessor.ResizingEnabled = form.ResizingEnabled;
                    imageProcessor.EnlargeEnabled = form.EnlargeEnabled;
                    imageProcessor.ResultSize = form.ResultSize;
                    DrawResult();
                    SetResultSizeLabel();
                }
            }
        }

        private void CbFrameEffectSelectedIndexChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            // DrawResult copies SelectedIndex into FrameEffect, so the button test after it sees
            // the new choice.
            DrawResult();
            ImgSourceRepaint();
            SetResultSizeLabel();
            btnFrameEffectSettings.Enabled = imageProcessor.FrameEffect > 0;
        }

        private void BtnFrameEffectSettingsClick(object sender, EventArgs e)
        {
            // The settings form receives this callback, so each change it reports is rendered and
            // repainted at once.
            EventHandler changed = (s, args) =>
                        {
                            DrawResult();
                            ImgSourceRepaint();
                        };

            using (var form = new RoundCornersForm(imageProcessor, changed))
                form.ShowDialog();
        }

        #region Image Transform Events

        /// <summary>
        /// Step for moving the face rectangle. Shift gives exactly 1 pixel and takes precedence
        /// over Ctrl. Ctrl gives 5 percent of value, otherwise 2 percent. Example: a width of 150
        /// moves 3 pixels, or 7.5 with Ctrl.
        /// </summary>
        private float GetOffsetStep(int value)
        {
            if (modifiers.HasFlag(Keys.Shift))
            {
                const float dimensionStep = 1;
                return dimensionStep;
            }

            if (modifiers.HasFlag(Keys.Control))
            {
                return value * LargeStep;
            }

            return value * StandardStep;
        }

        private void btnOffsetLeft_Click(object sender, EventArgs e)
        {
            // Left and right moves scale with the face rectangle's width; up and down moves scale
            // with its height.
            var offset = GetOffsetStep(faceRectControl.Rectangle.Width);
            var offsetPoint = new PointF(-offset, 0);
            faceRectControl.OffsetRectangle(offsetPoint);
        }

        private void btnOffsetRight_Click(object sender, EventArgs e)
        {
            var offset = GetOffsetStep(faceRectControl.Rectangle.Width);
            var offsetPoint = new PointF(offset, 0);
            faceRectControl.OffsetRectangle(offsetPoint);
        }

        private void btnOffsetTop_Click(object sender, EventArgs e)
        {
            var offset = GetOffsetStep(faceRectControl.Rectangle.Height);
            var offsetPoint = new PointF(0, -offset);
            faceRectControl.OffsetRectangle(offsetPoint);
        }

        private void btnOffsetBottom_Click(object sender, EventArgs e)
        {
            var offset = GetOffsetStep(faceRectControl.Rectangle.Height);
            var offsetPoint = new PointF(0, offset);
            faceRectControl.OffsetRectangle(offsetPoint);
        }

        private void ImageProcessorForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees these keys before the focused control. The
            // modifiers are recorded first so that the offset and zoom steps use them.
            modifiers = e.Modifiers;

            switch (e.KeyCode)
            {
                case Keys.Left:
                    btnOffsetLeft_Click(null, null);
                    e.Handled = true;
                    break;

                case Keys.Right:
                    btnOffsetRight_Click(null, null);
                    e.Handled = true;
                    break;

                case Keys.Up:
                    btnOffsetTop_Click(null, null);
                    e.Handled = true;
                    break;

                case Keys.Down:
                    btnOffsetBottom_Click(null, null);
                    e.Handled = true;
                    break;

                case Keys.Add:
                    btnZoomIn_Click(null, null);
                    e.Handled = true;
                    break;

                case Keys.Subtract:
                    btnZoomOut_Click(null, null);
                    e.Handled = true;
                    break;

                // Escape cancels only after a Yes in the confirmation box, and e.Handled stays
                // false for it.
                case Keys.Escape:
                    if (ConfirmCancellation())
                    {
                        BtnCancelClick(this, EventArgs.Empty);
                    }
                    break;

                case Keys.F2:
                    TrySave();
                    break;

                // S alone does nothing; Ctrl+S saves like F2.
                case Keys.S:
                    if (e.Modifiers.HasFlag(Keys.Control))
                    {
                        TrySave();
                    }
                    break;
            }
        }

        private void ImageProcessorForm_KeyUp(object sender, KeyEventArgs e)
        {
            modifiers = e.Modifiers;
        }

        private static bool ConfirmCancellation()
        {
            // True when the user answers Yes. Yes is the default button, so Enter confirms.
            return MessageBox.Show(Properties.Resources.ConfirmProcessingCancallation,
                Properties.Resources.ImageProcessorForm_Confirmation,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        private void TrySave()
        {
            // Saving by keyboard follows the Save button's Enabled state.
            if (btnSave.Enabled)
            {
                BtnSaveClick(this, EventArgs.Empty);
            }
        }

        private float GetZoomRatio()
        {
            // Zoom has no Shift case. The ratio is 1.05 or 0.95 with Ctrl, otherwise 1.02 or 0.98.
            return modifiers.HasFlag(Keys.Control) ? LargeStep : StandardStep;
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            var ratio = 1 + GetZoomRatio();
            faceRectControl.ZoomRectangle(ratio);
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            var ratio = 1 - GetZoomRatio();
            faceRectControl.ZoomRectangle(ratio);
        }

        private void chkShowFace_CheckedChanged(object sender, EventArgs e)
        {
            // This handler does not check controlsEventsDisabled, so it also runs when the
            // constructor assigns Checked, while faceRectControl is still null.
            imageProcessor.ShowFaceRectangle = chkShowFace.Checked;

            if (faceRectControl != null)
            {
                faceRectControl.Visible = chkShowFace.Checked;
            }

            imgSource.Refresh();
        }

        private void chkShowCenter_CheckedChanged(object sender, EventArgs e)
        {
            // Also unguarded. The center mark appears in both boxes, so both are refreshed.
            imageProcessor.ShowFaceCenter = chkShowCenter.Checked;
            imgSource.Refresh();
            imgResult.Refresh();
        }

        #endregion Image Transform Events

        private void chkGrayscale_CheckedChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            // Only the result is rendered again; imgSource is built from image and grayImage,
            // which this option does not touch.
            imageProcessor.ConvertToGrayscale = chkGrayscale.Checked;
            DrawResult();
        }

        private void btnRotateCCW_Click(object sender, EventArgs e)
        {
            // Rotation replaces the processor's image, so the old face control is disposed and
            // LoadImage rebuilds the preview, offsets and a new face control.
            imageProcessor.RotateCCW();
            faceRectControl.Dispose();
            LoadImage();
        }

        private void btnRotateCW_Click(object sender, EventArgs e)
        {
            imageProcessor.RotateCW();
            faceRectControl.Dispose();
            LoadImage();
        }

        private void rbChromaKey_ChromaColor_Click(object sender, EventArgs e)
        {
            // Wired to Click on both radio buttons. SetImageProcessorValues reads the color from
            // rbChromaKey_Green.
            if (controlsEventsDisabled)
            {
                return;
            }

            DrawResult();
        }

        private void trackLowerBound_ValueChanged(object sender, EventArgs e)
        {
            // The bound and softening bars refresh their labels before rendering; they do not
            // repaint imgSource.
            if (controlsEventsDisabled)
            {
                return;
            }

            UpdateValuesLabels();
            DrawResult();
        }

        private void trackUpperBound_ValueChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            UpdateValuesLabels();
            DrawResult();
        }

        private void trackGain_ValueChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            UpdateValuesLabels();
            DrawResult();
        }

        private void cmbBackground_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }

            // A new background may enable or disable the settings button, so that is updated
            // before rendering.
            EnableChromakeyControls();
            DrawResult();
        }

        private void btnChromaSettings_Click(object sender, EventArgs e)
        {
            // Opens an editor for the chosen custom background; for other background types the
            // switch does nothing.
            switch (imageProcessor.ChromaKey.Background)
            {
                case ChromaKey.ChromaBackground.CustomColor:
                    var colorDialog = new ColorDialog();
                    // The dialog starts from the current custom color. Cancelling it changes
                    // nothing.
                    colorDialog.Color = imageProcessor.ChromaKey.CustomColor;
                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        imageProcessor.ChromaKey.CustomColor = colorDialog.Color;
                        DrawResult();
                    }
                    colorDialog.Dispose();
                    break;

                case ChromaKey.ChromaBackground.CustomImage:
                    var fileDialog = new OpenFileDialog();
                    fileDialog.CheckFileExists = true;
                    fileDialog.Multiselect = false;
                    // Only bitmap and GIF files can be picked; the chosen path is stored, not the
                    // image.
                    fileDialog.Filter = "*.bmp|*.bmp|*.gif|*.gif";
                    if (fileDialog.ShowDialog() == DialogResult.OK)
                    {
                        imageProcessor.ChromaKey.CustomImage = fileDialog.FileName;
                        DrawResult();
                    }
                    fileDialog.Dispose();
                    break;
            }
        }

        private void cbUseMagicWand_CheckedChanged(object sender, EventArgs e)
        {
            if (controlsEventsDisabled)
            {
                return;
            }
            // This option also repaints the source box, not only the result.
            imageProcessor.UseMagicWand = cbUseMagicWand.Checked;
            DrawResult();
            ImgSourceRepaint();
        }

        #endregion Private Methods

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Disposes the component container. Images and boxes are released in the FormClosing
            // handler instead.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out the controls. The ranges set here bound what stored settings may
        /// hold: zoom 20..100, brightness and contrast -100..100, gamma 1..30, sharpness up to 4,
        /// chroma bounds up to 1020, softening up to 255 and offsets 20..80. KeyPreview and the
        /// Load, FormClosing, KeyDown and KeyUp handlers are also set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageProcessorForm));
            this.imgSource = new Emgu.CV.UI.ImageBox();
            this.imgResult = new Emgu.CV.UI.ImageBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnSetAsDefault = new System.Windows.Forms.Button();
            this.grpSourceSize = new System.Windows.Forms.GroupBox();
            this.lblSourceSize = new System.Windows.Forms.Label();
            this.grpResultSize = new System.Windows.Forms.GroupBox();
            this.btnSetResultSize = new System.Windows.Forms.Button();
            this.lblResultSize = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grpCropFrame = new System.Windows.Forms.GroupBox();
            this.btnFrameEffectSettings = new System.Windows.Forms.Button();
            this.cbFrameEffect = new System.Windows.Forms.ComboBox();
            this.btnCropReset = new System.Windows.Forms.Button();
            this.lblZoom = new System.Windows.Forms.Label();
            this.chkCropFrame = new System.Windows.Forms.CheckBox();
            this.numVOffset = new System.Windows.Forms.NumericUpDown();
            this.numHOffset = new System.Windows.Forms.NumericUpDown();
            this.numHeightRatio = new System.Windows.Forms.NumericUpDown();
            this.numWidthRatio = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.trackZoom = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grpImageCorrection = new System.Windows.Forms.GroupBox();
            this.chkGrayscale = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.trackSharpness = new System.Windows.Forms.TrackBar();
            this.trackContrast = new System.Windows.Forms.TrackBar();
            this.btnImageCorrectionReset = new System.Windows.Forms.Button();
            this.trackBrightness = new System.Windows.Forms.TrackBar();
            this.trackGamma = new System.Windows.Forms.TrackBar();
            this.lblSharpnessValue = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblBrightnessValue = new System.Windows.Forms.Label();
            this.lblGammaValue = new System.Windows.Forms.Label();
            this.lblContrastValue = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.grpChromakey = new System.Windows.Forms.GroupBox();
            this.btnChromaSettings = new System.Windows.Forms.Button();
            this.cmbBackground = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.lblGainValue = new System.Windows.Forms.Label();
            this.lblUpperBoundValue = new System.Windows.Forms.Label();
            this.lblLowerBoundValue = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.trackGain = new System.Windows.Forms.TrackBar();
            this.trackUpperBound = new System.Windows.Forms.TrackBar();
            this.trackLowerBound = new System.Windows.Forms.TrackBar();
            this.label16 = new System.Windows.Forms.Label();
            this.rbChromaKey_Blue = new System.Windows.Forms.RadioButton();
            this.rbChromaKey_Green = new System.Windows.Forms.RadioButton();
            this.btnChromakeyReset = new System.Windows.Forms.Button();
            this.chkApplyChromakey = new System.Windows.Forms.CheckBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbUseMagicWand = new System.Windows.Forms.CheckBox();
            this.btnOffsetTop = new System.Windows.Forms.Button();
            this.btnOffsetRight = new System.Windows.Forms.Button();
            this.btnOffsetLeft = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.chkShowFace = new System.Windows.Forms.CheckBox();
            this.btnOffsetBottom = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.chkShowCenter = new System.Windows.Forms.CheckBox();
            this.lblSourePath = new System.Windows.Forms.Label();
            this.btnRotateCW = new System.Windows.Forms.Button();
            this.btnRotateCCW = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.imgSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgResult)).BeginInit();
            this.grpSourceSize.SuspendLayout();
            this.grpResultSize.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.grpCropFrame.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeightRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidthRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackZoom)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.grpImageCorrection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackSharpness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackContrast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBrightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackGamma)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.grpChromakey.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackGain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackUpperBound)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackLowerBound)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.imgSource, "imgSource");
            this.imgSource.BackColor = System.Drawing.Color.White;
            this.imgSource.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.imgSource.Cursor = System.Windows.Forms.Cursors.Default;
            this.imgSource.FunctionalMode = Emgu.CV.UI.ImageBox.FunctionalModeOption.Minimum;
            this.imgSource.Name = "imgSource";
            this.imgSource.TabStop = false;
            this.imgSource.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImgSourceMouseUp);

            resources.ApplyResources(this.imgResult, "imgResult");
            this.imgResult.BackColor = System.Drawing.Color.White;
            this.imgResult.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.imgResult.Cursor = System.Windows.Forms.Cursors.Default;
            this.imgResult.FunctionalMode = Emgu.CV.UI.ImageBox.FunctionalModeOption.Minimum;
            this.imgResult.Name = "imgResult";
            this.imgResult.TabStop = false;

            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";

            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";

            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);

            resources.ApplyResources(this.btnSetAsDefault, "btnSetAsDefault");
            this.btnSetAsDefault.Name = "btnSetAsDefault";
            this.btnSetAsDefault.UseVisualStyleBackColor = true;
            this.btnSetAsDefault.Click += new System.EventHandler(this.BtnSetAsDefaultClick);

            resources.ApplyResources(this.grpSourceSize, "grpSourceSize");
            this.grpSourceSize.Controls.Add(this.lblSourceSize);
            this.grpSourceSize.Name = "grpSourceSize";
            this.grpSourceSize.TabStop = false;

            resources.ApplyResources(this.lblSourceSize, "lblSourceSize");
            this.lblSourceSize.Name = "lblSourceSize";

            resources.ApplyResources(this.grpResultSize, "grpResultSize");
            this.grpResultSize.Controls.Add(this.btnSetResultSize);
            this.grpResultSize.Controls.Add(this.lblResultSize);
            this.grpResultSize.Name = "grpResultSize";
            this.grpResultSize.TabStop = false;

            resources.ApplyResources(this.btnSetResultSize, "btnSetResultSize");
            this.btnSetResultSize.Name = "btnSetResultSize";
            this.btnSetResultSize.UseVisualStyleBackColor = true;
            this.btnSetResultSize.Click += new System.EventHandler(this.BtnSetResultSizeClick);

            resources.ApplyResources(this.lblResultSize, "lblResultSize");
            this.lblResultSize.Name = "lblResultSize";

            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOK);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.Controls.Add(this.btnSkip);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";

            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);

            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);

            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);

            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.BtnSkipClick);

            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;

            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.grpCropFrame);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";

            resources.ApplyResources(this.grpCropFrame, "grpCropFrame");
            this.grpCropFrame.Controls.Add(this.btnFrameEffectSettings);
            this.grpCropFrame.Controls.Add(this.cbFrameEffect);
            this.grpCropFrame.Controls.Add(this.btnCropReset);
            this.grpCropFrame.Controls.Add(this.lblZoom);
            this.grpCropFrame.Controls.Add(this.chkCropFrame);
            this.grpCropFrame.Controls.Add(this.numVOffset);
            this.grpCropFrame.Controls.Add(this.numHOffset);
            this.grpCropFrame.Controls.Add(this.numHeightRatio);
            this.grpCropFrame.Controls.Add(this.numWidthRatio);
            this.grpCropFrame.Controls.Add(this.label10);
            this.grpCropFrame.Controls.Add(this.label9);
            this.grpCropFrame.Controls.Add(this.trackZoom);
            this.grpCropFrame.Controls.Add(this.label7);
            this.grpCropFrame.Controls.Add(this.label8);
            this.grpCropFrame.Controls.Add(this.label14);
            this.grpCropFrame.Controls.Add(this.label13);
            this.grpCropFrame.Controls.Add(this.label6);
            this.grpCropFrame.Controls.Add(this.label5);
            this.grpCropFrame.Name = "grpCropFrame";
            this.grpCropFrame.TabStop = false;

            resources.ApplyResources(this.btnFrameEffectSettings, "btnFrameEffectSettings");
            this.btnFrameEffectSettings.Name = "btnFrameEffectSettings";
            this.btnFrameEffectSettings.UseVisualStyleBackColor = true;
            this.btnFrameEffectSettings.Click += new System.EventHandler(this.BtnFrameEffectSettingsClick);

            this.cbFrameEffect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrameEffect.FormattingEnabled = true;
            this.cbFrameEffect.Items.AddRange(new object[] {
            resources.GetString("cbFrameEffect.Items"),
            resources.GetString("cbFrameEffect.Items1")});
            resources.ApplyResources(this.cbFrameEffect, "cbFrameEffect");
            this.cbFrameEffect.Name = "cbFrameEffect";
            this.cbFrameEffect.SelectedIndexChanged += new System.EventHandler(this.CbFrameEffectSelectedIndexChanged);

            resources.ApplyResources(this.btnCropReset, "btnCropReset");
            this.btnCropReset.Name = "btnCropReset";
            this.btnCropReset.UseVisualStyleBackColor = true;
            this.btnCropReset.Click += new System.EventHandler(this.BtnCropResetClick);

            resources.ApplyResources(this.lblZoom, "lblZoom");
            this.lblZoom.Name = "lblZoom";

            resources.ApplyResources(this.chkCropFrame, "chkCropFrame");
            this.chkCropFrame.Checked = true;
            this.chkCropFrame.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCropFrame.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkCropFrame.Name = "chkCropFrame";
            this.chkCropFrame.UseVisualStyleBackColor = true;
            this.chkCropFrame.CheckedChanged += new System.EventHandler(this.ChkCropFrameCheckedChanged);

            resources.ApplyResources(this.numVOffset, "numVOffset");
            this.numVOffset.Maximum = new decimal(new int[] { 80, 0, 0, 0 });
            this.numVOffset.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numVOffset.Name = "numVOffset";
            this.numVOffset.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.numVOffset.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);

            resources.ApplyResources(this.numHOffset, "numHOffset");
            this.numHOffset.Maximum = new decimal(new int[] { 80, 0, 0, 0 });
            this.numHOffset.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numHOffset.Name = "numHOffset";
            this.numHOffset.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.numHOffset.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);

            resources.ApplyResources(this.numHeightRatio, "numHeightRatio");
            this.numHeightRatio.DecimalPlaces = 3;
            this.numHeightRatio.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.numHeightRatio.Name = "numHeightRatio";
            this.numHeightRatio.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numHeightRatio.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);

            resources.ApplyResources(this.numWidthRatio, "numWidthRatio");
            this.numWidthRatio.DecimalPlaces = 3;
            this.numWidthRatio.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.numWidthRatio.Name = "numWidthRatio";
            this.numWidthRatio.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numWidthRatio.ValueChanged += new System.EventHandler(this.NumRatioValueChanged);

            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";

            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";

            resources.ApplyResources(this.trackZoom, "trackZoom");
            this.trackZoom.Maximum = 100;
            this.trackZoom.Minimum = 20;
            this.trackZoom.Name = "trackZoom";
            this.trackZoom.TickFrequency = 5;
            this.trackZoom.Value = 80;
            this.trackZoom.ValueChanged += new System.EventHandler(this.CropTrackScroll);
            this.trackZoom.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);

            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";

            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";

            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";

            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";

            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";

            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.grpImageCorrection);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";

            resources.ApplyResources(this.grpImageCorrection, "grpImageCorrection");
            this.grpImageCorrection.Controls.Add(this.chkGrayscale);
            this.grpImageCorrection.Controls.Add(this.label15);
            this.grpImageCorrection.Controls.Add(this.label1);
            this.grpImageCorrection.Controls.Add(this.label2);
            this.grpImageCorrection.Controls.Add(this.trackSharpness);
            this.grpImageCorrection.Controls.Add(this.trackContrast);
            this.grpImageCorrection.Controls.Add(this.btnImageCorrectionReset);
            this.grpImageCorrection.Controls.Add(this.trackBrightness);
            this.grpImageCorrection.Controls.Add(this.trackGamma);
            this.grpImageCorrection.Controls.Add(this.lblSharpnessValue);
            this.grpImageCorrection.Controls.Add(this.label3);
            this.grpImageCorrection.Controls.Add(this.label4);
            this.grpImageCorrection.Controls.Add(this.lblBrightnessValue);
            this.grpImageCorrection.Controls.Add(this.lblGammaValue);
            this.grpImageCorrection.Controls.Add(this.lblContrastValue);
            this.grpImageCorrection.Name = "grpImageCorrection";
            this.grpImageCorrection.TabStop = false;

            resources.ApplyResources(this.chkGrayscale, "chkGrayscale");
            this.chkGrayscale.Name = "chkGrayscale";
            this.chkGrayscale.UseVisualStyleBackColor = true;
            this.chkGrayscale.CheckedChanged += new System.EventHandler(this.chkGrayscale_CheckedChanged);

            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";

            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            resources.ApplyResources(this.trackSharpness, "trackSharpness");
            this.trackSharpness.LargeChange = 1;
            this.trackSharpness.Maximum = 4;
            this.trackSharpness.Name = "trackSharpness";
            this.trackSharpness.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
            this.trackSharpness.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);

            resources.ApplyResources(this.trackContrast, "trackContrast");
            this.trackContrast.Maximum = 100;
            this.trackContrast.Minimum = -100;
            this.trackContrast.Name = "trackContrast";
            this.trackContrast.TickFrequency = 10;
            this.trackContrast.Value = 100;
            this.trackContrast.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
            this.trackContrast.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);

            resources.ApplyResources(this.btnImageCorrectionReset, "btnImageCorrectionReset");
            this.btnImageCorrectionReset.Name = "btnImageCorrectionReset";
            this.btnImageCorrectionReset.UseVisualStyleBackColor = true;
            this.btnImageCorrectionReset.Click += new System.EventHandler(this.BtnImageCorrectionResetClick);

            resources.ApplyResources(this.trackBrightness, "trackBrightness");
            this.trackBrightness.BackColor = System.Drawing.SystemColors.Control;
            this.trackBrightness.Maximum = 100;
            this.trackBrightness.Minimum = -100;
            this.trackBrightness.Name = "trackBrightness";
            this.trackBrightness.TickFrequency = 10;
            this.trackBrightness.Value = 100;
            this.trackBrightness.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
            this.trackBrightness.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);

            resources.ApplyResources(this.trackGamma, "trackGamma");
            this.trackGamma.LargeChange = 2;
            this.trackGamma.Maximum = 30;
            this.trackGamma.Minimum = 1;
            this.trackGamma.Name = "trackGamma";
            this.trackGamma.Value = 10;
            this.trackGamma.ValueChanged += new System.EventHandler(this.FiltersTrackScroll);
            this.trackGamma.MouseCaptureChanged += new System.EventHandler(this.TrackMouseCaptureChanged);

            resources.ApplyResources(this.lblSharpnessValue, "lblSharpnessValue");
            this.lblSharpnessValue.Name = "lblSharpnessValue";

            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";

            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";

            resources.ApplyResources(this.lblBrightnessValue, "lblBrightnessValue");
            this.lblBrightnessValue.Name = "lblBrightnessValue";

            resources.ApplyResources(this.lblGammaValue, "lblGammaValue");
            this.lblGammaValue.Name = "lblGammaValue";

            resources.ApplyResources(this.lblContrastValue, "lblContrastValue");
            this.lblContrastValue.Name = "lblContrastValue";

            this.tabPage3.Controls.Add(this.grpChromakey);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";

            resources.ApplyResources(this.grpChromakey, "grpChromakey");
            this.grpChromakey.Controls.Add(this.btnChromaSettings);
            this.grpChromakey.Controls.Add(this.cmbBackground);
            this.grpChromakey.Controls.Add(this.label19);
            this.grpChromakey.Controls.Add(this.lblGainValue);
            this.grpChromakey.Controls.Add(this.lblUpperBoundValue);
            this.grpChromakey.Controls.Add(this.lblLowerBoundValue);
            this.grpChromakey.Controls.Add(this.label18);
            this.grpChromakey.Controls.Add(this.label17);
            this.grpChromakey.Controls.Add(this.trackGain);
            this.grpChromakey.Controls.Add(this.trackUpperBound);
            this.grpChromakey.Controls.Add(this.trackLowerBound);
            this.grpChromakey.Controls.Add(this.label16);
            this.grpChromakey.Controls.Add(this.rbChromaKey_Blue);
            this.grpChromakey.Controls.Add(this.rbChromaKey_Green);
            this.grpChromakey.Controls.Add(this.btnChromakeyReset);
            this.grpChromakey.Controls.Add(this.chkApplyChromakey);
            this.grpChromakey.Name = "grpChromakey";
            this.grpChromakey.TabStop = false;

            resources.ApplyResources(this.btnChromaSettings, "btnChromaSettings");
            this.btnChromaSettings.Name = "btnChromaSettings";
            this.btnChromaSettings.UseVisualStyleBackColor = true;
            this.btnChromaSettings.Click += new System.EventHandler(this.btnChromaSettings_Click);

            this.cmbBackground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBackground.FormattingEnabled = true;
            resources.ApplyResources(this.cmbBackground, "cmbBackground");
            this.cmbBackground.Name = "cmbBackground";
            this.cmbBackground.SelectedIndexChanged += new System.EventHandler(this.cmbBackground_SelectedIndexChanged);

            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";

            resources.ApplyResources(this.lblGainValue, "lblGainValue");
            this.lblGainValue.Name = "lblGainValue";

            resources.ApplyResources(this.lblUpperBoundValue, "lblUpperBoundValue");
            this.lblUpperBoundValue.Name = "lblUpperBoundValue";

            resources.ApplyResources(this.lblLowerBoundValue, "lblLowerBoundValue");
            this.lblLowerBoundValue.Name = "lblLowerBoundValue";

            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";

            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";

            resources.ApplyResources(this.trackGain, "trackGain");
            this.trackGain.Maximum = 255;
            this.trackGain.Name = "trackGain";
            this.trackGain.TickFrequency = 20;
            this.trackGain.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackGain.Value = 120;
            this.trackGain.ValueChanged += new System.EventHandler(this.trackGain_ValueChanged);

            resources.ApplyResources(this.trackUpperBound, "trackUpperBound");
            this.trackUpperBound.LargeChange = 50;
            this.trackUpperBound.Maximum = 1020;
            this.trackUpperBound.Name = "trackUpperBound";
            this.trackUpperBound.TickFrequency = 100;
            this.trackUpperBound.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackUpperBound.Value = 600;
            this.trackUpperBound.ValueChanged += new System.EventHandler(this.trackUpperBound_ValueChanged);

            resources.ApplyResources(this.trackLowerBound, "trackLowerBound");
            this.trackLowerBound.LargeChange = 50;
            this.trackLowerBound.Maximum = 1020;
            this.trackLowerBound.Name = "trackLowerBound";
            this.trackLowerBound.TickFrequency = 100;
            this.trackLowerBound.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackLowerBound.Value = 530;
            this.trackLowerBound.ValueChanged += new System.EventHandler(this.trackLowerBound_ValueChanged);

            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";

            resources.ApplyResources(this.rbChromaKey_Blue, "rbChromaKey_Blue");
            this.rbChromaKey_Blue.Name = "rbChromaKey_Blue";
            this.rbChromaKey_Blue.TabStop = true;
            this.rbChromaKey_Blue.UseVisualStyleBackColor = true;
            this.rbChromaKey_Blue.Click += new System.EventHandler(this.rbChromaKey_ChromaColor_Click);

            resources.ApplyResources(this.rbChromaKey_Green, "rbChromaKey_Green");
            this.rbChromaKey_Green.Checked = true;
            this.rbChromaKey_Green.Name = "rbChromaKey_Green";
            this.rbChromaKey_Green.TabStop = true;
            this.rbChromaKey_Green.UseVisualStyleBackColor = true;
            this.rbChromaKey_Green.Click += new System.EventHandler(this.rbChromaKey_ChromaColor_Click);

            resources.ApplyResources(this.btnChromakeyReset, "btnChromakeyReset");
            this.btnChromakeyReset.Name = "btnChromakeyReset";
            this.btnChromakeyReset.UseVisualStyleBackColor = true;
            this.btnChromakeyReset.Click += new System.EventHandler(this.BtnChromakeyResetClick);

            resources.ApplyResources(this.chkApplyChromakey, "chkApplyChromakey");
            this.chkApplyChromakey.Name = "chkApplyChromakey";
            this.chkApplyChromakey.UseVisualStyleBackColor = true;
            this.chkApplyChromakey.CheckedChanged += new System.EventHandler(this.ChkApplyChromakeyCheckedChanged);

            this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage4.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";

            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.cbUseMagicWand);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            resources.ApplyResources(this.cbUseMagicWand, "cbUseMagicWand");
            this.cbUseMagicWand.Name = "cbUseMagicWand";
            this.cbUseMagicWand.UseVisualStyleBackColor = true;
            this.cbUseMagicWand.CheckedChanged += new System.EventHandler(this.cbUseMagicWand_CheckedChanged);

            resources.ApplyResources(this.btnOffsetTop, "btnOffsetTop");
            this.btnOffsetTop.Name = "btnOffsetTop";
            this.btnOffsetTop.UseVisualStyleBackColor = true;
            this.btnOffsetTop.Click += new System.EventHandler(this.btnOffsetTop_Click);

            resources.ApplyResources(this.btnOffsetRight, "btnOffsetRight");
            this.btnOffsetRight.Name = "btnOffsetRight";
            this.btnOffsetRight.UseVisualStyleBackColor = true;
            this.btnOffsetRight.Click += new System.EventHandler(this.btnOffsetRight_Click);

            resources.ApplyResources(this.btnOffsetLeft, "btnOffsetLeft");
            this.btnOffsetLeft.Name = "btnOffsetLeft";
            this.btnOffsetLeft.UseVisualStyleBackColor = true;
            this.btnOffsetLeft.Click += new System.EventHandler(this.btnOffsetLeft_Click);

            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);

            resources.ApplyResources(this.chkShowFace, "chkShowFace");
            this.chkShowFace.Checked = true;
            this.chkShowFace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowFace.Name = "chkShowFace";
            this.chkShowFace.UseVisualStyleBackColor = true;
            this.chkShowFace.CheckedChanged += new System.EventHandler(this.chkShowFace_CheckedChanged);

            resources.ApplyResources(this.btnOffsetBottom, "btnOffsetBottom");
            this.btnOffsetBottom.Name = "btnOffsetBottom";
            this.btnOffsetBottom.UseVisualStyleBackColor = true;
            this.btnOffsetBottom.Click += new System.EventHandler(this.btnOffsetBottom_Click);

            resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);

            resources.ApplyResources(this.chkShowCenter, "chkShowCenter");
            this.chkShowCenter.Name = "chkShowCenter";
            this.chkShowCenter.UseVisualStyleBackColor = true;
            this.chkShowCenter.CheckedChanged += new System.EventHandler(this.chkShowCenter_CheckedChanged);

            resources.ApplyResources(this.lblSourePath, "lblSourePath");
            this.lblSourePath.Name = "lblSourePath";

            resources.ApplyResources(this.btnRotateCW, "btnRotateCW");
            this.btnRotateCW.Name = "btnRotateCW";
            this.btnRotateCW.UseVisualStyleBackColor = true;
            this.btnRotateCW.Click += new System.EventHandler(this.btnRotateCW_Click);

            resources.ApplyResources(this.btnRotateCCW, "btnRotateCCW");
            this.btnRotateCCW.Name = "btnRotateCCW";
            this.btnRotateCCW.UseVisualStyleBackColor = true;
            this.btnRotateCCW.Click += new System.EventHandler(this.btnRotateCCW_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnRotateCW);
            this.Controls.Add(this.btnRotateCCW);
            this.Controls.Add(this.lblSourePath);
            this.Controls.Add(this.chkShowCenter);
            this.Controls.Add(this.chkShowFace);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnOffsetLeft);
            this.Controls.Add(this.btnOffsetRight);
            this.Controls.Add(this.btnOffsetTop);
            this.Controls.Add(this.btnOffsetBottom);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.grpResultSize);
            this.Controls.Add(this.grpSourceSize);
            this.Controls.Add(this.btnSetAsDefault);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.imgResult);
            this.Controls.Add(this.imgSource);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ImageProcessorForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImageProcessorFormFormClosing);
            this.Load += new System.EventHandler(this.ImageProcessorFormLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ImageProcessorForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ImageProcessorForm_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.imgSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgResult)).EndInit();
            this.grpSourceSize.ResumeLayout(false);
            this.grpSourceSize.PerformLayout();
            this.grpResultSize.ResumeLayout(false);
            this.grpResultSize.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.grpCropFrame.ResumeLayout(false);
            this.grpCropFrame.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numHeightRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidthRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackZoom)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.grpImageCorrection.ResumeLayout(false);
            this.grpImageCorrection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackSharpness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackContrast)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBrightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackGamma)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.grpChromakey.ResumeLayout(false);
            this.grpChromakey.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackGain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackUpperBound)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackLowerBound)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The controls held by the fields below are created and wired in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Emgu.CV.UI.ImageBox imgSource;
        private Emgu.CV.UI.ImageBox imgResult;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnSetAsDefault;
        private System.Windows.Forms.GroupBox grpSourceSize;
        private System.Windows.Forms.GroupBox grpResultSize;
        private System.Windows.Forms.Label lblSourceSize;
        private System.Windows.Forms.Label lblResultSize;
        private System.Windows.Forms.Button btnSetResultSize;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox grpCropFrame;
        private System.Windows.Forms.Button btnFrameEffectSettings;
        private System.Windows.Forms.ComboBox cbFrameEffect;
        private System.Windows.Forms.Button btnCropReset;
        private System.Windows.Forms.Label lblZoom;
        private System.Windows.Forms.CheckBox chkCropFrame;
        private System.Windows.Forms.NumericUpDown numVOffset;
        private System.Windows.Forms.NumericUpDown numHOffset;
        private System.Windows.Forms.NumericUpDown numHeightRatio;
        private System.Windows.Forms.NumericUpDown numWidthRatio;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TrackBar trackZoom;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox grpImageCorrection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar trackSharpness;
        private System.Windows.Forms.TrackBar trackContrast;
        private System.Windows.Forms.Button btnImageCorrectionReset;
        private System.Windows.Forms.TrackBar trackBrightness;
        private System.Windows.Forms.TrackBar trackGamma;
        private System.Windows.Forms.Label lblSharpnessValue;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblBrightnessValue;
        private System.Windows.Forms.Label lblGammaValue;
        private System.Windows.Forms.Label lblContrastValue;
        private System.Windows.Forms.Button btnOffsetTop;
        private System.Windows.Forms.Button btnOffsetRight;
        private System.Windows.Forms.Button btnOffsetLeft;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.CheckBox chkShowFace;
        private System.Windows.Forms.Button btnOffsetBottom;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.CheckBox chkShowCenter;
        private System.Windows.Forms.CheckBox chkGrayscale;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label lblSourePath;
        private System.Windows.Forms.Button btnRotateCW;
        private System.Windows.Forms.Button btnRotateCCW;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox grpChromakey;
        private System.Windows.Forms.CheckBox chkApplyChromakey;
        private System.Windows.Forms.Button btnChromakeyReset;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TrackBar trackGain;
        private System.Windows.Forms.TrackBar trackUpperBound;
        private System.Windows.Forms.TrackBar trackLowerBound;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.RadioButton rbChromaKey_Blue;
        private System.Windows.Forms.RadioButton rbChromaKey_Green;
        private System.Windows.Forms.Label lblGainValue;
        private System.Windows.Forms.Label lblUpperBoundValue;
        private System.Windows.Forms.Label lblLowerBoundValue;
        private System.Windows.Forms.Button btnChromaSettings;
        private System.Windows.Forms.ComboBox cmbBackground;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbUseMagicWand;

        #endregion Windows Form Designer generated code

        #region ISaveableForm Members

        /// <summary>
        /// These explicit ISaveableForm members forward window state, location and size to the
        /// form's own properties, so code holding the interface can read and restore the window
        /// placement.
        /// </summary>
        FormWindowState ISaveableForm.WindowState
        {
            get { return WindowState; }
            set { WindowState = value; }
        }

        Point ISaveableForm.Location
        {
            get { return Location; }
            set { Location = value; }
        }

        Size ISaveableForm.Size
        {
            get { return Size; }
            set { Size = value; }
        }

        #endregion ISaveableForm Members
    }
}
