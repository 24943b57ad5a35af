/*
 * Extension methods that do the actual conversions. Both axes are scaled by a single measured
 * side, so shapes and angles keep their proportions. Points are shifted by the bounds origin and
 * sizes are not, and the scalar helpers pass through the Width of a size for that reason.
 */
using System.Drawing;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public static class ConvertionExtensions {

		/// <summary>
		/// Passing the value as a width converts it as a length, so the bounds offset used for
		/// points is not added.
		/// </summary>
		public static float PercentsToUnits( this float value, Converter c ) {
			SizeF pixels = c.PercentsToPixels( new SizeF( value, 0 ) );
			return c.PixelsToUnits( pixels ).Width;
		}
		
		/// <summary>
		/// Example: side 500 and bounds starting at (20,10) map (0.1,0.2) to (70,110);
		/// PixelsToPercents maps it back.
		/// </summary>
		public static PointF PercentsToPixels( this PointF location, Rectangle bounds, Measure measure ) {
			int side = measure.GetMeasuredSide( bounds.Size );
			return new PointF(
				location.X * side + bounds.Left,
				location.Y * side + bounds.Top
			);
		}

		public static SizeF PercentsToPixels( this SizeF size, Rectangle bounds, Measure measure ) {
			int side = measure.GetMeasuredSide( bounds.Size );
			return new SizeF(
				size.Width * side,
				size.Height* side
			);
		}

		public static PointF PixelsToPercents( this PointF location, Rectangle bounds, Measure measure ) {
			int side = measure.GetMeasuredSide( bounds.Size );
			return new PointF(
                ( location.X - bounds.Left ) / side,
                ( location.Y - bounds.Top ) / side
			);
		}

		public static SizeF PixelsToPercents( this SizeF size, Rectangle bounds, Measure measure ) {
			int side = measure.GetMeasuredSide( bounds.Size );
			return new SizeF(
				size.Width / side,
				size.Height / side
			);
		}

		/// <summary>
		/// The location receives the bounds offset and the size does not, so the rectangle keeps
		/// its size in pixels.
		/// </summary>
		public static RectangleF PercentsToPixels( this RectangleF rect, Converter c ) {
			return new RectangleF(
				c.PercentsToPixels( rect.Location ),
				c.PercentsToPixels( rect.Size )
			);
		}

		public static RectangleF PixelsToUnits( this RectangleF rect, Converter c ) {
			return new RectangleF(
				c.PixelsToUnits( rect.Location ),
				c.PixelsToUnits( rect.Size )
			);
		}

		public static float PixelsToUnits( this float value, Converter c ) {
			return c.PixelsToUnits( new SizeF( value, 0 ) ).Width;
		}

		/// <summary>
		/// Example: 4 pixels per unit gives 16 square pixels per square unit, so 314.16 becomes
		/// 19.63.
		/// </summary>
		public static float AreaPixelsToUnits( this float value, Converter c ) {
			float unitPixels = c.GetUnitPixels();
			float unitPixelsSquare = unitPixels * unitPixels;
			return value / unitPixelsSquare;
		}

	}

}
