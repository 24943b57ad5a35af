using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using Mars.Common.Tools;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;
using Mars.inPhoto.Wdm;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// The video camera program joined as InphotoApplication.Run joins it (core module, then the
	/// application's module), with the main form given to the presenter and shown on a UI thread
	/// of its own as Bootstrapper.Start does. Message boxes are recorded and answered instead of
	/// shown. Shared by the admin, camera, main window and capture tests.
	/// </summary>
	internal sealed class RunningProgram : IDisposable
	{
		private class Application : WdmApplication
		{
			public IContainer Build(string[] args, Action<ContainerBuilder> overrides)
			{
				var builder = new ContainerBuilder();
				builder.RegisterModule(new CoreModule(args));
				builder.RegisterModule(CreateAppModule());
				builder.RegisterInstance(GetAppIcon()).AsSelf();
				overrides(builder);
				return builder.Build();
			}
		}

		public class RecordingMessages : IMessagingService
		{
			public readonly List<string> Shown = new List<string>();
			public bool Answer { get; set; }
			/// <summary>What the input dialog is answered with; null cancels it.</summary>
			public string Input { get; set; }

			private bool Record(string message) { lock (Shown) Shown.Add(message); return Answer; }
			public bool Info(string message, bool cancellable = false) { return Record(message); }
			public void Error(string message) { Record(message); }
			public void Warn(string message) { Record(message); }
			public void Exclamation(string message) { Record(message); }
			public bool QuestionDialog(string message) { return Record(message); }
			public bool ErrorDialog(string message) { return Record(message); }
			public bool WarnDialog(string message) { return Record(message); }
			public Maybe<string> InputDialog(string title, string description) { Record(title); return Input == null ? Maybe<string>.Nothing : Input; }
			public Maybe<int> NumberInputDialog(string title, string description, int minValue, int maxValue, int value) { Record(title); return Maybe<int>.Nothing; }
		}

		public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

		public readonly RecordingMessages Messages = new RecordingMessages();
		public IContainer Container { get; private set; }
		public MainForm Form { get; private set; }
		public MainFormPresenter Presenter { get; private set; }
		public ApplicationController Controller { get; private set; }
		private readonly Thread ui;

		/// <summary>
		/// Settings the tests rely on are put back to a quiet state first: no face search, no
		/// processing window, no closing or hiding after a capture, no lock.
		/// </summary>
		public RunningProgram(string cameraFolder, Action<CoreSettings> settings = null, params string[] args)
		{
			Environment.SetEnvironmentVariable("MARS_CAMERA_DIR", cameraFolder);
			Exception error = null;
			var ready = new ManualResetEventSlim();
			ui = new Thread(() =>
			{
				try
				{
					Container = new Application().Build(args, b => b.RegisterInstance(Messages).As<IMessagingService>());
					var s = CoreSettings.Default;
					s.EnableFaceDetection = s.EnableFaceTracking = s.EnableImageProcessing = false;
					s.CloseOnCapture = s.HideToTray = s.LockedMode = s.LockOnExit = s.CompactMode = false;
					s.PreviewWindowVisible = s.CameraSettingsVisible = s.NextCameraAuto = false;
					s.CameraName = "";
					settings?.Invoke(s);
					Mars.inPhoto.Wdm.Properties.Settings.Default.FrameSize = new Size(640, 480);
					Mars.inPhoto.Wdm.Properties.Settings.Default.UseVideoForCapture = true;

					Form = (MainForm)Container.Resolve<IMainForm>();
					Presenter = (MainFormPresenter)Container.Resolve<IMainFormPresenter>();
					Controller = Container.Resolve<ApplicationController>();
					Presenter.SetMainForm(Form);
					// Added after the presenter's handler, so it runs once the program has started.
					Form.Shown += (s1, e1) => ready.Set();
				}
				catch (Exception e)
				{
					error = e;
					ready.Set();
					return;
				}
				System.Windows.Forms.Application.Run(Form);
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			if (!ready.Wait(Timeout))
				throw new TimeoutException("The main window did not start.");
			if (error != null)
				throw new Exception("The program could not be joined.", error);
		}

		/// <summary>
		/// A folder of stand-in cameras: one picture file (a dark square on white, 800x600) per name.
		/// </summary>
		public static string CameraFolder(params string[] names)
		{
			var folder = TestEnvironment.NewFolder();
			foreach (var name in names)
				SavePicture(Path.Combine(folder, name + ".png"));
			return folder;
		}

		public static void SavePicture(string file)
		{
			using (var picture = new Bitmap(800, 600, PixelFormat.Format24bppRgb))
			{
				using (var g = Graphics.FromImage(picture))
				{
					g.Clear(Color.White);
					g.FillRectangle(Brushes.DarkBlue, 300, 200, 200, 200);
				}
				picture.Save(file, ImageFormat.Png);
			}
		}

		public T OnUi<T>(Func<T> action)
		{
			return (T)Form.Invoke(action);
		}

		public void OnUi(Action action)
		{
			Form.Invoke(action);
		}

		/// <summary>
		/// Clicks the main menu's command with this text, wherever it sits in the menu.
		/// </summary>
		public void Click(string text)
		{
			OnUi(() => MenuItem(text).PerformClick());
		}

		public ToolStripMenuItem MenuItem(string text)
		{
			return OnUi(() => AllItems(Form.MainMenu.Items).OfType<ToolStripMenuItem>().First(i => i.Text == text));
		}

		private static IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
			{
				yield return item;
				var menu = item as ToolStripMenuItem;
				if (menu != null)
					foreach (var child in AllItems(menu.DropDownItems))
						yield return child;
			}
		}

		private ToolStripItem StatusLabel()
		{
			return Form.Controls.OfType<StatusStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Name == "lblStatus");
		}

		/// <summary>
		/// The text the status bar shows now.
		/// </summary>
		public string StatusText => OnUi(() => StatusLabel().Text);

		/// <summary>
		/// Once a form of this type is open (a modal dialog the program shows), answers it on the
		/// UI thread.
		/// </summary>
		public void WhenOpen<TForm>(Action<TForm> answer) where TForm : Form
		{
			OnUi(() => WhenShown(answer));
		}

		/// <summary>
		/// Once a dialog of this type (and kind) is shown on this thread, answers it.
		/// </summary>
		public static void WhenShown<TForm>(Action<TForm> answer, Func<TForm, bool> which = null) where TForm : Form
		{
			var timer = new System.Windows.Forms.Timer { Interval = 30 };
			timer.Tick += (s, e) =>
			{
				var open = System.Windows.Forms.Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
				if (open == null)
					return;
				timer.Stop();
				timer.Dispose();
				answer(open);
			};
			timer.Start();
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Clicks the menu command and answers the dialog of this type it opens. A dialog the
		/// answer leaves open is closed, so a failing answer cannot hang the test; its error is
		/// thrown here.
		/// </summary>
		public void Answer<TForm>(string command, Action<TForm> answer) where TForm : Form
		{
			Exception error = null;
			WhenOpen<TForm>(form =>
			{
				try { answer(form); }
				catch (Exception e) { error = e; }
				if (form.Visible && form.DialogResult == DialogResult.None)
					form.Close();
			});
			Click(command);
			if (error != null)
				throw new Exception("The dialog's answer failed.", error);
		}

		public static bool WaitFor(Func<bool> condition)
		{
			return WaitFor(condition, Timeout);
		}

		public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
		{
			var end = DateTime.UtcNow + timeout;
			while (!condition())
			{
				if (DateTime.UtcNow > end)
					return false;
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// Leaves as the Exit command does: the window closes, the camera stops and the exit
		/// handling (lock on exit, window settings) runs.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (Form != null && !Form.IsDisposed)
					OnUi(() => Presenter.Exit());
			}
			catch (ObjectDisposedException) {}
			catch (InvalidOperationException) {}
			ui.Join(Timeout);
			Container?.Dispose();
			Environment.SetEnvironmentVariable("MARS_CAMERA_DIR", null);
		}
	}
}
