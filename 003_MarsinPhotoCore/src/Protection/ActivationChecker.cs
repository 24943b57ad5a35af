/*
 * Checks and performs product activation through an external activation service, and sets
 * ProtectionStatus.DemoMode and SerialNumber from the outcome. Handle and Verify both first make
 * sure the service is running, relaunching this executable elevated with the same command line if
 * it cannot be started. They then build an ActivationManager and query its status. Handle acts on
 * that status: it may activate, validate the serial and codes, or reset activation and exit or
 * restart the application. Verify only reports whether the status is Activated. Every library call
 * goes through Invoke, which turns an exception into an error message, a log entry and a false
 * result.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using ActivationLib;
using Activation.Shared;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Application = System.Windows.Forms.Application;

// ReSharper disable InconsistentNaming

namespace Mars.inPhoto.Core.Protection
{
    public class ActivationChecker
    {
        /// <summary>
        /// Passed unchanged as the arguments of the elevated relaunch in EnsureServiceIsRunning;
        /// nothing else reads it.
        /// </summary>
        private readonly string cmdLine;
        /// <summary>
        /// Null until CreateActivationManager succeeds; Handle and Verify use it only after that
        /// call has returned true.
        /// </summary>
        private ActivationManager activationManager;

        /// <summary>
        /// Stays null unless a Handle run ends on a valid activation; Verify sets it from the
        /// queried data whether or not the activation is valid.
        /// </summary>
        public string SerialNumber { get; private set; }

        public ActivationChecker(string cmdLine)
        {
            this.cmdLine = cmdLine;
        }

        /// <summary>
        /// Returns false when activation fails or is cancelled, or when a restart or exit was
        /// requested, and true when the program may go on, in demo or full mode. Any status the
        /// switch does not list also falls through to true without touching DemoMode.
        /// </summary>
        public bool Handle(ActivationParams parameters)
        {
            if (!this.EnsureServiceIsRunning())
            {
                return false;
            }

            if (!CreateActivationManager())
            {
                return false;
            }

            // The lambda assigns this captured local, so it needs a definite value first; if
            // CheckStatus throws, Invoke returns false and this placeholder is never switched on.
            var status = ActivationManager.Status.ServiceNotFound;
            ActivationData data = null;
            string pcCode = null;
            if (!Invoke(() => status = this.activationManager.CheckStatus("Demo", out data, out pcCode)))
            {
                return false;
            }

            switch (status)
            {
                case ActivationManager.Status.ServiceNotFound:
                    MessageBox.Show(TxtRes.ServiceNotFound, AppInfo.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;

                // Returns false without showing any message of its own.
                case ActivationManager.Status.ProcessCodeMismatch:
                    return false;

                case ActivationManager.Status.Activate:
                    // The stored serial and product code are checked before the activation call; a
                    // bad one resets activation and restarts, or exits for OEM, and is reported as
                    // an invalid serial number.
                    if (!Codes.CheckSN(data.sSerialNumber) ||
                        !Codes.CheckProductCode(data))
                    {
                        return ResetIsActivatedAndRestart(this.activationManager, CheckActivationDataResult.InvalidSerialNumber);
                    }

                    var isActivated = false;
                    if (!Invoke(() =>
                    {
                        // data is replaced with what the activation returns, and that new data is
                        // what CheckActivationData validates below against the pcCode from
                        // CheckStatus.
                        var code = this.activationManager.Activate(parameters, data.sSerialNumber, out data);
                        isActivated = code == ActivationManager.Status.Activated;
                    }))
                    {
                        return false;
                    }
                    if (isActivated)
                    {
                        var result = CheckActivationData(data, pcCode);
                        if (result == CheckActivationDataResult.Ok)
                        {
                            // Full mode is set before the success dialog, so if showing it throws,
                            // DemoMode stays false while false is returned and SerialNumber stays
                            // unset.
                            ProtectionStatus.DemoMode = false;
                            if (!Invoke(() => this.activationManager.ShowActivationSuccess(data)))
                            {
                                return false;
                            }
                            this.SerialNumber = data.sSerialNumber;
                        }
                        else
                        {
                            // ShowActivationFailure is called directly rather than through Invoke
                            // because an exception here needs a different outcome: a fatal message
                            // and a reset with None, which skips the invalid-data dialog.
                            try
                            {
                                this.activationManager.ShowActivationFailure(TxtRes.IncorrectActivationData);
                                return false;
                            }
                            catch (Exception ex)
                            {
                                ShowError(string.Format(TxtRes.ActivationFatal, ex.Message));
                                return ResetIsActivatedAndRestart(this.activationManager, CheckActivationDataResult.None);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                    break;

                case ActivationManager.Status.Activated:
                    // An existing activation is re-validated on every run; any failed check resets
                    // activation and restarts, and the specific result picks the message.
                    var res = CheckActivationData(data, pcCode);
                    if (res != CheckActivationDataResult.Ok)
                    {
                        return ResetIsActivatedAndRestart(this.activationManager, res);
                    }
                    else
                    {
                        ProtectionStatus.DemoMode = false;
                        this.SerialNumber = data.sSerialNumber;
                    }
                    break;

                case ActivationManager.Status.DemoMode:
                    // Demo mode still returns true, so the caller carries on.
                    ProtectionStatus.DemoMode = true;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Read-only counterpart of Handle: no activation, dialogs or reset. It uses the
        /// CheckStatus overload without the demo argument, returns true only for Activated and sets
        /// DemoMode to the opposite.
        /// </summary>
        public bool Verify()
        {
            string pcCode;
            if (!this.EnsureServiceIsRunning())
            {
                return false;
            }

            if (!CreateActivationManager())
            {
                return false;
            }

            var status = ActivationManager.Status.ServiceNotFound;
            ActivationData data = null;
            if (!Invoke(() => status = this.activationManager.CheckStatus(out data, out pcCode)))
            {
                return false;
            }

            var valid = status == ActivationManager.Status.Activated;
            ProtectionStatus.DemoMode = !valid;
            this.SerialNumber = data.sSerialNumber;

            return valid;
        }

        private bool CreateActivationManager()
        {
            // Any exception from the constructor is reported by Invoke and becomes false, so
            // callers stop before using the still-null field.
            return Invoke(() => 
                this.activationManager = new ActivationManager((int)ProtectionStatus.AppCode, AppInfo.ProductName, Languages.SelectedLanguage.Id));
        }

        private bool EnsureServiceIsRunning()
        {
            // CouldNotStartService leads to running this executable again with the runas verb and
            // waiting for it; only if that process exits with ExitCode.None does this one go on.
            // Timeouts and unknown errors fail at once. An exception, such as one from starting
            // the elevated process, is caught by Invoke and also gives false.
            return Invoke(() =>
            {
                switch (StartActivationService())
                {
                    case ExitCode.CouldNotStartService:
                        if (RunAsAdmin(this.cmdLine) != ExitCode.None)
                        {
                            ShowError(string.Format(TxtRes.ActivationFatal, TxtRes.CouldNotStartService));
                            return false;
                        }
                        break;

                    case ExitCode.None:
                        break;

                    default:
                        ShowError(string.Format(TxtRes.ActivationFatal, TxtRes.CouldNotStartService));
                        return false;
                }

                return true;
            });
        }

        #region Helpers
        /// <summary>
        /// Action form: true when the action completed, false after showing and logging any
        /// exception.
        /// </summary>
        private static bool Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ShowError(String.Format(TxtRes.ActivationFatal, ex.Message));
                LogError(ex);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Func form: passes through the action's own result, so false can come either from the
        /// action or from a caught exception.
        /// </summary>
        private static bool Invoke(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                ShowError(String.Format(TxtRes.ActivationFatal, ex.Message));
                LogError(ex);

                return false;
            }
        }

        /// <summary>
        /// The serial is checked first so that an invalid one is reported as such; otherwise the
        /// result of matching the authentication code against the serial and pcCode is returned as
        /// is, including Ok.
        /// </summary>
        private static CheckActivationDataResult CheckActivationData(ActivationData data, string pcCode)
        {
            if (!Codes.CheckSN(data.sSerialNumber))
            {
                return CheckActivationDataResult.InvalidSerialNumber;
            }

            return Codes.CheckCodes(data.sAuthenticationCode, data.sSerialNumber, pcCode);
        }
        
        private static void ShowError(string message)
        {
            // The console program has no one to close a dialog, so the error is printed there.
            if (AppInfo.IsCli)
                Console.WriteLine(message);
            else
                MessageBox.Show(message, AppInfo.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static void LogError(Exception ex)
        {
            // Writes the message and the stack trace together as one error entry.
            Log.Error(string.Format("{0}: {1}, {2}", TxtRes.ActivationFatal, ex.Message, ex.StackTrace));
        }

        /// <summary>
        /// Always returns false, so callers can return its result directly. None skips the dialog,
        /// and an OEM activation with a bad serial gets the OEM-specific text. After
        /// ResetActivation, OEM activations exit the application and others restart it.
        /// </summary>
        private static bool ResetIsActivatedAndRestart(ActivationManager activationManager, CheckActivationDataResult activationDataResult)
        {
            if (activationManager == null)
            {
                throw new ArgumentNullException("activationManager");
            }

            if (activationDataResult != CheckActivationDataResult.None)
            {
                var invalidMessage = GetInvalidMessage(activationDataResult);
                if (activationManager.IsOemActivation && activationDataResult == CheckActivationDataResult.InvalidSerialNumber)
                {
                    invalidMessage = TxtRes.InvalidOemSerialNumber;
                }
                MessageBox.Show(String.Format(TxtRes.ActivationError, invalidMessage), AppInfo.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            activationManager.ResetActivation();

            if (activationManager.IsOemActivation)
            {
                Application.Exit();
            }
            else
            {
                Application.Restart();
            }

            return false;
        }

        /// <summary>
        /// Maps each invalid result to its text; any other value, such as Ok or None, gives an
        /// empty string.
        /// </summary>
        private static string GetInvalidMessage(CheckActivationDataResult activationDataResult)
        {
            var invalidMessage = string.Empty;
            switch (activationDataResult)
            {
                case CheckActivationDataResult.InvalidActivationCode:
                    invalidMessage = TxtRes.InvalidActivationCode;
                    break;
                case CheckActivationDataResult.InvalidAuthenticationCode:
                    invalidMessage = TxtRes.InvalidAuthenticationCode;
                    break;
                case CheckActivationDataResult.InvalidSerialNumber:
                    invalidMessage = TxtRes.InvalidSerialNumber;
                    break;
                case CheckActivationDataResult.InvalidHardwareId:
                    invalidMessage = TxtRes.InvalidHardwareId;
                    break;
            }

            return invalidMessage;
        }

        /// <summary>
        /// Polls the service until it settles. Running succeeds at once, while Paused is continued
        /// and Stopped is started, each then given up to 3 seconds to reach Running.
        /// InvalidOperationException from Start or Continue gives CouldNotStartService, which
        /// EnsureServiceIsRunning answers with an elevated relaunch, and a timeout gives
        /// TimeoutStartingService. Exceptions elsewhere, such as from reading Status, fall to the
        /// final catch and give UnknownError.
        /// </summary>
        private static ExitCode StartActivationService()
        {
            try
            {
                using (var s = new ServiceController("IDPhotoCaptureActivationService"))
                {
                    var timeout = TimeSpan.FromSeconds(3);

                    while (true)
                    {
                        // Refresh the service status
                        s.Refresh();

                        // ServiceController caches Status, which is why it is refreshed at the top
                        // of every pass; without that every pass would see the same value.
                        switch (s.Status)
                        {
                            case ServiceControllerStatus.Running:
                                return ExitCode.None; // Success

                            case ServiceControllerStatus.Paused:
                                // Attempt to continue
                                try
                                {
                                    s.Continue();
                                }
                                catch (InvalidOperationException)
                                {
                                    return ExitCode.CouldNotStartService;
                                }

                                // Wait up to 3 seconds for the service to start successfully
                                try
                                {
                                    s.WaitForStatus(ServiceControllerStatus.Running, timeout);
                                }
                                catch (System.ServiceProcess.TimeoutException)
                                {
                                    return ExitCode.TimeoutStartingService;
                                }

                                return ExitCode.None; // Success

                            case ServiceControllerStatus.Stopped:
                                // Attempt to start
                                try
                                {
                                    s.Start();
                                }
                                catch (InvalidOperationException)
                                {
                                    return ExitCode.CouldNotStartService;
                                }

                                // Wait up to 3 seconds for the service to start successfully
                                try
                                {
                                    s.WaitForStatus(ServiceControllerStatus.Running, timeout);
                                }
                                catch (System.ServiceProcess.TimeoutException)
                                {
                                    return ExitCode.TimeoutStartingService;
                                }

                                return ExitCode.None; // Success

                            case ServiceControllerStatus.StartPending:
                            case ServiceControllerStatus.StopPending:
                            case ServiceControllerStatus.ContinuePending:
                            case ServiceControllerStatus.PausePending:
                                // Some kind of pending... Sleep and try again
                                Thread.Sleep(500);
                                // Pending states wait 500 ms and poll again; the loop keeps going
                                // until a settled state is reached or an exception leaves it.
                                continue;
                        }

                        // If we got here, we don't know what this state is...
                        continue;
                    }
                }
            }
            catch (NotImplementedException)
            {
                // Where there is no service manager (Mono), the licence library is asked directly.
                return ExitCode.None;
            }
            catch
            {
                return ExitCode.UnknownError;
            }
        }

        /// <summary>
        /// The runas verb asks Windows to start the same executable elevated with the given
        /// arguments, and this call blocks until that process exits. An exit code that is not a
        /// defined ExitCode value becomes UnknownError.
        /// </summary>
        private static ExitCode RunAsAdmin(string arguments)
        {
            var startInfo = new ProcessStartInfo(Application.ExecutablePath, arguments)
            {
                Verb = "runas",
            };

            using (Process p = Process.Start(startInfo))
            {
                p.WaitForExit();

                if (Enum.IsDefined(typeof (ExitCode), p.ExitCode))
                {
                    return (ExitCode) p.ExitCode;
                }
                else
                {
                    return ExitCode.UnknownError;
                }
            }
        }
        #endregion
    }
}
