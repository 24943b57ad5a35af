// Stand-in for the shared library's ImageProcessingOutcome: how one processing run ended.
namespace Mars.Common.Processing
{
	/// <summary>
	/// The processing window sets Ok/Cancel/Skip/CloseProcessor, the processor sets
	/// Success/NotFound/Fail/CancelPhoto, and the caller reads Success/CloseApp.
	/// </summary>
	public enum ImageProcessingOutcome
	{
		/// <summary>
		/// The processed image is accepted.
		/// </summary>
		Success = 0,

		/// <summary>
		/// No face was found in the image.
		/// </summary>
		NotFound,

		/// <summary>
		/// A face was found, but the crop does not fit inside the image.
		/// </summary>
		Fail,

		/// <summary>
		/// The user went back from the processing window.
		/// </summary>
		Cancel,

		/// <summary>
		/// The user skipped processing of this photo.
		/// </summary>
		Skip,

		/// <summary>
		/// The user cancelled the photo in the background (magic wand) step.
		/// </summary>
		CancelPhoto,

		/// <summary>
		/// The user closed the processor, which ends the application.
		/// </summary>
		CloseApp,

		Ok = Success,
		CloseProcessor = CloseApp
	}
}
