/*
 * Result of checking activation data: None, Ok, or which part of the data is invalid.
 */
namespace Mars.inPhoto.Core.Protection
{
	internal enum CheckActivationDataResult
	{
		None,
		Ok,
		InvalidSerialNumber,
		InvalidActivationCode,
		InvalidAuthenticationCode,
		InvalidHardwareId
	}
}
