// Stand-in for the shared library's ResizingUtils: fitting one size into another.
using System;
using System.Drawing;

namespace Mars.Common.Tools
{
	public static class ResizingUtils
	{
		/// <summary>
		/// The largest scale at which source still fits inside bounds, keeping the aspect ratio.
		/// Example: 400x300 into 200x200 gives 0.5.
		/// </summary>
		public static double CalcScale(this Size source, Size bounds)
		{
			if (source.Width <= 0 || source.Height <= 0)
				throw new ArgumentException("Source size is empty", "source");
			return Math.Min((double) bounds.Width / source.Width, (double) bounds.Height / source.Height);
		}

		/// <summary>
		/// True when size fits inside bounds (neither side is larger).
		/// </summary>
		public static bool FillsIn(this Size size, Size bounds)
		{
			return size.Width <= bounds.Width && size.Height <= bounds.Height;
		}

		/// <summary>
		/// The rectangle that source takes when scaled to fit bounds and centred in them.
		/// Example: 400x300 into 200x200 gives (0,25,200,150).
		/// </summary>
		public static Rectangle StretchTo(this Size source, Size bounds)
		{
			var size = source.Scale(source.CalcScale(bounds));
			return new Rectangle((bounds.Width - size.Width) / 2, (bounds.Height - size.Height) / 2, size.Width, size.Height);
		}
	}
}
