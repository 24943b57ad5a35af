// Stand-in for the shared library's Languages: the language the user interface runs in.
using System.Globalization;

namespace Mars.Common
{
	public class Language
	{
		public Language(CultureInfo culture)
		{
			Culture = culture;
		}

		public CultureInfo Culture { get; private set; }

		/// <summary>
		/// Windows language identifier (LCID), e.g. 1033 for en-US.
		/// </summary>
		public int Id { get { return Culture.LCID; } }
	}

	public static class Languages
	{
		/// <summary>
		/// The language of the current user-interface culture, as chosen at start-up.
		/// </summary>
		public static Language SelectedLanguage
		{
			get { return new Language(CultureInfo.CurrentUICulture); }
		}
	}
}
