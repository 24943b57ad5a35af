using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.inPhoto.Core.Controls;
using Mars.inPhoto.Core.Properties;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The main window's View commands through the presenter: zoom presets, compact mode and the
	/// preview window, with a stand-in camera sending 640x480 frames.
	/// </summary>
	public class MainWindowTests
	{
		private static LiveViewSurface LiveView(Control form)
		{
			return All(form).OfType<LiveViewSurface>().First();
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (var grandChild in All(child))
					yield return grandChild;
			}
		}

		/// <summary>
		/// A zoom preset sizes the window so that the live view is the frame at that scale; below
		/// 320x240 the live view keeps that least size.
		/// </summary>
		[Theory]
		[InlineData("50%", 320, 240)]
		[InlineData("75%", 480, 360)]
		[InlineData("25%", 320, 240)]
		public void AZoomPresetMakesTheLiveViewTheFrameAtThatScale(string preset, int width, int height)
		{
			using (var program = new RunningProgram(RunningProgram.CameraFolder("A")))
			{
				Assert.True(RunningProgram.WaitFor(() => program.Controller.PreviewFrameSize == new Size(640, 480)));

				program.Click(preset);

				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.Presenter.LiveViewSize) == new Size(width, height)),
					program.OnUi(() => program.Presenter.LiveViewSize + " " + program.Form.Size + " min " + program.Form.MinimumSize));
			}
		}

		/// <summary>
		/// Compact mode leaves the live view alone, with the whole menu on its right click; Normal,
		/// chosen from that menu, brings the rest back. The mode is kept for the next start.
		/// </summary>
		[Fact]
		public void CompactModeHidesAllButTheLiveViewAndIsKept()
		{
			var folder = RunningProgram.CameraFolder("A");
			using (var program = new RunningProgram(folder))
			{
				program.Click(Resources.Main_CompactMode);

				Assert.False(program.OnUi(() => program.Form.MainMenu.Visible || program.Form.RightPanel.Visible
					|| program.Form.Controls.OfType<StatusStrip>().Single().Visible));
				var contextMenu = program.OnUi(() => LiveView(program.Form).ContextMenu);
				Assert.NotNull(contextMenu);
				Assert.True(Settings.Default.CompactMode);

				program.OnUi(() =>
				{
					var view = contextMenu.MenuItems.Cast<MenuItem>().Single(i => i.Text == Resources.Main_MenuView);
					view.MenuItems.Cast<MenuItem>().Single(i => i.Text == Resources.Main_WindowMode).PerformClick();
				});

				Assert.True(program.OnUi(() => program.Form.MainMenu.Visible && program.Form.RightPanel.Visible
					&& program.Form.Controls.OfType<StatusStrip>().Single().Visible));
				Assert.Null(program.OnUi(() => LiveView(program.Form).ContextMenu));
				Assert.False(Settings.Default.CompactMode);

				program.Click(Resources.Main_CompactMode);
			}

			using (var program = new RunningProgram(folder, s => s.Reload()))
			{
				Assert.False(program.OnUi(() => program.Form.MainMenu.Visible));
				Assert.True(program.OnUi(() => program.MenuItem(Resources.Main_CompactMode).Checked));
			}
		}

		/// <summary>
		/// The preview window shows the live view's frames; it goes with the camera and comes back
		/// with it, and the saved choice stays open meanwhile.
		/// </summary>
		[Fact]
		public void ThePreviewWindowFollowsTheLiveView()
		{
			var folder = RunningProgram.CameraFolder("A");
			var file = Path.Combine(folder, "A.png");
			using (var program = new RunningProgram(folder))
			{
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => program.MenuItem(Resources.Main_MenuCameraSettings).Enabled)));
				program.Click(Resources.Main_PreviewWindow);

				System.Func<PreviewWindowForm> window = () => Application.OpenForms.OfType<PreviewWindowForm>().SingleOrDefault(f => f.Visible);
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => window()?.Controls.OfType<LiveViewSurface>().Single().Image != null)));
				Assert.True(Settings.Default.PreviewWindowVisible);
				Assert.True(program.OnUi(() => program.MenuItem(Resources.Main_PreviewWindow).Checked));

				File.Delete(file);
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => window() == null)), "still shown");
				// Closed with the camera, it stays the user's choice.
				Assert.True(Settings.Default.PreviewWindowVisible);

				// The camera list is looked at every 2 s; the camera is back once a look has missed it.
				System.Threading.Thread.Sleep(2500);
				RunningProgram.SavePicture(file);
				Assert.True(RunningProgram.WaitFor(() => program.OnUi(() => window()?.Controls.OfType<LiveViewSurface>().Single().Image != null)), "not back " + program.Controller.IsCameraConnected + program.StatusText);
			}
		}
	}
}
