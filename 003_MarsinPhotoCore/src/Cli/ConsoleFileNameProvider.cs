/*
 * Chooses the file a capture is saved to. When the command line has a SaveAs value, SaveAs.GetPath
 * supplies both the path and the return value. Otherwise the base provider's logic is used
 * unchanged.
 */
using System.Reactive.Concurrency;
using Mars.Common.Tools;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Cli
{
	public class ConsoleFileNameProvider : FileNameProvider
	{
		private readonly ICommandLineService<CommandLineParameters> commandLine;

		public ConsoleFileNameProvider(IScheduler uiScheduler, DestinationFormatProvider destinationFormatProvider,
		                               IMessagingService messaging, ICommandLineService<CommandLineParameters> commandLine)
			: base(uiScheduler, destinationFormatProvider, messaging)
		{
			this.commandLine = commandLine;
		}

		protected override bool GetFileNameCore(out string fullFileName)
		{
			if (commandLine.Parameters.SaveAs.IsNullOrEmpty())
				return base.GetFileNameCore(out fullFileName);
			return SaveAs.GetPath(commandLine, out fullFileName);
		}
	}
}
