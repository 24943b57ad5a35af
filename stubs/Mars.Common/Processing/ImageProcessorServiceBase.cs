// Stand-in for the shared library's ImageProcessorServiceBase: keeps the metadata of the input
// image across processing, which returns a new image.
using System.Drawing;
using System.Drawing.Imaging;

namespace Mars.Common.Processing
{
	public abstract class ImageProcessorServiceBase
	{
		private PropertyItem[] tags = new PropertyItem[0];

		/// <summary>
		/// Remembers the metadata items (EXIF tags) of the image about to be processed.
		/// </summary>
		protected void LoadTags(Image image)
		{
			tags = image.PropertyItems;
		}

		/// <summary>
		/// Writes the remembered items, except thumbnail ones, onto the result image and returns
		/// the same result.
		/// </summary>
		protected ImageProcessorResult RestoreTags(ImageProcessorResult result)
		{
			if (result != null && result.Image != null)
			{
				try
				{
					foreach (var item in tags)
					{
						if (!ThumbnailTagsFilter.IsThumbnailTag(item))
							result.Image.SetPropertyItem(item);
					}
				}
				catch (System.NotSupportedException)
				{
					// libgdiplus takes no property items on a bitmap made in memory.
				}
			}
			tags = new PropertyItem[0];
			return result;
		}
	}
}
