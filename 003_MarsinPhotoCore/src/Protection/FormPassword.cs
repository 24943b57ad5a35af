/*
 * Provides a dialog that asks for a password, with an optional confirmation box for setting a new
 * one, and a static store for the admin password in the application's registry key. The dialog
 * closes with OK only after its checks pass; the caller then reads Password.
 */
using System;
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Protection
{
    public partial class FormPassword : Form
    {
        public FormPassword()
        {
            InitializeComponent();
            AllowEmptyPassword = true;
        }

        public bool AllowEmptyPassword { get; set; }

        /// <summary>
        /// With newPassword true, shows the confirmation row, sizes the form to that box plus 100
        /// pixels and prefills both boxes with adminPassword, so OK without edits keeps it.
        /// </summary>
        public void SetPasswordMode(bool newPassword, string adminPassword)
        {
            lblConfirm.Visible = newPassword;
            txtConfirm.Visible = newPassword;

            if (newPassword)
            {
                Height = txtConfirm.Top + 100;

                var oldPassword = adminPassword;
                txtPass.Text = oldPassword;
                txtConfirm.Text = oldPassword;
            }
            else
                Height = txtPass.Top + 100;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Checked only in new-password mode; returning before DialogResult is set keeps the
            // dialog open for another try.
            if (txtConfirm.Visible && txtConfirm.Text != txtPass.Text)
            {
                ShowMessage(Resources.Password_WrongPassword, MessageBoxIcon.Error);
                txtConfirm.Focus();
                txtConfirm.SelectAll();
                return;
            }

            // Empty input is rejected only when the caller sets AllowEmptyPassword to false, since
            // the constructor sets it true.
            if (!AllowEmptyPassword && string.IsNullOrEmpty(txtPass.Text))
            {
                ShowMessage(Resources.Password_IsEmpty, MessageBoxIcon.Error);
                txtPass.Focus();
                return;
            }

            DialogResult = DialogResult.OK;
        }

        public string Password
        {
            get { return txtPass.Text; }
        }

        private static void ShowMessage(string message, MessageBoxIcon type)
        {
            MessageBoxButtons buttons;
            string capt;

            // Question gets Yes/No buttons and a warning caption; other icons get OK, with an
            // error caption for Error and info otherwise; the button pressed is not returned.
            switch (type)
            {
                case MessageBoxIcon.Error:
                    buttons = MessageBoxButtons.OK;
                    capt = Resources.Common_Error;
                    break;
                case MessageBoxIcon.Question:
                    capt = Resources.Common_Warning;
                    buttons = MessageBoxButtons.YesNo;
                    break;
                default:
                    buttons = MessageBoxButtons.OK;
                    capt = Resources.Common_Info;
                    break;
            }

            MessageBox.Show(message, capt, buttons, type);
        }

        /// <summary>
        /// Both text boxes use this handler, so entering either selects all its text.
        /// </summary>
        private void txtPass_Enter(object sender, EventArgs e) { ((TextBox) sender).SelectAll(); }
    }

    public static class LockData
    {
        public const string Signature = "[inPhoto_LOCKED_MODE]";
        private const string PasswordKeyName = "AdminPassword";

        /// <summary>
        /// Reading gives null when the key cannot be opened or the value is missing or not a
        /// string; writing does nothing when the key cannot be opened.
        /// </summary>
        public static string Password
        {
            get
            {
                using (var key = AppInfo.OpenAppRegKey())
                {
                    if (key == null)
                        return null;
                    return key.GetValue(PasswordKeyName) as string;
                }
            }
            set
            {
                using (var key = AppInfo.OpenAppRegKey())
                {
                    if (key == null)
                        return;
                    key.SetValue(PasswordKeyName, value);
                }
            }
        }
    }
}
