// Stand-in for the shared library's ImageProcessorMode: when the processing window is shown.
namespace Mars.Common.Processing
{
	/// <summary>
	/// Stored as an int in the ProcessingWindowMode setting. The options page names the three
	/// user choices Always/Never/Necessary; the processor names the same values by behaviour.
	/// </summary>
	public enum ImageProcessorMode
	{
		/// <summary>
		/// The window is always shown.
		/// </summary>
		ManualProcessing = 0,

		/// <summary>
		/// The window is shown only when no face is found; a crop that does not fit is accepted.
		/// </summary>
		AutoProcessingPop3 = 1,

		/// <summary>
		/// The window is shown when no face is found or the crop does not fit (the default).
		/// </summary>
		AutoProcessing = 2,

		/// <summary>
		/// Processing runs, even without face detection, and never shows the window.
		/// </summary>
		StayInvisible = 3,

		/// <summary>
		/// The window is opened on a test image only to edit the settings.
		/// </summary>
		Configure = 4,

		/// <summary>
		/// The window shows a result for viewing, with only an OK button.
		/// </summary>
		Preview = 5,

		Always = ManualProcessing,
		Never = AutoProcessingPop3,
		Necessary = AutoProcessing
	}
}
