/*
 * Changes apply live: the track bar and the colour dialog each write straight into the
 * ImageProcessor and then call the changed handler, so whoever opened the form can redraw from the
 * processor's current values. The starting radius and colour are read in the constructor.
 * OnFormClosed writes them back and raises the handler once more whenever the dialog did not end
 * with OK. The handler may be null; the processor may not.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ImageProcessorModule
{
    /// <summary>
    /// Edits the rounded corners of the processor: the radius (percent) and the colour put in the
    /// cut corners. Every change goes to the processor at once and is reported through the
    /// handler so the preview follows; Cancel puts the previous values back.
    /// </summary>
    public class RoundCornersForm : Form
    {
        private readonly ImageProcessor imageProcessor;
        private readonly EventHandler changed;
        /// <summary>
        /// Values at opening, written back on any close other than OK.
        /// </summary>
        private readonly uint oldRadius;
        private readonly Color oldBackground;
        private readonly TrackBar trackRadius;
        private readonly Label lblRadiusValue;
        private readonly Panel pnlBackground;

        public RoundCornersForm(ImageProcessor imageProcessor, EventHandler changed)
        {
            if (imageProcessor == null)
                throw new ArgumentNullException("imageProcessor");
            this.imageProcessor = imageProcessor;
            this.changed = changed;
            oldRadius = imageProcessor.RoundedCornerRad;
            oldBackground = imageProcessor.RoundedCornerBackground;

            Text = "Rounded corners";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 140);

            var lblRadius = new Label { Text = "Radius", Location = new Point(12, 22), AutoSize = true };
            // A radius above 100 is shown as 100, because a TrackBar throws for a Value past its
            // Maximum; the processor keeps the larger radius until the bar is moved.
            trackRadius = new TrackBar
            {
                Location = new Point(90, 12), Size = new Size(200, 45),
                Minimum = 0, Maximum = 100, TickFrequency = 10,
                Value = (int)Math.Min(100, oldRadius)
            };
            lblRadiusValue = new Label { Location = new Point(296, 22), AutoSize = true, Text = trackRadius.Value + "%" };
            // The handler is attached only after Value was set in the initializer, so building the
            // form neither writes to the processor nor raises the changed handler.
            trackRadius.ValueChanged += (s, e) =>
            {
                lblRadiusValue.Text = trackRadius.Value + "%";
                // The bar's range of 0 to 100 means the cast to uint never meets a negative value.
                this.imageProcessor.RoundedCornerRad = (uint)trackRadius.Value;
                OnChanged();
            };

            var lblBackground = new Label { Text = "Corner colour", Location = new Point(12, 70), AutoSize = true };
            pnlBackground = new Panel
            {
                Location = new Point(90, 66), Size = new Size(40, 22),
                BorderStyle = BorderStyle.FixedSingle, BackColor = oldBackground
            };
            var btnBackground = new Button { Text = "Choose...", Location = new Point(138, 64), Size = new Size(80, 26) };
            btnBackground.Click += BtnBackgroundClick;

            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(172, 106), Size = new Size(75, 26) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(253, 106), Size = new Size(75, 26) };
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[]
            {
                lblRadius, trackRadius, lblRadiusValue, lblBackground, pnlBackground, btnBackground,
                btnOk, btnCancel
            });
        }

        private void BtnBackgroundClick(object sender, EventArgs e)
        {
            // The dialog starts from the processor's current colour, not the opening one, so a
            // second pick begins from the first.
            using (var dialog = new ColorDialog { Color = imageProcessor.RoundedCornerBackground })
            {
                // Cancelling the colour dialog changes nothing; OK updates the swatch and the
                // processor together so they stay alike.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                pnlBackground.BackColor = dialog.Color;
                imageProcessor.RoundedCornerBackground = dialog.Color;
                OnChanged();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Escape and the title bar close both leave DialogResult at Cancel, so every non-OK
            // exit restores. The restore runs before base.OnFormClosed, so FormClosed listeners
            // already see the old values.
            if (DialogResult != DialogResult.OK)
            {
                imageProcessor.RoundedCornerRad = oldRadius;
                imageProcessor.RoundedCornerBackground = oldBackground;
                OnChanged();
            }
            base.OnFormClosed(e);
        }

        private void OnChanged()
        {
            if (changed != null)
                changed(this, EventArgs.Empty);
        }
    }
}
