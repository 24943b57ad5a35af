namespace Mars.inPhoto.Core.Profiles.Wizard
{
    partial class ChooseProfileTypePage
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseProfileTypePage));
            this.label1 = new System.Windows.Forms.Label();
            this.cbCamera = new System.Windows.Forms.CheckBox();
            this.cbAll = new System.Windows.Forms.CheckBox();
            this.cbApplication = new System.Windows.Forms.CheckBox();
            this.cbImageCorrection = new System.Windows.Forms.CheckBox();
            this.cbImageResizing = new System.Windows.Forms.CheckBox();
            this.cbCropFrame = new System.Windows.Forms.CheckBox();
            this.cbMeasurements = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbCamera
            // 
            resources.ApplyResources(this.cbCamera, "cbCamera");
            this.cbCamera.Name = "cbCamera";
            this.cbCamera.UseVisualStyleBackColor = true;
            // 
            // cbAll
            // 
            resources.ApplyResources(this.cbAll, "cbAll");
            this.cbAll.Name = "cbAll";
            this.cbAll.UseVisualStyleBackColor = true;
            // 
            // cbApplication
            // 
            resources.ApplyResources(this.cbApplication, "cbApplication");
            this.cbApplication.Name = "cbApplication";
            this.cbApplication.UseVisualStyleBackColor = true;
            // 
            // cbImageCorrection
            // 
            resources.ApplyResources(this.cbImageCorrection, "cbImageCorrection");
            this.cbImageCorrection.Name = "cbImageCorrection";
            this.cbImageCorrection.UseVisualStyleBackColor = true;
            // 
            // cbImageResizing
            // 
            resources.ApplyResources(this.cbImageResizing, "cbImageResizing");
            this.cbImageResizing.Name = "cbImageResizing";
            this.cbImageResizing.UseVisualStyleBackColor = true;
            // 
            // cbCropFrame
            // 
            resources.ApplyResources(this.cbCropFrame, "cbCropFrame");
            this.cbCropFrame.Name = "cbCropFrame";
            this.cbCropFrame.UseVisualStyleBackColor = true;
            // 
            // cbMeasurements
            // 
            resources.ApplyResources(this.cbMeasurements, "cbMeasurements");
            this.cbMeasurements.Name = "cbMeasurements";
            this.cbMeasurements.UseVisualStyleBackColor = true;
            // 
            // ChooseProfileTypePage
            // 
            this.Controls.Add(this.cbMeasurements);
            this.Controls.Add(this.cbCropFrame);
            this.Controls.Add(this.cbImageResizing);
            this.Controls.Add(this.cbImageCorrection);
            this.Controls.Add(this.cbApplication);
            this.Controls.Add(this.cbAll);
            this.Controls.Add(this.cbCamera);
            this.Controls.Add(this.label1);
            this.Name = "ChooseProfileTypePage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbAll;
        private System.Windows.Forms.CheckBox cbApplication;
        private System.Windows.Forms.CheckBox cbImageCorrection;
        private System.Windows.Forms.CheckBox cbImageResizing;
        private System.Windows.Forms.CheckBox cbCropFrame;
        private System.Windows.Forms.CheckBox cbCamera;
        private System.Windows.Forms.CheckBox cbMeasurements;
    }
}
