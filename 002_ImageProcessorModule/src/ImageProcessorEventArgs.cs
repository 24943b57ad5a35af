/*
 * Carries the ImageProcessor that an event concerns to the event's handlers.
 */
using System;

namespace ImageProcessorModule
{
    public class ImageProcessorEventArgs: EventArgs
    {
        public ImageProcessor ImageProcessor { get; private set; }

        public ImageProcessorEventArgs(ImageProcessor imageProcessor)
        {
            ImageProcessor = imageProcessor;
        }
    }
}
