/*
 * A disposable camera source with start, stop and pause that reports new frames, and the start and
 * finish of playing, through events.
 */
using System;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
    public interface ICamera : IDisposable
    {
        string ID { get; }
        string DisplayName { get; }
        bool IsRunning { get; }

        event EventHandler<NewFrameEventArgs> NewFrame;
        event EventHandler<PlayingStartedEventArgs> PlayingStarted;
        event EventHandler<PlayingFinishedEventArgs> PlayingFinished;

        void Start();
        void Stop();
        /// <summary>
        /// Pause takes a flag instead of separate pause and resume calls.
        /// </summary>
        void Pause(bool pause);
    }
}
