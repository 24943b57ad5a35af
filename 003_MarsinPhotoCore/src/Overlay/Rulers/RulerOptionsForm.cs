/*
 * Lets the user pick a ruler and change its colour, transparency and grid, pushing each change to
 * the caller at once through the SetCurrent callback for a live preview. The colour panel's
 * BackColor is the single store for colour and alpha, and the slider, label and checkbox mirror
 * it. ShowOptions wires the form in a fixed order and shows it modally. On any result but OK it
 * hands the callback a clone taken beforehand, so the caller's ruler is restored.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Resources = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    class RulerOptionsForm : Form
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
        private CheckBox chkShowGrid;

        public RulerOptionsForm()
        {
            InitializeComponent();
            itemList.SelectedIndexChanged += OnSelectedItemChanged;
            btnChangeColor.Click += OnChangeColorClick;
            tbAlpha.ValueChanged += OnAlphaValueChanged;
            chkShowGrid.CheckedChanged += OnShowGridChanged;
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
            // The mask keeps the value in the slider's 0–255 range; assigning SelectedAlpha sets
            // tbAlpha.Value to the same number, which raises no further ValueChanged, so the round
            // trip ends here.
            SelectedAlpha = (byte)(tbAlpha.Value & 0xFF);
            ApplyCurrent();
        }

        private void OnShowGridChanged(object sender, System.EventArgs e)
        {
            ShowGrid = chkShowGrid.Checked;
            ApplyCurrent();
        }

        /// <summary>
        /// Reading this property writes the form's colour and grid into the ruler selected in the
        /// list, so after the user picks another entry, that ruler takes the current panel colour
        /// and grid before it is passed on.
        /// </summary>
        private Ruler SelectedItem
        {
            get
            {
                var result = (Ruler) itemList.SelectedItem;
                result.Color = SelectedColor;
                result.ShowGrid = ShowGrid;
                return result;
            }
            set
            {
                itemList.SelectedItem = value;
                // Colour is set before alpha because SelectedColor keeps the panel's old alpha; a
                // ruler of ARGB(128,255,0,0) over an opaque panel first gives (255,255,0,0), then
                // the next line yields (128,255,0,0).
                SelectedColor = value.Color;
                SelectedAlpha = value.Color.A;
                ShowGrid = value.ShowGrid;
            }
        }

        private Color SelectedColor
        {
            get => panColor.BackColor;
            // Color.FromArgb(alpha, colour) keeps the new RGB and the alpha already shown, so a
            // solid colour from the dialog does not reset the chosen transparency.
            set => panColor.BackColor = Color.FromArgb(SelectedAlpha, value);
        }

        private byte SelectedAlpha
        {
            get => panColor.BackColor.A;
            set
            {
                panColor.BackColor = Color.FromArgb(value, panColor.BackColor);
                lblAlpha.Text = value.ToString();
                tbAlpha.Value = value;
            }
        }

        private bool ShowGrid
        {
            get => chkShowGrid.Checked;
            set => chkShowGrid.Checked = value;
        }

        private System.Action<Ruler> SetCurrent { get; set; }

        internal void SetItems(object[] items)
        {
            itemList.Items.AddRange(items);
        }

        public static Maybe<Ruler> ShowOptions(string title,
                                               Ruler[] items,
                                               Ruler currentItem,
                                               System.Action<Ruler> setRuler)
        {
            // The clone is taken before the form touches currentItem, since reading SelectedItem
            // writes into the ruler; currentItem should be one of items, because the ruler is read
            // back from the list selection.
            var originalItem = (Ruler) currentItem.Clone();
            var optionsForm = new RulerOptionsForm
                              {
                                  Text = title
                              };
            optionsForm.SetItems(items.ToObjectArray());
            optionsForm.SelectedItem = currentItem;
            // The callback is assigned only after the initial selection, so the change events
            // raised while loading the controls find SetCurrent null and send nothing to the
            // caller.
            optionsForm.SetCurrent = setRuler;

            if (optionsForm.ShowDialog() != DialogResult.OK)
            {
                // restore original
                setRuler(originalItem);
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
            var resources = new ComponentResourceManager(typeof(RulerOptionsForm));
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
            chkShowGrid = new CheckBox();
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
            // chkShowGrid
            // 
            resources.ApplyResources(chkShowGrid, "chkShowGrid");
            chkShowGrid.Name = "chkShowGrid";
            chkShowGrid.UseVisualStyleBackColor = true;
            // 
            // RulerOptionsForm
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(chkShowGrid);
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
            Name = "RulerOptionsForm";
            ((ISupportInitialize) tbAlpha).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
