/*
 * A small modal picker whose only way in is the static ShowOptions; the constructor is private. It
 * preselects the item equal to current and falls back to the first item when none matches. The
 * colour swatch starts at current's colour. Cancel, or OK with nothing selected, returns
 * Maybe.Nothing and leaves every item unchanged. On OK, the list's own instance of the selected
 * item is given the chosen colour and returned.
 */
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay
{
    /// <summary>
    /// Picks one item of an overlay list and its colour. Nothing changes until OK: then the chosen
    /// item takes the chosen colour and is returned.
    /// </summary>
    internal class OverlayOptionsForm : Form
    {
        private readonly ListBox itemList;
        private readonly Panel panColor;

        private OverlayOptionsForm(string title, OverlayItem[] items, OverlayItem current)
        {
            itemList = new ListBox
            {
                Location = new Point(12, 12),
                Size = new Size(200, 160),
                IntegralHeight = false
            };
            itemList.Items.AddRange(items.ToObjectArray());
            // Matching goes through OverlayItem.Equals, so any equal instance selects the list's
            // entry. When there is no match, SelectedIndex stays -1.
            itemList.SelectedItem = current;
            if (itemList.SelectedIndex < 0 && itemList.Items.Count > 0)
                itemList.SelectedIndex = 0;

            panColor = new Panel
            {
                Location = new Point(224, 12),
                Size = new Size(75, 23),
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = current != null ? current.Color : Color.White
            };
            var btnColor = new Button
            {
                Text = "...",
                Location = new Point(224, 41),
                Size = new Size(75, 23)
            };
            btnColor.Click += (s, e) => ChooseColor();

            var btnOK = new Button
            {
                Text = Resources.Common_OK,
                DialogResult = DialogResult.OK,
                Location = new Point(143, 184),
                Size = new Size(75, 23)
            };
            var btnCancel = new Button
            {
                Text = Resources.Common_Cancel,
                DialogResult = DialogResult.Cancel,
                Location = new Point(224, 184),
                Size = new Size(75, 23)
            };

            Text = title;
            ClientSize = new Size(311, 219);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { itemList, panColor, btnColor, btnOK, btnCancel });
        }

        private void ChooseColor()
        {
            // The dialog opens at the swatch colour and allows only solid colours. If it is
            // cancelled, the swatch is left as it was.
            using (var dialog = new ColorDialog { Color = panColor.BackColor, SolidColorOnly = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    panColor.BackColor = dialog.Color;
            }
        }

        public static Maybe<OverlayItem> ShowOptions(OverlayItem[] items, OverlayItem current, string title)
        {
            using (var form = new OverlayOptionsForm(title, items, current))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return Maybe.Nothing;
                var selected = form.itemList.SelectedItem as OverlayItem;
                // Null only when the list was empty, because a non-empty list always has a
                // selection.
                if (selected == null)
                    return Maybe.Nothing;

                // This changes the instance held in the caller's items array, and its Color setter
                // recolours its Pen too. The caller gets back that same object, not a copy.
                selected.Color = form.panColor.BackColor;
                return selected;
            }
        }
    }
}
