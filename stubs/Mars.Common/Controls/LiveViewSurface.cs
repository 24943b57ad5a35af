// Stand-in for the maker's shared library: the control that shows live frames with overlays on top.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>
	/// Shows the current frame scaled to fit the client area, aspect kept and centred, then lets the
	/// overlay paint over it (only while there is a frame). Mouse events go to the interaction controller unchanged, in client
	/// coordinates; CalcPreviewRect tells where the frame lies in them.
	/// </summary>
	public class LiveViewSurface : Control
	{
		private Bitmap image;
		private Size frameSize;
		private bool isAutoresizable;
		private DrawOverlay overlay;
		private IInteractionController interactionController;

		public LiveViewSurface()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		/// <summary>
		/// The frame shown. The surface keeps a reference only: the caller owns the bitmap. Null
		/// clears the picture.
		/// </summary>
		[DefaultValue(null)]
		public Bitmap Image
		{
			get { return image; }
			set
			{
				image = value;
				if (image != null)
				{
					frameSize = image.Size;
					FitToFrame();
				}
				Invalidate();
			}
		}

		/// <summary>
		/// When set, the surface sizes itself to the frame (1:1) instead of scaling the frame into
		/// the size it is given.
		/// </summary>
		[DefaultValue(false)]
		public bool IsAutoresizable
		{
			get { return isAutoresizable; }
			set
			{
				isAutoresizable = value;
				FitToFrame();
			}
		}

		public void SetOverlay(DrawOverlay overlay)
		{
			this.overlay = overlay;
			Invalidate();
		}

		public void SetInteractionController(IInteractionController controller)
		{
			if (interactionController != null)
			{
				interactionController.SetCursor -= OnSetCursor;
				interactionController.Refresh -= Invalidate;
			}
			interactionController = controller;
			if (interactionController != null)
			{
				interactionController.SetCursor += OnSetCursor;
				interactionController.Refresh += Invalidate;
			}
		}

		/// <summary>
		/// The rectangle the frame occupies in client coordinates: the frame scaled to fit, aspect
		/// kept and centred. For example a 640x480 frame in an 800x400 area gives (133, 0, 533, 400).
		/// The last frame size counts while no frame is shown; before any frame, the whole client
		/// area.
		/// </summary>
		public Rectangle CalcPreviewRect()
		{
			var area = ClientRectangle;
			if (frameSize.Width <= 0 || frameSize.Height <= 0 || area.Width <= 0 || area.Height <= 0)
				return area;

			double scale = Math.Min((double)area.Width / frameSize.Width, (double)area.Height / frameSize.Height);
			int width = (int)Math.Round(frameSize.Width * scale);
			int height = (int)Math.Round(frameSize.Height * scale);
			return new Rectangle(
				area.Left + (area.Width - width) / 2,
				area.Top + (area.Height - height) / 2,
				width, height);
		}

		private void FitToFrame()
		{
			if (isAutoresizable && image != null && ClientSize != frameSize)
				ClientSize = frameSize;
		}

		private void OnSetCursor(Cursor cursor)
		{
			Cursor = cursor ?? Cursors.Default;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			g.Clear(BackColor);

			// Overlays belong to a frame, so an empty surface shows none.
			if (image != null)
			{
				var bounds = CalcPreviewRect();
				g.InterpolationMode = InterpolationMode.Bilinear;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.DrawImage(image, bounds);
				overlay?.Invoke(g, bounds);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			interactionController?.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			interactionController?.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			interactionController?.OnMouseUp(e);
		}
	}
}
