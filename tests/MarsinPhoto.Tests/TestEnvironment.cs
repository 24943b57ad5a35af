using System;
using System.IO;
using System.Reflection;

// The tests share the program's static settings and its local messaging, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute {}
}

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// Settings, logs, profiles and the registry of the tests go to a folder of their own, and no
	/// stand-in camera is seen unless a test makes one. Mono keeps the current user's registry
	/// under the home folder that it read at its start: the programs that the tests start get a
	/// home in that folder, and this process's registry is pointed there too.
	/// </summary>
	internal static class TestEnvironment
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "marsinphoto-tests-" + Guid.NewGuid().ToString("N"));

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			var home = Path.Combine(Root, "home");
			Environment.SetEnvironmentVariable("HOME", home);
			if (Type.GetType("Mono.Runtime") != null)
				UseOwnRegistry(Path.Combine(home, ".mono", "registry"));
			Environment.SetEnvironmentVariable("MARS_CAMERA_DIR", null);
		}

		/// <summary>
		/// Points Mono's registry at store. Mono notes the boot time in the user's registry, where there
		/// is one, as it opens it; that is put back as it was.
		/// </summary>
		private static void UseOwnRegistry(string store)
		{
			var userStore = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "registry");
			var bootTime = Path.Combine(userStore, "last-btime");
			var kept = File.Exists(bootTime) ? File.ReadAllBytes(bootTime) : null;
			typeof(Microsoft.Win32.Registry).Assembly.GetType("Microsoft.Win32.KeyHandler", true)
				.GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, store);
			if (kept != null)
				File.WriteAllBytes(bootTime, kept);
			else if (File.Exists(bootTime))
				File.Delete(bootTime);
		}

		public static string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;
		}
	}
}
