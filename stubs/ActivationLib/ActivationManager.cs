// Stand-in for the licence library's ActivationManager. It always refuses a licence: every status
// check answers DemoMode with empty activation data, and Activate never activates, so the program
// stays in demo mode.
using System;
using System.Windows.Forms;
using Activation.Shared;

namespace ActivationLib
{
    public class ActivationManager
    {
        public enum Status
        {
            ServiceNotFound,
            ProcessCodeMismatch,
            DemoMode,
            Activate,
            Activated
        }

        private readonly string productName;

        /// <summary>
        /// The application code and the language id (whatever type the caller's language list
        /// uses) are accepted and not used.
        /// </summary>
        public ActivationManager(int appCode, string productName, object languageId)
        {
            this.productName = productName;
        }

        /// <summary>
        /// Always false: the stand-in has no OEM activation.
        /// </summary>
        public bool IsOemActivation
        {
            get { return false; }
        }

        public Status CheckStatus(string mode, out ActivationData data, out string pcCode)
        {
            return CheckStatus(out data, out pcCode);
        }

        /// <summary>
        /// Always DemoMode, with empty data and an empty PC code.
        /// </summary>
        public Status CheckStatus(out ActivationData data, out string pcCode)
        {
            data = new ActivationData();
            pcCode = string.Empty;
            return Status.DemoMode;
        }

        /// <summary>
        /// Never activates: answers DemoMode with empty data whatever the serial number.
        /// </summary>
        public Status Activate(ActivationParams parameters, string serialNumber, out ActivationData data)
        {
            data = new ActivationData();
            return Status.DemoMode;
        }

        /// <summary>
        /// There is never an activation to report, so this always throws.
        /// </summary>
        public void ShowActivationSuccess(ActivationData data)
        {
            throw new InvalidOperationException("No activation has taken place.");
        }

        public void ShowActivationFailure(string message)
        {
            MessageBox.Show(message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Nothing is stored, so there is nothing to reset.
        /// </summary>
        public void ResetActivation()
        {
        }
    }
}
