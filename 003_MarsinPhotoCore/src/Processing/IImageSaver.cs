/*
 * Writes an image under the given ProcessorContext; the result is a Maybe<string>, which is empty
 * when no path is produced.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing
{
    public interface IImageSaver : IService
    {
        Maybe<string> Save(Image image, ProcessorContext context);
    }
}
