/*
 * Chooses the image processing service named by the ImageProcessingType setting, and falls back to
 * the one named IDImageProcessing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mars.Common.Logging;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Processing
{
    public class ImageProcessorFactory
    {
        private const string DefaultAlgorithm = "IDImageProcessing";
        private readonly IEnumerable<IImageProcessorService> services;

        public ImageProcessorFactory(IEnumerable<IImageProcessorService> services)
        {
            this.services = services;
        }

        public IImageProcessorService Create()
        {
            return services.FirstOrDefault(x => x.Name == Settings.Default.ImageProcessingType)
                   ?? services.Single(x => x.Name == DefaultAlgorithm);
        }
    }
}
