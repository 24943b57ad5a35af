using System;
using System.IO;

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
	/// stand-in camera is seen unless a test makes one.
	/// </summary>
	internal static class TestEnvironment
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "marsinphoto-tests-" + Guid.NewGuid().ToString("N"));

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
			Environment.SetEnvironmentVariable("MARS_CAMERA_DIR", null);
		}

		public static string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(Root, Guid.NewGuid().ToString("N"))).FullName;
		}
	}
}
