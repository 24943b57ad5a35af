/*
 * Shared UI for time-lapse capture, opened through Show.
 */
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Tlc
{
    [ServiceMeta(Shared = true)]
    public interface ITimeLapseCaptureUI : IService
    {
        void Show();
    }
}
