/*
 * Converts annotation geometry between percents of the overlay's measured side, screen pixels and
 * calibrated units. The calibration and bounds are fetched through delegates on every call, so the
 * results always follow the current calibration and overlay rectangle.
 */
using System;
using System.Drawing;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class Converter {

		private readonly Func<Calibration> getCalibration;
		private readonly Func<Rectangle> getBounds;

		/// <summary>
		/// Leaves both delegates null, so every method throws until this is replaced by a converter
		/// built with the other constructor.
		/// </summary>
		public Converter() { }

		public Converter( Func<Calibration> getCalibration, Func<Rectangle> getBounds ) {
			this.getCalibration = getCalibration;
			this.getBounds = getBounds;
		}

		#region Convert method

		public PointF PercentsToPixels( PointF location ) {
			return location.PercentsToPixels( getBounds(), getCalibration().Measure );
		}

		public SizeF PercentsToPixels( SizeF size ) {
			return size.PercentsToPixels( getBounds(), getCalibration().Measure );
		}

		public PointF PixelsToPercents( PointF location ) {
			return location.PixelsToPercents( getBounds(), getCalibration().Measure );
		}

		public SizeF PixelsToPercents( SizeF size ) {
			return size.PixelsToPercents( getBounds(), getCalibration().Measure );
		}

		public PointF PixelsToUnits( PointF location ) {
			return getCalibration().PixelsToUnits( getBounds(), location );
		}

		public SizeF PixelsToUnits( SizeF size ) {
			return getCalibration().PixelsToUnits( getBounds(), size );
		}
		#endregion

		/// <summary>
		/// return how much pixels are in 1 unit (e.g. mm).
		/// </summary>
		public float GetUnitPixels() {
			return getCalibration().GetUnitPixels( getBounds() );
		}

		public String Format( float value, int dimensions=1 ) {
			return getCalibration().Format( value, dimensions );
		}

		/// <summary>
		/// Rectangle.Contains includes the left and top edges but not the right and bottom ones.
		/// </summary>
		public bool IsInBounds( Point point ) {
			return getBounds().Contains( point );
		}

		/// <summary>
		/// The shrunken rectangle keeps the clamped point at least one pixel inside the edge; for
		/// example, (0,0,100,80) becomes (1,1,98,78) before LimitVector runs.
		/// </summary>
		public PointF LimitByBounds( PointF start, Point p2 ) {
			Rectangle bounds = getBounds();
			bounds.Inflate( -1, -1 );
			return bounds.LimitVector( start, p2 );
		}

	}

}
