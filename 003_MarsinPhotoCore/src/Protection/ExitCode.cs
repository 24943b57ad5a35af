/*
 * Process exit codes: zero for none and negative values for specific failures.
 */
namespace Mars.inPhoto.Core.Protection
{
	public enum ExitCode
	{
		TimeoutStartingService = -3,
		CouldNotStartService = -2,
		UnknownError = -1,
		None = 0
	}
}
