/*
 * Boots the console variant. It sets up logging, refuses to start or closes a running GUI
 * instance, starts the messenger used between instances, checks activation, and hands the parsed
 * command line to a new ConsoleApplication. The overrides are hooks whose order the base
 * bootstrapper decides. Instance checks, ShutdownMaster and the IPC helpers all go through the
 * lazily created messenger.
 */
using System;
using System.Threading;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Bootstrap;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Protection;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Cli
{
	public class ConsoleBootstrapper : BootstrapperBase
	{
		private readonly Func<ConsoleApplication> applicationFactory;

		public ConsoleBootstrapper(ApplicationInformation appInfo, ICommandLineService<CommandLineParameters> cmdLine, Lazy<IInphotoMessenger> messenger, Func<ConsoleApplication> applicationFactory)
			: base(appInfo, cmdLine, messenger)
		{
			this.applicationFactory = applicationFactory;
		}

		protected override MarsLogger StartLog()
		{
			Log.Init("MainLog");
			return CliLog.Instance;
		}

		protected override void LogHeader()
		{
			LogHeader("Product: {0} CLI v{1}, exe version {2}");
		}

		protected override bool CheckForRunningInstance()
		{
			// A default device type skips the instance check entirely and lets this process start.
			if (AppInfo.Device == default(DeviceType))
				return true;
			if (IsAlreadyRunning() == true)
			{
				// A running console instance makes this one exit. A running GUI instance is asked
				// to close and is given 5 seconds, and this process starts only if it goes away.
				if (IsMasterCli())
				{
					var msg = AppInfo.ProductName + " CLI is already running. Exiting.";
					CliLog.Instance.Error(msg);
					Console.WriteLine(msg);
					return false;
				}
				else
				{
					var msg = AppInfo.ProductName + " GUI is already running. Closing running instance...";
					CliLog.Instance.WarnFormat(msg);
					Console.WriteLine(msg);

					if (!ShutdownMaster(5))
					{
						var notClosedMsg = "Can not close " + AppInfo.ProductName + " GUI instance. Exiting.";
						CliLog.Instance.ErrorFormat(notClosedMsg);
						Console.WriteLine(notClosedMsg);
						return false;
					}

					var closedMsg = AppInfo.ProductName + " GUI was successfully closed.";
					CliLog.Instance.InfoFormat(closedMsg);
					Console.WriteLine(closedMsg);
				}
			}
			return true;
		}

		private bool ShutdownMaster(int timeoutSecs)
		{
			// A command line with only Shutdown set is sent to the running instance as its request
			// to close.
			var command = new CommandLineParameters
				{
					Shutdown = true,
				};
			messenger.Value.SendCommandLine(command);

			var endTime = DateTime.Now + TimeSpan.FromSeconds(timeoutSecs);
			// Polls every 200 ms until the other instance is gone or the time runs out; the final
			// 500 ms pause gives it time to finish exiting.
			while (DateTime.Now < endTime)
			{
				if (IsAlreadyRunning() == false)
				{
					Thread.Sleep(500);
					return true;
				}
				Thread.Sleep(200);
			}

			return false;
		}

		protected override bool StartIpc()
		{
			try
			{
				messenger.Value.Start();
				// Stop is added to the base's disposables, so the messenger is stopped when those
				// are disposed.
				disposables.Add(new Disposable(messenger.Value.Stop));
			}
			catch (Exception oops)
			{
				// например была запущена ghost будет повторяющаяся ошибка о IpcSystem уже существует,
				// поэтому немного отложим повторную попытку
				Thread.Sleep(3000);
				// After the pause the instance check runs again and may close a running GUI, but
				// both paths here return false, so startup still fails.
				if (!CheckForRunningInstance())
					return false;
				CliLog.Instance.Error(string.Format("Cann't start IPC server: {0}", oops));
				return false;
			}
			return true;
		}

		protected override bool PrepareForStart()
		{
			SetLanguage();
			CheckProtection();
			return true;
		}

		private bool CheckProtection()
		{
			ProtectionStatus.AppCode = appInfo.ProtectionCode;
			// DemoMode is set before Verify, so the serial number gets the DEMO prefix unless
			// DemoMode is false once Verify returns.
			ProtectionStatus.DemoMode = true;
			bool canActivate = ActivationCheck.Verify(cmdLine.CommandLine);
			AppInfo.SerialNumber = (ProtectionStatus.DemoMode ? "DEMO " : "") + ActivationCheck.SerialNumber;
			return canActivate;
		}

		protected override void Start()
		{
			LogRegistrationInfo();
			InitCmdLineProfile();
			// Run blocks until the capture ends or fails, so Start returns only after that.
			applicationFactory().Run(cmdLine.Parameters);
		}

		private static void LogRegistrationInfo()
		{
			var msg = ProtectionStatus.DemoMode ? "Application copy is unregistered." : "Application copy is activated.";
			CliLog.Instance.Info(msg);
			Console.WriteLine(msg);
		}

		private void InitCmdLineProfile()
		{
			// The stored profile only fills a gap: a profile given on the command line always
			// wins.
			if (!Settings.Default.Profile.IsNullOrEmpty() && cmdLine.Parameters.Profile.IsNullOrEmpty())
				cmdLine.Parameters.Profile = Settings.Default.Profile;
		}

		#region IPC helpers

		private Maybe<bool> IsAlreadyRunning()
		{
			return messenger.Value.IsSecondaryInstance();
		}

		private bool IsMasterCli()
		{
			return messenger.Value.RequestIsCli();
		}

		#endregion
	}
}
