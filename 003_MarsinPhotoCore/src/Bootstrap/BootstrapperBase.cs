using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Bootstrap
{
	/// <summary>
	/// Start-up steps shared by the windowed and the console programs. Run stops at the first step
	/// that returns false, and disposes what the steps registered in either case.
	/// </summary>
	public abstract class BootstrapperBase : IBootstrapper
	{
		protected readonly ApplicationInformation appInfo;
		protected readonly ICommandLineService<CommandLineParameters> cmdLine;
		protected readonly Lazy<IInphotoMessenger> messenger;
		protected readonly List<IDisposable> disposables = new List<IDisposable>();
		protected MarsLogger log;

		protected BootstrapperBase(ApplicationInformation appInfo, ICommandLineService<CommandLineParameters> cmdLine, Lazy<IInphotoMessenger> messenger)
		{
			this.appInfo = appInfo;
			this.cmdLine = cmdLine;
			this.messenger = messenger;
		}

		public void Run()
		{
			try
			{
				log = StartLog();
				LogHeader();
				if (CheckForRunningInstance() && StartIpc() && PrepareForStart())
					Start();
			}
			finally
			{
				disposables.Reverse();
				disposables.ForEach(d => d.Dispose());
				disposables.Clear();
			}
		}

		protected abstract MarsLogger StartLog();

		protected abstract void LogHeader();

		protected void LogHeader(string format)
		{
			var exeVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
			log.Info(string.Format(format, AppInfo.ProductName, GetType().Assembly.GetName().Version, exeVersion));
			log.Info("Command line: " + cmdLine.CommandLine);
		}

		protected abstract bool CheckForRunningInstance();

		protected abstract bool StartIpc();

		protected abstract bool PrepareForStart();

		protected abstract void Start();

		/// <summary>
		/// Applies the language setting to the UI culture, so resources are read in that language.
		/// </summary>
		protected void SetLanguage()
		{
			try
			{
				var culture = CultureInfo.GetCultureInfo(Settings.Default.Language);
				Thread.CurrentThread.CurrentUICulture = culture;
				Resources.Culture = culture;
			}
			catch (CultureNotFoundException e)
			{
				Log.WarnFormat("Unknown language {0}: {1}", Settings.Default.Language, e.Message);
			}
		}
	}
}
