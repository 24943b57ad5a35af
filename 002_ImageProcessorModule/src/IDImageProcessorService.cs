/*
 * Exposes the face-based image processor as a service. Every operation builds a fresh
 * IDImageProcessing algorithm and hands it to ImageProcessor. The operations are configuring it,
 * processing an image in one step, and building a processor whose detection results are copied
 * into a FaceDetectionResult.
 */
using System.Drawing;
using Mars.Common.Processing;

namespace ImageProcessorModule
{
    public class IDImageProcessorService: ImageProcessorServiceBase, IImageProcessorService
    {
        public const string AlgorithmName = "IDImageProcessing";

        public string Name => AlgorithmName;

        public void ResetSettings()
        {
            // Restores defaults: a 3:4 width-to-height ratio plus the offset and zoom values.
            Properties.Settings.Default.WidthRatio = 3;
            Properties.Settings.Default.HeightRatio = 4;
            Properties.Settings.Default.HorizontalOffsetV2 = 50;
            Properties.Settings.Default.VerticalOffsetV2 = 40;
            Properties.Settings.Default.ZoomV2 = 40;            
        }

        public void Configure()
        {
            ImageProcessor.Configure(CreateAlgorythm());
        }

        public ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool isLockedMode)
        {
            // LoadTags runs on the input before processing, and RestoreTags is applied to the
            // result afterwards, so the call stays between the two.
            LoadTags(image);
            var res = ImageProcessor.InstantProcessImage(image, sourceFile, mode, CreateAlgorythm(), isLockedMode);
            return RestoreTags(res);
        }

        public FaceDetectionResult DetectFace(Bitmap image)
        {
            var res = new FaceDetectionResult();
            // All results are copied out while the processor is alive, because it is disposed when
            // the block ends.
            using (var processor = new ImageProcessor(image, CreateAlgorythm()))
            {
                // NotFound alone decides the state; NotFit is reported separately, so a found face
                // may still not fit.
                res.State = processor.NotFound ? FaceDetectionState.NotFound : FaceDetectionState.Found;
                res.NotFit = processor.NotFit;
                res.Crop = processor.CropRectangle;
                res.Face = processor.FaceRectangle;
            }
            return res;
        }

        private static IDImageProcessing CreateAlgorythm()
        {
            return new IDImageProcessing();
        }

        public override string ToString()
        {
            return Properties.Resources.IDImageProcessing_Description;
        }
    }
}
