// Stand-in for the shared library's TempFile: a temp file name whose file is deleted on Dispose.
using System;
using System.IO;

namespace Mars.Common.Tools
{
	public class TempFile : IDisposable
	{
		/// <summary>
		/// Takes a new unique name in the temp folder; the file itself is not created.
		/// </summary>
		public TempFile()
		{
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tmp");
		}

		public string Path { get; protected set; }

		/// <summary>
		/// Deletes the file at the current Path, if there is one.
		/// </summary>
		public void Dispose()
		{
			IOUtils.TryDeleteFile(Path);
		}
	}
}
