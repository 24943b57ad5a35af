/*
 * Event data carrying one new video frame bitmap.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core
{
    public class NewFrameEventArgs : EventArgs
    {
        /// <summary>
        /// New frame
        /// </summary>
        public Bitmap Frame { get; set; }
    }
}
