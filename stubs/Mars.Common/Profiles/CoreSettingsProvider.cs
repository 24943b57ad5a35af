// Stand-in for the shared library's settings provider and profile store. Each module binds its
// settings to a subclass (ctor(moduleId)) through [SettingsProvider]; values are kept in a plain
// text file per module in the user data folder. Profiles are text files in its "Profiles" folder,
// each holding the chosen settings of every module, and are created, applied and updated through
// the static members.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using Mars.Common.Logging;

namespace Mars.Common.Profiles
{
	public class CoreSettingsProvider : SettingsProvider
	{
		private const string SettingsExtension = ".settings";
		private const string ProfilesFolder = "Profiles";
		private const string ProfileExtension = ".profile";
		private const string HeaderSection = "";
		private const string TypesKey = "Types";

		private static readonly object syncRoot = new object();
		private static ModuleAppSettings[] modules = new ModuleAppSettings[0];
		private static string latestProfile;
		private static SettingsDocument latestProfileContent;
		private static bool applying;

		private readonly string moduleId;

		public CoreSettingsProvider(string moduleId)
		{
			this.moduleId = moduleId;
		}

		public override string ApplicationName
		{
			get { return AppInfo.Name; }
			set { }
		}

		public override string Name
		{
			get { return base.Name ?? GetType().Name; }
		}

		/// <summary>
		/// The settings classes initialize their providers without a name.
		/// </summary>
		public override void Initialize(string name, NameValueCollection config)
		{
			base.Initialize(string.IsNullOrEmpty(name) ? GetType().Name : name, config);
		}

		#region Module settings

		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			var module = FindModule(moduleId);
			IDictionary<string, StoredValue> stored;
			lock (syncRoot)
				stored = SettingsDocument.Read(ModuleFile).Section(HeaderSection);

			var result = new SettingsPropertyValueCollection();
			foreach (SettingsProperty property in collection)
			{
				StoredValue storedValue;
				object loaded = null;
				var fromConfig = stored.TryGetValue(property.Name, out storedValue) &&
					SettingsValues.TryRestore(property, storedValue, out loaded);
				if (!fromConfig)
					loaded = SettingsValues.DefaultOf(property);
				if (module != null)
					loaded = module.LoadingFilter(loaded, property.Name, fromConfig);

				// The value is always set here: left to itself, the default of an array setting
				// with an empty default fails to deserialize under Mono.
				var value = new SettingsPropertyValue(property) { PropertyValue = loaded };
				value.IsDirty = false;
				result.Add(value);
			}
			return result;
		}

		/// <summary>
		/// Writes changed values, and values already in the file, to the module's file. A value that
		/// was only ever its default stays out, so it keeps following the default.
		/// </summary>
		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			lock (syncRoot)
			{
				var document = SettingsDocument.Read(ModuleFile);
				var section = document.Section(HeaderSection);
				foreach (SettingsPropertyValue value in collection)
				{
					var provider = value.Property.Provider as CoreSettingsProvider;
					if (value.Property.Provider != null && (provider == null || provider.moduleId != moduleId))
						continue;
					if (!value.IsDirty && !section.ContainsKey(value.Name))
						continue;
					var stored = SettingsValues.Capture(value.Property, value.PropertyValue);
					if (stored != null)
						section[value.Name] = stored;
					value.IsDirty = false;
				}
				document.Write(ModuleFile);
			}
		}

		private string ModuleFile
		{
			get { return Path.Combine(AppInfo.UserDataDir, moduleId + SettingsExtension); }
		}

		#endregion

		#region Profiles

		/// <summary>
		/// Makes the modules known to the store: their registered settings, settings stores and
		/// callbacks.
		/// </summary>
		public static void Init(ModuleAppSettings[] moduleSettings)
		{
			lock (syncRoot)
			{
				foreach (var settings in modules.Select(m => m.ModuleSettings).Where(s => s != null))
					settings.PropertyChanged -= OnSettingChanged;
				modules = (moduleSettings ?? new ModuleAppSettings[0]).Where(m => m != null).ToArray();
				foreach (var settings in modules.Select(m => m.ModuleSettings).Where(s => s != null))
					settings.PropertyChanged += OnSettingChanged;
				latestProfile = null;
				latestProfileContent = null;
			}
		}

		/// <summary>
		/// Stores the current values of the settings the given groups cover as a profile; an
		/// existing profile of that name is replaced.
		/// </summary>
		public static void CreateProfile(string name, SettingsType[] types)
		{
			var path = ProfilePath(name);
			var combined = (types ?? new SettingsType[0]).Aggregate((SettingsType)0, (all, type) => all | type);
			var current = Modules;
			foreach (var module in current)
				Invoke(module.ProfileSavingCallback);

			var document = Collect(current, combined, null);
			lock (syncRoot)
				document.Write(path);
		}

		/// <summary>
		/// Sets every setting the profile holds, saves the modules' settings and tells the modules.
		/// </summary>
		public static void ApplyProfile(string name)
		{
			var path = ProfilePath(name);
			SettingsDocument profile;
			ModuleAppSettings[] current;
			lock (syncRoot)
			{
				if (!File.Exists(path))
					throw new ProfileNotFoundException(name);
				profile = SettingsDocument.Read(path);
				current = modules;
				applying = true;
			}

			try
			{
				foreach (var module in current.Where(m => m.ModuleSettings != null))
				{
					var section = profile.FindSection(module.ModuleId);
					if (section == null)
						continue;
					var settings = module.ModuleSettings;
					foreach (var entry in section)
					{
						var property = settings.Properties[entry.Key];
						object value;
						if (property == null || !SettingsValues.TryRestore(property, entry.Value, out value))
						{
							Log.Warn(string.Format("Profile {0}: setting {1}.{2} skipped", name, module.ModuleId, entry.Key));
							continue;
						}
						settings[entry.Key] = module.LoadingFilter(value, entry.Key, true);
					}
					settings.Save();
				}
				lock (syncRoot)
				{
					latestProfile = name;
					latestProfileContent = profile;
				}
			}
			finally
			{
				lock (syncRoot)
					applying = false;
			}

			foreach (var module in current)
				Invoke(module.ProfileChangedCallback, name);
		}

		/// <summary>
		/// Stores the current values again in an existing profile, for the groups it was created with.
		/// </summary>
		public static void UpdateProfile(string name)
		{
			var path = ProfilePath(name);
			SettingsDocument old;
			lock (syncRoot)
			{
				if (!File.Exists(path))
					throw new ProfileNotFoundException(name);
				old = SettingsDocument.Read(path);
			}

			var current = Modules;
			foreach (var module in current)
				Invoke(module.ProfileSavingCallback);

			var document = Collect(current, ReadTypes(old), old);
			lock (syncRoot)
			{
				document.Write(path);
				if (latestProfile == name)
					latestProfileContent = document;
			}

			foreach (var module in current)
				Invoke(module.ProfileUpdatedCallback, name);
		}

		public static string[] AllProfiles()
		{
			lock (syncRoot)
			{
				if (!Directory.Exists(ProfilesDir))
					return new string[0];
				return Directory.GetFiles(ProfilesDir, "*" + ProfileExtension)
					.Select(Path.GetFileNameWithoutExtension)
					.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
					.ToArray();
			}
		}

		public static IProfileInfo LoadProfileInfo(string name)
		{
			var path = ProfilePath(name);
			lock (syncRoot)
			{
				if (!File.Exists(path))
					throw new ProfileNotFoundException(name);
				return new ProfileInfo { Location = path, Content = File.ReadAllText(path) };
			}
		}

		public static void RenameProfile(string oldName, string newName)
		{
			var source = ProfilePath(oldName);
			var target = ProfilePath(newName);
			lock (syncRoot)
			{
				if (!File.Exists(source))
					throw new ProfileNotFoundException(oldName);
				File.Move(source, target);
				if (latestProfile == oldName)
					latestProfile = newName;
			}
		}

		public static void DeleteProfile(string name)
		{
			var path = ProfilePath(name);
			lock (syncRoot)
			{
				if (!File.Exists(path))
					throw new ProfileNotFoundException(name);
				File.Delete(path);
				if (latestProfile == name)
				{
					latestProfile = null;
					latestProfileContent = null;
				}
			}
		}

		public static void CopyProfile(string src, string dst)
		{
			var source = ProfilePath(src);
			var target = ProfilePath(dst);
			lock (syncRoot)
			{
				if (!File.Exists(source))
					throw new ProfileNotFoundException(src);
				File.Copy(source, target);
			}
		}

		/// <summary>
		/// True when some registered setting of a known module belongs to the group.
		/// </summary>
		internal static bool HasSettingsFor(SettingsType type)
		{
			return Modules.Any(module => module.ConfigSettings
				.Any(setting => SettingsGroups.Covers(type, module.ModuleId, setting.Key, setting.Value)));
		}

		private static ModuleAppSettings[] Modules
		{
			get
			{
				lock (syncRoot)
					return modules;
			}
		}

		private static ModuleAppSettings FindModule(string id)
		{
			return Modules.FirstOrDefault(m => m.ModuleId == id);
		}

		private static string ProfilesDir
		{
			get { return Path.Combine(AppInfo.UserDataDir, ProfilesFolder); }
		}

		private static string ProfilePath(string name)
		{
			if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw new ArgumentException(string.Format("'{0}' is not a valid profile name", name), "name");
			return Path.Combine(ProfilesDir, name + ProfileExtension);
		}

		/// <summary>
		/// A profile of the current values of the settings the groups cover, and of the settings
		/// the previous version of the profile held.
		/// </summary>
		private static SettingsDocument Collect(IEnumerable<ModuleAppSettings> current, SettingsType types, SettingsDocument previous)
		{
			var document = new SettingsDocument();
			document.Section(HeaderSection)[TypesKey] = new StoredValue(StoredValue.TextKind, types.ToString());
			foreach (var module in current.Where(m => m.ModuleSettings != null))
			{
				var settings = module.ModuleSettings;
				var held = previous == null ? null : previous.FindSection(module.ModuleId);
				var names = module.ConfigSettings
					.Where(s => SettingsGroups.Covers(types, module.ModuleId, s.Key, s.Value))
					.Select(s => s.Key)
					.Union(held == null ? Enumerable.Empty<string>() : held.Keys);
				foreach (var name in names)
				{
					var property = settings.Properties[name];
					if (property == null)
						continue;
					var stored = SettingsValues.Capture(property, settings[name]);
					if (stored != null)
						document.Section(module.ModuleId)[name] = stored;
				}
			}
			return document;
		}

		private static SettingsType ReadTypes(SettingsDocument profile)
		{
			StoredValue stored;
			SettingsType types;
			if (profile.Section(HeaderSection).TryGetValue(TypesKey, out stored) && stored.Text != null &&
				Enum.TryParse(stored.Text, out types))
				return types;
			return 0;
		}

		/// <summary>
		/// Tells the modules when a setting the applied profile holds no longer has the profile's value.
		/// </summary>
		private static void OnSettingChanged(object sender, PropertyChangedEventArgs e)
		{
			ModuleAppSettings[] current;
			lock (syncRoot)
			{
				if (applying || latestProfileContent == null)
					return;
				var module = modules.FirstOrDefault(m => ReferenceEquals(m.ModuleSettings, sender));
				if (module == null)
					return;
				var section = latestProfileContent.FindSection(module.ModuleId);
				StoredValue inProfile;
				if (section == null || !section.TryGetValue(e.PropertyName, out inProfile))
					return;
				var settings = module.ModuleSettings;
				var property = settings.Properties[e.PropertyName];
				if (property == null || inProfile.SameAs(SettingsValues.Capture(property, settings[e.PropertyName])))
					return;
				current = modules;
			}

			foreach (var module in current)
				Invoke(module.LatestProfileModifiedCallback);
		}

		private static void Invoke(Action callback)
		{
			if (callback != null)
				callback();
		}

		private static void Invoke(Action<string> callback, string name)
		{
			if (callback != null)
				callback(name);
		}

		#endregion
	}
}
