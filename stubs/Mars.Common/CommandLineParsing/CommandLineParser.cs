// Stand-in for the shared library's CommandLineParser: fills an object's properties from
// command-line switches.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Mars.Common.CommandLineParsing
{
	public static class CommandLineParser
	{
		/// <summary>
		/// Sets the public writable property named by each switch (case-insensitive). A bool
		/// switch without a value means true; enums are matched by name, ignoring case.
		/// Throws ArgumentException for an unknown switch or a value that does not convert.
		/// </summary>
		public static void ParseArguments(object target, CommandLineDictionary arguments)
		{
			var type = target.GetType();
			foreach (var argument in arguments)
			{
				var property = type.GetProperty(argument.Key,
					BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null || !property.CanWrite)
					throw new ArgumentException("Unknown command line switch: /" + argument.Key);
				property.SetValue(target, ConvertValue(argument.Key, argument.Value, property.PropertyType), null);
			}
		}

		private static object ConvertValue(string name, string value, Type type)
		{
			if (type == typeof(bool) && string.IsNullOrEmpty(value))
				return true;
			if (type == typeof(string))
				return value;
			try
			{
				if (type.IsEnum)
					return Enum.Parse(type, value, true);
				return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, value);
			}
			catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException
				|| ex is OverflowException || ex.InnerException is FormatException)
			{
				throw new ArgumentException(string.Format("Invalid value '{0}' for /{1}", value, name), ex);
			}
		}
	}
}
