namespace Mars.inPhoto.Core.Options
{
    partial class ProcessingOptionsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessingOptionsPage));
            this.groupFaceDetection = new System.Windows.Forms.GroupBox();
            this.spinTrackingSpeed = new System.Windows.Forms.NumericUpDown();
            this.lblTrackingSpeed = new System.Windows.Forms.Label();
            this.cbFaceTracking = new System.Windows.Forms.CheckBox();
            this.cbFaceDetection = new System.Windows.Forms.CheckBox();
            this.cmbProcessingType = new System.Windows.Forms.ComboBox();
            this.groupShowProcessing = new System.Windows.Forms.GroupBox();
            this.rbProcessingNecessary = new System.Windows.Forms.RadioButton();
            this.rbProcessingAlways = new System.Windows.Forms.RadioButton();
            this.rbProcessingNever = new System.Windows.Forms.RadioButton();
            this.cbImageProcessing = new System.Windows.Forms.CheckBox();
            this.lblCaption = new System.Windows.Forms.Label();
            this.groupFaceDetection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinTrackingSpeed)).BeginInit();
            this.groupShowProcessing.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupFaceDetection
            // 
            this.groupFaceDetection.Controls.Add(this.spinTrackingSpeed);
            this.groupFaceDetection.Controls.Add(this.lblTrackingSpeed);
            this.groupFaceDetection.Controls.Add(this.cbFaceTracking);
            this.groupFaceDetection.Controls.Add(this.cbFaceDetection);
            resources.ApplyResources(this.groupFaceDetection, "groupFaceDetection");
            this.groupFaceDetection.Name = "groupFaceDetection";
            this.groupFaceDetection.TabStop = false;
            // 
            // spinTrackingSpeed
            // 
            resources.ApplyResources(this.spinTrackingSpeed, "spinTrackingSpeed");
            this.spinTrackingSpeed.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.spinTrackingSpeed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinTrackingSpeed.Name = "spinTrackingSpeed";
            this.spinTrackingSpeed.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lblTrackingSpeed
            // 
            resources.ApplyResources(this.lblTrackingSpeed, "lblTrackingSpeed");
            this.lblTrackingSpeed.Name = "lblTrackingSpeed";
            // 
            // cbFaceTracking
            // 
            resources.ApplyResources(this.cbFaceTracking, "cbFaceTracking");
            this.cbFaceTracking.Name = "cbFaceTracking";
            this.cbFaceTracking.UseVisualStyleBackColor = true;
            this.cbFaceTracking.CheckedChanged += new System.EventHandler(this.cbFaceTracking_CheckedChanged);
            this.cbFaceTracking.EnabledChanged += new System.EventHandler(this.cbFaceTracking_EnabledChanged);
            // 
            // cbFaceDetection
            // 
            resources.ApplyResources(this.cbFaceDetection, "cbFaceDetection");
            this.cbFaceDetection.Name = "cbFaceDetection";
            this.cbFaceDetection.UseVisualStyleBackColor = true;
            this.cbFaceDetection.CheckedChanged += new System.EventHandler(this.cbFaceDetection_CheckedChanged);
            // 
            // cmbProcessingType
            // 
            this.cmbProcessingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcessingType.FormattingEnabled = true;
            resources.ApplyResources(this.cmbProcessingType, "cmbProcessingType");
            this.cmbProcessingType.Name = "cmbProcessingType";
            // 
            // groupShowProcessing
            // 
            this.groupShowProcessing.Controls.Add(this.rbProcessingNecessary);
            this.groupShowProcessing.Controls.Add(this.rbProcessingAlways);
            this.groupShowProcessing.Controls.Add(this.rbProcessingNever);
            resources.ApplyResources(this.groupShowProcessing, "groupShowProcessing");
            this.groupShowProcessing.Name = "groupShowProcessing";
            this.groupShowProcessing.TabStop = false;
            // 
            // rbProcessingNecessary
            // 
            resources.ApplyResources(this.rbProcessingNecessary, "rbProcessingNecessary");
            this.rbProcessingNecessary.Name = "rbProcessingNecessary";
            this.rbProcessingNecessary.UseVisualStyleBackColor = true;
            // 
            // rbProcessingAlways
            // 
            resources.ApplyResources(this.rbProcessingAlways, "rbProcessingAlways");
            this.rbProcessingAlways.Checked = true;
            this.rbProcessingAlways.Name = "rbProcessingAlways";
            this.rbProcessingAlways.TabStop = true;
            this.rbProcessingAlways.UseVisualStyleBackColor = true;
            // 
            // rbProcessingNever
            // 
            resources.ApplyResources(this.rbProcessingNever, "rbProcessingNever");
            this.rbProcessingNever.Name = "rbProcessingNever";
            this.rbProcessingNever.UseVisualStyleBackColor = true;
            // 
            // cbImageProcessing
            // 
            resources.ApplyResources(this.cbImageProcessing, "cbImageProcessing");
            this.cbImageProcessing.Name = "cbImageProcessing";
            this.cbImageProcessing.UseVisualStyleBackColor = true;
            this.cbImageProcessing.CheckedChanged += new System.EventHandler(this.cbImageProcessing_CheckedChanged);
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            // 
            // ProcessingOptionsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbProcessingType);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.groupFaceDetection);
            this.Controls.Add(this.groupShowProcessing);
            this.Controls.Add(this.cbImageProcessing);
            this.Name = "ProcessingOptionsPage";
            this.groupFaceDetection.ResumeLayout(false);
            this.groupFaceDetection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinTrackingSpeed)).EndInit();
            this.groupShowProcessing.ResumeLayout(false);
            this.groupShowProcessing.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupFaceDetection;
        private System.Windows.Forms.NumericUpDown spinTrackingSpeed;
        private System.Windows.Forms.Label lblTrackingSpeed;
        private System.Windows.Forms.CheckBox cbFaceTracking;
        private System.Windows.Forms.CheckBox cbFaceDetection;
        private System.Windows.Forms.GroupBox groupShowProcessing;
        private System.Windows.Forms.RadioButton rbProcessingNecessary;
        private System.Windows.Forms.RadioButton rbProcessingAlways;
        private System.Windows.Forms.RadioButton rbProcessingNever;
        private System.Windows.Forms.CheckBox cbImageProcessing;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.ComboBox cmbProcessingType;
    }
}
