/*
 * Lets the user pick an overlay item from a list and set its colour and transparency, sending each
 * change straight to the caller's callback for a live preview. It works like the ruler options
 * dialog without the grid setting: the colour panel's BackColor stores both colour and alpha.
 * ShowOptions restores a clone made before the dialog through the same callback unless the user
 * confirms with OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    class ItemsWithAlphaOptionsForm : Form
    {
        private IContainer components;
        private ListBox itemList;
        private Label label1;
        private Button btnCancel;
        private Button btnOK;
        private ColorDialog colorDialog;
        private Label label2;
        private Panel panColor;
        private Button btnChangeColor;
        private Label label3;
        private TrackBar tbAlpha;
        private Label lblAlpha;

        public ItemsWithAlphaOptionsForm()
        {
            InitializeComponent();
            itemList.SelectedIndexChanged += OnSelectedItemChanged;
            btnChangeColor.Click += OnChangeColorClick;
            tbAlpha.ValueChanged += OnAlphaValueChanged;
        }

        private void ApplyCurrent()
        {
            SetCurrent?.Invoke(SelectedItem);
        }

        private void OnSelectedItemChanged(object sender, System.EventArgs e)
        {
            ApplyCurrent();
        }

        private void OnChangeColorClick(object sender, System.EventArgs e)
        {
            if (colorDialog.ShowDialog() != DialogResult.OK)
                return;

            SelectedColor = colorDialog.Color;
            ApplyCurrent();
        }

        private void OnAlphaValueChanged(object sender, System.EventArgs e)
        {
            // Masked to one byte to fit the 0–255 slider; setting SelectedAlpha writes the same
            // value back to tbAlpha, which does not fire ValueChanged again.
            SelectedAlpha = (byte) (tbAlpha.Value & 0xFF);
            ApplyCurrent();
        }

        /// <summary>
        /// The getter copies the panel colour into whichever item the list has selected, so picking
        /// another entry gives it the colour currently shown before the callback sees it.
        /// </summary>
        private OverlayItem SelectedItem
        {
            get
            {
                var result = (OverlayItem) itemList.SelectedItem;
                result.Color = SelectedColor;
                return result;
            }
            set
            {
                itemList.SelectedItem = value;
                // Alpha is applied after colour because the SelectedColor setter reuses the
                // panel's previous alpha.
                SelectedColor = value.Color;
                SelectedAlpha = value.Color.A;
            }
        }

        private Color SelectedColor
        {
            get => panColor.BackColor;
            set => panColor.BackColor = Color.FromArgb(SelectedAlpha, value);
        }

        private byte SelectedAlpha
        {
            get => panColor.BackColor.A;
            set
            {
                // Replaces only the alpha channel and keeps the panel's RGB, then syncs the label
                // and slider.
                panColor.BackColor = Color.FromArgb(value, panColor.BackColor);
                lblAlpha.Text = value.ToString();
                tbAlpha.Value = value;
            }
        }

        private System.Action<OverlayItem> SetCurrent { get; set; }

        internal void SetItems(object[] items)
        {
            itemList.Items.AddRange(items);
        }

        public static Maybe<OverlayItem> ShowOptions(string title,
                                                     OverlayItem[] items,
                                                     OverlayItem currentItem,
                                                     System.Action<OverlayItem> setItem)
        {
            var originalItem = currentItem.Clone();
            var optionsForm = new ItemsWithAlphaOptionsForm
                              {
                                  Text = title
                              };
            optionsForm.SetItems(items.ToObjectArray());
            optionsForm.SelectedItem = currentItem;
            // Set after the initial selection so that loading the controls triggers no callback;
            // on cancel, the clone made before any edit is sent back.
            optionsForm.SetCurrent = setItem;

            if (optionsForm.ShowDialog() != DialogResult.OK)
            {
                // restore original
                setItem(originalItem);
                return Maybe.Nothing;
            }

            return optionsForm.SelectedItem;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ItemsWithAlphaOptionsForm));
            itemList = new ListBox();
            label1 = new Label();
            btnCancel = new Button();
            btnOK = new Button();
            colorDialog = new ColorDialog();
            label2 = new Label();
            panColor = new Panel();
            btnChangeColor = new Button();
            label3 = new Label();
            tbAlpha = new TrackBar();
            lblAlpha = new Label();
            ((ISupportInitialize) tbAlpha).BeginInit();
            SuspendLayout();
            // 
            // itemList
            // 
            itemList.FormattingEnabled = true;
            resources.ApplyResources(itemList, "itemList");
            itemList.Name = "itemList";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // colorDialog
            // 
            colorDialog.SolidColorOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // panColor
            // 
            panColor.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(panColor, "panColor");
            panColor.Name = "panColor";
            // 
            // btnChangeColor
            // 
            resources.ApplyResources(btnChangeColor, "btnChangeColor");
            btnChangeColor.Name = "btnChangeColor";
            btnChangeColor.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // tbAlpha
            // 
            resources.ApplyResources(tbAlpha, "tbAlpha");
            tbAlpha.LargeChange = 25;
            tbAlpha.Maximum = 255;
            tbAlpha.Name = "tbAlpha";
            tbAlpha.TickFrequency = 25;
            // 
            // lblAlpha
            // 
            resources.ApplyResources(lblAlpha, "lblAlpha");
            lblAlpha.Name = "lblAlpha";
            // 
            // ItemsWithAlphaOptionsForm
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(lblAlpha);
            Controls.Add(tbAlpha);
            Controls.Add(label3);
            Controls.Add(btnChangeColor);
            Controls.Add(panColor);
            Controls.Add(label2);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(label1);
            Controls.Add(itemList);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ItemsWithAlphaOptionsForm";
            ((ISupportInitialize) tbAlpha).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
