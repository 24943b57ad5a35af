// Stand-in for the shared library's IOUtils: small file and folder helpers.
using System;
using System.IO;
using Mars.Common.Logging;

namespace Mars.Common.Tools
{
	public static class IOUtils
	{
		/// <summary>
		/// Deletes the file if it exists; false (and a log line) when it could not be deleted.
		/// </summary>
		public static bool TryDeleteFile(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
					File.Delete(fileName);
				return true;
			}
			catch (Exception ex)
			{
				Log.WarnFormat("Cannot delete file '{0}': {1}", fileName, ex.Message);
				return false;
			}
		}

		public static void CreateDirectoryIfNotExists(this string directory)
		{
			if (!Directory.Exists(directory))
				Directory.CreateDirectory(directory);
		}

		/// <summary>
		/// Creates the folder that will hold the given file.
		/// </summary>
		public static void CreateFileDirectoryIfNotExists(this string fileName)
		{
			var directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
			if (!string.IsNullOrEmpty(directory))
				directory.CreateDirectoryIfNotExists();
		}

		/// <summary>
		/// A new, not yet existing, file name in the temp folder for a captured image.
		/// </summary>
		public static string TempFileNameForCapture()
		{
			return Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid().ToString("N") + ".tmp");
		}
	}
}
