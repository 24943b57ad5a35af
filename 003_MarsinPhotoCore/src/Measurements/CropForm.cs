/*
 * A modal crop dialog: ProcessImage shows the bitmap on a live view surface drawn with the
 * controller's overlay and returns a bitmap only when the dialog ends with OK. Only the save
 * button replaces the stored image with the cropped copy, so skip and turn-off also return OK but
 * hand back the uncropped source. An application-wide mouse message filter keeps the size label
 * current and is removed when the form closes. CropFormSettings stores and restores window
 * geometry in application settings, falling back to the main form's bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Controls;
using Mars.Common.Core;
using Mars.Common.FormState;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Overlay.Annotations;
using Mars.inPhoto.Core.Overlay.Rulers;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI;
using Calibration = Mars.inPhoto.Core.Overlay.Rulers.Calibration;
using Converter = Mars.inPhoto.Core.Overlay.Annotations.Converter;

namespace Mars.inPhoto.Core.Measurements
{
	public class CropForm : Form, ISaveableForm
	{
		private readonly LiveViewSurface liveViewSurface;
		private readonly CropController controller;
		private readonly GlobalMouseHandler mouseHandler = new GlobalMouseHandler();
		/// <summary>
		/// Set by ProcessImage before the dialog opens, and replaced by the cropped copy in
		/// btnSave_Click; ProcessImage returns whatever this holds when ShowDialog ends.
		/// </summary>
		private Bitmap image;

		private System.ComponentModel.IContainer components;
		private Panel pnlImage;
		private Button btnCancel;
		private Button btnSave;
		private Panel panelStatus;
		private Label lblCurrentSize;
		private Label label1;
		private ContextMenuStrip contextMenu;
		private Panel pnlAnnotations;
		private ListBox lstAspectRatios;
		private Panel toolbarPanel;
		private Button btnSkip;
		private Label label2;
		private Panel panel3;
		private Panel panel1;
		private Panel panel2;
		private Label label3;
		private Panel panel6;
		private Button btnTurnOff;

		public CropForm()
		{
			InitializeComponent();
			Load += (s, e) => Loaded();
			ResizeEnd += (s, e) => StoreLocation();
			FormClosing += (s, e) => StoreLocation();

			panelStatus.BackColor = Color.FromArgb(230, 230, 230);
			toolbarPanel.BackColor = Color.FromArgb(204, 204, 204);
			liveViewSurface = new LiveViewSurface {
				IsAutoresizable = false,
				BackColor = Color.FromArgb(25, 25, 25),
				ForeColor = Color.Black,
				Dock = DockStyle.Fill
			};

			pnlImage.Controls.Add(liveViewSurface);
			// The converter is built from delegates, so each call reads the current default
			// calibration and preview rectangle rather than values fixed here.
			controller = new CropController(lstAspectRatios)
			{
				Converter = new Converter(() => Calibration.Default, () => liveViewSurface.CalcPreviewRect())
			};

			controller.CropChanged += CropChanged;
			// The filter sees mouse moves for the whole application, so the size label updates
			// even while a drag is outside the surface; OnClosed must remove it or the handler
			// stays registered.
			Application.AddMessageFilter(mouseHandler);
			mouseHandler.TheMouseMoved += (s, e) => ShowCropSize();
			liveViewSurface.SetOverlay(controller.DrawOverlay);
			liveViewSurface.SetInteractionController(controller);
			liveViewSurface.Refresh();
		}

		private void Loaded()
		{
			RestoreLocation();
		}

		private void RestoreLocation()
		{
			new CropFormSettings(this).Load();
		}

		private void StoreLocation()
		{
			new CropFormSettings(this).Save();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Application.RemoveMessageFilter(mouseHandler);
		}

		private void ShowCropSize()
		{
			Rectangle crop = controller.CropRectangle;
			lblCurrentSize.Text = string.Format(Properties.Resources.CropForm_CropSize, crop.Width, crop.Height);
		}

		public Maybe<Bitmap> ProcessImage(Bitmap source)
		{
			image = source;
			liveViewSurface.Image = source;
			// The controller is initialised with the source size before ShowDialog, so the crop
			// rectangle is ready when the overlay first draws.
			controller.Init(source.Size);
			return ShowDialog() == DialogResult.OK
				? (Maybe<Bitmap>)image
				: Maybe<Bitmap>.Nothing;
		}

		/// <summary>
		/// Copies the crop region to the new bitmap's origin, keeping the source pixel format; for
		/// example, crop (10,20,100,50) yields a 100x50 bitmap made of source pixels from x 10..109
		/// and y 20..69.
		/// </summary>
		private Bitmap CropImage(Bitmap image)
		{
			Rectangle crop = controller.CropRectangle;
			Bitmap resultBitmap = new Bitmap(crop.Width, crop.Height, image.PixelFormat);
			using (Graphics resultGraphics = Graphics.FromImage(resultBitmap))
			{
				resultGraphics.DrawImage(image, new Rectangle(Point.Empty, crop.Size), crop, GraphicsUnit.Pixel);
			}
			return resultBitmap;
		}

		private void CropChanged(Rectangle crop)
		{
			ShowCropSize();
		}

		private void btnTurnOff_Click(object sender, EventArgs e)
		{
			Properties.Settings.Default.MwUseCrop = false;
			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// The button's OK result closes the modal dialog only after this handler returns, so
		/// ProcessImage hands back the cropped bitmap. The source size and crop are stored first,
		/// while image still refers to the uncropped source.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			Properties.Settings.Default.MwCropLastImageSize = image.Size;
			Properties.Settings.Default.MwCropLastCrop = controller.CropRectangle;
			Properties.Settings.Default.Save();

			image = CropImage(image);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CropForm));
			this.pnlImage = new Panel();
			this.contextMenu = new ContextMenuStrip(this.components);
			this.btnCancel = new Button();
			this.btnSave = new Button();
			this.panelStatus = new Panel();
			this.lblCurrentSize = new Label();
			this.label1 = new Label();
			this.pnlAnnotations = new Panel();
			this.panel6 = new Panel();
			this.btnTurnOff = new Button();
			this.btnSkip = new Button();
			this.panel3 = new Panel();
			this.lstAspectRatios = new ListBox();
			this.panel1 = new Panel();
			this.panel2 = new Panel();
			this.label3 = new Label();
			this.label2 = new Label();
			this.toolbarPanel = new Panel();
			this.panelStatus.SuspendLayout();
			this.pnlAnnotations.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlImage
			//
			this.pnlImage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlImage.Location = new Point(48, 0);
			this.pnlImage.Margin = new Padding(0);
			this.pnlImage.Name = "pnlImage";
			this.pnlImage.Size = new Size(623, 558);
			this.pnlImage.TabIndex = 0;
			//
			// contextMenu
			//
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new Size(61, 4);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.BackColor = Color.White;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(9, 131);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(138, 30);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = false;
			//
			// btnSave
			//
			this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnSave.BackColor = Color.White;
			this.btnSave.DialogResult = DialogResult.OK;
			this.btnSave.Location = new Point(9, 91);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new Size(138, 30);
			this.btnSave.TabIndex = 3;
			this.btnSave.Text = "Crop and save";
			this.btnSave.UseVisualStyleBackColor = false;
			this.btnSave.Click += new EventHandler(this.btnSave_Click);
			//
			// panelStatus
			//
			this.panelStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panelStatus.Controls.Add(this.lblCurrentSize);
			this.panelStatus.Controls.Add(this.label1);
			this.panelStatus.Location = new Point(0, 558);
			this.panelStatus.Margin = new Padding(0);
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Size = new Size(859, 23);
			this.panelStatus.TabIndex = 4;
			//
			// lblCurrentSize
			//
			this.lblCurrentSize.AutoSize = true;
			this.lblCurrentSize.Location = new Point(52, 4);
			this.lblCurrentSize.Name = "lblCurrentSize";
			this.lblCurrentSize.Size = new Size(54, 13);
			this.lblCurrentSize.TabIndex = 1;
			this.lblCurrentSize.Text = "100 x 100";
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(15, 4);
			this.label1.Name = "label1";
			this.label1.Size = new Size(30, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Size:";
			//
			// pnlAnnotations
			//
			this.pnlAnnotations.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			this.pnlAnnotations.BackColor = Color.DarkGray;
			this.pnlAnnotations.Controls.Add(this.panel6);
			this.pnlAnnotations.Controls.Add(this.panel3);
			this.pnlAnnotations.Controls.Add(this.panel1);
			this.pnlAnnotations.Location = new Point(671, 0);
			this.pnlAnnotations.Margin = new Padding(0);
			this.pnlAnnotations.Name = "pnlAnnotations";
			this.pnlAnnotations.Padding = new Padding(3);
			this.pnlAnnotations.Size = new Size(188, 558);
			this.pnlAnnotations.TabIndex = 5;
			//
			// panel6
			//
			this.panel6.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel6.BackColor = Color.LightGray;
			this.panel6.Controls.Add(this.btnTurnOff);
			this.panel6.Controls.Add(this.btnSkip);
			this.panel6.Controls.Add(this.btnSave);
			this.panel6.Controls.Add(this.btnCancel);
			this.panel6.Location = new Point(18, 374);
			this.panel6.Name = "panel6";
			this.panel6.Size = new Size(156, 170);
			this.panel6.TabIndex = 8;
			//
			// btnTurnOff
			//
			this.btnTurnOff.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.btnTurnOff.BackColor = Color.White;
			this.btnTurnOff.DialogResult = DialogResult.OK;
			this.btnTurnOff.Location = new Point(9, 11);
			this.btnTurnOff.Name = "btnTurnOff";
			this.btnTurnOff.Size = new Size(138, 30);
			this.btnTurnOff.TabIndex = 4;
			this.btnTurnOff.Text = "Turn off crop";
			this.btnTurnOff.UseVisualStyleBackColor = false;
			this.btnTurnOff.Click += new EventHandler(this.btnTurnOff_Click);
			//
			// btnSkip
			//
			this.btnSkip.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnSkip.BackColor = Color.White;
			this.btnSkip.DialogResult = DialogResult.OK;
			this.btnSkip.Location = new Point(9, 51);
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.Size = new Size(138, 30);
			this.btnSkip.TabIndex = 3;
			this.btnSkip.Text = "Skip for now";
			this.btnSkip.UseVisualStyleBackColor = false;
			//
			// panel3
			//
			this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel3.BackColor = Color.LightGray;
			this.panel3.Controls.Add(this.lstAspectRatios);
			this.panel3.Location = new Point(17, 34);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(156, 302);
			this.panel3.TabIndex = 7;
			//
			// lstAspectRatios
			//
			this.lstAspectRatios.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstAspectRatios.BackColor = Color.LightGray;
			this.lstAspectRatios.BorderStyle = BorderStyle.None;
			this.lstAspectRatios.FormattingEnabled = true;
			this.lstAspectRatios.Location = new Point(8, 8);
			this.lstAspectRatios.Name = "lstAspectRatios";
			this.lstAspectRatios.Size = new Size(141, 286);
			this.lstAspectRatios.TabIndex = 0;
			//
			// panel1
			//
			this.panel1.BackColor = Color.Gainsboro;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Location = new Point(17, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(156, 27);
			this.panel1.TabIndex = 5;
			//
			// panel2
			//
			this.panel2.BackColor = Color.LightGray;
			this.panel2.BorderStyle = BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.label3);
			this.panel2.Location = new Point(-1, 111);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(156, 27);
			this.panel2.TabIndex = 6;
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new Point(5, 5);
			this.label3.Name = "label3";
			this.label3.Size = new Size(61, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Objects list:";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(5, 5);
			this.label2.Name = "label2";
			this.label2.Size = new Size(61, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Objects list:";
			//
			// toolbarPanel
			//
			this.toolbarPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.toolbarPanel.BackColor = Color.Silver;
			this.toolbarPanel.Location = new Point(0, 0);
			this.toolbarPanel.Margin = new Padding(0);
			this.toolbarPanel.Name = "toolbarPanel";
			this.toolbarPanel.Size = new Size(48, 562);
			this.toolbarPanel.TabIndex = 7;
			this.toolbarPanel.Visible = false;
			//
			// CropForm
			//
			this.AcceptButton = this.btnSave;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(857, 579);
			this.Controls.Add(this.pnlAnnotations);
			this.Controls.Add(this.panelStatus);
			this.Controls.Add(this.pnlImage);
			this.Controls.Add(this.toolbarPanel);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Name = "CropForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Measurement";
			this.panelStatus.ResumeLayout(false);
			this.panelStatus.PerformLayout();
			this.pnlAnnotations.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}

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
	}

	internal class CropFormSettings : FormStateSettings
	{
		public CropFormSettings(CropForm form) : base(form)
		{
		}

		protected override Point SavedLocation
		{
			get { return Properties.Settings.Default.MwCropFormLocation; }
			set { Properties.Settings.Default.MwCropFormLocation = value; }
		}

		protected override Size? SavedSize
		{
			get { return Properties.Settings.Default.MwCropFormSize; }
			set
			{
				// A null value leaves the stored size unchanged.
				if (value.HasValue)
				{
					Properties.Settings.Default.MwCropFormSize = value.Value;
				}
			}
		}

		protected override FormWindowState? SavedWindowsState
		{
			get { return Properties.Settings.Default.MwCropWindowState; }
			set
			{
				if (value.HasValue)
				{
					Properties.Settings.Default.MwCropWindowState = value.Value;
				}
			}
		}

		protected override void SaveSettings()
		{
			Properties.Settings.Default.Save();
		}

		protected override void ApplyLocation(Point location)
		{
			// An empty point, meaning (0,0), is treated as "never saved" and the dialog opens at
			// the main form's location.
			if (location.IsEmpty)
			{
				location = FindMainForm().Location;
			}
			base.ApplyLocation(location);
		}

		protected override void ApplySize(Size? size)
		{
			// With no stored size or an empty one, the dialog takes the main form's size.
			if ((size == null) || size.Value.IsEmpty)
			{
				size = FindMainForm().Size;
			}
			base.ApplySize(size);
		}

		private static IMainForm FindMainForm()
		{
			// Single throws unless exactly one open form implements IMainForm.
			return Application.OpenForms.OfType<IMainForm>().Single();
		}
	}
}
