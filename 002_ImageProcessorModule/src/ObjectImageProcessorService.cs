/*
 * Exposes the object-finding algorithm as an image processor service. Each call builds a new
 * ObjectImageProcessing and hands it to ImageProcessor, with no algorithm state kept between
 * calls. ProcessImage surrounds instant processing with the base class's LoadTags and RestoreTags.
 * DetectFace copies a processor's results into a FaceDetectionResult. ResetSettings writes crop
 * and framing defaults into the shared settings.
 */
using Emgu.CV.Structure;
using Emgu.CV;
using Mars.Common.Core.Logging;
using Mars.Common.Processing;
using System.Drawing;

namespace ImageProcessorModule
{
	public class ObjectImageProcessorService : ImageProcessorServiceBase, IImageProcessorService
	{
		const string AlgorithmName = "ObjectImageProcessing";

		public string Name => AlgorithmName;

		/// <summary>
		/// Only the in-memory setting values change here; this method does not call Save.
		/// </summary>
		public void ResetSettings()
		{
			Properties.Settings.Default.WidthRatio = 1;
			Properties.Settings.Default.HeightRatio = 1;
			Properties.Settings.Default.HorizontalOffsetV2 = 50;
			Properties.Settings.Default.VerticalOffsetV2 = 50;
            Properties.Settings.Default.ZoomV2 = 80;
		}

		public void Configure()
		{
		    ImageProcessor.Configure(CreateAlgorythm());
		}

		public ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool isLockedMode)
		{
		    LoadTags(image);
            var result = ImageProcessor.InstantProcessImage(image, sourceFile, mode, CreateAlgorythm(), isLockedMode);
		    return RestoreTags(result);
		}


        public FaceDetectionResult DetectFace(Bitmap image)
        {
			var result = new FaceDetectionResult();

            // The processor is disposed when the block ends, so every needed value is copied into
            // result inside it.
            using (var proc = new ImageProcessor(image, CreateAlgorythm()))
            {
                result.State = proc.NotFound ? FaceDetectionState.NotFound : FaceDetectionState.Found;
                result.NotFit = proc.NotFit;
                result.Crop = proc.CropRectangle;
                result.Face = proc.FaceRectangle;
            }

			return result;
        }

        static ObjectImageProcessing CreateAlgorythm()
		{
			return new ObjectImageProcessing();
        }

        public override string ToString()
        {
            return Properties.Resources.ObjectImageProcessing_Description;
        }



    }
}
