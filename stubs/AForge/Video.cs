// Stand-in for the AForge.Video library: the event arguments and handlers a video source raises.
using System;
using System.Drawing;

namespace AForge.Video
{
	public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

	public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);

	public delegate void PlayingFinishedEventHandler(object sender, ReasonToFinishPlaying reason);

	public enum ReasonToFinishPlaying
	{
		/// <summary>Stop or SignalToStop was called.</summary>
		StoppedByUser,
		/// <summary>The device went away while playing (for the stand-in: its picture file).</summary>
		DeviceLost
	}

	/// <summary>
	/// The frame belongs to the source and is disposed once the handlers return; keep a clone.
	/// </summary>
	public class NewFrameEventArgs : EventArgs
	{
		public NewFrameEventArgs(Bitmap frame)
		{
			Frame = frame;
		}

		public Bitmap Frame { get; }
	}

	public class VideoSourceErrorEventArgs : EventArgs
	{
		public VideoSourceErrorEventArgs(string description, Exception error = null)
		{
			Description = description;
			Error = error;
		}

		public string Description { get; }
		public Exception Error { get; }
	}
}
