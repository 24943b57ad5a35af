/*
 * Correction kinds; Settings.Mode defaults to Normalization.
 */
namespace BackgroundCorrection
{
	public enum BackgroundCorrectionMode
	{
		Normalization,
		Whitebalance
	}
}
