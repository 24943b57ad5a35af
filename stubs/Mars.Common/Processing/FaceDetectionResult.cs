// Stand-in for the shared library's FaceDetectionResult: face and crop found in one frame.
using System.Drawing;

namespace Mars.Common.Processing
{
	public enum FaceDetectionState
	{
		/// <summary>
		/// Detection has not run yet (the state of a new result).
		/// </summary>
		NotDetected = 0,

		NotFound,

		Found
	}

	public class FaceDetectionResult
	{
		public FaceDetectionState State { get; set; }

		/// <summary>
		/// True when the crop rectangle reaches outside the image.
		/// </summary>
		public bool NotFit { get; set; }

		public Rectangle Crop { get; set; }

		public Rectangle Face { get; set; }

		public bool IsFaceDetected { get { return State == FaceDetectionState.Found; } }

		public FaceDetectionResult Clone()
		{
			return (FaceDetectionResult) MemberwiseClone();
		}
	}
}
