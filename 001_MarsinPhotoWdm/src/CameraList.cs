using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AForge.Video.DirectShow;
using Mars.Common.Logging;
using Mars.inPhoto.Core;

namespace Mars.inPhoto.Wdm
{
	public class CameraList : CameraListBase
	{
		/// <summary>
		/// Never throws on enumeration failure: an ApplicationException is logged and an empty list
		/// is returned.
		/// </summary>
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
				// Clears any partial result so callers see either all cameras or none.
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
