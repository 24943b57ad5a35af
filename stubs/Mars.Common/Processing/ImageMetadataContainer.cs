// Stand-in for the shared library's ImageMetadataContainer: carries the metadata of an image file
// over to another file (e.g. after a format conversion).
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.Common.Logging;

namespace Mars.Common.Processing
{
	public class ImageMetadataContainer
	{
		private PropertyItem[] tags = new PropertyItem[0];

		public void LoadTags(string fileName)
		{
			using (var stream = File.OpenRead(fileName))
			using (var image = Image.FromStream(stream, false, false))
			{
				tags = image.PropertyItems;
			}
		}

		/// <summary>
		/// Rewrites fileName in its own format with the loaded items added; thumbnail items are
		/// left out. A format that cannot hold them keeps the file unchanged.
		/// </summary>
		public void RestoreTags(string fileName, string sourceFileName)
		{
			if (tags.Length == 0)
				return;
			var bytes = File.ReadAllBytes(fileName);
			using (var image = Image.FromStream(new MemoryStream(bytes)))
			{
				var format = image.RawFormat;
				try
				{
					foreach (var item in tags)
					{
						if (!ThumbnailTagsFilter.IsThumbnailTag(item))
							image.SetPropertyItem(item);
					}
				}
				catch (System.ArgumentException ex)
				{
					Log.WarnFormat("Metadata of {0} cannot be written to {1}: {2}", sourceFileName, fileName, ex.Message);
					return;
				}
				image.Save(fileName, format);
			}
		}
	}
}
