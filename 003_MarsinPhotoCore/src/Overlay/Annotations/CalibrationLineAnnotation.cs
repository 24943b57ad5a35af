/*
 * A calibration line that reports itself through a callback and is then discarded, so it never
 * appears in the annotation list.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class CalibrationLineAnnotation : LineAnnotation {

		private readonly Action<CalibrationLineAnnotation> onCompleted;

		public CalibrationLineAnnotation( Action<CalibrationLineAnnotation> onCompleted ) {
			this.onCompleted = onCompleted;
		}

		public override CreationState Complete( bool force=false ) {
			base.Complete( force );
			onCompleted( this );
			// Cancel makes the controller drop this annotation after onCompleted has received it.
			return CreationState.Cancel;
		}

		protected override void DrawInternal( Graphics g, Pen pen, Converter c ) {
			LineCaps.SetCaps( pen );
			// Draws the line with stroke caps only and no measurement label.
			g.DrawLine( pen, c.PercentsToPixels( Start ), c.PercentsToPixels( End ) );
		}

	}

}
