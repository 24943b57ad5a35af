/*
 * Checks FileNameGenerator's naming: prefix, a four-digit counter and date folders, plus a " (n)"
 * number for names that already exist.
 */
using System.Drawing.Imaging;
using System.IO;
using Mars.inPhoto.Core.Processing;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class FileNameTests
	{
		[Fact]
		public void NameIsPrefixAndFourDigitCounterInDateFolders()
		{
			var parameters = new FileNameGenerator.Params(false)
			{
				ImagePrefix = "IMG",
				UseImageCounter = true,
				ImageCounter = 7,
				SeparateYear = true,
				SeparateMonth = true,
				SeparateDay = false,
				FlattenDate = true
			};
			var today = System.DateTime.Today;
			// With SeparateYear, SeparateMonth and FlattenDate, the date becomes one folder
			// "yy-MM". Counter 7 is padded to 0007, and the JPEG format gives .jpg.
			var expected = today.ToString("yy") + "-" + today.ToString("MM") + Path.DirectorySeparatorChar + "IMG0007.jpg";

			Assert.Equal(expected, FileNameGenerator.GetCurrentName(ImageFormat.Jpeg, parameters));
			// Without persisting, the counter is not advanced.
			Assert.Equal(7, parameters.ImageCounter);
		}

		[Fact]
		public void AnExistingNameGetsTheNextFreeNumber()
		{
			// A fresh random folder under the temp path, holding a.png and a (1).png.
			var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			File.WriteAllText(Path.Combine(dir, "a.png"), "");
			File.WriteAllText(Path.Combine(dir, "a (1).png"), "");

			Assert.Equal(Path.Combine(dir, "a (2).png"), FileNameGenerator.GetNewFileName(Path.Combine(dir, "a.png"), false));
			// Starting from either name, the next free name is a (2).png. With true, a.png comes
			// back unchanged although it exists.
			Assert.Equal(Path.Combine(dir, "a (2).png"), FileNameGenerator.GetNewFileName(Path.Combine(dir, "a (1).png"), false));
			Assert.Equal(Path.Combine(dir, "a.png"), FileNameGenerator.GetNewFileName(Path.Combine(dir, "a.png"), true));
		}
	}
}
