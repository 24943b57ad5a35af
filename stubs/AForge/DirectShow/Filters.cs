// Stand-in for the AForge.Video.DirectShow library: lists the cameras of this machine.
//
// There are no capture devices here, so picture files play their part: every .jpg, .jpeg, .png
// or .bmp file in the folder named by the environment variable MARS_CAMERA_DIR is one camera,
// named after the file (without extension); the file's full path is its moniker string. With
// the variable unset there are no cameras; a folder that does not exist is an enumeration error.
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace AForge.Video.DirectShow
{
	public static class FilterCategory
	{
		/// <summary>The DirectShow category of video capture sources.</summary>
		public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
	}

	public class FilterInfo
	{
		internal FilterInfo(string monikerString)
		{
			MonikerString = monikerString;
			Name = Path.GetFileNameWithoutExtension(monikerString);
		}

		public string Name { get; }
		public string MonikerString { get; }

		/// <summary>
		/// Throws IOException when the device is gone. A real filter is a COM object the caller
		/// releases with Marshal.ReleaseComObject, which throws ArgumentException on any other
		/// object under Mono; the stand-in has no filter object, so it returns null.
		/// </summary>
		public static object CreateFilter(string filterMoniker)
		{
			if (!File.Exists(filterMoniker))
				throw new FileNotFoundException("Video device not found.", filterMoniker);

			return null;
		}
	}

	public class FilterInfoCollection : ReadOnlyCollectionBase
	{
		private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".png", ".bmp" };

		/// <summary>Throws ApplicationException when the devices cannot be enumerated.</summary>
		public FilterInfoCollection(Guid category)
		{
			string folder = Environment.GetEnvironmentVariable("MARS_CAMERA_DIR");
			if (category != FilterCategory.VideoInputDevice || string.IsNullOrEmpty(folder))
				return;

			if (!Directory.Exists(folder))
				throw new ApplicationException($"Camera folder '{folder}' (MARS_CAMERA_DIR) does not exist.");

			var files = Directory.GetFiles(folder)
				.Where(file => PictureExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
				.OrderBy(file => file, StringComparer.OrdinalIgnoreCase);

			foreach (string file in files)
				InnerList.Add(new FilterInfo(Path.GetFullPath(file)));
		}
	}
}
