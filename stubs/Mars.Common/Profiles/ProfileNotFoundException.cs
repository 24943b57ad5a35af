// Stand-in for the shared library's error for a profile name that has no stored profile.
using System;

namespace Mars.Common.Profiles
{
	public class ProfileNotFoundException : Exception
	{
		public ProfileNotFoundException(string profileName)
			: base(string.Format("Profile '{0}' not found.", profileName))
		{
			ProfileName = profileName;
		}

		public string ProfileName { get; private set; }
	}
}
