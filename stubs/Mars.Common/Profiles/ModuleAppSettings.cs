// Stand-in for the shared library's per-module settings description: which settings of a module
// take part in profiles (and under which groups), the module's settings store, and the callbacks
// the profile store raises.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Mars.Common.Profiles
{
	public abstract class ModuleAppSettings
	{
		private readonly Dictionary<string, SettingsType> configSettings = new Dictionary<string, SettingsType>();

		/// <summary>
		/// Same id the module's CoreSettingsProvider subclass passes to its base.
		/// </summary>
		public abstract string ModuleId { get; }

		public abstract ApplicationSettingsBase ModuleSettings { get; }

		/// <summary>
		/// Called with the profile name after a profile has been applied.
		/// </summary>
		public abstract Action<string> ProfileChangedCallback { get; }

		/// <summary>
		/// Called with the profile name after a profile has been rewritten from current settings.
		/// </summary>
		public abstract Action<string> ProfileUpdatedCallback { get; }

		/// <summary>
		/// Called before current settings are written into a profile, so the module can store
		/// state it keeps elsewhere (window placement and the like).
		/// </summary>
		public abstract Action ProfileSavingCallback { get; }

		/// <summary>
		/// Called when a setting held by the last applied profile takes a different value.
		/// </summary>
		public abstract Action LatestProfileModifiedCallback { get; }

		/// <summary>
		/// Lets the module replace a value while it is loaded. valueIsFromConfig is false when the
		/// value is the setting's default because nothing was stored.
		/// </summary>
		public virtual object LoadingFilter(object value, string name, bool valueIsFromConfig)
		{
			return value;
		}

		protected SettingsPropertyNames<T> PropertiesFor<T>() where T : ApplicationSettingsBase
		{
			return new SettingsPropertyNames<T>();
		}

		/// <summary>
		/// Registers settings under the given groups; a name registered twice gets both groups.
		/// </summary>
		protected void AddConfigSettings(IEnumerable<string> names, SettingsType type)
		{
			foreach (var name in names)
			{
				SettingsType current;
				configSettings.TryGetValue(name, out current);
				configSettings[name] = current | type;
			}
		}

		/// <summary>
		/// Registered setting names with their groups.
		/// </summary>
		internal IEnumerable<KeyValuePair<string, SettingsType>> ConfigSettings
		{
			get { return configSettings.ToArray(); }
		}
	}
}
