/*
 * A target that takes the finished capture through the ProcessorContext passed to Receive.
 */
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing
{
    [ServiceMeta(RegisterSelf = true)]
    public interface ICaptureDestination : IService
    {
        void Receive(ProcessorContext context);
    }
}
