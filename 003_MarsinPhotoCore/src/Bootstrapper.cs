/*
 * Overrides the startup steps of BootstrapperBase: it opens the main log, detects an already
 * running master instance, starts the IPC messengers and a local HTTP server, checks activation,
 * and runs the WinForms main form. When another instance is found, this command line is forwarded
 * to it through the messenger and the step returns false so this process does not continue. Each
 * resource started here is queued in the base class's disposables list together with its stop
 * action. The lazy dependencies are created only when a step first touches them.
 */
using System;
using Mars.Common.Messaging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Bootstrap;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.UI;
using ActivationLib;
using Mars.inPhoto.Core.Protection;
using Mars.Common.Logging;

namespace Mars.inPhoto.Core
{
    public class Bootstrapper : BootstrapperBase
    {
        private readonly Lazy<SingleInstance> singleInstance;
        private readonly Lazy<IMainFormPresenter> presenter;
        private readonly Lazy<IMainForm> mainForm;
        private ServerHttp serverHttp;
        private readonly Func<ActivationParams> createActivationParams;

        public Bootstrapper(
            ApplicationInformation appInfo,                          
            ICommandLineService<CommandLineParameters> cmdLine,
            Lazy<IInphotoMessenger> messenger,         
            Lazy<SingleInstance> singleInstance,
            Func<ActivationParams> createActivationParams,
            Lazy<IMainFormPresenter> presenter,
            Lazy<IMainForm> mainForm)
            : base(appInfo, cmdLine, messenger)
        {
            this.singleInstance = singleInstance;
            this.createActivationParams = createActivationParams;
            this.presenter = presenter;
            this.mainForm = mainForm;
        }

        protected override MarsLogger StartLog()
        {
            Common.Logging.Log.Init("MainLog");
            return Common.Logging.Log.Instance;
        }

        protected override void LogHeader() { LogHeader("Product: {0} v{1}, exe version {2}"); }

        /// <summary>
        /// Returns false when a master instance exists, after sending it this command line with
        /// activate set. The HTTP probe only feeds the logs; the decision rests on
        /// IsAlreadyRunning.
        /// </summary>
        protected override bool CheckForRunningInstance()
        {
            try
            {
                Maybe<bool> httpRunning = IsAlreadyRunningHttp();
                if (httpRunning.HasValue)
                {
                    Common.Logging.Log.Info(String.Format("Master instance found via HTTP: {0}", httpRunning.Value));
                    Common.Logging.SlaveLog.Instance.Info(String.Format("Master instance found via HTTP: {0}", httpRunning.Value));
                }
                else
                {
                    Common.Logging.Log.Info("Cann't find master instance via HTTP due to error");
                    Common.Logging.SlaveLog.Instance.Info("Cann't find master instance via HTTP due to error");
                }
            }
            catch { }

            // Any exception from the HTTP probe or its logging is swallowed above, so it cannot
            // stop this check.
            if (IsAlreadyRunning() == true)
            {
                SendCommandsToRunningInstance(true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both failure branches return false, so a failed start never continues. They differ only
        /// in whether a master is found after the three-second wait and then receives the warning
        /// and the command line.
        /// </summary>
        protected override bool StartIpc()
        {
            try
            {
                messenger.Value.Start();
                // Each stop action is queued only after its Start succeeds. If the TWAIN messenger
                // fails to start, the main messenger is still registered for stopping.
                disposables.Add(new Disposable(messenger.Value.Stop));
                Messaging.Twain.TwainMessenger.Instance.Start();
                disposables.Add(new Disposable(Messaging.Twain.TwainMessenger.Instance.Stop));
            }
            catch (Exception e)
            {
                //wait a few second till other instance starts and opens IPC channel
                System.Threading.Thread.Sleep(3000);

                //after timeout, try to find main instance again
                if (IsAlreadyRunning() == true)
                {
                    //if main instance found, send command line and exit
                    string message = "WARNING: Concurrent start detected. Sending cmd line to master and exiting." + Environment.NewLine +
                            "\tCommand line: (" + cmdLine.CommandLine + ")" + Environment.NewLine + String.Format("\tException: {0}", e);
                    Common.Logging.SlaveLog.Instance.Warn(message);
                    SendWarningToRunningInstance(message);
                    SendCommandsToRunningInstance(true);
                    return false;
                }
                else
                {
                    //in case if main instance was not found, unhandled exception
                    Common.Logging.Log.Error(String.Format("Cann't start IPC server: {0}", e));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A failure of the HTTP server is only logged, so startup continues without it. Only a
        /// failed activation check stops startup here.
        /// </summary>
        protected override bool PrepareForStart()
        {
            StartHttpServer();

            //set language on startup to conveniently use localized strings
            SetLanguage();

            if (!CheckProtection())
            {
                return false;
            }

            return true;
        }

        private void StartHttpServer()
        {
            try
            {
                serverHttp = new ServerHttp();
                serverHttp.Start();
                disposables.Add(new Disposable(() =>
                {
                    serverHttp?.Stop();
                }));
            }
            catch (Exception e)
            {
                Common.Logging.Log.Error(String.Format("Cann't start http server: {0}", e));
            }
        }

        /// <summary>
        /// Checks activation information
        /// </summary>
        private bool CheckProtection()
        {
            // DemoMode is set to true before the check, so it stays true unless
            // ActivationCheck.Handle changes it.
            ProtectionStatus.AppCode = appInfo.ProtectionCode;
            ProtectionStatus.DemoMode = true;

            ActivationParams activationParams = createActivationParams();
            bool result = ActivationCheck.Handle(cmdLine.CommandLine, activationParams);
            // Example: in demo mode with serial 1234 the stored serial becomes "DEMO 1234". When
            // demo mode is off it is just "1234".
            Common.AppInfo.SerialNumber = ProtectionStatus.DemoMode ? "DEMO " : string.Empty;
            Common.AppInfo.SerialNumber += ActivationCheck.SerialNumber;
            return result;
        }

        /// <summary>
        /// Attaches the main form to its presenter and fills in a missing profile. It then sends
        /// the parameters with activate false before entering the message loop, which blocks until
        /// the main form closes.
        /// </summary>
        protected override void Start()
        {
            presenter.Value.SetMainForm(mainForm.Value);
            InitCmdLineProfile();
            SendCommandsToRunningInstance(false);

            System.Windows.Forms.Application.Run((System.Windows.Forms.Form)mainForm.Value);
        }

        private void InitCmdLineProfile()
        {
            // A profile given on the command line wins. The saved profile is used only when the
            // command line has none and the setting is not empty.
            if (!Properties.Settings.Default.Profile.IsNullOrEmpty() && cmdLine.Parameters.Profile.IsNullOrEmpty())
            {
                cmdLine.Parameters.Profile = Properties.Settings.Default.Profile;
            }
        }

        /// <summary>
        /// Returns Nothing instead of throwing when the HTTP client fails, so callers can tell an
        /// unknown result from a yes or no answer.
        /// </summary>
        private Maybe<bool> IsAlreadyRunningHttp()
        {
            Common.Logging.SlaveLog.Instance.Info("Checking for master instance (HTTP)...");
            ClientHttp clientHttp = new ClientHttp();
            try
            {
                return clientHttp.IsServerRunning();
            }
            catch (System.Exception ex)
            {
                Common.Logging.SlaveLog.Instance.Error(String.Format("ERROR (HTTP): {0}", ex));
                return Maybe<bool>.Nothing;
            }
        }

        /// <summary>
        /// The mutex answer from SingleInstance is only logged, and reading it also creates the
        /// lazy SingleInstance. The returned value comes from the messenger.
        /// </summary>
        private Maybe<bool> IsAlreadyRunning()
        {
            Common.Logging.SlaveLog.Instance.Info("Checking for master instance...");
            try
            {
                Common.Logging.SlaveLog.Instance.Info(string.Format("Mutex says: master instance found - {0}", !singleInstance.Value.IsFirstInstance));
            }
            catch (Exception e)
            {
                Common.Logging.SlaveLog.Instance.Error(string.Format("ERROR: {0}", e));
            }
            return messenger.Value.IsSecondaryInstance();
        }

        /// <summary>
        /// Activate is written onto the shared parameters object, so the flag stays set on
        /// cmdLine.Parameters after sending.
        /// </summary>
        private void SendCommandsToRunningInstance(bool activate)
        {
            cmdLine.Parameters.Activate = activate;
            messenger.Value.SendCommandLine(cmdLine.Parameters);
        }

        private void SendWarningToRunningInstance(string message)
        {
            messenger.Value.SendLogMessage(message);
        }
    }
}
