/*
 * Starts the whole program on its own STA thread and checks that, with no arguments, it reaches
 * its main window in demo mode. RunUntilMainWindow polls open forms with a WinForms timer on that
 * thread and hands the first visible form titled with the product name to a callback. It then
 * clicks File > Exit so that Run returns. Any exception from the callback is rethrown on the test
 * thread after the join.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mars.Common;
using Mars.inPhoto.Core;
using Mars.inPhoto.Wdm;
using Xunit;

namespace MarsinPhoto.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Runs the program as Main does until its main window shows, then closes the window.
		/// </summary>
		internal static Form RunUntilMainWindow(string[] args, Action<Form> whileShown)
		{
			Form shown = null;
			Exception failure = null;
			var thread = new Thread(() =>
			{
				var watch = new System.Windows.Forms.Timer { Interval = 100 };
				watch.Tick += (s, e) =>
				{
					var form = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.Text.StartsWith(AppInfo.ProductName));
					if (form == null)
						return;
					// Stopping first keeps later ticks from running the callback again while the
					// window closes.
					watch.Stop();
					shown = form;
					try { whileShown(form); }
					catch (Exception x) { failure = x; }
					// File > Exit: closing the window would hide it to the tray.
					MenuItem(form, Mars.inPhoto.Core.Properties.Resources.Main_MenuExit).PerformClick();
				};
				watch.Start();
				// Run blocks until the program exits, so it returns only after Exit is clicked.
				new WdmApplication().Run<Bootstrapper>(args);
				watch.Dispose();
			});
			// WinForms needs a single-threaded apartment.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the program did not end");
			if (failure != null)
				throw failure;
			return shown;
		}

		internal static ToolStripMenuItem MenuItem(Form form, string text)
		{
			var menu = form.Controls.OfType<MenuStrip>().Single();
			// Searches nested dropdowns depth-first; First throws if no item has exactly this
			// text.
			return menu.Items.OfType<ToolStripMenuItem>().SelectMany(AllItems).First(i => i.Text == text);
		}

		private static System.Collections.Generic.IEnumerable<ToolStripMenuItem> AllItems(ToolStripMenuItem item)
		{
			return new[] { item }.Concat(item.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(AllItems));
		}

		[Fact]
		public void TheProgramStartsToItsMainWindowInDemoMode()
		{
			string status = null;
			var form = RunUntilMainWindow(new string[0], f => status = f.Controls.OfType<StatusStrip>().Single().Items[0].Text);

			Assert.NotNull(form);
			Assert.EndsWith(" - DEMO MODE", form.Text);
			Assert.Equal("No Camera", status);
			var log = File.ReadAllText(Path.Combine(AppInfo.UserDataDir, "MainLog.log"));
			Assert.Contains("Master instance found via HTTP: False", log);
			Assert.Contains("Closing main form", log);
		}
	}
}
