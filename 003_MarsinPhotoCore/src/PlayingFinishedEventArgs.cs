/*
 * Event data for finished playback, with an optional exception in Error.
 */
using System;

namespace Mars.inPhoto.Core
{
    public class PlayingFinishedEventArgs : EventArgs
    {
        public Exception Error { get; set; }
    }
}
