// Stand-in for the shared library's string extension methods.
using System.IO;

namespace Mars.Common.Tools
{
	public static class StringExtensions
	{
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// The path with its extension replaced, as Path.ChangeExtension.
		/// </summary>
		public static string ChangeExtension(this string fileName, string extension)
		{
			return Path.ChangeExtension(fileName, extension);
		}
	}
}
