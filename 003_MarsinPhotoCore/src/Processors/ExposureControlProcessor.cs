/*
 * Paints the over- and under-exposed areas of the preview in warning colors. The preview is copied
 * once as HLS and once as BGR. Masks built from the lightness channel mark the pixels to recolor
 * in the BGR copy, and that copy becomes the new preview.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class ExposureControlProcessor : ProcessorBase
    {
        #region Overrides of ProcessorBase
        /// <summary>
        /// Thresholds and colors are read once, when the type is first used, so later changes to
        /// the settings are not seen.
        /// </summary>
        static private readonly float minLightness = Properties.Settings.Default.ZebraMinLightness;
        static private readonly Color underExpositionColor = Properties.Settings.Default.ZebraUnderExpositionColor;
        static private readonly float maxLightness = Properties.Settings.Default.ZebraMaxLightness;
        static private readonly Color overExpositionColor= Properties.Settings.Default.ZebraOverExpositionColor;
        public override void Process(Processing.ProcessorContext context)
        {
            using (var hls = new Image<Hls, byte>(context.Preview))
            {
                using (var bgr = new Image<Bgr, byte>(context.Preview))
                {
                    var lightness = hls[1];
                    
                    // Pixels at or below min-1 pass the inverted threshold; with a minimum of 20,
                    // values 0 through 19 are marked.
                    var underExposition = lightness.ThresholdBinaryInv(new Gray(minLightness-1), new Gray(255));

                    // With a maximum of 235 the threshold is 234, so values 235 to 255 are marked.
                    var overExposition = lightness.ThresholdBinary(new Gray(maxLightness-1), new Gray(255));

                    bgr.SetValue(new Bgr(underExpositionColor),underExposition);
                    bgr.SetValue(new Bgr(overExpositionColor),overExposition);
                    lightness.Dispose();
                    underExposition.Dispose();
                    overExposition.Dispose();

                    // A copy of its own, as the image and its pixels go at the end of the block.
                    context.Preview = bgr.ToBitmap();
                }
            }
        }

        #endregion
    }
}
