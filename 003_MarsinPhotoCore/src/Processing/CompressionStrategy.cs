using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Processing
{
    static class CompressionStrategy
    {
        static internal IImageCompressionStrategy GetCurrent()
        {
            IImageCompressionStrategy strategy;
            // With limiting on, compression adapts between the normal and maximum levels to stay
            // under the byte limit; otherwise one fixed level is always used.
            if (Properties.Settings.Default.LimitImageSize)
            {
                // The size limit setting is multiplied by 1024, so 200 becomes 204800.
                var limit = Properties.Settings.Default.ImageSizeLimit*1024;
                strategy = new AdaptiveImageCompressionStrategy(
                    Properties.Settings.Default.MaxImageCompression,
                    Properties.Settings.Default.ImageCompression,
                    limit);
            }
            else                
            {
                strategy = new ConstImageCompressionStrategy(
                    Properties.Settings.Default.ImageCompression);
            }
            return strategy;
        }
    }
}
