using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Mars.inPhoto.Core.Cli
{
	[TypeConverter(typeof (FileSystemArgumentConverter))]
	public class FileSystemArgument
	{
		private readonly string path;

		public string Path
		{
			get { return GetPath(); }
		}

		public bool IsDirectory
		{
			// Checks the raw text because normalization trims the trailing backslash away.
			get { return path.EndsWith("\\"); }
		}

		public bool IsExistingDirectory
		{
			get { return Directory.Exists(Path); }
		}

		public bool IsEmpty
		{
			// Enumerating Entries normalizes every piece, so this check can throw for an invalid
			// path.
			get { return path == "" || !Entries.Any(); }
		}

		public bool IsMulti
		{
			// "a|b" gives two entries and counts as multi. "a|" also splits into two, and the
			// empty second piece makes GetFullPath throw.
			get { return !IsEmpty && Entries.Count() > 1; }
		}

		public static FileSystemArgument FromPathDefault(string source, string fallback)
		{
			// A null or empty source falls back, and the fallback is wrapped and normalized like
			// any other path.
			return new FileSystemArgument(new FileSystemArgument(source).GetPathDefault(fallback));
		}

		public FileSystemArgument(string path)
		{
			this.path = path ?? "";
		}

		public string GetPathDefault(string fallback)
		{
			if (!IsEmpty)
				return Path;
			return fallback;
		}

		public System.Collections.Generic.IEnumerable<string> Entries
		{
			get { return path.Split('|').Select(NormalizePath); }
		}

		private string GetPath()
		{
			return string.Join("|", Entries);
		}

		private string NormalizePath(string s)
		{
			var result = NormalizeTrailingSeparator(s);
			try
			{
				if (result.StartsWith("shell:///"))
					return result;
				return System.IO.Path.GetFullPath(result);
			}
			catch (System.ArgumentException)
			{
				// Only raw text containing a quote gets the explanatory message; any other
				// argument error is rethrown unchanged.
				if (path.Contains("\""))
					throw new System.ArgumentException("Illegal characters in path: seems that supplied path is enclosed in quotes and ends with slash (\"\\\"). In such case your should double last slash: use \"\\\\\" instead of \"\\\"");
				throw;
			}
		}

		private static string NormalizeTrailingSeparator(string s)
		{
			// Removes every trailing separator, e.g. "C:\dir\\" becomes "C:\dir".
			return s.TrimEnd(System.IO.Path.DirectorySeparatorChar);
		}

		public override string ToString()
		{
			return Path;
		}

		public static explicit operator string(FileSystemArgument arg)
		{
			return arg.ToString();
		}

		protected bool Equals(FileSystemArgument other)
		{
			return string.Equals(path, other.path);
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((FileSystemArgument) obj);
		}

		public override int GetHashCode()
		{
			return path.GetHashCode();
		}

		public static bool operator ==(FileSystemArgument left, FileSystemArgument right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(FileSystemArgument left, FileSystemArgument right)
		{
			return !Equals(left, right);
		}
	}
}
