/*
 * Event data for playback start; it carries no values.
 */
using System;

namespace Mars.inPhoto.Core
{
    public class PlayingStartedEventArgs : EventArgs
    {
    }
}
