// Stand-in for the shared library's AppInfo: process-wide identity of the running program
// (name, device, product, user data folder, registry key).
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Mars.Common
{
	public static class AppInfo
	{
		private const string CustomizedStringsFile = "CustomizedStrings.txt";

		private static string userDataDir;

		/// <summary>
		/// Name given at start-up; the assembly name stands in until Init runs.
		/// </summary>
		public static string Name { get; private set; } = DefaultName();

		/// <summary>
		/// Name shown to the user; starts as Name and may be replaced by LoadCustomizedStrings.
		/// </summary>
		public static string ProductName { get; private set; } = DefaultName();

		public static DeviceType Device { get; private set; }

		public static ProductType Product { get; private set; }

		public static bool IsCli { get; private set; }

		/// <summary>
		/// True for the capture products, the ones that take pictures from a device.
		/// </summary>
		public static bool IsCapture { get { return Product == ProductType.InphotoPS; } }

		public static string[] ConfigFiles { get; private set; } = new string[0];

		public static string SerialNumber { get; set; } = string.Empty;

		public static void Init(string name, DeviceType device, ProductType product, bool isCli, string[] configFiles)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Application name is empty", "name");
			Name = name;
			ProductName = name;
			Device = device;
			Product = product;
			IsCli = isCli;
			ConfigFiles = configFiles ?? new string[0];
			userDataDir = null;
		}

		/// <summary>
		/// Folder for the user's own files of this product (logs, dumps), under the user's
		/// application-data folder. Created on first use.
		/// </summary>
		public static string UserDataDir
		{
			get
			{
				if (userDataDir == null)
				{
					var dir = Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
						ToFileName(ProductName));
					Directory.CreateDirectory(dir);
					userDataDir = dir;
				}
				return userDataDir;
			}
		}

		/// <summary>
		/// Opens, creating it when missing, the writable key HKCU\Software\&lt;product&gt;.
		/// The caller disposes it.
		/// </summary>
		public static RegistryKey OpenAppRegKey()
		{
			return Registry.CurrentUser.CreateSubKey(@"Software\" + ToFileName(ProductName));
		}

		/// <summary>
		/// Reads optional "Key=Value" lines from CustomizedStrings.txt beside the executable; a
		/// ProductName line renames the product. A missing file changes nothing.
		/// </summary>
		public static void LoadCustomizedStrings()
		{
			var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CustomizedStringsFile);
			if (!File.Exists(file))
				return;
			foreach (var line in File.ReadAllLines(file))
			{
				var pos = line.IndexOf('=');
				if (pos <= 0)
					continue;
				var key = line.Substring(0, pos).Trim();
				var value = line.Substring(pos + 1).Trim();
				if (string.Equals(key, "ProductName", StringComparison.OrdinalIgnoreCase) && value.Length > 0)
				{
					ProductName = value;
					userDataDir = null;
				}
			}
		}

		private static string DefaultName()
		{
			var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			return assembly.GetName().Name;
		}

		private static string ToFileName(string name)
		{
			foreach (var c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name;
		}
	}
}
