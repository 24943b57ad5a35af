/*
 * Shows the live preview in a resizable window filled by one surface whose image each
 * UpdatePreview call replaces. Window state, location and size are exposed through ISaveableForm,
 * so PreviewWindowSettings can restore them on Load and save them after each resize and on
 * closing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.FormState;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Controls
{
	public class PreviewWindowForm : Form, ISaveableForm
	{
		private IContainer components;
		private LiveViewSurface liveViewSurface;

		#region ISaveableForm

		FormWindowState ISaveableForm.WindowState
		{
			get { return WindowState; }
			set { WindowState = value; }
		}

		Point ISaveableForm.Location
		{
			get { return Location; }
			set { Location = value; }
		}

		Size ISaveableForm.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		#endregion

		public PreviewWindowForm()
		{
			InitializeComponent();
			Load += (s, e) => Loaded();
			ResizeEnd += (s, e) => StoreLocation();
			// Saving on closing too catches moves or state changes that did not end with a resize.
			FormClosing += (s, e) => StoreLocation();
		}

		private void Loaded()
		{
			Text = Resources.Main_PreviewWindow;
			// The minimum size is set from the preview surface with a 320x240 floor, before the
			// saved location and size are restored.
			this.SetMinimumSizeByChild(liveViewSurface, new Size(320, 240));
			RestoreLocation();
		}

		private void StoreLocation()
		{
			new PreviewWindowSettings(this).Save();
		}

		private void RestoreLocation()
		{
			new PreviewWindowSettings(this).Load();
		}

		public void UpdatePreview(Bitmap image)
		{
			liveViewSurface.Image = image;
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.liveViewSurface = new Mars.Common.Controls.LiveViewSurface();
			this.SuspendLayout();
			// 
			// liveViewSurface
			// 
			this.liveViewSurface.BackColor = System.Drawing.Color.Black;
			this.liveViewSurface.Dock = System.Windows.Forms.DockStyle.Fill;
			this.liveViewSurface.Image = null;
			this.liveViewSurface.IsAutoresizable = false;
			this.liveViewSurface.Location = new System.Drawing.Point(0, 0);
			this.liveViewSurface.Name = "liveViewSurface";
			this.liveViewSurface.Size = new System.Drawing.Size(723, 455);
			this.liveViewSurface.TabIndex = 0;
			this.liveViewSurface.Text = "liveViewSurface1";
			// 
			// PreviewWindowForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 455);
			this.Controls.Add(this.liveViewSurface);
			this.Name = "PreviewWindowForm";
			this.ShowIcon = false;
			this.Text = "Preview Window";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
