using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageProcessorModule;
using Mars.Common.Processing;
using Mars.inPhoto.Core.Processing;
using Xunit;
using CoreResources = Mars.inPhoto.Core.Properties.Resources;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;
using ProcessingSettings = ImageProcessorModule.Properties.Settings;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The processing of a captured picture: the ID (face) and object algorithms as the program
	/// picks them (ImageProcessorFactory by the ImageProcessingType setting), chroma key, and the
	/// processing window's buttons through the Worker of the running program.
	/// </summary>
	public class PhotoProcessingTests : IDisposable
	{
		public PhotoProcessingTests()
		{
			Pictures.ResetProcessingSettings();
		}

		public void Dispose()
		{
			Pictures.ResetProcessingSettings();
		}

		private static IImageProcessorService Service(string name)
		{
			CoreSettings.Default.ImageProcessingType = name;
			return new ImageProcessorFactory(new IImageProcessorService[] { new IDImageProcessorService(), new ObjectImageProcessorService() }).Create();
		}

		/// <summary>
		/// In auto mode a face that fits is cropped without the window: the result has the set
		/// ratio and size, and the face is in it.
		/// </summary>
		[Theory]
		[InlineData(3, 4, 300, 400)]
		[InlineData(1, 1, 240, 240)]
		public void IdProcessingCropsAFacePictureToTheSetRatioAndSize(int widthRatio, int heightRatio, int width, int height)
		{
			var settings = ProcessingSettings.Default;
			settings.WidthRatio = widthRatio;
			settings.HeightRatio = heightRatio;
			settings.ResultSize = new Size(width, height);
			var service = Service(IDImageProcessorService.AlgorithmName);

			using (var face = Pictures.Face())
			{
				var result = Pictures.WithoutWindow(() => service.ProcessImage(face, null, ImageProcessorMode.AutoProcessing, false));

				Assert.Equal(ImageProcessingOutcome.Success, result.Outcome);
				Assert.Equal(new Size(width, height), result.Image.Size);
				var found = service.DetectFace(result.Image);
				Assert.True(found.IsFaceDetected);
				Assert.True(new Rectangle(Point.Empty, result.Image.Size).Contains(found.Face), found.Face.ToString());
			}
		}

		/// <summary>
		/// A picture without a face is reported as not found (unseen, as the console program runs).
		/// </summary>
		[Fact]
		public void IdProcessingReportsNotFoundOnAPictureWithoutAFace()
		{
			var service = Service(IDImageProcessorService.AlgorithmName);
			using (var picture = Pictures.Plain(640, 480, Color.LightSteelBlue))
			{
				var result = service.ProcessImage(picture, null, ImageProcessorMode.StayInvisible, false);

				Assert.Equal(ImageProcessingOutcome.NotFound, result.Outcome);
				Assert.False(service.DetectFace(picture).IsFaceDetected);
			}
		}

		/// <summary>
		/// The screen colour (green or blue) is replaced by the set background; the person keeps
		/// their colours.
		/// </summary>
		[Theory]
		[InlineData("Green", 0, 255, 0, ChromaKey.ChromaBackground.Gray25, 64, 64, 64)]
		[InlineData("Blue", 0, 0, 255, ChromaKey.ChromaBackground.CustomColor, 255, 165, 0)]
		public void ChromaKeyReplacesTheScreenByTheSetBackground(string key, int r, int g, int b, ChromaKey.ChromaBackground background, int er, int eg, int eb)
		{
			var settings = ProcessingSettings.Default;
			settings.ApplyChromakey = true;
			settings.ChromakeyColor = key;
			settings.ChromakeyBackground = (int)background;
			settings.ChromakeyBackgroundCustomColor = Color.Orange;
			settings.ApplyCropSettings = false;
			settings.ResizingEnabled = false;
			var service = Service(IDImageProcessorService.AlgorithmName);

			using (var face = Pictures.Face())
			using (var picture = Pictures.Plain(500, 600, Color.FromArgb(r, g, b)))
			{
				using (var gr = Graphics.FromImage(picture))
					gr.DrawImageUnscaled(face, 100, 100);
				var skin = face.GetPixel(165, 185);

				var result = Pictures.WithoutWindow(() => service.ProcessImage(picture, null, ImageProcessorMode.AutoProcessing, false));

				Assert.Equal(picture.Size, result.Image.Size);
				Assert.Equal(Color.FromArgb(er, eg, eb).ToArgb(), result.Image.GetPixel(20, 20).ToArgb());
				Assert.Equal(Color.FromArgb(er, eg, eb).ToArgb(), result.Image.GetPixel(480, 580).ToArgb());
				Assert.True(Pictures.Near(skin, result.Image.GetPixel(265, 285), 8), skin + " " + result.Image.GetPixel(265, 285));
			}
		}

		/// <summary>
		/// The object algorithm, with the defaults it gets when chosen (1:1), crops around a dark
		/// square drawn on white: all of the square is in the result, with white around it.
		/// </summary>
		[Fact]
		public void ObjectProcessingCropsAroundADrawnObject()
		{
			var service = Service("ObjectImageProcessing");
			Assert.IsType<ObjectImageProcessorService>(service);
			service.ResetSettings();
			ProcessingSettings.Default.ResizingEnabled = false;

			using (var picture = Pictures.Plain(800, 600, Color.White))
			{
				using (var g = Graphics.FromImage(picture))
					g.FillRectangle(Brushes.Black, 420, 150, 160, 160);

				var result = Pictures.WithoutWindow(() => service.ProcessImage(picture, null, ImageProcessorMode.AutoProcessing, false));

				var image = result.Image;
				Assert.Equal(ImageProcessingOutcome.Success, result.Outcome);
				Assert.InRange(image.Width, 170, 240);
				Assert.InRange(image.Height, image.Width - 1, image.Width + 1);
				Assert.Equal(160 * 160, Pictures.Count(image, c => c.GetBrightness() < 0.5f));
				Assert.Equal(Color.White.ToArgb(), image.GetPixel(2, 2).ToArgb());
				Assert.Equal(Color.White.ToArgb(), image.GetPixel(image.Width - 3, image.Height - 3).ToArgb());
			}
		}

		/// <summary>
		/// The processing window opens on the stored settings: grayscale on leaves the chroma key
		/// as stored, and a value out of a slider's range is reset instead of failing the window.
		/// </summary>
		[Fact]
		public void TheProcessingWindowOpensOnTheStoredSettings()
		{
			var settings = ProcessingSettings.Default;
			settings.ConvertToGrayscale = settings.ApplyChromakey = true;
			settings.ChromakeyLowerBound = 100;
			using (var picture = Pictures.Plain(640, 480, Color.Gray))
			{
				using (var processor = new ImageProcessor(picture, new IDImageProcessing()))
				using (new ImageProcessorForm(processor, null))
				{
					Assert.True(processor.ChromaKey.IsEnabled);
					Assert.Equal(100, processor.ChromaKey.LowerBound);
				}
				settings.Brightness = 500;
				using (var processor = new ImageProcessor(picture, new IDImageProcessing()))
				using (new ImageProcessorForm(processor, null))
					Assert.Equal(0, processor.Brightness);
			}
		}

		/// <summary>
		/// With the window always shown, the button pressed decides the capture: Save saves the
		/// processed picture, Close ends the program, Back and Skip save nothing.
		/// </summary>
		[Theory]
		[InlineData("btnSave", true, false)]
		[InlineData("btnClose", false, true)]
		[InlineData("btnCancel", false, false)]
		[InlineData("btnSkip", false, false)]
		public void EachProcessingWindowButtonReachesTheCapture(string button, bool saved, bool closes)
		{
			var images = TestEnvironment.NewFolder();
			using (var program = CaptureTests.Start(images, s =>
			{
				s.EnableImageProcessing = s.EnableFaceDetection = true;
				s.ProcessingWindowMode = (int)ImageProcessorMode.ManualProcessing;
			}, Pictures.FaceFrame()))
			{
				var shown = false;
				program.WhenOpen<ImageProcessorForm>(form =>
				{
					shown = true;
					RunningProgram.Find<Button>(form, button).PerformClick();
				});
				program.Click(CoreResources.Main_CaptureToFile);

				Assert.True(shown);
				if (saved)
					using (var file = Image.FromFile(Path.Combine(images, "ID0005.png")))
						Assert.Equal(new Size(300, 400), file.Size);
				else
					Assert.Empty(Directory.GetFiles(images));
				Assert.Equal(closes, RunningProgram.WaitFor(() => program.Form.IsDisposed, TimeSpan.FromSeconds(closes ? 10 : 0.5)));
			}
		}
	}

	/// <summary>
	/// Pictures and settings shared by the processing tests.
	/// </summary>
	internal static class Pictures
	{
		/// <summary>
		/// The face picture the processing module ships (300x400).
		/// </summary>
		public static Bitmap Face()
		{
			return ImageProcessorModule.Properties.Resources.IDTestImage;
		}

		/// <summary>
		/// The face picture as a camera frame of its size.
		/// </summary>
		public static Bitmap FaceFrameBitmap()
		{
			using (var face = Face())
			{
				var frame = Plain(face.Width, face.Height, Color.Gray);
				using (var g = Graphics.FromImage(frame))
					g.DrawImageUnscaled(face, 0, 0);
				return frame;
			}
		}

		/// <summary>
		/// A camera picture of the frame size (640x480): the face picture on gray.
		/// </summary>
		public static string FaceFrame()
		{
			var file = Path.Combine(TestEnvironment.NewFolder(), "face.png");
			using (var face = Face())
			using (var frame = Plain(640, 480, Color.Gray))
			{
				using (var g = Graphics.FromImage(frame))
					g.DrawImageUnscaled(face, 170, 40);
				frame.Save(file, ImageFormat.Png);
			}
			return file;
		}

		/// <summary>
		/// A picture of one colour, at the screen resolution as camera frames come.
		/// </summary>
		public static Bitmap Plain(int width, int height, Color color)
		{
			var picture = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			picture.SetResolution(96, 96);
			using (var g = Graphics.FromImage(picture))
				g.Clear(color);
			return picture;
		}

		public static bool Near(Color a, Color b, int tolerance)
		{
			return Math.Abs(a.R - b.R) <= tolerance && Math.Abs(a.G - b.G) <= tolerance && Math.Abs(a.B - b.B) <= tolerance;
		}

		public static int Count(Bitmap picture, Func<Color, bool> match)
		{
			var count = 0;
			for (var y = 0; y < picture.Height; y++)
				for (var x = 0; x < picture.Width; x++)
					if (match(picture.GetPixel(x, y)))
						count++;
			return count;
		}

		/// <summary>
		/// Processing that must not open the processing window: if it does, the window is closed
		/// with Back (so the test fails instead of waiting for a person).
		/// </summary>
		public static ImageProcessorResult WithoutWindow(Func<ImageProcessorResult> process)
		{
			var opened = false;
			using (var timer = new Timer { Interval = 50 })
			{
				timer.Tick += (s, e) =>
				{
					var form = Application.OpenForms.OfType<ImageProcessorForm>().FirstOrDefault(f => f.Visible);
					if (form == null)
						return;
					opened = true;
					RunningProgram.Find<Button>(form, "btnCancel").PerformClick();
				};
				timer.Start();
				var result = process();
				Assert.False(opened, "The processing window opened.");
				return result;
			}
		}

		/// <summary>
		/// The processing module's settings back at their defaults, and the core settings the
		/// processing tests change back as the program starts.
		/// </summary>
		public static void ResetProcessingSettings()
		{
			var settings = ProcessingSettings.Default;
			foreach (SettingsProperty property in settings.Properties)
				settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
			settings.Save();
			var core = CoreSettings.Default;
			core.ImageProcessingType = IDImageProcessorService.AlgorithmName;
			core.ProcessingWindowMode = (int)ImageProcessorMode.AutoProcessing;
			core.EnableImageProcessing = core.EnableFaceDetection = core.EnableFaceTracking = false;
			core.Rotation = Mars.inPhoto.Core.Processors.Rotation.None;
			core.Save();
		}
	}
}
