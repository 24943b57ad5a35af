/*
 * Outcome of a capture; besides success and failure, CloseApp is a third, separate result.
 */
namespace Mars.inPhoto.Core.Processing
{
    public enum CaptureResult
    {
        Success,
        Fail,
        CloseApp
    }
}
