/*
 * A circle stored as a center and a border point in percent coordinates. Create and ExtendTo also
 * set the base Start and End, so Bounds spans from the center to the border, and the labels are
 * centered inside that rectangle. Each draw measures the radius in pixels, derives the perimeter
 * and area from it, and keeps the combined text for ToString.
 */
using System;
using System.Drawing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class CircleAnnotation : Annotation {

		private string measures;

		#region Fields

		public PointF Center { get; set; }

		public PointF Border { get; set; }

		#endregion

		public CircleAnnotation() { }

		public CircleAnnotation( PointF center, PointF border ) {
			Center = center;
			Border = border;
		}

		protected override string Type {
			get { return "Circle"; }
		}

		protected override string Measures {
			get { return measures; }
		}

		#region Drawing

		/// <summary>
		/// Both points start at the press point, giving a radius of zero until the first ExtendTo.
		/// </summary>
		public override void Create( PointF start ) {
			base.Create( start );
			Center = Border = start;
		}

		public override void ExtendTo( PointF point ) {
			base.ExtendTo( point );
			Border = point;
		}

		/// <summary>
		/// The points are converted to pixels first, so the radius is an on-screen length; for
		/// example, a center at (100,100) and a border at (130,140) give 50.
		/// </summary>
		internal float GetRadius( Converter c ) {
			PointF center = c.PercentsToPixels( Center );
			PointF border = c.PercentsToPixels( Border );
			var vector = new System.Windows.Vector(
				border.X - center.X,
				border.Y - center.Y
			);
			return (float) vector.Length;
		}

		internal float GetPerimeter( Converter c ) {
			return (float) ( GetRadius( c ) * 2 * Math.PI );
		}

		/// <summary>
		/// Area is in square pixels; AreaPixelsToUnits later divides it by the square of the pixels
		/// per unit.
		/// </summary>
		internal float GetArea( Converter c ) {
			return (float) ( GetRadius( c ) * GetRadius( c ) * Math.PI );
		}

		protected override void DrawCreating( Graphics g, Converter c ) {
			// A dashed pen marks a circle still being created; CreatePen also colors it red until
			// the circle is frozen.
			using ( Pen pen = CreatePen( dashed: true ) ) {
				DrawInternal( g, c, pen );
			}
		}

		protected override void DrawFrozen( Graphics g, Converter c ) {
			using ( Pen pen = CreatePen() ) {
				DrawInternal( g, c, pen );
			}
		}

		private void DrawInternal( Graphics g, Converter c, Pen pen ) {
			PointF center = c.PercentsToPixels( Center );
			float radius = GetRadius( c );
			g.DrawEllipse(
				pen,
				center.X - radius,
				center.Y - radius,
				radius + radius,
				radius + radius
			);
			// Radius and perimeter are converted as lengths and the area as a square measure; for
			// example, a radius of 10 px is 62.83 px around and 314.16 px² in area.
			String r = "R=" + c.Format( radius.PixelsToUnits( c ) );
			String p = "P=" + c.Format( GetPerimeter( c ).PixelsToUnits( c ) );
			String s = "S=" + c.Format( GetArea( c ).AreaPixelsToUnits( c ), dimensions: 2 );
			measures = r + " " + p + ", " + s;
			DrawStrings( g, c, r, s, p );
		}
		#endregion

	}

}
