/*
 * Dialog that reports the user's choice only through DialogResult: Retry, OK or Cancel for its
 * three buttons. DisableContinue greys out the OK choice, leaving retry and close.
 */
using System;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Protection
{
    public partial class WinFormDemoMode : Form
    {
        public WinFormDemoMode()
        {
            InitializeComponent();
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        public void DisableContinue()
        {
            btnContinue.Enabled = false;
        }
    }
}
