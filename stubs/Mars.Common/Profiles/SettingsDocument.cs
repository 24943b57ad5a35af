// Stand-in for the shared library's settings storage: the plain text file used for a module's
// settings and for profiles.
//
//   # comment
//   Types=Camera, CropFrame          entries before any section header belong to section ""
//   [Core]
//   ImageFolder=C:\\Images           value as serialized by the setting (\\, \n, \r escaped)
//   Calibrations@binary=AAEAAAD...   binary serialized value, base64
//   LastSavedToFolder@null           null value
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mars.Common.Profiles
{
	internal class StoredValue
	{
		public const string TextKind = "";
		public const string BinaryKind = "binary";
		public const string NullKind = "null";

		public StoredValue(string kind, string text)
		{
			Kind = kind;
			Text = text;
		}

		public string Kind { get; private set; }

		public string Text { get; private set; }

		public bool SameAs(StoredValue other)
		{
			return other != null && Kind == other.Kind && Text == other.Text;
		}
	}

	internal class SettingsDocument
	{
		private readonly SortedDictionary<string, SortedDictionary<string, StoredValue>> sections =
			new SortedDictionary<string, SortedDictionary<string, StoredValue>>(StringComparer.Ordinal);

		/// <summary>
		/// The named section, created when missing.
		/// </summary>
		public IDictionary<string, StoredValue> Section(string name)
		{
			SortedDictionary<string, StoredValue> section;
			if (!sections.TryGetValue(name, out section))
				sections[name] = section = new SortedDictionary<string, StoredValue>(StringComparer.Ordinal);
			return section;
		}

		/// <summary>
		/// The named section, or null when the document has none.
		/// </summary>
		public IDictionary<string, StoredValue> FindSection(string name)
		{
			SortedDictionary<string, StoredValue> section;
			return sections.TryGetValue(name, out section) ? section : null;
		}

		/// <summary>
		/// Reads a document; a missing file reads as an empty one.
		/// </summary>
		public static SettingsDocument Read(string path)
		{
			var document = new SettingsDocument();
			if (!File.Exists(path))
				return document;

			var section = document.Section("");
			foreach (var rawLine in File.ReadAllLines(path, Encoding.UTF8))
			{
				var line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					section = document.Section(line.Substring(1, line.Length - 2).Trim());
					continue;
				}

				var equals = line.IndexOf('=');
				var key = equals < 0 ? line : line.Substring(0, equals);
				var text = equals < 0 ? null : Unescape(line.Substring(equals + 1));
				var kind = StoredValue.TextKind;
				var at = key.IndexOf('@');
				if (at >= 0)
				{
					kind = key.Substring(at + 1).Trim();
					key = key.Substring(0, at);
				}
				else if (text == null)
				{
					continue;
				}
				section[key.Trim()] = new StoredValue(kind, text);
			}
			return document;
		}

		public void Write(string path)
		{
			var builder = new StringBuilder();
			foreach (var section in sections)
			{
				if (section.Key.Length > 0)
				{
					if (builder.Length > 0)
						builder.AppendLine();
					builder.Append('[').Append(section.Key).Append(']').AppendLine();
				}
				foreach (var entry in section.Value)
				{
					builder.Append(entry.Key);
					if (entry.Value.Kind != StoredValue.TextKind)
						builder.Append('@').Append(entry.Value.Kind);
					if (entry.Value.Text != null)
						builder.Append('=').Append(Escape(entry.Value.Text));
					builder.AppendLine();
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, builder.ToString(), new UTF8Encoding(false));
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		private static string Unescape(string text)
		{
			if (text.IndexOf('\\') < 0)
				return text;
			var builder = new StringBuilder(text.Length);
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					var next = text[++i];
					builder.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
				{
					builder.Append(c);
				}
			}
			return builder.ToString();
		}
	}
}
