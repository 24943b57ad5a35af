// Stand-in for the shared library's own module entry in the profile store. The library keeps no
// settings of its own here, so the module registers nothing and has no settings store.
using System;
using System.Configuration;

namespace Mars.Common.Profiles
{
	public class CommonModuleAppSettings : ModuleAppSettings
	{
		public const string CommonModuleId = "Common";

		public override string ModuleId => CommonModuleId;

		/// <summary>
		/// Null: there is no settings class; the store skips a module without one.
		/// </summary>
		public override ApplicationSettingsBase ModuleSettings => null;

		public override Action<string> ProfileChangedCallback => _ => { };
		public override Action<string> ProfileUpdatedCallback => _ => { };
		public override Action ProfileSavingCallback => () => { };
		public override Action LatestProfileModifiedCallback => () => { };
	}
}
