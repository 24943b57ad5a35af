/*
 * Reports whether a capture result equals Success, as an extension method.
 */
namespace Mars.inPhoto.Core.Processing
{
    public static class CaptureResultExtensions
    {
        public static bool IsSuccessful(this CaptureResult result)
        {
            return result == CaptureResult.Success;
        }
    }
}
