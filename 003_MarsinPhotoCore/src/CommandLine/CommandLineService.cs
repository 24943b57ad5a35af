/*
 * Builds typed parameters from two sources: the arguments saved under the application's registry
 * key, then the process arguments. Both are turned into dictionaries, merged with the process
 * values winning key by key, and parsed into a new TParameters. Each parse failure is logged and
 * shown as a warning instead of thrown, so startup goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Mars.Common;
using Mars.inPhoto.Core.Properties;
using Mars.Common.CommandLineParsing;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.CommandLine
{
	internal class CommandLineService<TParameters> : ICommandLineService<TParameters> where TParameters : new()
	{
		private readonly IMessagingService messagingService;

		public TParameters Parameters { get; private set; }

		public string CommandLine { get; private set; }

		internal CommandLineService(string[] args, IMessagingService messagingService)
		{
			this.messagingService = messagingService;
			Initialize(args);
		}

		private void Initialize(string[] args)
		{
			// Registry values are read first so the process arguments can overwrite them in the
			// merge.
			var cmdLine = ReadCommandLineFromRegistry();
			MergeUserArgs(cmdLine, args);
			Parameters = new TParameters();
			ParseArguments(cmdLine);
			// Holds only the process arguments, not the saved ones.
			CommandLine = String.Join(" ", args);
		}

		private void ParseArguments(CommandLineDictionary cmdLine)
		{
			try
			{
				CommandLineParser.ParseArguments(Parameters, cmdLine);
			}
			catch (ArgumentException oops)
			{
				Log.WarnFormat("Invalid command line: {0}", oops);
				messagingService.Warn(Resources.InvalidCommandLine);
			}
		}

		private void MergeUserArgs(CommandLineDictionary cmdLine, IEnumerable<string> args)
		{
			var newVals = new CommandLineDictionary();
			try
			{
				// If parsing the process arguments fails, the empty dictionary stays, and the
				// saved arguments are used alone.
				newVals = CommandLineDictionary.FromArguments(args);
			}
			catch (ArgumentException oops)
			{
				Log.WarnFormat("Invalid command line: {0}", oops);
				messagingService.Warn(Resources.InvalidCommandLine);
			}

			// Keys from the process replace saved ones. For example, a saved profile A and a given
			// profile B end as B.
			foreach (var kvp in newVals)
				cmdLine[kvp.Key] = kvp.Value;
		}

		private CommandLineDictionary ReadCommandLineFromRegistry()
		{
			string[] savedArgs = new string[] {};

			using (RegistryKey regKey = AppInfo.OpenAppRegKey())
			{
				// A missing key or a value that is not a string array leaves the saved arguments
				// empty.
				if (null != regKey)
					savedArgs = regKey.GetValue("CommandLine") as string[]
					            ?? savedArgs;
			}

			var cmdLine = new CommandLineDictionary();
			try
			{
				cmdLine = CommandLineDictionary.FromArguments(savedArgs);
			}
			catch (ArgumentException oops)
			{
				Log.WarnFormat("Invalid command line in registry: {0}", oops);
				messagingService.Warn(Resources.InvalidCommandLineInRegistry);
			}

			// Strips surrounding quotes from each saved value. ToList is taken first so the
			// dictionary is not changed while it is being enumerated.
			cmdLine.Select(
				param =>
				new KeyValuePair<string, string>(param.Key, param.Value.Trim('"')))
				.ToList()
				.ForEach(param => cmdLine[param.Key] = param.Value);
			return cmdLine;
		}
	}
}
