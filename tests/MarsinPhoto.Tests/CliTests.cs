/*
 * Runs the command-line program as a separate process and checks what it prints and saves. The
 * build output is copied once per test run into a folder of its own, with a CustomizedStrings.txt
 * naming a per-class product, and UserDataDir is where the tests write Core.settings and look for
 * MainLog.log under that product name. RunCli starts that copy under mono with MARS_CAMERA_DIR
 * pointing at a folder of JPEG pictures and with DISPLAY removed. It fails the test on a timeout
 * or a non-zero exit code.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Mars.inPhoto.Core.Properties;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class CliTests
	{
		/// <summary>
		/// The GUID in "N" form has no hyphens. The name is fixed for the class's static lifetime,
		/// so every test here shares one copy and one settings folder.
		/// </summary>
		private static readonly string ProductName = "CliTests-" + Guid.NewGuid().ToString("N");
		/// <summary>
		/// The copy is made on the first Exe.Value read, inside RunCli; later runs reuse the same
		/// folder.
		/// </summary>
		private static readonly Lazy<string> Exe = new Lazy<string>(CopyProgram);

		/// <summary>
		/// The command-line program beside a product name of its own, so it meets no other
		/// instance and keeps its settings and logs apart.
		/// </summary>
		private static string CopyProgram()
		{
			var folder = TestEnvironment.NewFolder();
			// Only .dll and .so files and files starting with MarsinPhotoWdm are copied, so the
			// test assembly stays behind.
			foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
				if (file.EndsWith(".dll") || file.EndsWith(".so") || Path.GetFileName(file).StartsWith("MarsinPhotoWdm"))
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			File.WriteAllText(Path.Combine(folder, "CustomizedStrings.txt"), "ProductName=" + ProductName);
			return Path.Combine(folder, "MarsinPhotoWdmCli.exe");
		}

		private static string UserDataDir
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), ProductName); }
		}

		/// <summary>
		/// Runs the program with no display, cameras from cameraDir, and returns what it printed.
		/// </summary>
		private static string RunCli(string cameraDir, params string[] args)
		{
			// The arguments are joined with single spaces and not quoted here, so callers quote
			// paths themselves, as the /Source and /SaveAs arguments do.
			var start = new ProcessStartInfo("mono", "\"" + Exe.Value + "\" " + string.Join(" ", args))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = Path.GetDirectoryName(Exe.Value),
			};
			start.EnvironmentVariables["MARS_CAMERA_DIR"] = cameraDir;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			start.EnvironmentVariables.Remove("DISPLAY");
			using (var process = Process.Start(start))
			{
				// Both streams are read asynchronously before waiting, so neither pipe can fill
				// and stall the child while the test waits.
				var output = process.StandardOutput.ReadToEndAsync();
				var errors = process.StandardError.ReadToEndAsync();
				// The wait is 60 s; on a timeout the process is killed before the test fails.
				if (!process.WaitForExit(60000))
				{
					process.Kill();
					Assert.Fail("the program did not end");
				}
				// On a non-zero exit code, the failure message carries both the standard output
				// and the error output.
				Assert.True(process.ExitCode == 0, output.Result + errors.Result);
				return output.Result;
			}
		}

		/// <summary>
		/// Writes a 640x480 SteelBlue JPEG named name.jpg into the folder and returns its path.
		/// </summary>
		private static string Camera(string folder, string name)
		{
			var path = Path.Combine(folder, name + ".jpg");
			using (var picture = new Bitmap(640, 480))
			{
				using (var g = Graphics.FromImage(picture))
					g.Clear(Color.SteelBlue);
				picture.Save(path, ImageFormat.Jpeg);
			}
			return path;
		}

		[Fact]
		public void CaptureSavesOnePictureToTheGivenPathAndEnds()
		{
			var cameras = TestEnvironment.NewFolder();
			var source = Camera(cameras, "Front");
			Camera(cameras, "Back");
			var target = Path.Combine(TestEnvironment.NewFolder(), "photo.jpg");
			// The stand-in pictures hold no face: with face detection the capture would fail.
			Directory.CreateDirectory(UserDataDir);
			File.WriteAllText(Path.Combine(UserDataDir, "Core.settings"), "EnableFaceDetection=False\n");

			var output = RunCli(cameras, "/Capture", "/Source=\"" + source + "\"", "/SaveAs=\"" + target + "\"");

			Assert.Contains("Application copy is unregistered.", output);
			Assert.True(File.Exists(target), output);
			using (var saved = new Bitmap(target))
				Assert.True(saved.Width > 0);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WithoutTheCameraTheProgramSaysSoAndEnds(bool otherCameras)
		{
			var cameras = TestEnvironment.NewFolder();
			// With false, the camera folder is empty; with true, it holds two pictures, but never
			// Missing.jpg.
			if (otherCameras)
			{
				Camera(cameras, "Front");
				Camera(cameras, "Back");
			}
			var target = Path.Combine(TestEnvironment.NewFolder(), "photo.jpg");

			var output = RunCli(cameras, "/Capture", "/Source=\"" + Path.Combine(cameras, "Missing.jpg") + "\"", "/SaveAs=\"" + target + "\"");

			Assert.Contains(Resources.Status_NoCamera, output);
			Assert.False(File.Exists(target));
			// Ended by the connector's exit request, not by the wait for a preview running out.
			Assert.DoesNotContain("Failed to start preview", File.ReadAllText(Path.Combine(UserDataDir, "MainLog.log")));
		}
	}
}
