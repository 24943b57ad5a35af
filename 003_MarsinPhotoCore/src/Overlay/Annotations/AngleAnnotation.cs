/*
 * Measures the angle at the middle of three points. Complete keeps the annotation in creation
 * until exactly three points exist, and every draw recomputes the label text that Measures then
 * reports.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class AngleAnnotation : MultiPointAnnotation {

		/// <summary>
		/// Label text from the last DrawInternal call; it stays null until the first draw, so
		/// ToString shows an empty measurement before then.
		/// </summary>
		private string measures;

		#region ctor
		public AngleAnnotation() { }

		public AngleAnnotation( PointF start, PointF middle, PointF end )
			: base( new [] { start, middle, end } ) 
		{ }
		#endregion

		protected override string Type {
			get { return "Angle"; }
		}

		protected override string Measures {
			get { return measures; }
		}

		public float Angle {
			get { return GetAngle(); }
		}

		/// <summary>
		/// A frozen annotation is already finished. Otherwise two points give Continue, and the
		/// controller keeps the annotation for the next drag; three points pass to base.Complete.
		/// </summary>
		public override CreationState Complete( bool force=false ) {
			if ( State != State.Frozen ) {
				if ( Points.Count() != 3 ) {
					return CreationState.Continue;
				}
				return base.Complete( force: true );
			}
			return CreationState.Complete;
		}

		/// <summary>
		/// Both percent axes are scaled by the same side, so this angle matches the one on screen.
		/// AngleBetween returns signed degrees, so Abs keeps the result from 0 to 180; for example,
		/// -90 becomes 90.
		/// </summary>
		private float GetAngle() {
			if ( Points.Count() < 3 ) {
				return 0;
			}
			PointF[] p = Points.ToArray();
			var v1 = MathUtils.ToVector( p[1], p[0] );
			var v2 = MathUtils.ToVector( p[1], p[2] );
			var angle = System.Windows.Vector.AngleBetween( v2, v1 );
			return (float) Math.Abs( angle );
		}

		internal PointF GetTextLocation( PointF[] points ) {
			if ( points.Length != 1 ) {
				return points[1];
			}
			return points[0];
		}

		protected override void DrawInternal( Graphics g, Pen pen, Converter c ) {
			PointF[] points = Points.Select( c.PercentsToPixels ).ToArray();
			if ( points.Length < 2 ) {
				return;
			}

			LineCaps.SetCaps( pen );
			g.DrawLines( pen, points );

			measures = String.Format( "A={0}", Angle );
			PointF location = GetTextLocation( points );
			// With a zero-size rectangle, DrawString centers the label on the vertex itself.
			RectangleF bounds = new RectangleF( location, SizeF.Empty );
			DrawString( g, measures, bounds );
		}
		
	}

}
