using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Processors;
using Xunit;
using CoreResources = Mars.inPhoto.Core.Properties.Resources;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using ProcessingSettings = ImageProcessorModule.Properties.Settings;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The live-view processors on frames made here, run by the Worker as the camera's frames are
	/// (CameraNextFrame, the processed frame on NextFrame), and the rotation commands of the
	/// running program.
	/// </summary>
	public class LiveViewProcessingTests : IDisposable
	{
		public LiveViewProcessingTests()
		{
			Pictures.ResetProcessingSettings();
		}

		public void Dispose()
		{
			Pictures.ResetProcessingSettings();
		}

		/// <summary>
		/// A Worker with these processors, as ApplicationControllerBase adds them. The live view
		/// uses none of its services (authorization, UI scheduler, processing service).
		/// </summary>
		private static Worker NewWorker(params ProcessorBase[] processors)
		{
			var worker = new Worker(null, new RunningProgram.RecordingMessages(), null, null);
			foreach (var processor in processors)
				worker.AddProcessor(processor);
			return worker;
		}

		/// <summary>
		/// The frame the live view gets for this camera frame.
		/// </summary>
		private static Bitmap Live(Worker worker, Bitmap frame)
		{
			Bitmap shown = null;
			WorkerResultHandler handler = f => shown = f;
			worker.NextFrame += handler;
			worker.CameraNextFrame(frame);
			worker.NextFrame -= handler;
			return shown;
		}

		/// <summary>
		/// Rotate Right/Left/Reset from the menu turn the picture by quarter turns; a capture takes
		/// the turned frame once, and the rotation is kept in the settings.
		/// </summary>
		[Theory]
		[InlineData("R", 480, 640, "TR", Rotation.Rotate90)]
		[InlineData("L", 480, 640, "BL", Rotation.Rotate270)]
		[InlineData("RR", 640, 480, "BR", Rotation.Rotate180)]
		[InlineData("RX", 640, 480, "TL", Rotation.None)]
		public void RotateCommandsTurnThePictureByQuarterTurns(string commands, int width, int height, string corner, Rotation kept)
		{
			var camera = Path.Combine(TestEnvironment.NewFolder(), "marked.png");
			using (var picture = Pictures.Plain(640, 480, Color.White))
			{
				using (var g = Graphics.FromImage(picture))
					g.FillRectangle(Brushes.Red, 0, 0, 60, 60);
				picture.Save(camera, ImageFormat.Png);
			}
			var images = TestEnvironment.NewFolder();
			using (var program = CaptureTests.Start(images, camera: camera))
			{
				foreach (var command in commands)
					program.Click(command == 'R' ? CoreResources.Main_RotateRight : command == 'L' ? CoreResources.Main_RotateLeft : CoreResources.Main_ResetRotation);
				// The capture takes the last frame, so one made after the last command is waited for.
				var frames = 0;
				using (program.Controller.NextPreviewFrame.Subscribe(f => frames++))
					Assert.True(RunningProgram.WaitFor(() => frames >= 2));
				program.Click(CoreResources.Main_CaptureToFile);

				using (var saved = new Bitmap(Path.Combine(images, "ID0005.png")))
				{
					Assert.Equal(new Size(width, height), saved.Size);
					Assert.Equal(corner, MarkedCorner(saved));
				}
				Assert.Equal(kept, CoreSettings.Default.Rotation);
			}
		}

		private static string MarkedCorner(Bitmap picture)
		{
			var corners = new[] { "TL", "TR", "BL", "BR" };
			foreach (var corner in corners)
			{
				var x = corner[1] == 'L' ? 10 : picture.Width - 11;
				var y = corner[0] == 'T' ? 10 : picture.Height - 11;
				var c = picture.GetPixel(x, y);
				if (c.R > 200 && c.G < 80 && c.B < 80)
					return corner;
			}
			return "none";
		}

		/// <summary>
		/// Exposure control paints too dark pixels (lightness under 2) red and too bright ones
		/// (253 and over) light green; the others are left as they are.
		/// </summary>
		[Theory]
		[InlineData(1, "Red")]
		[InlineData(2, null)]
		[InlineData(252, null)]
		[InlineData(253, "LightGreen")]
		public void ExposureControlMarksTooDarkAndTooBrightPixels(int level, string mark)
		{
			var gray = Color.FromArgb(level, level, level);
			var worker = NewWorker(new ExposureControlProcessor());
			using (var frame = Pictures.Plain(64, 48, gray))
			using (var shown = Live(worker, frame))
			{
				var expected = mark == null ? gray : Color.FromName(mark);
				Assert.Equal(expected.ToArgb(), shown.GetPixel(10, 10).ToArgb());
				Assert.Equal(expected.ToArgb(), shown.GetPixel(63, 47).ToArgb());
			}
		}

		/// <summary>
		/// Face tracking (detection every frame here, the preview shrunk, the marks drawn) frames
		/// the crop in green when it fits in the picture and in red when it does not (set off to
		/// the side past the picture's edge, where it is pushed back in).
		/// </summary>
		[Theory]
		[InlineData(50, "Green")]
		[InlineData(100, "Red")]
		public async Task TheFaceTrackingFrameIsGreenWhenTheCropFitsElseRed(int horizontalOffset, string colour)
		{
			ProcessingSettings.Default.ZoomV2 = 30;
			ProcessingSettings.Default.HorizontalOffsetV2 = horizontalOffset;
			var service = new IDImageProcessorService();
			var detection = new FaceDetectionProcessor { ImageProcessor = service, FaceTrackingSpeed = 1 };
			var drawing = new FaceDrawingProcessor { ShowFaceFrame = true };
			var worker = NewWorker(detection, new PreviewResizingProcessor { TargetSize = new Size(150, 200) }, drawing);
			var frameColour = Color.FromName(colour).ToArgb();
			var otherColour = (colour == "Green" ? Color.Red : Color.Green).ToArgb();
			try
			{
				using (var face = Pictures.FaceFrameBitmap())
				{
					// Frames come as from the camera's thread, and detection ends on the thread pool.
					Bitmap shown = null;
					var drawn = await Task.Run(() => RunningProgram.WaitFor(() =>
					{
						shown?.Dispose();
						shown = Live(worker, face);
						return Pictures.Count(shown, c => c.ToArgb() == frameColour || c.ToArgb() == otherColour) > 100;
					}));

					using (shown)
					{
						Assert.True(drawn, "no frame drawn");
						Assert.Equal(new Size(150, 200), shown.Size);
						Assert.Equal(0, Pictures.Count(shown, c => c.ToArgb() == otherColour));
						Assert.True(Pictures.Count(shown, c => c.ToArgb() == frameColour) > 100);
						// The crop is drawn where the face was found, shrunk with the preview.
						var crop = service.DetectFace(face).Crop;
						var frame = Bounds(shown, frameColour);
						Assert.InRange(frame.X, crop.X / 2 - 4, crop.X / 2);
						Assert.InRange(frame.Y, crop.Y / 2 - 4, crop.Y / 2);
					}
				}
			}
			finally
			{
				detection.Dispose();
			}
		}

		/// <summary>
		/// Face tracking that finds no face marks the live view with a small yellow square.
		/// </summary>
		[Fact]
		public async Task FaceTrackingThatFindsNoFaceMarksTheLiveView()
		{
			var detection = new FaceDetectionProcessor { ImageProcessor = new IDImageProcessorService(), FaceTrackingSpeed = 1 };
			var worker = NewWorker(detection, new FaceDrawingProcessor { ShowFaceFrame = true });
			try
			{
				using (var frame = Pictures.Plain(64, 48, Color.Gray))
				{
					Bitmap shown = null;
					var marked = await Task.Run(() => RunningProgram.WaitFor(() =>
					{
						shown?.Dispose();
						shown = Live(worker, frame);
						return shown.GetPixel(20, 20).ToArgb() == Color.Yellow.ToArgb();
					}));

					using (shown)
					{
						Assert.True(marked, "no mark");
						Assert.Equal(Color.Gray.ToArgb(), shown.GetPixel(10, 10).ToArgb());
					}
				}
			}
			finally
			{
				detection.Dispose();
			}
		}

		private static Rectangle Bounds(Bitmap picture, int argb)
		{
			int left = picture.Width, top = picture.Height, right = -1, bottom = -1;
			for (var y = 0; y < picture.Height; y++)
				for (var x = 0; x < picture.Width; x++)
					if (picture.GetPixel(x, y).ToArgb() == argb)
					{
						left = Math.Min(left, x);
						top = Math.Min(top, y);
						right = Math.Max(right, x);
						bottom = Math.Max(bottom, y);
					}
			return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		/// <summary>
		/// The demo text, in the modes the program gives it, is written on the live view but not
		/// on the frame a capture takes.
		/// </summary>
		[Fact]
		public void DemoTextMarksTheLiveViewButNotTheFrameACaptureTakes()
		{
			var demo = new DemoTextProcessor { Text = "DEMO", Mode = ProcessorMode.Preview | ProcessorMode.CapturingPostProcess };
			var worker = NewWorker(demo);
			using (var frame = Pictures.Plain(320, 240, Color.SteelBlue))
			using (var shown = Live(worker, frame))
			using (var captured = worker.GetLastFrame().Value)
			{
				var steelBlue = Color.SteelBlue.ToArgb();
				Assert.True(Pictures.Count(shown, c => c.ToArgb() != steelBlue) > 500);
				Assert.Equal(0, Pictures.Count(captured, c => c.ToArgb() != steelBlue));
			}
		}

		/// <summary>
		/// The Worker runs, in the order added, the processors that are on and meant for the live
		/// view; the frame a capture takes has what was done to the source (the turn) but not the
		/// live view's marks.
		/// </summary>
		[Fact]
		public void TheWorkerAppliesTheEnabledLiveViewProcessorsToEachFrame()
		{
			var rotate = new RotateProcessor { Rotation = Rotation.Rotate90 };
			var exposure = new ExposureControlProcessor { IsEnabled = false };
			var demo = new DemoTextProcessor { Text = "DEMO", Mode = ProcessorMode.Capturing };
			var worker = NewWorker(rotate, exposure, demo);
			var black = Color.Black.ToArgb();
			using (var frame = Pictures.Plain(64, 48, Color.Black))
			{
				using (var shown = Live(worker, frame))
				{
					Assert.Equal(new Size(48, 64), shown.Size);
					Assert.Equal(0, Pictures.Count(shown, c => c.ToArgb() != black));
				}

				exposure.IsEnabled = true;
				using (var shown = Live(worker, frame))
				using (var captured = worker.GetLastFrame().Value)
				{
					Assert.Equal(48 * 64, Pictures.Count(shown, c => c.ToArgb() == Color.Red.ToArgb()));
					Assert.Equal(new Size(48, 64), captured.Size);
					Assert.Equal(0, Pictures.Count(captured, c => c.ToArgb() != black));
				}
			}
		}

		/// <summary>
		/// The registry value StillPreview puts its picture in place of the camera's frames, also a
		/// JPEG whose header gives no resolution (JFIF units and densities of 0).
		/// </summary>
		[Fact]
		public void AStillPreviewReplacesTheFrames()
		{
			var still = Path.Combine(TestEnvironment.NewFolder(), "still.jpg");
			using (var picture = Pictures.Plain(64, 48, Color.Blue))
				picture.Save(still, ImageFormat.Jpeg);
			var bytes = File.ReadAllBytes(still);
			Array.Clear(bytes, System.Text.Encoding.ASCII.GetString(bytes).IndexOf("JFIF\0") + 7, 5);
			File.WriteAllBytes(still, bytes);
			using (var key = Mars.Common.AppInfo.OpenAppRegKey())
				key.SetValue("StillPreview", still);
			try
			{
				var worker = NewWorker(new StillPreviewProcessor(), new PreviewResizingProcessor { TargetSize = new Size(32, 24) });
				using (var frame = Pictures.Plain(64, 48, Color.Black))
				using (var shown = Live(worker, frame))
				{
					Assert.Equal(new Size(32, 24), shown.Size);
					Assert.True(shown.GetPixel(16, 12).B > 200);
				}
			}
			finally
			{
				using (var key = Mars.Common.AppInfo.OpenAppRegKey())
					key.DeleteValue("StillPreview", false);
			}
		}

		/// <summary>
		/// File > Background correction options: what OK applies is kept for the next start.
		/// </summary>
		[Fact]
		public void BackgroundCorrectionOptionsAreKeptForTheNextStart()
		{
			var settings = BackgroundCorrection.Properties.Settings.Default;
			try
			{
				using (var program = new RunningProgram(RunningProgram.CameraFolder()))
				{
					var answered = new System.Threading.ManualResetEventSlim();
					program.WhenOpen<BackgroundCorrectionOptionsForm>(form =>
					{
						((CheckBox)form.Controls.Find("chkProcessingEnabled", true)[0]).Checked = true;
						((CheckBox)form.Controls.Find("chkProcessOnPreview", true)[0]).Checked = true;
						((Button)form.Controls.Find("btnOk", true)[0]).PerformClick();
						answered.Set();
					});
					program.Click(CoreResources.Main_MenuBackgroundCorrectionOptions);
					Assert.True(answered.Wait(RunningProgram.Timeout));
				}
				settings.Reload();
				Assert.True(settings.Enabled);
				Assert.True(settings.ProcessPreview);
			}
			finally
			{
				settings.Enabled = settings.ProcessPreview = false;
				settings.Save();
			}
		}
	}
}
