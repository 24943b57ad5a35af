// Stand-in for the shared library's description of a stored profile: where it is and what it holds.
namespace Mars.Common.Profiles
{
	public interface IProfileInfo
	{
		/// <summary>
		/// Full path of the profile file.
		/// </summary>
		string Location { get; }

		/// <summary>
		/// The profile file's text.
		/// </summary>
		string Content { get; }
	}

	internal class ProfileInfo : IProfileInfo
	{
		public string Location { get; set; }

		public string Content { get; set; }
	}
}
