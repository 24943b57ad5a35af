namespace Mars.inPhoto.Core.Options
{
    partial class FileOptionsPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblFolder = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblPrefix = new System.Windows.Forms.Label();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.cbUseCounter = new System.Windows.Forms.CheckBox();
            this.spinCounter = new System.Windows.Forms.NumericUpDown();
            this.cbOverwrite = new System.Windows.Forms.CheckBox();
            this.lblDateFolders = new System.Windows.Forms.Label();
            this.cbYear = new System.Windows.Forms.CheckBox();
            this.cbMonth = new System.Windows.Forms.CheckBox();
            this.cbDay = new System.Windows.Forms.CheckBox();
            this.cbFlattenDate = new System.Windows.Forms.CheckBox();
            this.lblFormat = new System.Windows.Forms.Label();
            this.cmbFormat = new System.Windows.Forms.ComboBox();
            this.lblCompression = new System.Windows.Forms.Label();
            this.spinCompression = new System.Windows.Forms.NumericUpDown();
            this.cbLimitSize = new System.Windows.Forms.CheckBox();
            this.spinSizeLimit = new System.Windows.Forms.NumericUpDown();
            this.lblMaxCompression = new System.Windows.Forms.Label();
            this.spinMaxCompression = new System.Windows.Forms.NumericUpDown();
            this.cbSetResolution = new System.Windows.Forms.CheckBox();
            this.spinResolution = new System.Windows.Forms.NumericUpDown();
            this.cbAskBeforeSave = new System.Windows.Forms.CheckBox();
            this.dlgFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Text = "File";
            this.lblCaption.Location = new System.Drawing.Point(3, 3);
            this.lblCaption.AutoSize = true;
            this.lblCaption.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont, System.Drawing.FontStyle.Bold);
            this.lblCaption.Name = "lblCaption";
            // 
            // lblFolder
            // 
            this.lblFolder.Text = "Image folder:";
            this.lblFolder.Location = new System.Drawing.Point(3, 32);
            this.lblFolder.AutoSize = true;
            this.lblFolder.Name = "lblFolder";
            // 
            // txtFolder
            // 
            this.txtFolder.Location = new System.Drawing.Point(120, 29);
            this.txtFolder.Size = new System.Drawing.Size(250, 20);
            this.txtFolder.Name = "txtFolder";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Text = "...";
            this.btnBrowse.Location = new System.Drawing.Point(376, 28);
            this.btnBrowse.Size = new System.Drawing.Size(30, 22);
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblPrefix
            // 
            this.lblPrefix.Text = "Image prefix:";
            this.lblPrefix.Location = new System.Drawing.Point(3, 60);
            this.lblPrefix.AutoSize = true;
            this.lblPrefix.Name = "lblPrefix";
            // 
            // txtPrefix
            // 
            this.txtPrefix.Location = new System.Drawing.Point(120, 57);
            this.txtPrefix.Size = new System.Drawing.Size(120, 20);
            this.txtPrefix.Name = "txtPrefix";
            // 
            // cbUseCounter
            // 
            this.cbUseCounter.Text = "Image counter:";
            this.cbUseCounter.Location = new System.Drawing.Point(3, 86);
            this.cbUseCounter.AutoSize = true;
            this.cbUseCounter.UseVisualStyleBackColor = true;
            this.cbUseCounter.Name = "cbUseCounter";
            this.cbUseCounter.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // spinCounter
            // 
            this.spinCounter.Location = new System.Drawing.Point(120, 85);
            this.spinCounter.Size = new System.Drawing.Size(120, 20);
            this.spinCounter.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinCounter.Maximum = new decimal(new int[] { 99999999, 0, 0, 0 });
            this.spinCounter.Name = "spinCounter";
            // 
            // cbOverwrite
            // 
            this.cbOverwrite.Text = "Overwrite existing image";
            this.cbOverwrite.Location = new System.Drawing.Point(250, 86);
            this.cbOverwrite.AutoSize = true;
            this.cbOverwrite.UseVisualStyleBackColor = true;
            this.cbOverwrite.Name = "cbOverwrite";
            // 
            // lblDateFolders
            // 
            this.lblDateFolders.Text = "Date folders:";
            this.lblDateFolders.Location = new System.Drawing.Point(3, 116);
            this.lblDateFolders.AutoSize = true;
            this.lblDateFolders.Name = "lblDateFolders";
            // 
            // cbYear
            // 
            this.cbYear.Text = "Year";
            this.cbYear.Location = new System.Drawing.Point(120, 115);
            this.cbYear.AutoSize = true;
            this.cbYear.UseVisualStyleBackColor = true;
            this.cbYear.Name = "cbYear";
            this.cbYear.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // cbMonth
            // 
            this.cbMonth.Text = "Month";
            this.cbMonth.Location = new System.Drawing.Point(180, 115);
            this.cbMonth.AutoSize = true;
            this.cbMonth.UseVisualStyleBackColor = true;
            this.cbMonth.Name = "cbMonth";
            this.cbMonth.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // cbDay
            // 
            this.cbDay.Text = "Day";
            this.cbDay.Location = new System.Drawing.Point(250, 115);
            this.cbDay.AutoSize = true;
            this.cbDay.UseVisualStyleBackColor = true;
            this.cbDay.Name = "cbDay";
            this.cbDay.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // cbFlattenDate
            // 
            this.cbFlattenDate.Text = "In one folder";
            this.cbFlattenDate.Location = new System.Drawing.Point(310, 115);
            this.cbFlattenDate.AutoSize = true;
            this.cbFlattenDate.UseVisualStyleBackColor = true;
            this.cbFlattenDate.Name = "cbFlattenDate";
            // 
            // lblFormat
            // 
            this.lblFormat.Text = "Format:";
            this.lblFormat.Location = new System.Drawing.Point(3, 146);
            this.lblFormat.AutoSize = true;
            this.lblFormat.Name = "lblFormat";
            // 
            // cmbFormat
            // 
            this.cmbFormat.Location = new System.Drawing.Point(120, 143);
            this.cmbFormat.Size = new System.Drawing.Size(120, 21);
            this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormat.Name = "cmbFormat";
            // 
            // lblCompression
            // 
            this.lblCompression.Text = "Compression, %:";
            this.lblCompression.Location = new System.Drawing.Point(3, 176);
            this.lblCompression.AutoSize = true;
            this.lblCompression.Name = "lblCompression";
            // 
            // spinCompression
            // 
            this.spinCompression.Location = new System.Drawing.Point(120, 174);
            this.spinCompression.Size = new System.Drawing.Size(120, 20);
            this.spinCompression.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinCompression.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.spinCompression.Name = "spinCompression";
            // 
            // cbLimitSize
            // 
            this.cbLimitSize.Text = "Limit size, KB:";
            this.cbLimitSize.Location = new System.Drawing.Point(3, 204);
            this.cbLimitSize.AutoSize = true;
            this.cbLimitSize.UseVisualStyleBackColor = true;
            this.cbLimitSize.Name = "cbLimitSize";
            this.cbLimitSize.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // spinSizeLimit
            // 
            this.spinSizeLimit.Location = new System.Drawing.Point(120, 203);
            this.spinSizeLimit.Size = new System.Drawing.Size(120, 20);
            this.spinSizeLimit.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinSizeLimit.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.spinSizeLimit.Name = "spinSizeLimit";
            // 
            // lblMaxCompression
            // 
            this.lblMaxCompression.Text = "Max. compression, %:";
            this.lblMaxCompression.Location = new System.Drawing.Point(250, 205);
            this.lblMaxCompression.AutoSize = true;
            this.lblMaxCompression.Name = "lblMaxCompression";
            // 
            // spinMaxCompression
            // 
            this.spinMaxCompression.Location = new System.Drawing.Point(370, 203);
            this.spinMaxCompression.Size = new System.Drawing.Size(50, 20);
            this.spinMaxCompression.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.spinMaxCompression.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.spinMaxCompression.Name = "spinMaxCompression";
            // 
            // cbSetResolution
            // 
            this.cbSetResolution.Text = "Resolution, dpi:";
            this.cbSetResolution.Location = new System.Drawing.Point(3, 234);
            this.cbSetResolution.AutoSize = true;
            this.cbSetResolution.UseVisualStyleBackColor = true;
            this.cbSetResolution.Name = "cbSetResolution";
            this.cbSetResolution.CheckedChanged += new System.EventHandler(this.UpdateEnables);
            // 
            // spinResolution
            // 
            this.spinResolution.Location = new System.Drawing.Point(120, 233);
            this.spinResolution.Size = new System.Drawing.Size(120, 20);
            this.spinResolution.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spinResolution.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spinResolution.Name = "spinResolution";
            // 
            // cbAskBeforeSave
            // 
            this.cbAskBeforeSave.Text = "Ask before save";
            this.cbAskBeforeSave.Location = new System.Drawing.Point(3, 264);
            this.cbAskBeforeSave.AutoSize = true;
            this.cbAskBeforeSave.UseVisualStyleBackColor = true;
            this.cbAskBeforeSave.Name = "cbAskBeforeSave";
            // 
            // FileOptionsPage
            // 
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblPrefix);
            this.Controls.Add(this.txtPrefix);
            this.Controls.Add(this.cbUseCounter);
            this.Controls.Add(this.spinCounter);
            this.Controls.Add(this.cbOverwrite);
            this.Controls.Add(this.lblDateFolders);
            this.Controls.Add(this.cbYear);
            this.Controls.Add(this.cbMonth);
            this.Controls.Add(this.cbDay);
            this.Controls.Add(this.cbFlattenDate);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.cmbFormat);
            this.Controls.Add(this.lblCompression);
            this.Controls.Add(this.spinCompression);
            this.Controls.Add(this.cbLimitSize);
            this.Controls.Add(this.spinSizeLimit);
            this.Controls.Add(this.lblMaxCompression);
            this.Controls.Add(this.spinMaxCompression);
            this.Controls.Add(this.cbSetResolution);
            this.Controls.Add(this.spinResolution);
            this.Controls.Add(this.cbAskBeforeSave);
            this.Name = "FileOptionsPage";
            this.Size = new System.Drawing.Size(430, 290);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblPrefix;
        private System.Windows.Forms.TextBox txtPrefix;
        private System.Windows.Forms.CheckBox cbUseCounter;
        private System.Windows.Forms.NumericUpDown spinCounter;
        private System.Windows.Forms.CheckBox cbOverwrite;
        private System.Windows.Forms.Label lblDateFolders;
        private System.Windows.Forms.CheckBox cbYear;
        private System.Windows.Forms.CheckBox cbMonth;
        private System.Windows.Forms.CheckBox cbDay;
        private System.Windows.Forms.CheckBox cbFlattenDate;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.ComboBox cmbFormat;
        private System.Windows.Forms.Label lblCompression;
        private System.Windows.Forms.NumericUpDown spinCompression;
        private System.Windows.Forms.CheckBox cbLimitSize;
        private System.Windows.Forms.NumericUpDown spinSizeLimit;
        private System.Windows.Forms.Label lblMaxCompression;
        private System.Windows.Forms.NumericUpDown spinMaxCompression;
        private System.Windows.Forms.CheckBox cbSetResolution;
        private System.Windows.Forms.NumericUpDown spinResolution;
        private System.Windows.Forms.CheckBox cbAskBeforeSave;
        private System.Windows.Forms.FolderBrowserDialog dlgFolder;
    }
}
