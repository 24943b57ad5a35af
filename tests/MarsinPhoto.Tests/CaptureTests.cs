using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ImageProcessorModule;
using Autofac;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.CaptureDestinations;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Messaging.Twain;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.UI.HotKeys;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// Captures through the presenter's capture commands with a stand-in camera: the picture goes
	/// through the Worker's processing to a file, or to the TWAIN side.
	/// </summary>
	public class CaptureTests
	{
		/// <summary>
		/// The running program with a stand-in camera (this picture, else a dark square on white),
		/// capturing to PNG files named ID0005.png and on in the folder.
		/// </summary>
		internal static RunningProgram Start(string imageFolder, Action<Settings> settings = null, string camera = null)
		{
			var cameras = RunningProgram.CameraFolder();
			if (camera == null)
				RunningProgram.SavePicture(Path.Combine(cameras, "A.png"));
			else
				File.Copy(camera, Path.Combine(cameras, "A.png"));
			var program = new RunningProgram(cameras, s =>
			{
				s.ImageFolder = imageFolder;
				s.ImagePrefix = "ID";
				s.UseImageCounter = true;
				s.ImageCounter = 5;
				s.DestinationFormat = 3;
				s.SeparateDay = s.SeparateMonth = s.SeparateYear = s.AskBeforeSave = s.OverwriteExistingImage = false;
				s.LimitImageSize = s.SetImageResolution = false;
				settings?.Invoke(s);
			});
			Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_CaptureToFile).Enabled)));
			return program;
		}

		/// <summary>
		/// Each saved file is named by prefix and counter, in the destination format set at that
		/// moment, and the counter moves on.
		/// </summary>
		[Fact]
		public void CaptureToFileSavesEachPictureNamedAndInTheFormatSetThen()
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images))
			{
				var formats = new[] { 3, 2, 0, 4 };
				foreach (var format in formats)
				{
					Settings.Default.DestinationFormat = format;
					program.Click(Resources.Main_CaptureToFile);
				}

				Assert.Equal(new[] { "ID0005.png", "ID0006.jpg", "ID0007.bmp", "ID0008.tif" }, Directory.GetFiles(images).Select(Path.GetFileName).OrderBy(n => n));
				for (var i = 0; i < formats.Length; i++)
				{
					var info = Mars.inPhoto.Core.Processing.ImageFormatConverter.Infos[formats[i]];
					using (var saved = Image.FromFile(Path.Combine(images, "ID000" + (5 + i) + info.Extension)))
					{
						Assert.Equal(info.ImageFormat.Guid, saved.RawFormat.Guid);
						Assert.Equal(new Size(640, 480), saved.Size);
					}
				}
				Assert.Equal(9, Settings.Default.ImageCounter);
				Assert.Empty(program.Messages.Shown);
			}
		}

		/// <summary>
		/// Without the counter every capture has the same name; one that exists gets " (n)".
		/// </summary>
		[Fact]
		public void ANameThatExistsGetsTheNextNumber()
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images, s => s.UseImageCounter = false))
			{
				program.Click(Resources.Main_CaptureToFile);
				program.Click(Resources.Main_CaptureToFile);
				program.Click(Resources.Main_CaptureToFile);

				Assert.Equal(new[] { "ID (1).png", "ID (2).png", "ID.png" }, Directory.GetFiles(images).Select(Path.GetFileName).OrderBy(n => n));
			}
		}

		/// <summary>
		/// With a size limit the JPEG is compressed harder until it fits; without, it is not.
		/// </summary>
		[Fact]
		public void WithASizeLimitTheJpegIsCompressedUnderIt()
		{
			var noisy = Path.Combine(TestEnvironment.NewFolder(), "noisy.png");
			var random = new Random(1);
			using (var picture = new Bitmap(800, 600, PixelFormat.Format24bppRgb))
			{
				for (var y = 0; y < picture.Height; y++)
					for (var x = 0; x < picture.Width; x++)
						picture.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
				picture.Save(noisy, ImageFormat.Png);
			}
			const int limit = 60 * 1024;
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images, s => s.DestinationFormat = 2, noisy))
			{
				program.Click(Resources.Main_CaptureToFile);
				Settings.Default.LimitImageSize = true;
				Settings.Default.ImageSizeLimit = limit;
				program.Click(Resources.Main_CaptureToFile);

				var free = new FileInfo(Path.Combine(images, "ID0005.jpg")).Length;
				var limited = new FileInfo(Path.Combine(images, "ID0006.jpg")).Length;
				Assert.True(free > limit, "free " + free);
				Assert.True(limited <= limit, "limited " + limited);
			}
		}

		/// <summary>
		/// A size limit no compression reaches is reported; nothing is saved, the temporary file
		/// is removed and the next capture is saved as usual.
		/// </summary>
		[Fact]
		public void ASizeLimitTooSmallSavesNothingAndCapturingGoesOn()
		{
			var images = TestEnvironment.NewFolder();
			var temporary = Directory.GetFiles(Path.GetTempPath(), "*.jpg");
			using (var program = Start(images, s => { s.DestinationFormat = 2; s.LimitImageSize = true; s.ImageSizeLimit = 1024; }))
			{
				program.Click(Resources.Main_CaptureToFile);

				Assert.Equal(new[] { Resources.ImageSizeLimitTooLow }, program.Messages.Shown);
				Assert.Empty(Directory.GetFiles(images));
				Assert.Equal(temporary, Directory.GetFiles(Path.GetTempPath(), "*.jpg"));

				Settings.Default.LimitImageSize = false;
				program.Click(Resources.Main_CaptureToFile);
				Assert.Single(Directory.GetFiles(images));
			}
		}

		/// <summary>
		/// While a capture waits on the processing window the capture commands stay off, and the
		/// exposure key (F2) does not give them back.
		/// </summary>
		[Fact]
		public void TheExposureKeyDuringACaptureLeavesTheCaptureCommandsOff()
		{
			using (var program = Start(TestEnvironment.NewFolder(), s =>
			{
				s.EnableImageProcessing = s.EnableFaceDetection = true;
				s.ProcessingWindowMode = (int)ImageProcessorMode.ManualProcessing;
			}, Pictures.FaceFrame()))
			{
				bool? enabled = null;
				program.WhenOpen<ImageProcessorForm>(form =>
				{
					program.Container.Resolve<IHotKeyManager>().ProcessKey(Keys.F2);
					enabled = program.MenuItem(Resources.Main_CaptureToFile).Enabled;
					RunningProgram.Find<Button>(form, "btnCancel").PerformClick();
				});
				program.Click(Resources.Main_CaptureToFile);

				Assert.True(RunningProgram.WaitFor(() => enabled != null));
				Assert.False(enabled);
			}
		}

		/// <summary>
		/// Capture to clipboard leaves the picture for other programs as PNG.
		/// </summary>
		[Fact]
		public void CaptureToClipboardLeavesThePictureForOtherProgramsAsPng()
		{
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				program.Click(Resources.Main_CaptureToClipboard);

				var read = new ProcessStartInfo("xclip", "-selection clipboard -t image/png -o") { UseShellExecute = false, RedirectStandardOutput = true };
				var png = new MemoryStream();
				using (var xclip = Process.Start(read))
					xclip.StandardOutput.BaseStream.CopyTo(png);
				using (var pasted = Image.FromStream(png))
					Assert.Equal(new Size(640, 480), pasted.Size);
			}
		}

		/// <summary>
		/// /Capture /Source=ID handed to the running program takes the picture from that camera in
		/// place of the current one; Reconnect camera works again after it.
		/// </summary>
		[Fact]
		public void AForwardedCaptureTakesThePictureFromTheNamedCameraAndReconnectWorksAfterIt()
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images))
			{
				var other = Path.Combine(Path.GetDirectoryName(program.Controller.CurrentCameraID), "B.png");
				RunningProgram.SavePicture(other);
				program.Container.Resolve<ICommandLineMessageDispatcher>().Dispatch(new CommandLineMessage { CmdLine = new CommandLineParameters { Capture = true, Source = other } });

				Assert.True(RunningProgram.WaitFor(() => File.Exists(Path.Combine(images, "ID0005.png"))), "not captured");
				Assert.Equal(other, program.Controller.CurrentCameraID);

				program.OnUi(() => program.Presenter.Activate());
				program.Click(Resources.Main_MenuReconnectCamera);
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected), "not reconnected");
			}
		}

		/// <summary>
		/// The TWAIN start signal turns capture to TWAIN on; the capture is written to the transfer
		/// file and the transfer signal sent; the end signal turns it off again.
		/// </summary>
		[Fact]
		public void TwainSignalsStartATransferAndEndIt()
		{
			File.Delete(TwainCaptureDestination.TransferFile);
			using (var transfer = new Semaphore(0, 1, "inPhoto4Transfer"))
			using (var program = Start(TestEnvironment.NewFolder()))
			{
				TwainMessenger.Instance.Start();
				try
				{
					Func<bool> twainEnabled = () => program.OnUi(() => program.MenuItem(Resources.Main_CaptureToTwain).Enabled);
					Assert.False(twainEnabled());

					Signal("inPhoto4TwainStart");
					Assert.True(RunningProgram.WaitFor(twainEnabled));

					program.Click(Resources.Main_CaptureToTwain);
					Assert.True(transfer.WaitOne(RunningProgram.Timeout));
					using (var handed = Image.FromFile(TwainCaptureDestination.TransferFile))
						Assert.Equal(ImageFormat.Bmp.Guid, handed.RawFormat.Guid);

					Signal("inPhoto4TwainEnd");
					Assert.True(RunningProgram.WaitFor(() => !twainEnabled()));
				}
				finally
				{
					TwainMessenger.Instance.Stop();
				}
			}
		}

		private static void Signal(string name)
		{
			using (var semaphore = Semaphore.OpenExisting(name))
				semaphore.Release();
		}

		/// <summary>
		/// With the 2 s timer chosen in the Camera menu, the capture waits 2 s.
		/// </summary>
		[Fact]
		public void TheTimerDelaysTheCapture()
		{
			var images = TestEnvironment.NewFolder();
			using (var program = Start(images))
			{
				program.Click(Resources.Main_Timer2sec);
				var watch = Stopwatch.StartNew();
				program.Click(Resources.Main_CaptureToFile);
				watch.Stop();

				Assert.True(File.Exists(Path.Combine(images, "ID0005.png")));
				Assert.InRange(watch.Elapsed.TotalSeconds, 2, 4);
			}
		}
	}
}
