/*
 * Lets the user drag a crop frame over the image, with an optional aspect ratio chosen in a
 * ListBox. The frame is kept as a location and size in fractional units. Init seeds the frame
 * either from the whole image or from the last saved crop, and a drag replaces it with one built
 * from Converter percents. Each change of ratio, and each finished drag, reports the frame in
 * image pixels through CropChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.inPhoto.Core.Overlay.Rulers;

namespace Mars.inPhoto.Core.Overlay.Annotations {
	public class CropController : IInteractionController {

		#region events
		public event Action<Cursor> SetCursor = _ => { };
		public event Action Refresh = () => { };
		public event Action<Rectangle> CropChanged = _ => { };
		#endregion

		/// <summary> ListBox that shows list of aspect ratios. </summary>
		private readonly ListBox listBox;

		private readonly MouseDragController dragController;
		private readonly MouseDragController.Adapter adapter = new MouseDragController.Adapter();

		private Size imageSize;
		private PointF location;
		private SizeF size;
		/// <summary>
		/// Cached copy of the ListBox selection; Dragging reads it to shape the frame.
		/// </summary>
		private CropAspectRatio currentRatio;

		public Converter Converter { get; set; } = new Converter();


		public CropController( ListBox listBox ) {
			this.listBox = listBox;
			listBox.SelectedIndexChanged += ( s, e ) => CropRatioChanged();
			dragController = new MouseDragController(
				adapter,
				CanStartAnnotation,
				Started,
				Dragging,
				Completed
			);
		}

		public CropAspectRatio CurrentRatio {
			get { return (CropAspectRatio)listBox.SelectedItem; }
		}

		public Rectangle CropRectangle {
			get { return GetCropRectangle(); }
		}

		public void Init( Size imageSize ) {
			this.imageSize = imageSize;
			listBox.Items.Clear();
			listBox.Items.Add( CropAspectRatio.Custom );
			listBox.Items.Add( CropAspectRatio.Original( imageSize.Width, imageSize.Height ) );
			listBox.Items.Add( CropAspectRatio.Square );
			listBox.Items.Add( CropAspectRatio.Ar3_2 );
			listBox.Items.Add( CropAspectRatio.Ar4_3 );
			listBox.Items.Add( CropAspectRatio.Ar16_9 );
			listBox.Items.Add( CropAspectRatio.Ar2_3 );
			listBox.Items.Add( CropAspectRatio.Ar3_4 );
			listBox.Items.Add( CropAspectRatio.Ar9_16 );
			// For a new image size, the "Same as original" ratio is selected and the frame covers
			// the whole image; for example, 4000×3000 gives a size of (1, 0.75), and
			// GetCropRectangle turns that into (0,0,4000,3000).
			if ( imageSize != Properties.Settings.Default.MwCropLastImageSize ) {
				listBox.SelectedIndex = 1;
				location = PointF.Empty;
				size = new SizeF( 1, (float)imageSize.Height / imageSize.Width );
			} else {
				listBox.SelectedIndex = 0;
				// All four values are divided by the width, which matches GetCropRectangle; for
				// example, a crop of (400,300,800,600) on a width of 4000 becomes (0.1,0.075) and
				// (0.2,0.15).
				Rectangle lastCrop = Properties.Settings.Default.MwCropLastCrop;
				location = new PointF( 
					(float)lastCrop.X / imageSize.Width,
					(float)lastCrop.Y / imageSize.Width
				);
				size = new SizeF( 
					(float)lastCrop.Width / imageSize.Width,
					(float)lastCrop.Height / imageSize.Width
				);
			}
			// Setting SelectedIndex can raise CropRatioChanged before location and size are
			// assigned, so this last call reports the frame that was just set up.
			CropRatioChanged();
		}

		/// <summary>
		/// Picking a ratio does not reshape the existing frame; the ratio only applies to the next
		/// drag.
		/// </summary>
		private void CropRatioChanged() {
			currentRatio = (CropAspectRatio)listBox.SelectedItem;
			CropChanged( CropRectangle );
			DoRefresh();
		}

		protected void DoRefresh() {
			Refresh();
		}

		/// <summary>
		/// Converts back to image pixels by multiplying every part by the width, matching how Init
		/// stored them. A frame dragged up or left has a negative size, so its edges are swapped.
		/// </summary>
		private Rectangle GetCropRectangle() {
			int x = (int)( location.X * imageSize.Width );
			int y = (int)( location.Y * imageSize.Width );
			int width = (int)( size.Width * imageSize.Width );
			int height = (int)( size.Height * imageSize.Width );
			return Rectangle.Truncate( new RectangleF( x, y, width, height ).Normalize() );
		}

		#region Event-Handlers - Mouse Events
		public void OnMouseDown( MouseEventArgs e ) {
			adapter.OnMouseDown( e );
		}

		public void OnMouseMove( MouseEventArgs e ) {
			adapter.OnMouseMove( e );
		}

		public void OnMouseUp( MouseEventArgs e ) {
			adapter.OnMouseUp( e );
		}

		public void DrawOverlay( Graphics graphics, Rectangle bounds ) {
			DrawCrop( graphics, bounds );
		}

		private void DrawCrop( Graphics graphics, Rectangle bounds ) {
			using ( Pen pen = new Pen( Color.Yellow ).Enhance() ) {
				PointF point = Converter.PercentsToPixels( location );
				// The local size hides the field, which is why the field is read as this.size.
				SizeF size = Converter.PercentsToPixels( this.size );
				Rectangle r = new Rectangle( (int)point.X, (int)point.Y, (int)size.Width, (int)size.Height );
				graphics.DrawRectangle( pen, r );
			}
		}
		#endregion

		#region Event-Handlers - Mouse Drag Events

		/// <summary>
		/// Any press inside the bounds starts a new frame, replacing the previous one.
		/// </summary>
		private bool CanStartAnnotation( Point p ) {
			return Converter.IsInBounds( p );
		}

		private void Started( Point p ) {
			location = Converter.PixelsToPercents( p );
			size = SizeF.Empty;
			this.DoRefresh();
		}

		private void Dragging( Point p1, Point p2 ) {
			PointF start = Converter.PercentsToPixels( location );
			PointF limited = Converter.LimitByBounds( start, p2 );
			// Only the pointer is clamped. The signed width and height keep the drag direction, so
			// dragging up or left gives negative values.
			float width = limited.X - start.X;
			float height = limited.Y - start.Y;
			height = ApplyRatioToHeight( width, height );
			size = new SizeF( width, height );
			// The size overload converts without the bounds offset, so the frame stays anchored at
			// location.
			size = Converter.PixelsToPercents( size );
			DoRefresh();
		}

		/// <summary>
		/// The height takes the sign of the width, not of the vertical drag; for example, at 16:9 a
		/// width of 160 gives 90 and a width of -160 gives -90.
		/// </summary>
		private float ApplyRatioToHeight( float width, float height ) {
			if ( currentRatio == CropAspectRatio.Custom ) {
				return height;
			}
			if ( currentRatio == CropAspectRatio.Square ) {
				return width;
			}
			return width * currentRatio.Ratio;
		}

		protected virtual void Completed() {
			CropChanged( CropRectangle );
			DoRefresh();
			OnAnnotationCompleted();
		}

		protected void OnAnnotationCompleted() {
		}
		#endregion
	}
}
