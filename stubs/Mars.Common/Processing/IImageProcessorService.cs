// Stand-in for the shared library's IImageProcessorService: one selectable processing algorithm.
using System.Drawing;

namespace Mars.Common.Processing
{
	public interface IImageProcessorService
	{
		/// <summary>
		/// Stable name saved in settings to pick the algorithm; ToString gives the display text.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Puts the algorithm's own settings back to their defaults.
		/// </summary>
		void ResetSettings();

		/// <summary>
		/// Opens the processing window to edit the settings.
		/// </summary>
		void Configure();

		ImageProcessorResult ProcessImage(Bitmap image, string sourceFile, ImageProcessorMode mode, bool isLockedMode);

		FaceDetectionResult DetectFace(Bitmap image);
	}
}
