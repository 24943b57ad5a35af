using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.inPhoto.Core.Measurements;
using Mars.inPhoto.Core.Overlay;
using Mars.inPhoto.Core.Overlay.Annotations;
using Mars.inPhoto.Core.Overlay.Rulers;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The live view's overlays as the main presenter joins them: grid and cross hair from the
	/// settings, the measurements (calibration, ruler, scale bar, annotations drawn with the mouse
	/// on the controller) and the crop dialog. Each test runs on a UI thread of its own; dialogs
	/// the code opens are answered from a timer on that thread. The overlay settings are put back
	/// afterwards.
	/// </summary>
	public class OverlayTests : IDisposable
	{
		private static readonly Rectangle Bounds = new Rectangle(20, 10, 720, 576);
		private static readonly Color Background = Color.Black;

		private readonly Settings s = Settings.Default;
		private readonly object[] saved;
		private static readonly string[] Touched =
		{
			"OverlayGridType", "OverlayGridColor", "OverlayCrossHairType", "OverlayCrossHairColor",
			"RulerType", "RulerColor", "RulerGrid", "ScaleBarType", "ScaleBarColor", "Calibrations",
			"CalibrationIndex", "SaveCalibrationProfile", "MwUseCrop", "MwCropLastImageSize", "MwCropLastCrop",
			"MwCropFormLocation", "MwCropFormSize"
		};

		public OverlayTests()
		{
			saved = Touched.Select(name => s[name]).ToArray();
			s.OverlayGridType = s.OverlayCrossHairType = s.RulerType = s.ScaleBarType = 0;
			s.Calibrations = null;
			s.CalibrationIndex = -1;
			s.SaveCalibrationProfile = false;
			// The crop dialog takes the main window's place until it has one of its own.
			s.MwCropFormLocation = new Point(10, 10);
			s.MwCropFormSize = new Size(857, 579);
		}

		public void Dispose()
		{
			for (var i = 0; i < Touched.Length; i++)
				s[Touched[i]] = saved[i];
			s.Save();
		}

		#region helpers

		/// <summary>
		/// Runs the body on a UI thread of its own, invariant culture, and hands back its failure.
		/// Mono's WinForms posts the work of every thread's synchronization context to one control,
		/// made on the first thread that made a control; while the body runs, that control is one
		/// of the body's thread, as it is of the program's one UI thread.
		/// </summary>
		private static void OnUiThread(Action body)
		{
			Exception error = null;
			var thread = new Thread(() =>
			{
				var posts = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
				var before = posts?.GetValue(null);
				try
				{
					var control = new Control();
					control.CreateControl();
					posts?.SetValue(null, control);
					body();
				}
				catch (Exception e) { error = e; }
				finally { posts?.SetValue(null, before); }
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.CurrentCulture = CultureInfo.InvariantCulture;
			thread.IsBackground = true;
			thread.Start();
			Assert.True(thread.Join(RunningProgram.Timeout), "the UI thread did not end");
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		private static MouseEventArgs Mouse(Point p, MouseButtons button = MouseButtons.Left)
		{
			return new MouseEventArgs(button, 1, p.X, p.Y, 0);
		}

		/// <summary>
		/// A left-button drag from one point to another on the controller. Moves reach the
		/// annotation late (they are throttled, then handed to the UI thread's messages), so the
		/// button goes up once the annotation has followed the move.
		/// </summary>
		private static void Drag(AnnotationsController controller, Point from, Point to)
		{
			controller.OnMouseDown(Mouse(from));
			controller.OnMouseMove(Mouse(to));
			Assert.True(WaitPumping(() =>
			{
				var end = controller.Converter.PercentsToPixels(controller.CurrentAnnotation.End);
				return Math.Abs(end.X - to.X) < 0.5 && Math.Abs(end.Y - to.Y) < 0.5;
			}), "the drag did not reach " + to);
			controller.OnMouseUp(Mouse(to));
		}

		/// <summary>
		/// Waits for the condition while the UI thread's messages (a drag's moves) are handled.
		/// </summary>
		private static bool WaitPumping(Func<bool> condition)
		{
			return RunningProgram.WaitFor(() =>
			{
				Application.DoEvents();
				return condition();
			});
		}

		private static void RightClick(AnnotationsController controller, Point at)
		{
			controller.OnMouseDown(Mouse(at, MouseButtons.Right));
			controller.OnMouseUp(Mouse(at, MouseButtons.Right));
		}

		private static Point[] Points(string text)
		{
			return text.Split(' ').Select(p => p.Split(','))
				.Select(xy => new Point(int.Parse(xy[0]), int.Parse(xy[1]))).ToArray();
		}

		private static Bitmap Draw(IOverlayController overlay)
		{
			var picture = new Bitmap(Bounds.Right + 20, Bounds.Bottom + 10, PixelFormat.Format32bppArgb);
			using (var g = Graphics.FromImage(picture))
			{
				g.Clear(Background);
				overlay.DrawOverlay(g, Bounds);
			}
			return picture;
		}

		private static bool IsDrawn(Bitmap picture, Point p)
		{
			return picture.GetPixel(p.X, p.Y).ToArgb() != Background.ToArgb();
		}

		/// <summary>
		/// The measurements overlay as the main presenter makes it, over a live view at Bounds.
		/// </summary>
		private static MainMeasurementsOverlayController Measurements()
		{
			return new MainMeasurementsOverlayController(() => Bounds, new Lazy<IProfilesService>(() => null));
		}

		/// <summary>
		/// The measurements overlay with an annotation list of its own (the live view's keeps one
		/// finished annotation of a kind and no multi-point ones), converting as the main one does.
		/// </summary>
		private static MeasurementsOverlayController MeasurementsWithList()
		{
			var annotations = new AnnotationsController(new ListBox());
			var overlay = new MeasurementsOverlayController(annotations, new MainMeasurementSettings(), new Lazy<IProfilesService>(() => null));
			annotations.Converter = new Converter(() => overlay.Calibration, () => Bounds);
			return overlay;
		}

		/// <summary>
		/// Draws the points with the tool: one drag per segment, a right click to end.
		/// </summary>
		private static Annotation DrawAnnotation(MeasurementsOverlayController overlay, Func<Annotation> tool, Point[] at)
		{
			var controller = overlay.AnnotationsController;
			controller.SelectAnnotationTool(tool);
			for (var i = 1; i < at.Length; i++)
				Drag(controller, at[i - 1], at[i]);
			if (controller.Annotations.Count == 0)
				RightClick(controller, at.Last());
			Draw(overlay).Dispose();
			return controller.Annotations.Single();
		}

		private static void Click(IEnumerable<MenuItemAdapter> items, string text)
		{
			var item = items.SelectMany(i => new[] { i }.Concat(i.Items)).First(i => i.Text == text);
			item.GetToolStripItem().PerformClick();
		}

		/// <summary>
		/// Ten pixels to the millimetre at Bounds (its width is 72 mm), shown with one decimal.
		/// </summary>
		private static Calibration TenPixelsAMillimetre(string name = "Ten")
		{
			return new Calibration
			{
				Name = name,
				Unit = Unit.Millimetres,
				Precision = 1,
				Measure = new Measure(MeasureType.FullWidth, 72),
				Graduation = new ScaleGraduation(1, 5, 10)
			};
		}

		/// <summary>
		/// What an annotation shows, as drawn last: the text after "Type #id : ".
		/// </summary>
		private static string Shown(Annotation annotation)
		{
			var text = annotation.ToString();
			return text.Substring(text.IndexOf(" : ", StringComparison.Ordinal) + 3);
		}

		#endregion

		/// <summary>
		/// The grid chosen in the settings splits the live view into equal bands with lines in its
		/// colour; none draws nothing.
		/// </summary>
		[Theory]
		[InlineData(0, 0, 0)]
		[InlineData(1, 0, 7)]
		[InlineData(2, 7, 0)]
		[InlineData(3, 2, 2)]
		[InlineData(4, 5, 5)]
		[InlineData(5, 8, 8)]
		public void TheGridChosenSplitsTheViewIntoEqualBands(int type, int vertical, int horizontal)
		{
			s.OverlayGridType = type;
			s.OverlayGridColor = Color.Red;

			using (var picture = Draw(new OverlayController()))
			{
				// A row and a column just inside the bounds cross every line of the other way.
				Func<int, int, bool> red = (x, y) => picture.GetPixel(x, y).ToArgb() == Color.Red.ToArgb();
				var columns = Enumerable.Range(0, picture.Width).Where(x => red(x, Bounds.Top + 1)).ToArray();
				var rows = Enumerable.Range(0, picture.Height).Where(y => red(Bounds.Left + 1, y)).ToArray();

				Assert.Equal(Enumerable.Range(1, vertical).Select(i => Bounds.Left + i * Bounds.Width / (vertical + 1)), columns);
				Assert.Equal(Enumerable.Range(1, horizontal).Select(i => Bounds.Top + i * Bounds.Height / (horizontal + 1)), rows);
				Assert.False(Enumerable.Range(0, picture.Width).Any(x => IsDrawn(picture, new Point(x, Bounds.Top - 1))), "drawn outside the bounds");
			}
		}

		/// <summary>
		/// The cross hair chosen in the settings marks its points of the live view and leaves the
		/// others: the simple one the centre, the full one lines to the edges with a gap at the
		/// centre, the ratio points one the thirds and the centre.
		/// </summary>
		[Theory]
		[InlineData(0, "", "380,298 25,298 200,200")]
		[InlineData(1, "380,298 420,298 380,260", "440,298 25,298 200,200")]
		[InlineData(2, "25,298 360,298 380,15 380,280 735,298", "380,298 200,200")]
		[InlineData(3, "380,298 255,202 505,202 255,394 505,394 260,207 380,293", "25,298 380,260 340,298")]
		public void TheCrossHairChosenMarksItsPoints(int type, string drawn, string empty)
		{
			s.OverlayCrossHairType = type;
			s.OverlayCrossHairColor = Color.Lime;

			using (var picture = Draw(new OverlayController()))
			{
				foreach (var p in drawn.Length == 0 ? new Point[0] : Points(drawn))
					Assert.True(picture.GetPixel(p.X, p.Y).ToArgb() == Color.Lime.ToArgb(), "not drawn at " + p);
				foreach (var p in Points(empty))
					Assert.False(IsDrawn(picture, p), "drawn at " + p);
			}
		}

		/// <summary>
		/// New Calibration: a line dragged on the view, named 10.0 mm in the dialog, becomes the
		/// current calibration (kept in the settings), so a line twice as long made with the Line
		/// tool reads 20.0 mm.
		/// </summary>
		[Fact]
		public void ALineNamedInUnitsCalibratesTheLinesDrawnAfter()
		{
			OnUiThread(() =>
			{
				var overlay = Measurements();
				var controller = overlay.AnnotationsController;
				// Painted once, as the live view paints it, so it knows the bounds lines are drawn in.
				Draw(overlay).Dispose();

				Click(overlay.MainMenuItems, Resources.Measurements_NewCalibration);
				RunningProgram.WhenShown<NewCalibrationForm>(form =>
				{
					RunningProgram.Find<TextBox>(form, "txtName").Text = "Ten";
					RunningProgram.Find<TextBox>(form, "txtLength").Text = "10.0";
					RunningProgram.Find<ComboBox>(form, "cmbUnit").SelectedItem = Unit.Millimetres;
					RunningProgram.Find<Button>(form, "btnSave").PerformClick();
				});
				Drag(controller, new Point(100, 100), new Point(160, 180));

				Assert.Equal(new[] { "Ten" }, new MainMeasurementSettings().LoadCalibrations().Select(c => c.Name));
				Assert.Equal(0, s.CalibrationIndex);
				Assert.Equal("Ten", overlay.Calibration.Name);
				Assert.Empty(controller.Annotations);

				Click(overlay.MainMenuItems, Resources.Main_LineTool);
				Drag(controller, new Point(100, 100), new Point(220, 260));
				Draw(overlay).Dispose();

				Assert.Equal("L=20.0 mm", Shown(controller.Annotations.Single()));
			});
		}

		/// <summary>
		/// Each annotation tool, dragged over known points at 10 pixels a millimetre, shows its
		/// measures in millimetres (multi-point ones end with a right click). An angle is 0 to 180
		/// degrees whichever way it turns; a polygon edge crossing an earlier one is dropped.
		/// </summary>
		[Theory]
		[InlineData("Line", "100,100 220,260", "L=20.0 mm")]
		[InlineData("Angle", "100,100 200,100 200,200", "A=90")]
		[InlineData("Angle", "300,200 200,100 100,100", "A=135")]
		[InlineData("Circle", "200,150 230,190", "R=5.0 mm P=31.4 mm, S=78.5 mm²")]
		[InlineData("Rect", "300,200 100,100", "P=60.0 mm, S=200.0 mm²")]
		[InlineData("Polygon", "100,100 200,100 200,200 100,200", "P=40.0 mm, S=100.0 mm²")]
		[InlineData("Polygon", "100,100 200,200 200,100 100,200", "P=34.1 mm, S=50.0 mm²")]
		[InlineData("Polyline", "100,100 200,100 200,250", "L=25.0 mm")]
		public void EachAnnotationShowsItsMeasures(string tool, string points, string measures)
		{
			var tools = new Dictionary<string, Func<Annotation>>
			{
				{ "Line", () => new LineAnnotation() },
				{ "Angle", () => new AngleAnnotation() },
				{ "Circle", () => new CircleAnnotation() },
				{ "Rect", () => new RectAnnotation() },
				{ "Polygon", () => new PolygonAnnotation() },
				{ "Polyline", () => new PolylineAnnotation() },
			};
			new MainMeasurementSettings().AddCalibration(TenPixelsAMillimetre());
			OnUiThread(() => Assert.Equal(measures, Shown(DrawAnnotation(MeasurementsWithList(), tools[tool], Points(points)))));
		}

		/// <summary>
		/// The spline shows the length of the curve Graphics.DrawCurve draws through its points.
		/// </summary>
		[Fact]
		public void TheSplineShowsTheLengthOfTheCurveDrawn()
		{
			var calibration = TenPixelsAMillimetre();
			calibration.Precision = 2;
			new MainMeasurementSettings().AddCalibration(calibration);
			var at = Points("100,300 200,200 300,300 400,200");
			double curve = 0;
			using (var path = new GraphicsPath())
			{
				path.AddCurve(at.Select(p => new PointF(p.X, p.Y)).ToArray(), 0.5f);
				path.Flatten(new Matrix(), 0.01f);
				var flat = path.PathPoints;
				for (var i = 1; i < flat.Length; i++)
					curve += Math.Sqrt(Math.Pow(flat[i].X - flat[i - 1].X, 2) + Math.Pow(flat[i].Y - flat[i - 1].Y, 2));
			}

			OnUiThread(() =>
			{
				var shown = Shown(DrawAnnotation(MeasurementsWithList(), () => new SplineAnnotation(), at));

				Assert.StartsWith("L=", shown);
				Assert.EndsWith(" mm", shown);
				Assert.InRange(double.Parse(shown.Substring(2, shown.Length - 5), CultureInfo.InvariantCulture), curve / 10 - 0.05, curve / 10 + 0.05);
			});
		}

		/// <summary>
		/// The scale bar draws nothing without a calibration; with one it is one scale step long
		/// (10 mm, 100 pixels) in its colour, 40 pixels in from the right, labelled under it.
		/// </summary>
		[Fact]
		public void TheScaleBarIsOneScaleStepOfTheCalibration()
		{
			s.ScaleBarType = 1;
			s.ScaleBarColor = Color.Orange;
			using (var picture = Draw(Measurements()))
				Assert.False(IsDrawn(picture, new Point(650, 550)), "drawn without a calibration");

			new MainMeasurementSettings().AddCalibration(TenPixelsAMillimetre());
			using (var picture = Draw(Measurements()))
			{
				foreach (var p in Points("601,547 698,547 601,554 698,554"))
					Assert.True(picture.GetPixel(p.X, p.Y).ToArgb() == Color.Orange.ToArgb(), "no bar at " + p);
				foreach (var p in Points("597,550 702,550 650,543"))
					Assert.False(IsDrawn(picture, p), "drawn at " + p);
				Assert.True(Enumerable.Range(600, 100).Any(x => Enumerable.Range(558, 20).Any(y => IsDrawn(picture, new Point(x, y)))), "no label");
			}
		}

		/// <summary>
		/// The ruler ticks each division (1 mm, 10 pixels) along the top, longer every
		/// intermediate step (5) and longest every scale step (10).
		/// </summary>
		[Fact]
		public void TheRulerTicksTheDivisionsOfTheCalibration()
		{
			s.RulerType = 1;
			s.RulerColor = Color.Yellow;
			s.RulerGrid = false;
			new MainMeasurementSettings().AddCalibration(TenPixelsAMillimetre());

			using (var picture = Draw(Measurements()))
			{
				// Ticks rise from the band's lower edge (45 pixels under the top) by 15, 30 or 45.
				Func<int, int, bool> tickAt = (x, y) => IsDrawn(picture, new Point(x - 1, y)) || IsDrawn(picture, new Point(x, y));
				var top = Bounds.Top;
				Assert.True(tickAt(80, top + 40) && tickAt(90, top + 40), "no short ticks");
				Assert.False(tickAt(80, top + 25) || tickAt(90, top + 25), "short ticks too long");
				Assert.True(tickAt(70, top + 25) && tickAt(120, top + 25), "no intermediate ticks");
				Assert.False(tickAt(70, top + 10), "intermediate tick too long");
				Assert.True(tickAt(120, top + 10), "no scale tick");
				Assert.False(tickAt(85, top + 40), "drawn between ticks");
			}
		}

		private static LiveViewSurface Surface(Control form)
		{
			return (LiveViewSurface) form.Controls.Find("pnlImage", true).Single().Controls.OfType<LiveViewSurface>().Single();
		}

		private static void RaiseMouse(Control control, string handler, Point p)
		{
			typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(control, new object[] { Mouse(p) });
		}

		/// <summary>
		/// A 400x300 picture: white with a blue 200x150 block at (100, 75).
		/// </summary>
		private static Bitmap CropSource()
		{
			var picture = new Bitmap(400, 300, PixelFormat.Format24bppRgb);
			using (var g = Graphics.FromImage(picture))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.Blue, 100, 75, 200, 150);
			}
			return picture;
		}

		/// <summary>
		/// The crop dialog: a frame dragged over the middle of the picture (in the original ratio,
		/// down and right or up and left) and Save give the picture cut to that frame; the frame
		/// and the picture size are kept.
		/// </summary>
		[Theory]
		[InlineData(1, 3)]
		[InlineData(3, 1)]
		public void CropSaveCutsThePictureToTheDraggedFrame(int fromQuarter, int toQuarter)
		{
			s.MwCropLastImageSize = Size.Empty;
			OnUiThread(() =>
			{
				using (var source = CropSource())
				using (var form = new CropForm())
				{
					RunningProgram.WhenShown<CropForm>(f =>
					{
						var surface = Surface(f);
						var view = surface.CalcPreviewRect();
						var moved = new ManualResetEventSlim();
						var to = new Point(view.Left + view.Width * toQuarter / 4, view.Top + view.Height * toQuarter / 4);
						RaiseMouse(surface, "OnMouseDown", new Point(view.Left + view.Width * fromQuarter / 4, view.Top + view.Height * fromQuarter / 4));
						surface.Invalidated += (o, e) => moved.Set();
						RaiseMouse(surface, "OnMouseMove", to);
						Assert.True(WaitPumping(() => moved.IsSet), "the frame did not follow");
						RaiseMouse(surface, "OnMouseUp", to);
						RunningProgram.Find<Button>(f, "btnSave").PerformClick();
					});
					var result = form.ProcessImage(source);

					Assert.True(result.HasValue);
					using (var cropped = result.Value)
					{
						Assert.InRange(cropped.Width, 197, 203);
						Assert.InRange(cropped.Height, 147, 153);
						foreach (var p in Points("5,5 192,5 5,142 192,142"))
							Assert.Equal(Color.Blue.ToArgb(), cropped.GetPixel(p.X, p.Y).ToArgb());
					}
					Assert.Equal(source.Size, s.MwCropLastImageSize);
					Assert.InRange(s.MwCropLastCrop.X, 97, 103);
					Assert.InRange(s.MwCropLastCrop.Bottom, 222, 228);
				}
			});
		}

		/// <summary>
		/// Cancel gives no picture; Skip and Turn off give the picture uncut, Turn off also turns
		/// cropping off.
		/// </summary>
		[Theory]
		[InlineData("btnCancel", false, true)]
		[InlineData("btnSkip", true, true)]
		[InlineData("btnTurnOff", true, false)]
		public void CropOtherButtonsLeaveThePictureUncut(string button, bool given, bool cropOn)
		{
			s.MwCropLastImageSize = Size.Empty;
			s.MwUseCrop = true;
			OnUiThread(() =>
			{
				using (var source = CropSource())
				using (var form = new CropForm())
				{
					RunningProgram.WhenShown<CropForm>(f => RunningProgram.Find<Button>(f, button).PerformClick());
					var result = form.ProcessImage(source);

					Assert.Equal(given, result.HasValue);
					if (given)
						Assert.Same(source, result.Value);
					Assert.Equal(cropOn, s.MwUseCrop);
				}
			});
		}

		/// <summary>
		/// Deleting the current annotation takes it out of the list and off the view; the others
		/// stay. It is the one selected in the list, or the one drawn last (not selected there,
		/// whether or not another one was selected before it was drawn).
		/// </summary>
		[Theory]
		[InlineData(-1, 1, 1)]
		[InlineData(-1, -1, 2)]
		[InlineData(0, -1, 2)]
		public void DeletingTheCurrentAnnotationTakesThatOneOff(int selectedBeforeLast, int selectedAfter, int deleted)
		{
			new MainMeasurementSettings().AddCalibration(TenPixelsAMillimetre());
			OnUiThread(() =>
			{
				var list = new ListBox();
				var annotations = new AnnotationsController(list);
				var overlay = new MeasurementsOverlayController(annotations, new MainMeasurementSettings(), new Lazy<IProfilesService>(() => null));
				annotations.Converter = new Converter(() => overlay.Calibration, () => Bounds);
				annotations.SelectAnnotationTool(() => new LineAnnotation());
				foreach (var y in new[] { 100, 200, 300 })
				{
					if (y == 300)
						list.SelectedIndex = selectedBeforeLast;
					Drag(annotations, new Point(100, y), new Point(300, y));
				}
				var kept = annotations.Annotations.Where((a, i) => i != deleted).ToArray<object>();

				if (selectedAfter >= 0)
					list.SelectedIndex = selectedAfter;
				annotations.DeleteCurrentAnnotation();

				Assert.Equal(kept, annotations.Annotations);
				Assert.Equal(kept, list.Items.Cast<object>());
				using (var picture = Draw(overlay))
					foreach (var y in new[] { 100, 200, 300 })
						Assert.True(IsDrawn(picture, new Point(150, y)) == (y != 100 + deleted * 100), "wrong line shown or gone at " + y);
			});
		}

		/// <summary>
		/// A drag is followed on the UI thread that pressed the button (the view is refreshed
		/// there), and each press and release of a button is one click.
		/// </summary>
		[Fact]
		public void ADragIsFollowedOnTheUiThreadAndAPressIsOneClick()
		{
			OnUiThread(() =>
			{
				var controller = MeasurementsWithList().AnnotationsController;
				controller.SelectAnnotationTool(() => new LineAnnotation());
				var threads = new List<int>();
				controller.Refresh += () => threads.Add(Thread.CurrentThread.ManagedThreadId);
				Drag(controller, new Point(100, 100), new Point(200, 200));
				Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, threads.Distinct());
			});

			var adapter = new MouseDragController.Adapter();
			var clicks = 0;
			adapter.MouseClick.Subscribe(_ => clicks++);
			for (var i = 0; i < 3; i++)
				foreach (var button in new[] { MouseButtons.Right, MouseButtons.Left })
				{
					adapter.OnMouseDown(Mouse(new Point(100, 100), button));
					adapter.OnMouseUp(Mouse(new Point(100, 100), button));
				}
			Assert.Equal(6, clicks);
		}

		/// <summary>
		/// A crop frame dragged out is announced (CropChanged) when the button goes up.
		/// </summary>
		[Fact]
		public void ANewCropFrameIsAnnouncedWhenTheButtonGoesUp()
		{
			s.MwCropLastImageSize = Size.Empty;
			OnUiThread(() =>
			{
				var crop = new CropController(new ListBox()) { Converter = new Converter(() => Calibration.Default, () => Bounds) };
				crop.Init(Bounds.Size);
				var announced = Rectangle.Empty;
				crop.CropChanged += r => announced = r;
				crop.OnMouseDown(Mouse(new Point(200, 100)));
				crop.OnMouseMove(Mouse(new Point(380, 280)));
				Assert.True(WaitPumping(() => crop.CropRectangle.Width > 170), "the frame did not follow");
				crop.OnMouseUp(Mouse(new Point(380, 280)));

				Assert.Equal(new Rectangle(180, 90, 180, 144), crop.CropRectangle);
				Assert.Equal(crop.CropRectangle, announced);
			});
		}

		/// <summary>
		/// A calibration's graduation from its measure: the scale step is a tenth of the measure
		/// rounded up to 2, 5 or 10 times a power of ten, in ten divisions, with the intermediate
		/// at half (37 gives 5, 0.5 and 2.5; 10 gives 2 in divisions of 0.2).
		/// </summary>
		[Theory]
		[InlineData(37f, 0.5f, 2.5f, 5f)]
		[InlineData(10f, 0.2f, 1f, 2f)]
		[InlineData(0.15f, 0.002f, 0.01f, 0.02f)]
		public void TheGraduationRoundsTheMeasureUp(float measure, float division, float intermediate, float scale)
		{
			var graduation = ScaleGraduation.FromMeasure(measure);
			Assert.Equal(new[] { division, intermediate, scale }, new[] { graduation.Division, graduation.Intermediate, graduation.Scale });
		}

		/// <summary>
		/// The calibrations and the chosen one are kept in the settings: an added one is chosen,
		/// and after a reload each comes back with its unit (of two with one name, the one with its
		/// caption), decimals, measure and graduation; a chosen index is kept too.
		/// </summary>
		[Fact]
		public void CalibrationsAndTheChosenOneAreKept()
		{
			var settings = new MainMeasurementSettings();
			var inches = new Calibration
			{
				Name = "Inches",
				Unit = Unit.Inches2,
				Precision = 3,
				Measure = new Measure(MeasureType.VectorLength, 36, 2.5f),
				Graduation = ScaleGraduation.FromMeasure(2.5f)
			};
			settings.AddCalibration(TenPixelsAMillimetre());
			settings.AddCalibration(inches);
			s.Reload();

			Assert.Equal(1, s.CalibrationIndex);
			var loaded = settings.LoadCalibrations();
			Assert.Equal(new[] { "Ten", "Inches" }, loaded.Select(c => c.Name));
			Assert.Equal(MeasureType.FullWidth, loaded[0].Measure.Type);
			Assert.Equal(72, loaded[0].Measure.Value);
			var back = loaded[1];
			Assert.Same(Unit.Inches2, back.Unit);
			Assert.Equal(3, back.Precision);
			Assert.Equal(new object[] { MeasureType.VectorLength, 36f, 2.5f },
				new object[] { back.Measure.Type, back.Measure.Value, back.Measure.DisplayValue });
			Assert.Equal(new[] { inches.Graduation.Division, inches.Graduation.Intermediate, inches.Graduation.Scale },
				new[] { back.Graduation.Division, back.Graduation.Intermediate, back.Graduation.Scale });
			Assert.Equal("Inches", Measurements().Calibration.Name);

			settings.SetCalibrationIndex(0);
			s.Reload();

			Assert.Equal("Ten", Measurements().Calibration.Name);
		}

		/// <summary>
		/// A click without a line asks nothing. The dialog for a line saves only a new name (not
		/// one in use, whatever its case and spaces), with a unit and a length above 0; cancelled,
		/// nothing is added.
		/// </summary>
		[Fact]
		public void ANewCalibrationNeedsALineANewNameAUnitAndALength()
		{
			new MainMeasurementSettings().AddCalibration(TenPixelsAMillimetre());
			OnUiThread(() =>
			{
				var overlay = Measurements();
				var controller = overlay.AnnotationsController;
				Draw(overlay).Dispose();
				var asked = 0;
				var refused = new List<bool>();
				RunningProgram.WhenShown<NewCalibrationForm>(form =>
				{
					asked++;
					var save = RunningProgram.Find<Button>(form, "btnSave");
					Action<string, string, Unit> enter = (name, length, unit) =>
					{
						RunningProgram.Find<TextBox>(form, "txtName").Text = name;
						RunningProgram.Find<TextBox>(form, "txtLength").Text = length;
						RunningProgram.Find<ComboBox>(form, "cmbUnit").SelectedItem = unit;
						refused.Add(!save.Enabled);
					};
					enter(" ten ", "2.5", Unit.Millimetres);
					enter("  ", "2.5", Unit.Millimetres);
					enter("Other", "0", Unit.Millimetres);
					enter("Other", "2.5", null);
					enter("Other", "2.5", Unit.Millimetres);
					RunningProgram.Find<Button>(form, "btnCancle").PerformClick();
				});

				Click(overlay.MainMenuItems, Resources.Measurements_NewCalibration);
				controller.OnMouseDown(Mouse(new Point(100, 100)));
				controller.OnMouseUp(Mouse(new Point(100, 100)));
				Assert.Equal(0, asked);

				Click(overlay.MainMenuItems, Resources.Measurements_NewCalibration);
				Drag(controller, new Point(100, 100), new Point(200, 100));

				Assert.Equal(1, asked);
				Assert.Equal(new[] { true, true, true, true, false }, refused);
				Assert.Equal(new[] { "Ten" }, new MainMeasurementSettings().LoadCalibrations().Select(c => c.Name));
				Assert.Equal("Ten", overlay.Calibration.Name);
			});
		}

		private static Button ButtonOf(Form form, string text)
		{
			return form.Controls.OfType<Button>().Single(b => b.Text == text);
		}

		/// <summary>
		/// Calibrations A, B, C with B chosen; opens the Calibration Manager from the menu, acts
		/// in it and closes it.
		/// </summary>
		private static MainMeasurementsOverlayController InCalibrationManager(Action<Form, ListBox> act)
		{
			var settings = new MainMeasurementSettings();
			foreach (var name in new[] { "A", "B", "C" })
				settings.AddCalibration(TenPixelsAMillimetre(name));
			settings.SetCalibrationIndex(1);
			MainMeasurementsOverlayController overlay = null;
			OnUiThread(() =>
			{
				overlay = Measurements();
				RunningProgram.WhenShown<CalibrationManagerForm>(form =>
				{
					act(form, form.Controls.OfType<ListBox>().Single());
					ButtonOf(form, Resources.Main_Close).PerformClick();
				});
				Click(overlay.MainMenuItems, Resources.Measurements_CalibrationManager);
			});
			return overlay;
		}

		private static string[] CalibrationNames()
		{
			return new MainMeasurementSettings().LoadCalibrations().Select(c => c.Name).ToArray();
		}

		/// <summary>
		/// Set in the manager, a calibration is marked current, kept as the chosen one and measured
		/// in.
		/// </summary>
		[Fact]
		public void TheCalibrationManagerSetsTheCurrentCalibration()
		{
			string marked = null;
			var overlay = InCalibrationManager((form, list) =>
			{
				list.SelectedIndex = 2;
				ButtonOf(form, Resources.Measurements_SetCalibration).PerformClick();
				marked = (string) list.Items[2];
			});

			Assert.StartsWith("* C", marked);
			Assert.Equal(2, s.CalibrationIndex);
			Assert.Equal("C", overlay.Calibration.Name);
		}

		/// <summary>
		/// A rename to a blank name or to one another calibration has (whatever its case and
		/// spaces) is refused; its own name in another case is taken. The chosen one stays.
		/// </summary>
		[Fact]
		public void RenamingRefusesABlankNameAndOneInUse()
		{
			InCalibrationManager((form, list) =>
			{
				list.SelectedIndex = 2;
				foreach (var name in new[] { " b ", "  ", "c " })
				{
					RunningProgram.WhenShown<InputDialogForm>(dialog =>
					{
						dialog.Input.Text = name;
						((Button) dialog.AcceptButton).PerformClick();
					});
					ButtonOf(form, Resources.CalibrationManagerForm_RenameCalibration).PerformClick();
				}
			});

			Assert.Equal(new[] { "A", "B", "c" }, CalibrationNames());
			Assert.Equal(1, s.CalibrationIndex);
		}

		/// <summary>
		/// Deleting a calibration (answered Yes) keeps the chosen one chosen: one before it moves
		/// the index down, one after leaves it; deleting the chosen one leaves none, and values
		/// are in percent of the width again.
		/// </summary>
		[Theory]
		[InlineData(0, 0, "B")]
		[InlineData(1, -1, "")]
		[InlineData(2, 1, "B")]
		public void DeletingACalibrationKeepsTheChosenOne(int deleted, int index, string current)
		{
			var overlay = InCalibrationManager((form, list) =>
			{
				list.SelectedIndex = deleted;
				RunningProgram.WhenShown<Form>(box => box.DialogResult = DialogResult.Yes, box => box.GetType().Assembly == typeof(MessageBox).Assembly);
				ButtonOf(form, Resources.CalibrationManagerForm_CalibrationDeleteCaption).PerformClick();
			});

			Assert.Equal(new[] { "A", "B", "C" }.Where((n, i) => i != deleted), CalibrationNames());
			Assert.Equal(index, s.CalibrationIndex);
			Assert.Equal(current, overlay.Calibration.Name);
		}
	}
}
