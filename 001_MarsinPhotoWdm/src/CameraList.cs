/*
 * Lists DirectShow video input devices as CameraInfo entries and polls their count every two
 * seconds, pushing to the base class's found and ready streams when it grows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Timers;
using AForge.Video.DirectShow;
using Mars.Common.Logging;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
	/// <summary>
	/// The device list sends no change notice, so it is polled: when the number of cameras grows,
	/// a camera has been found and is ready.
	/// </summary>
	public class CameraList : CameraListBase, IDisposable
	{
		private readonly Timer watcher = new Timer(2000);
		private int knownCount;

		public CameraList()
		{
			// The starting count is the baseline, so cameras already present are not reported as
			// found.
			knownCount = CountCameras();
			watcher.Elapsed += (s, e) => WatchCameras();
			watcher.Start();
		}

		private void WatchCameras()
		{
			// Elapsed calls can overlap on pool threads, so the lock makes the count checks run
			// one at a time.
			lock (watcher)
			{
				int count = CountCameras();
				// A drop only lowers the baseline, so when a camera is replugged the count goes 2,
				// 1, 2 and the return to 2 is reported.
				bool appeared = count > knownCount;
				knownCount = count;
				if (!appeared)
					return;

				Log.Info("Camera found");
				cameraFound.OnNext(true);
				cameraReady.OnNext(Unit.Default);
			}
		}

		private static int CountCameras()
		{
			try
			{
				return new FilterInfoCollection(FilterCategory.VideoInputDevice).Count;
			}
			catch (ApplicationException)
			{
				// A failed enumeration counts as zero cameras.
				return 0;
			}
		}

		public void Dispose()
		{
			watcher.Dispose();
		}

		public override ReadOnlyCollection<ICameraInfo> Get()
		{
			var result = new List<ICameraInfo>();

			try
			{
				var cameras = new FilterInfoCollection(FilterCategory.VideoInputDevice)
					.Cast<FilterInfo>()
					.Select(videoDevice => new CameraInfo(videoDevice));

				result.AddRange(cameras);
			}
			catch (ApplicationException ex)
			{
				Log.ErrorFormat("Error reading camera list: {0}", ex);
				result.Clear();
			}

			if (result.Count > 0)
				Log.DebugFormat("Found cameras: {0}", string.Join(", ", result.Select(e => e.Name)));
			else
				Log.Debug("No cameras found");

			return result.AsReadOnly();
		}
	}
}
