// Stand-in for the shared library's CommandLineDictionary: command-line switches by name.
using System;
using System.Collections.Generic;

namespace Mars.Common.CommandLineParsing
{
	/// <summary>
	/// Switch names are case-insensitive. A switch given without a value maps to an empty string.
	/// </summary>
	public class CommandLineDictionary : Dictionary<string, string>
	{
		public CommandLineDictionary()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		/// <summary>
		/// Reads "/Name" and "/Name=value" arguments; a later switch of the same name wins.
		/// Throws ArgumentException for an argument of any other form.
		/// </summary>
		public static CommandLineDictionary FromArguments(IEnumerable<string> args)
		{
			var result = new CommandLineDictionary();
			foreach (var arg in args)
			{
				if (string.IsNullOrEmpty(arg) || arg[0] != '/')
					throw new ArgumentException("Not a switch: '" + arg + "'");
				var pos = arg.IndexOf('=');
				var name = (pos < 0 ? arg.Substring(1) : arg.Substring(1, pos - 1)).Trim();
				if (name.Length == 0)
					throw new ArgumentException("Switch without a name: '" + arg + "'");
				result[name] = pos < 0 ? string.Empty : arg.Substring(pos + 1);
			}
			return result;
		}
	}
}
