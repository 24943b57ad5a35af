// Stand-in for the AForge.Video.DirectShow library: a capture device playing one picture file.
//
// While running, a background thread sends the picture, drawn at the chosen video resolution, as
// a frame about FramesPerSecond times a second, and on a trigger sends it once on the still
// (snapshot) pin at the picture's own size. Deleting the file is unplugging the camera.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace AForge.Video.DirectShow
{
	public class VideoCaptureDevice
	{
		private const int FramesPerSecond = 12;
		private const int FrameBitCount = 24;

		/// <summary>Video modes a common webcam offers; the picture is fitted into them.</summary>
		private static readonly Size[] VideoFrameSizes = { new Size(640, 480), new Size(1280, 720) };

		private VideoCapabilities[] videoCapabilities;
		private VideoCapabilities[] snapshotCapabilities;
		private Thread thread;
		private ManualResetEvent stopEvent;
		private int framesReceived;
		private int snapshotRequested;

		public VideoCaptureDevice(string deviceMoniker)
		{
			Source = deviceMoniker;
		}

		public string Source { get; }

		public VideoCapabilities VideoResolution { get; set; }
		public VideoCapabilities SnapshotResolution { get; set; }
		public bool ProvideSnapshots { get; set; }

		/// <summary>Bits per pixel of the frames sent; 0 until the first frame.</summary>
		public int BitCount { get; private set; }

		/// <summary>Frames sent since Start.</summary>
		public int FramesReceived => framesReceived;

		/// <summary>The picture that failed to decode, for the error report; null otherwise.</summary>
		public byte[] LastErrorBuffer { get; private set; }

		public bool IsRunning => thread != null && thread.IsAlive;

		/// <summary>Empty while the device is gone.</summary>
		public VideoCapabilities[] VideoCapabilities
		{
			get
			{
				ReadCapabilities();
				return videoCapabilities ?? new VideoCapabilities[0];
			}
		}

		/// <summary>The picture's own size; empty while the device is gone.</summary>
		public VideoCapabilities[] SnapshotCapabilities
		{
			get
			{
				ReadCapabilities();
				return snapshotCapabilities ?? new VideoCapabilities[0];
			}
		}

		public event NewFrameEventHandler NewFrame;
		public event NewFrameEventHandler SnapshotFrame;
		public event VideoSourceErrorEventHandler VideoSourceError;
		/// <summary>Raised on the device thread when playing ends: stopped, or the picture file gone.</summary>
		public event PlayingFinishedEventHandler PlayingFinished;

		private void ReadCapabilities()
		{
			if (videoCapabilities != null || !File.Exists(Source))
				return;

			// A file that is not a picture offers nothing; playing it reports the error.
			Size pictureSize;
			try
			{
				using (var stream = File.OpenRead(Source))
				using (var picture = Image.FromStream(stream, false, false))
					pictureSize = picture.Size;
			}
			catch (Exception ex) when (ex is ArgumentException || ex is IOException)
			{
				return;
			}

			snapshotCapabilities = new[] { new VideoCapabilities(pictureSize, FrameBitCount, 0) };
			videoCapabilities = VideoFrameSizes
				.Select(size => new VideoCapabilities(size, FrameBitCount, FramesPerSecond))
				.ToArray();
		}

		public void Start()
		{
			if (IsRunning)
				return;

			framesReceived = 0;
			snapshotRequested = 0;
			stopEvent = new ManualResetEvent(false);
			thread = new Thread(WorkerThread) { Name = "Camera " + Source, IsBackground = true };
			thread.Start(stopEvent);
		}

		public void SignalToStop()
		{
			stopEvent?.Set();
		}

		/// <summary>Does not wait when called from a device event handler.</summary>
		public void WaitForStop()
		{
			if (thread == null || thread == Thread.CurrentThread)
				return;

			thread.Join();
			thread = null;
		}

		public void Stop()
		{
			SignalToStop();
			WaitForStop();
		}

		/// <summary>Sends one snapshot frame with the next video frame, if snapshots are on.</summary>
		public void SimulateTrigger()
		{
			Interlocked.Exchange(ref snapshotRequested, 1);
		}

		public void DisplayPropertyPage(IntPtr parentWindow)
		{
			var size = (VideoResolution ?? VideoCapabilities.FirstOrDefault())?.FrameSize;
			using (var form = new Form())
			{
				form.Text = Path.GetFileNameWithoutExtension(Source) + " Properties";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(420, 80);
				form.Controls.Add(new Label
				{
					Dock = DockStyle.Fill,
					Padding = new Padding(8),
					Text = $"Picture file: {Source}\r\nFrame size: {size?.Width}x{size?.Height}"
				});
				form.ShowDialog(Control.FromHandle(parentWindow));
			}
		}

		private void WorkerThread(object state)
		{
			var stop = (WaitHandle)state;
			Bitmap picture = null;
			var reason = ReasonToFinishPlaying.StoppedByUser;
			try
			{
				do
				{
					if (!File.Exists(Source))
					{
						reason = ReasonToFinishPlaying.DeviceLost;
						return;
					}

					if (picture == null)
						picture = Decode(File.ReadAllBytes(Source));

					Send(NewFrame, picture, VideoResolution ?? VideoCapabilities.FirstOrDefault());
					Interlocked.Increment(ref framesReceived);

					if (Interlocked.Exchange(ref snapshotRequested, 0) == 1 && ProvideSnapshots)
						Send(SnapshotFrame, picture, SnapshotResolution ?? SnapshotCapabilities.FirstOrDefault());
				}
				while (!stop.WaitOne(1000 / FramesPerSecond));
			}
			catch (Exception ex)
			{
				VideoSourceError?.Invoke(this, new VideoSourceErrorEventArgs(ex.Message, ex));
			}
			finally
			{
				picture?.Dispose();
				// Every end of playing is reported, a stop asked for as well as a lost device.
				PlayingFinished?.Invoke(this, reason);
			}
		}

		private Bitmap Decode(byte[] data)
		{
			try
			{
				using (var stream = new MemoryStream(data))
				using (var image = Image.FromStream(stream))
					return new Bitmap(image);
			}
			catch (ArgumentException)
			{
				LastErrorBuffer = data;
				throw;
			}
		}

		private void Send(NewFrameEventHandler handler, Bitmap picture, VideoCapabilities format)
		{
			Size size = format?.FrameSize ?? picture.Size;
			using (var frame = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb))
			{
				// Device frames come at the screen resolution; libgdiplus would give a new bitmap none.
				frame.SetResolution(96, 96);
				// The picture keeps its proportions, centred on black, as a camera does not stretch.
				var scale = Math.Min((float)size.Width / picture.Width, (float)size.Height / picture.Height);
				int width = (int)(picture.Width * scale), height = (int)(picture.Height * scale);
				using (var graphics = Graphics.FromImage(frame))
					graphics.DrawImage(picture, (size.Width - width) / 2, (size.Height - height) / 2, width, height);

				BitCount = Image.GetPixelFormatSize(frame.PixelFormat);
				handler?.Invoke(this, new NewFrameEventArgs(frame));
			}
		}
	}
}
