// Stand-in for the shared library's ColorUtils.
using System;
using System.Drawing;

namespace Mars.Common.Tools
{
	public static class ColorUtils
	{
		/// <summary>
		/// Multiplies the colour's alpha by factor (0..1): SetAlpha(1) keeps it, 0.5 halves it.
		/// </summary>
		public static Color SetAlpha(this Color color, double factor)
		{
			var alpha = (int) Math.Round(color.A * Math.Max(0, Math.Min(1, factor)));
			return Color.FromArgb(alpha, color);
		}
	}
}
