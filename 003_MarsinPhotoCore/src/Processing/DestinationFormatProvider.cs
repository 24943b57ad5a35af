/*
 * Returns the destination format by indexing the converter's format table with the
 * DestinationFormat setting.
 */
using Mars.Common;

namespace Mars.inPhoto.Core.Processing
{
    [ServiceMeta(RegisterSelf = true, Shared = true)]
    public class DestinationFormatProvider: IService
    {
        public ImageFormatConverter.ImageFormatInfo Get()
        {
            return ImageFormatConverter.Infos[Properties.Settings.Default.DestinationFormat];
        }
    }
}
