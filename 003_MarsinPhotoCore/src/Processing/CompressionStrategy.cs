/*
 * Picks how pictures are compressed from the current settings, and builds a new strategy on each
 * call.
 */
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Processing
{
    static class CompressionStrategy
    {
        static internal IImageCompressionStrategy GetCurrent()
        {
            IImageCompressionStrategy strategy;
            if (Properties.Settings.Default.LimitImageSize)
            {
                // The size limit setting is already in bytes (the default 4194304 is 4 MB).
                var limit = Properties.Settings.Default.ImageSizeLimit;
                // With a size limit, the adaptive strategy gets the maximum compression, the usual
                // compression and the byte limit.
                strategy = new AdaptiveImageCompressionStrategy(
                    Properties.Settings.Default.MaxImageCompression,
                    Properties.Settings.Default.ImageCompression,
                    limit);
            }
            else                
            {
                // Without a limit, the usual compression is used as a constant.
                strategy = new ConstImageCompressionStrategy(
                    Properties.Settings.Default.ImageCompression);
            }
            return strategy;
        }
    }
}
