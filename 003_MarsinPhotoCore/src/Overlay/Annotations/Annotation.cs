using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mars.inPhoto.Core.Overlay.Annotations {
	
	/// <summary>
	/// Base for overlay shapes. Coordinates are kept as fractions of the measured side, not pixels,
	/// so shapes follow resizes and calibration changes.
	/// </summary>
	public abstract class Annotation {

		public enum CreationState {
			/// <summary>Annotation must be deleted - something wrong.</summary>
			Cancel,
			/// <summary>Annotation must be drawn one more time.</summary>
			Continue,
			/// <summary>Annotation successfully created.</summary>
			Complete
		}

		/// <summary>
		/// Shared across all instances; ids only grow until ResetNextId sets the counter back to
		/// zero.
		/// </summary>
		private static int nextId;

		private static float fontSize = 12;
		private static readonly Font font = new Font( SystemFonts.DefaultFont.FontFamily, fontSize, GraphicsUnit.Pixel );

		private static readonly Color color = Color.Yellow;
		private static readonly Color editColor = Color.Red;

		private readonly int id;

		protected abstract string Type { get; }
		protected abstract string Measures { get; }
		protected abstract void DrawCreating( Graphics g, Converter c );
		protected abstract void DrawFrozen( Graphics g, Converter c );

		/// <summary> Annotation's state. </summary>
		public State State { get; private set; }

		/// <summary> Start censor point. </summary>
		public PointF Start { get; private set; }

		/// <summary> End censor point. </summary>
		public PointF End { get; private set; }

		/// <summary> Annotation rectangle in image coordinates. Takes Normalization into account. </summary>
		public virtual RectangleF Bounds {
			// Normalize reorders corners so width and height are never negative, whichever way the
			// drag went.
			get { return RectangleF.FromLTRB( Start.X, Start.Y, End.X, End.Y ).Normalize(); }
		}

		protected Color Color {
			// Anything not frozen, including selected and creating, is drawn in the edit colour.
			get { return State != State.Frozen ? editColor : color; }
		}

		protected Color CustomColor( Color custom ) {
			return State != State.Frozen ? editColor : custom;
		}

		protected Pen CreatePen( bool dashed=false ) {
			if ( !dashed ) {
				return new Pen( Color ).Enhance();
			}
			Pen pen = new Pen( Color );
			pen.DashStyle = DashStyle.Dash;
			pen.DashPattern = new float[] { 4f, 3f };
			return pen.Enhance();
		}

		#region ctor

		protected Annotation() {
			id = ++nextId;
		}

		/// <summary>
		/// Start and End are swapped into top-left and bottom-right order here; later ExtendTo
		/// calls are not normalized.
		/// </summary>
		protected Annotation( PointF start, PointF end ) : this() {
			Start = start;
			End = end;
			Normalize();
		}
		#endregion

		private void Normalize() {
			var bounds = Bounds;
			Start = bounds.Location;
			End = bounds.Location + bounds.Size;
		}

		public override string ToString() {
			return String.Format( "{0} #{1} : {2}", Type, id, Measures );
		}

		public static void ResetNextId() {
			nextId = 0;
		}

		/// <summary>
		/// Starts creation of new annotation and sets that one end to specified point.
		/// State set to <see cref="Mars.inPhoto.Core.Overlay.Annotations.State.Creating"/>
		/// </summary>
		/// <param name="start">Start screen point.</param>
		public virtual void Create( PointF start ) {
			State = State.Creating;
			// Both ends start at the same point, so Bounds is empty until the first ExtendTo.
			Start = End = start;
		}

		/// <summary>Extends a dimension of an annotation by given <see cref="point"/>.</summary>
		/// <param name="point">Current mouse coordinates.</param>
		public virtual void ExtendTo( PointF point ) {
			End = point;
		}

		/// <summary>
		/// Completes the creation of new annotation
		/// </summary>
		/// <param name="force">Finish drawing immediately.</param>
		/// <returns>
		/// CreationState.Complete
		/// </returns>
		public virtual CreationState Complete( bool force=false ) {
			State = State.Frozen;
			return CreationState.Complete;
		}

		/// <summary> Sets the appropriate state. </summary>
		public void Select( bool isSelected ) {
			// Deselecting always freezes, even an annotation still in Creating.
			State = isSelected ? State.Selected : State.Frozen;
		}

		/// <summary> Depending on the current state draws annotation. </summary>
		public void Draw( Graphics g, Converter c ) {
			if ( State == State.Creating ) {
				DrawCreating( g, c );
			} else {
				DrawFrozen( g, c );
			}
		}
		
		protected void DrawString( Graphics graphics, Converter c, String text ) {
			DrawString( graphics, text, Bounds.PercentsToPixels( c ) );
		}

		protected void DrawStrings( Graphics graphics, Converter c, params String[] strings ) {
			String text = String.Join( Environment.NewLine, strings );
			DrawString( graphics, text, Bounds.PercentsToPixels( c ) );
		}

		/// <summary>
		/// draw string inside the specified rectangle
		/// </summary>
		/// <param name="bounds">Percents from current overlay size.</param>
		protected static void DrawString( Graphics graphics, String text, RectangleF bounds ) {
			// 0xBF alpha gives a mostly opaque white box behind text so it stays readable on any
			// photo.
			Color bgColor = Color.FromArgb( 0xBF, Color.White );
			Color textColor = Color.Black;
			
			using ( var bgBrush = new SolidBrush( bgColor ) ) {
			using ( var textBrush = new SolidBrush( textColor ) ) {
				SizeF size = graphics.MeasureString( text, font );
				// Text is centred in bounds; with an empty rectangle it centres on that point.
				PointF pos = new PointF(
					( bounds.Width - size.Width ) / 2 + bounds.X,
					( bounds.Height - size.Height ) / 2 + bounds.Y
				);
				RectangleF r = new RectangleF( pos, size );
				graphics.FillRectangle( bgBrush, r );
				graphics.DrawString( text, font, textBrush, pos );
			} }
		}

		#region equality

		/// <summary>
		/// Equality and hash use only the two corner points, so different annotations over the same
		/// area compare equal within one type.
		/// </summary>
		protected bool Equals( Annotation other ) {
			return Start.Equals( other.Start ) && End.Equals( other.End );
		}

		public override bool Equals( object obj ) {
			if ( ReferenceEquals( null, obj ) ) return false;
			if ( ReferenceEquals( this, obj ) ) return true;
			if ( obj.GetType() != GetType() ) return false;
			return Equals( (Annotation) obj );
		}

		public override int GetHashCode() {
			return ( Start.GetHashCode() * 397 ) ^ End.GetHashCode();
		}
		#endregion

	}

}
