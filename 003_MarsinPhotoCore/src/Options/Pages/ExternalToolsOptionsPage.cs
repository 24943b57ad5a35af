/*
 * Options page for editing the list of external tools. LoadFromSettings fills the list box with
 * adapter copies of the service's tools, and the editor controls are bound to whichever copy is
 * selected. SaveToSettings hands the edited copies back to the service, so no edit reaches the
 * service before saving. selectedTool holds the tool the controls are bound to, and the change
 * handlers compare it with the list selection to ignore events raised while rebinding. The list
 * shows each title plus a suffix for tools marked to run after processing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Mars.Common.Expressions;
using Mars.Common.Options;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Options.Pages
{
    public class ExternalToolsOptionsPage : UserControl, IOptionPage
    {
        public ExternalToolsOptionsPage()
        {
            InitializeComponent();
            toolTip.SetToolTip(txtArguments, string.Format(Resources.AvailableMacros, "$(ImageList)"));
            // Nothing is selected yet, so this clears and disables every editor control.
            ShowSelectedItem();
            UpdateListBoxDisplayMember();
        }

        /// <summary>
        /// The parameterless constructor only builds the controls; loading and saving need the
        /// service stored here.
        /// </summary>
        public ExternalToolsOptionsPage(IExternalToolsService externalToolsService) : this()
        {
            this.externalToolsService = externalToolsService;
        }

        public void LoadFromSettings()
        {
            lstTools.Items.Clear();
            // Each tool is copied into an adapter, so edits change only the copies until
            // SaveToSettings.
            lstTools.Items.AddRange(externalToolsService.Tools.Select(x => new ExternalToolAdapter(x)).ToObjectArray());
        }

        public void SaveToSettings()
        {
            // Every item is an adapter, which derives from ExternalTool, so the cast holds and the
            // edited values are saved.
            var tools = lstTools.Items.Cast<ExternalTool>();
            externalToolsService.SaveTools(tools);
        }

        public void Reset()
        {
        }

        #region Event handlers

        private void btnBrowseForCommand_Click(object sender, EventArgs e)
        {
            if (dlgBrowseForCommand.ShowDialog() == DialogResult.OK)
            {
                txtCommand.Text = dlgBrowseForCommand.FileName;
            }
        }

        private void btnBrowseForDirectory_Click(object sender, EventArgs e)
        {
            if (dlgBrowseForDirectory.ShowDialog() == DialogResult.OK)
            {
                txtDirectory.Text = dlgBrowseForDirectory.SelectedPath;
            }
        }

        private void lstTools_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowSelectedItem();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var tool = new ExternalToolAdapter(new ExternalTool { Title = Resources.NewExternalToolName });
            lstTools.Items.Add(tool);
            lstTools.SelectedItem = tool;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Delete is enabled only while a tool is selected, so selectedTool names the item to
            // remove.
            lstTools.Items.Remove(selectedTool);
        }

        private void txtTitle_TextChanged(object sender, EventArgs e)
        {
            // Clearing or rebinding the text box raises this event while selectedTool still holds
            // the previous tool; the check keeps that text from being written to the wrong tool.
            if (selectedTool != lstTools.SelectedItem)
            {
                return;
            }

            selectedTool.Title = txtTitle.Text;
            RedrawItemsTitles();
        }

        private void chkExecuteAfterProcessing_CheckedChanged(object sender, EventArgs e)
        {
            if (selectedTool != lstTools.SelectedItem)
            {
                return;
            }

            if (chkExecuteAfterProcessing.Checked)
            {
                // Checking the box on one tool clears the flag on every other tool in the list, so
                // only the selected tool stays marked.
                lstTools.Items
                    .Cast<ExternalTool>()
                    .Where(x => x != selectedTool)
                    .ForEach(x => x.ExecuteAfterProcessing = false);
            }

            RedrawItemsTitles();
        }

        #endregion

        #region Private methods

        private void ShowSelectedItem()
        {
            // There are three cases: no selection clears and disables the editors, a different
            // tool rebinds them, and the same tool leaves them as they are.
            var tool = lstTools.SelectedItem as ExternalTool;
            if (tool == null)
            {
                ClearBoundControls();
                btnBrowseForCommand.Enabled = false;
                btnBrowseForDirectory.Enabled = false;
                btnDelete.Enabled = false;
            }
            else if (tool != selectedTool)
            {
                // The old bindings are removed first, so the controls stop writing into the
                // previously selected tool.
                ClearBoundControls();

                txtTitle.AddBinding(x => x.Text, tool, item => item.Title);
                txtCommand.AddBinding(x => x.Text, tool, item => item.Command);
                txtArguments.AddBinding(x => x.Text, tool, item => item.Arguments);
                txtDirectory.AddBinding(x => x.Text, tool, item => item.Directory);
                chkExecuteAfterProcessing.AddBinding(x => x.Checked, tool, item => item.ExecuteAfterProcessing);

                txtTitle.Enabled = true;
                txtCommand.Enabled = true;
                btnBrowseForCommand.Enabled = true;
                txtArguments.Enabled = true;
                txtDirectory.Enabled = true;
                btnBrowseForDirectory.Enabled = true;
                chkExecuteAfterProcessing.Enabled = true;
                btnDelete.Enabled = true;
            }

            selectedTool = tool;
        }

        private void ClearBoundControls()
        {
            ClearTextBox(txtTitle);
            ClearTextBox(txtCommand);
            ClearTextBox(txtArguments);
            ClearTextBox(txtDirectory);
            ClearCheckBox(chkExecuteAfterProcessing);
        }

        private static void ClearCheckBox(CheckBox checkBox)
        {
            checkBox.RemoveBinding(x => x.Checked);
            checkBox.Checked = false;
            checkBox.Enabled = false;
        }

        private static void ClearTextBox(TextBox textBox)
        {
            textBox.RemoveBinding(x => x.Text);
            textBox.Text = "";
            textBox.Enabled = false;
        }

        private void UpdateListBoxDisplayMember()
        {
            Expression<Func<ExternalToolAdapter, string>> titleExpression = x => x.TitleForEdit;
            // The property name is taken from the expression, so it follows a rename of
            // TitleForEdit.
            lstTools.DisplayMember = ExpressionExtensions.GetNameFor(titleExpression);
        }

        private void RedrawItemsTitles()
        {
            // Setting DisplayMember to empty and back makes the list box read every item's title
            // again, which picks up a changed title or suffix.
            Action redrawTitles = () =>
            {
                lstTools.DisplayMember = "";
                UpdateListBoxDisplayMember();
            };

            // BeginInvoke defers the redraw until the current event handler has returned.
            BeginInvoke(redrawTitles);
        }

        #endregion

        #region ExternalToolAdapter

        [DebuggerDisplay("{TitleForEdit}")]
        public class ExternalToolAdapter : ExternalTool
        {
            /// <summary>
            /// Copies the five editable values from the given tool.
            /// </summary>
            public ExternalToolAdapter(ExternalTool tool)
            {
                Title = tool.Title;
                Command = tool.Command;
                Arguments = tool.Arguments;
                Directory = tool.Directory;
                ExecuteAfterProcessing = tool.ExecuteAfterProcessing;
            }

            /// <summary>
            /// ScriptIgnore keeps this display-only title out of JavaScriptSerializer output.
            /// </summary>
            [ScriptIgnore]
            public string TitleForEdit
            {
                get
                {
                    string text = Title;
                    // Example: a tool titled X that is marked to run after processing shows as X
                    // followed by the resource suffix.
                    if (ExecuteAfterProcessing)
                    {
                        text += Resources.PostProcessingToolTitleSuffix;
                    }
                    return text;
                }
            }
        }

        #endregion

        public string Caption => lblCaption.Text;

        public Control Control => this;

        public int Index => 15;

        private ExternalTool selectedTool;
        private readonly IExternalToolsService externalToolsService;

        public string ErrorText => string.Empty;

        public string ApplyAfterRestartText => string.Empty;

        #region Component Designer generated code

        private IContainer components;
        private Label lblCaption;
        private Label label1;
        private ListBox lstTools;
        private Button btnAdd;
        private Button btnDelete;
        private Label lblTitle;
        private Label lblArguments;
        private Label lblCommand;
        private Label lblDirectory;
        private TextBox txtTitle;
        private TextBox txtCommand;
        private TextBox txtArguments;
        private TextBox txtDirectory;
        private Button btnBrowseForCommand;
        private Button btnBrowseForDirectory;
        private OpenFileDialog dlgBrowseForCommand;
        private FolderBrowserDialog dlgBrowseForDirectory;
        private ToolTip toolTip;
        private CheckBox chkExecuteAfterProcessing;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: sizes, positions and texts come from the page's resources, and
        /// the event handlers above are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ExternalToolsOptionsPage));
            lblCaption = new Label();
            label1 = new Label();
            lstTools = new ListBox();
            btnAdd = new Button();
            btnDelete = new Button();
            lblTitle = new Label();
            lblArguments = new Label();
            lblCommand = new Label();
            lblDirectory = new Label();
            txtTitle = new TextBox();
            txtCommand = new TextBox();
            txtArguments = new TextBox();
            txtDirectory = new TextBox();
            btnBrowseForCommand = new Button();
            btnBrowseForDirectory = new Button();
            dlgBrowseForCommand = new OpenFileDialog();
            dlgBrowseForDirectory = new FolderBrowserDialog();
            toolTip = new ToolTip(components);
            chkExecuteAfterProcessing = new CheckBox();
            SuspendLayout();
            // 
            // lblCaption
            // 
            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.Name = "lblCaption";
            toolTip.SetToolTip(lblCaption, resources.GetString("lblCaption.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            toolTip.SetToolTip(label1, resources.GetString("label1.ToolTip"));
            // 
            // lstTools
            // 
            resources.ApplyResources(lstTools, "lstTools");
            lstTools.FormattingEnabled = true;
            lstTools.Name = "lstTools";
            toolTip.SetToolTip(lstTools, resources.GetString("lstTools.ToolTip"));
            lstTools.SelectedIndexChanged += lstTools_SelectedIndexChanged;
            // 
            // btnAdd
            // 
            resources.ApplyResources(btnAdd, "btnAdd");
            btnAdd.Name = "btnAdd";
            toolTip.SetToolTip(btnAdd, resources.GetString("btnAdd.ToolTip"));
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnDelete
            // 
            resources.ApplyResources(btnDelete, "btnDelete");
            btnDelete.Name = "btnDelete";
            toolTip.SetToolTip(btnDelete, resources.GetString("btnDelete.ToolTip"));
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += btnDelete_Click;
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            toolTip.SetToolTip(lblTitle, resources.GetString("lblTitle.ToolTip"));
            // 
            // lblArguments
            // 
            resources.ApplyResources(lblArguments, "lblArguments");
            lblArguments.Name = "lblArguments";
            toolTip.SetToolTip(lblArguments, resources.GetString("lblArguments.ToolTip"));
            // 
            // lblCommand
            // 
            resources.ApplyResources(lblCommand, "lblCommand");
            lblCommand.Name = "lblCommand";
            toolTip.SetToolTip(lblCommand, resources.GetString("lblCommand.ToolTip"));
            // 
            // lblDirectory
            // 
            resources.ApplyResources(lblDirectory, "lblDirectory");
            lblDirectory.Name = "lblDirectory";
            toolTip.SetToolTip(lblDirectory, resources.GetString("lblDirectory.ToolTip"));
            // 
            // txtTitle
            // 
            resources.ApplyResources(txtTitle, "txtTitle");
            txtTitle.Name = "txtTitle";
            toolTip.SetToolTip(txtTitle, resources.GetString("txtTitle.ToolTip"));
            txtTitle.TextChanged += txtTitle_TextChanged;
            // 
            // txtCommand
            // 
            resources.ApplyResources(txtCommand, "txtCommand");
            txtCommand.Name = "txtCommand";
            toolTip.SetToolTip(txtCommand, resources.GetString("txtCommand.ToolTip"));
            // 
            // txtArguments
            // 
            resources.ApplyResources(txtArguments, "txtArguments");
            txtArguments.Name = "txtArguments";
            toolTip.SetToolTip(txtArguments, resources.GetString("txtArguments.ToolTip"));
            // 
            // txtDirectory
            // 
            resources.ApplyResources(txtDirectory, "txtDirectory");
            txtDirectory.Name = "txtDirectory";
            toolTip.SetToolTip(txtDirectory, resources.GetString("txtDirectory.ToolTip"));
            // 
            // btnBrowseForCommand
            // 
            resources.ApplyResources(btnBrowseForCommand, "btnBrowseForCommand");
            btnBrowseForCommand.Name = "btnBrowseForCommand";
            toolTip.SetToolTip(btnBrowseForCommand, resources.GetString("btnBrowseForCommand.ToolTip"));
            btnBrowseForCommand.UseVisualStyleBackColor = true;
            btnBrowseForCommand.Click += btnBrowseForCommand_Click;
            // 
            // btnBrowseForDirectory
            // 
            resources.ApplyResources(btnBrowseForDirectory, "btnBrowseForDirectory");
            btnBrowseForDirectory.Name = "btnBrowseForDirectory";
            toolTip.SetToolTip(btnBrowseForDirectory, resources.GetString("btnBrowseForDirectory.ToolTip"));
            btnBrowseForDirectory.UseVisualStyleBackColor = true;
            btnBrowseForDirectory.Click += btnBrowseForDirectory_Click;
            // 
            // dlgBrowseForCommand
            // 
            resources.ApplyResources(dlgBrowseForCommand, "dlgBrowseForCommand");
            // 
            // dlgBrowseForDirectory
            // 
            resources.ApplyResources(dlgBrowseForDirectory, "dlgBrowseForDirectory");
            // 
            // toolTip
            // 
            toolTip.IsBalloon = true;
            // 
            // chkExecuteAfterProcessing
            // 
            resources.ApplyResources(chkExecuteAfterProcessing, "chkExecuteAfterProcessing");
            chkExecuteAfterProcessing.Name = "chkExecuteAfterProcessing";
            toolTip.SetToolTip(chkExecuteAfterProcessing, resources.GetString("chkExecuteAfterProcessing.ToolTip"));
            chkExecuteAfterProcessing.UseVisualStyleBackColor = true;
            chkExecuteAfterProcessing.CheckedChanged += chkExecuteAfterProcessing_CheckedChanged;
            // 
            // ExternalToolsOptionsPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(chkExecuteAfterProcessing);
            Controls.Add(btnBrowseForDirectory);
            Controls.Add(btnBrowseForCommand);
            Controls.Add(txtDirectory);
            Controls.Add(txtArguments);
            Controls.Add(txtCommand);
            Controls.Add(txtTitle);
            Controls.Add(lblDirectory);
            Controls.Add(lblCommand);
            Controls.Add(lblArguments);
            Controls.Add(lblTitle);
            Controls.Add(btnDelete);
            Controls.Add(btnAdd);
            Controls.Add(lstTools);
            Controls.Add(label1);
            Controls.Add(lblCaption);
            Name = "ExternalToolsOptionsPage";
            toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
