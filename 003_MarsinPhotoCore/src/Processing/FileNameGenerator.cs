/*
 * Builds relative output paths for saved images from user settings, and resolves clashes with
 * existing files. Generate lays out optional date folders, then the prefix, an optional
 * zero-padded counter and the encoder's extension. A Params built with persistChanges true
 * advances the counter after each use and saves it to settings. One built with false leaves the
 * counter untouched. GetNewFileName separately finds a free " (n)" variant of an existing path.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using Mars.Common;

namespace Mars.inPhoto.Core.Processing {
	static class FileNameGenerator {
		internal static string Generate(ImageFormat format) {
			return Generate(format, new Params(true));
		}

		static string Generate(ImageFormat format, Params @params) {
			var file = string.Empty;
			var prefix = @params.ImagePrefix;
			var counterText = @params.ImageCounter.ToString();

			var flattenDate = @params.FlattenDate;
			var sepYear = @params.SeparateYear;
			var sepMonth = @params.SeparateMonth;
			var sepDay = @params.SeparateDay;

			var now = DateTime.Today;
			var day = now.Day.ToString().PadLeft(2, '0');
			var month = now.Month.ToString().PadLeft(2, '0');
			// Characters three and four of the year, which gives two digits for a four-digit year.
			var year = now.Year.ToString().Substring(2, 2);

			var folderSeparator = Path.DirectorySeparatorChar.ToString();

			// When flattened, the chosen parts form one folder name joined by '-', e.g. year and
			// day only give YY-DD. Otherwise each part becomes its own nested folder.
			if (flattenDate) {
				if (sepYear) {
					file += year;
				}
				if (sepMonth) {
					if (sepYear) {
						file += "-";
					}
					file += month;
				}
				if (sepDay) {
					if (sepYear || sepMonth) {
						file += "-";
					}
					file += day;
				}
			}
			else {
				if (sepYear) {
					file += year;
				}
				if (sepMonth) {
					if (sepYear) {
						file += folderSeparator;
					}
					file += month;
				}
				if (sepDay) {
					if (sepYear || sepMonth) {
						file += folderSeparator;
					}
					file += day;
				}
			}

			// Adds a trailing separator once any date part was written; with no parts, the name
			// starts directly with the prefix.
			if (!file.EndsWith(folderSeparator) && !string.IsNullOrEmpty(file)) {
				file += folderSeparator;
			}

			file += prefix;
			// counterText was taken before advancing, so the name carries the current value and
			// the next call gets the following one. For example, 7 yields "0007", while 12345
			// keeps all five digits.
			if (@params.UseImageCounter) {
				file += counterText.PadLeft(4, '0');
				@params.AdvanceCounter();
			}

			file += GetTextExtension(format);

			return file;
		}

		[CanBeNull]
		static string GetTextExtension(ImageFormat format) {
			// Takes the first pattern of the matching GDI+ encoder, lowercased and with its '*'
			// removed, e.g. "*.JPG;*.JPEG" gives ".jpg". An unknown format gives an empty
			// extension.
			foreach (var encoder in ImageCodecInfo.GetImageEncoders()) {
				if (encoder.FormatID != format.Guid) continue;

				var exts = encoder.FilenameExtension.Split(';');
				if (exts.Length == 0) {
					return string.Empty;
				}

				var ext = exts[0].ToLowerInvariant();
				if (ext.StartsWith("*")) {
					ext = ext.Remove(0, 1);
				}
				return ext;
			}
			return string.Empty;
		}

		internal static string GetCurrentName(ImageFormat format, Params @params) {
			return Generate(format, @params);
		}

		internal static string GetNewFileName(string filePathName, bool overwrite) {
			if (overwrite || !File.Exists(filePathName)) {
				return filePathName;
			}

			// If "shot (2).jpg" is taken, the base "shot" is tried as "shot (1).jpg", then "shot
			// (2).jpg", and so on until no file exists at that path.
			var counter = 1;

			var dir = Path.GetDirectoryName(filePathName);
			var baseName = GetOriginalFileName(Path.GetFileNameWithoutExtension(filePathName));
			var ext = Path.GetExtension(filePathName);
			string newFileName;
			do {
				var baseFullPath = Path.Combine(dir, baseName);
				newFileName = $"{baseFullPath} ({counter}){ext}";
				counter++;
			} while (File.Exists(newFileName));
			return newFileName;
		}

		static string GetOriginalFileName(string fileName) {
			// Removes every " (n)" group, so numbering restarts from the bare name instead of
			// nesting as "shot (2) (1)".
			return Regex.Replace(fileName, @"\s\(\d+\)", "");
		}

		internal class Params {
			internal string ImagePrefix { get; set; }

			internal bool UseImageCounter { get; set; }

			internal int ImageCounter { get; set; }

			internal bool FlattenDate { get; set; }

			internal bool SeparateYear { get; set; }

			internal bool SeparateMonth { get; set; }

			internal bool SeparateDay { get; set; }

			bool ShouldAdvanceCounter { get; set; }

			readonly Action save = () => { };

			public Params(bool persistChanges) {
				ImagePrefix = Properties.Settings.Default.ImagePrefix;
				UseImageCounter = Properties.Settings.Default.UseImageCounter;
				ImageCounter = Properties.Settings.Default.ImageCounter;
				FlattenDate = Properties.Settings.Default.FlattenDate;
				SeparateYear = Properties.Settings.Default.SeparateYear;
				SeparateMonth = Properties.Settings.Default.SeparateMonth;
				SeparateDay = Properties.Settings.Default.SeparateDay;

				ShouldAdvanceCounter = persistChanges;
				if (ShouldAdvanceCounter) {
					save = () => {
						Properties.Settings.Default.ImageCounter = ImageCounter;
						Properties.Settings.Default.Save();
					};
				}
			}

			public void AdvanceCounter() {
				if (ShouldAdvanceCounter) {
					ImageCounter++;
					save();
				}
			}
		}
	}
}
