// Stand-in for the shared library's Size and Rectangle extension methods.
using System;
using System.Drawing;

namespace Mars.Common.Tools
{
	public static class GeometryExtensions
	{
		public static Size Scale(this Size size, double scale)
		{
			return new Size((int) Math.Round(size.Width * scale), (int) Math.Round(size.Height * scale));
		}

		/// <summary>
		/// Scales position and size alike, as when the image under the rectangle is resized.
		/// </summary>
		public static Rectangle Scale(this Rectangle rectangle, double scale)
		{
			return new Rectangle(
				(int) Math.Round(rectangle.X * scale), (int) Math.Round(rectangle.Y * scale),
				(int) Math.Round(rectangle.Width * scale), (int) Math.Round(rectangle.Height * scale));
		}

		public static long Area(this Size size)
		{
			return (long) size.Width * size.Height;
		}

		public static long Area(this Rectangle rectangle)
		{
			return (long) rectangle.Width * rectangle.Height;
		}

		/// <summary>
		/// "640x480"; an empty size gives "empty", or throws when throwIfEmpty is set.
		/// </summary>
		public static string Format(this Size size, bool throwIfEmpty = false)
		{
			if (size.IsEmpty)
			{
				if (throwIfEmpty)
					throw new ArgumentException("Size is empty", "size");
				return "empty";
			}
			return size.Width + "x" + size.Height;
		}
	}
}
