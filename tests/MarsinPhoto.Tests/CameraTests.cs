using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Properties;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// Stand-in cameras (picture files in MARS_CAMERA_DIR) connected by the program's own
	/// CameraConnector at start, their frames on the live-view stream, the camera choice and the
	/// camera's loss.
	/// </summary>
	public class CameraTests
	{
		[Fact]
		public void TheOnlyCameraConnectsAtStartAndItsFramesReachTheLiveView()
		{
			var folder = RunningProgram.CameraFolder("Desk");
			using (var program = new RunningProgram(folder))
			{
				var frames = new List<Size>();
				using (program.Controller.NextPreviewFrame.Subscribe(f => { lock (frames) frames.Add(f.Size); }))
				{
					Assert.True(RunningProgram.WaitFor(() => { lock (frames) return frames.Count >= 2; }), "no live view frames");
				}

				Assert.True(program.Controller.IsCameraConnected);
				Assert.Equal(Path.Combine(folder, "Desk.png"), program.Controller.CurrentCameraID);
				Assert.Equal(new Size(640, 480), program.Controller.PreviewFrameSize);
				Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Main_CameraFound), program.StatusText);
				// The frames are shrunk to the live view, whose size the presenter gives the controller.
				var liveView = program.OnUi(() => program.Presenter.LiveViewSize);
				Assert.True(RunningProgram.WaitFor(() => { lock (frames) return frames.Last().Width <= liveView.Width && frames.Last().Height <= liveView.Height; }));
			}
		}

		/// <summary>
		/// With several cameras the saved one connects; a saved camera that is gone gives the first.
		/// </summary>
		[Theory]
		[InlineData("B", "B")]
		[InlineData("gone", "A")]
		public void WithSeveralCamerasTheSavedOneElseTheFirstConnects(string saved, string expected)
		{
			var folder = RunningProgram.CameraFolder("A", "B", "C");
			using (var program = new RunningProgram(folder, s => s.CameraName = Path.Combine(folder, saved + ".png")))
			{
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected));
				Assert.Equal(Path.Combine(folder, expected + ".png"), program.Controller.CurrentCameraID);
				Assert.Equal(Path.Combine(folder, expected + ".png"), Settings.Default.CameraName);
			}
		}

		[Fact]
		public void SelectCameraOffersEveryCameraAndSwitchesToTheChosenOne()
		{
			var folder = RunningProgram.CameraFolder("A", "B");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected));
				Assert.Equal(Path.Combine(folder, "A.png"), program.Controller.CurrentCameraID);

				string[] offered = null;
				program.WhenOpen<CameraSelectForm>(form =>
				{
					var list = form.Controls.OfType<ListBox>().Single();
					offered = list.Items.Cast<object>().Select(i => i.ToString()).ToArray();
					list.SelectedIndex = 1;
					((Button)form.AcceptButton).PerformClick();
				});
				program.Click(Resources.Main_MenuSelectCamera);

				Assert.Equal(2, offered.Length);
				Assert.True(RunningProgram.WaitFor(() => program.Controller.CurrentCameraID == Path.Combine(folder, "B.png") && program.Controller.IsCameraConnected));
			}
		}

		/// <summary>
		/// Previous and Next camera step through the list and wrap around at its ends.
		/// </summary>
		[Fact]
		public void PreviousAndNextCameraSwitchAndWrapAround()
		{
			var folder = RunningProgram.CameraFolder("A", "B", "C");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected));

				program.Click(Resources.PreviousCamera);
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected && program.Controller.CurrentCameraID == Path.Combine(folder, "C.png")),
					"" + program.Controller.CurrentCameraID);

				program.Click(Resources.NextCamera);
				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected && program.Controller.CurrentCameraID == Path.Combine(folder, "A.png")),
					"" + program.Controller.CurrentCameraID);
			}
		}

		/// <summary>
		/// With switching after each capture on, a capture moves to the next camera; the only
		/// camera stays connected.
		/// </summary>
		[Theory]
		[InlineData("A B", "B")]
		[InlineData("A", "A")]
		public void AutoSwitchingMovesToTheNextCameraAfterACapture(string cameras, string expected)
		{
			var folder = RunningProgram.CameraFolder(cameras.Split(' '));
			using (var program = new RunningProgram(folder, s => { s.NextCameraAuto = true; s.AskBeforeSave = false; s.ImageFolder = TestEnvironment.NewFolder(); }))
			{
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_CaptureToFile).Enabled)));
				var changes = 0;
				using (program.Controller.CameraConnected.Subscribe(_ => Interlocked.Increment(ref changes)))
				{
					program.Click(Resources.Main_CaptureToFile);
					Thread.Sleep(1000);
				}

				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected && program.Controller.CurrentCameraID == Path.Combine(folder, expected + ".png")));
				Assert.Equal(cameras.Length > 1, changes > 0);
			}
		}

		/// <summary>
		/// The camera settings window closes when its camera goes, and the main window takes input
		/// again.
		/// </summary>
		[Fact]
		public void TheCameraSettingsWindowClosesWithItsCamera()
		{
			var folder = RunningProgram.CameraFolder("A");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Main_CameraFound), program.StatusText);
				program.Click(Resources.Main_MenuCameraSettings);
				Func<bool> open = () => program.OnUi(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == "A Properties"));
				Assert.True(RunningProgram.WaitFor(open), "not opened");

				File.Delete(Path.Combine(folder, "A.png"));

				Assert.True(RunningProgram.WaitFor(() => !open()), "not closed");
				Assert.True(program.OnUi(() => program.Form.Enabled));
			}
		}

		/// <summary>
		/// A camera whose picture file goes away is unplugged: the controller reports the
		/// disconnection and the status says there is no camera. A device that fails (a picture
		/// that cannot be read, failing at start) is disconnected with its error in the status.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ALostCameraIsReportedAsDisconnectedWithItsReason(bool failing)
		{
			var folder = RunningProgram.CameraFolder("A");
			var file = Path.Combine(folder, "A.png");
			if (failing)
				File.WriteAllText(file, "not a picture");
			using (var program = new RunningProgram(folder))
			{
				var connected = new List<bool>();
				using (program.Controller.CameraConnected.Subscribe(c => { lock (connected) connected.Add(c); }))
				{
					if (failing)
					{
						Assert.True(RunningProgram.WaitFor(() => program.StatusText.StartsWith("Camera error: ")), program.StatusText);
					}
					else
					{
						Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Main_CameraFound), program.StatusText);
						File.Delete(file);
						Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Status_NoCamera), program.StatusText);
						lock (connected)
							Assert.False(connected.Last());
					}
				}
				Assert.False(program.Controller.IsCameraConnected);
				Assert.Null(program.Controller.CurrentCameraID);
			}
		}

		/// <summary>
		/// Reconnect camera after the camera has gone connects the one that is left.
		/// </summary>
		[Fact]
		public void ReconnectAfterTheCameraIsLostConnectsTheOneLeft()
		{
			var folder = RunningProgram.CameraFolder("A", "B");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Main_CameraFound), program.StatusText);
				File.Delete(Path.Combine(folder, "A.png"));
				Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Status_NoCamera), program.StatusText);

				program.Click(Resources.Main_MenuReconnectCamera);

				Assert.True(RunningProgram.WaitFor(() => program.Controller.IsCameraConnected && program.Controller.CurrentCameraID == Path.Combine(folder, "B.png")),
					"" + program.Controller.CurrentCameraID);
			}
		}

		/// <summary>
		/// A camera that failed is checked no more: its file going away later does not disconnect
		/// the camera chosen after it.
		/// </summary>
		[Fact]
		public void AFailedCameraThatGoesAwayLeavesTheNextCameraConnected()
		{
			var folder = RunningProgram.CameraFolder("A", "B");
			File.WriteAllText(Path.Combine(folder, "A.png"), "not a picture");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.StatusText.StartsWith("Camera error: ")), program.StatusText);
				program.WhenOpen<CameraSelectForm>(form =>
				{
					form.Controls.OfType<ListBox>().Single().SelectedIndex = 1;
					((Button)form.AcceptButton).PerformClick();
				});
				program.Click(Resources.Main_MenuSelectCamera);
				Assert.True(RunningProgram.WaitFor(() => program.StatusText == Resources.Main_CameraFound), program.StatusText);

				File.Delete(Path.Combine(folder, "A.png"));
				Thread.Sleep(5000);

				Assert.True(program.Controller.IsCameraConnected);
				Assert.Equal(Path.Combine(folder, "B.png"), program.Controller.CurrentCameraID);
			}
		}
	}
}
