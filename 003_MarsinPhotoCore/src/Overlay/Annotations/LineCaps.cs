/*
 * Provides one shared pen cap, a short crossbar at both ends of a line, for the line-based
 * annotations.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	internal static class LineCaps {

		private static readonly GraphicsPath strokePath;
		private static readonly CustomLineCap StrokeCap;

		static LineCaps() {
			strokePath = new GraphicsPath();
			// The path runs 1.5 units to each side of the line's end; GDI+ scales cap paths by the
			// pen width.
			strokePath.AddLine( -1.5f, 0, 1.5f, 0 );
			StrokeCap = new CustomLineCap( null, strokePath );
		}

		public static void SetCaps( Pen pen ) {
			pen.CustomStartCap = StrokeCap;
			pen.CustomEndCap = StrokeCap;
		}

	}

}
