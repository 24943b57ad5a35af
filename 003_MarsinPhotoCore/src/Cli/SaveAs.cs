using System;
using Mars.Common.Logging;
using Mars.inPhoto.Core.CommandLine;

namespace Mars.inPhoto.Core.Cli
{
	/// <summary>
	/// The file named by /SaveAs, made absolute; an unusable path is logged and gives false.
	/// </summary>
	internal static class SaveAs
	{
		public static bool GetPath(ICommandLineService<CommandLineParameters> commandLine, out string fullFileName)
		{
			try
			{
				fullFileName = new FileSystemArgument(commandLine.Parameters.SaveAs).Path;
				return true;
			}
			catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is System.IO.PathTooLongException)
			{
				CliLog.Instance.ErrorFormat("Invalid /SaveAs path {0}: {1}", commandLine.Parameters.SaveAs, e.Message);
				fullFileName = null;
				return false;
			}
		}
	}
}
