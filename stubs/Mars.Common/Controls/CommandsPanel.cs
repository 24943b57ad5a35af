// Stand-in for the maker's shared library: the column of command buttons at the side of a window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>
	/// Stacks its CommandLink buttons top-down in the order added, skipping hidden ones, each as wide
	/// as the panel.
	/// </summary>
	public class CommandsPanel : Panel
	{
		private const int Gap = 4;
		private const int ButtonHeight = 32;
		private const int TouchButtonHeight = 48;

		private readonly List<CommandLink> buttons = new List<CommandLink>();
		private bool useFlatTheme;
		private bool borderedButtons;

		public CommandsPanel()
		{
			Padding = new Padding(Gap);
		}

		/// <summary>Plain grey buttons instead of link-like ones on the panel's background.</summary>
		public bool UseFlatTheme
		{
			get { return useFlatTheme; }
			set
			{
				useFlatTheme = value;
				buttons.ForEach(ApplyStyle);
			}
		}

		/// <summary>Framed, taller buttons, easier to hit on a touch screen.</summary>
		public bool BorderedButtons
		{
			get { return borderedButtons; }
			set
			{
				borderedButtons = value;
				buttons.ForEach(ApplyStyle);
				RepositionButtons();
			}
		}

		public CommandLink AddPanelButton(string caption, EventHandler handler, Action<CommandLink> configure)
		{
			var button = new CommandLink { HeaderText = caption };
			if (handler != null)
				button.Click += handler;
			ApplyStyle(button);
			buttons.Add(button);
			Controls.Add(button);
			configure?.Invoke(button);
			RepositionButtons();
			return button;
		}

		public void HideButtons(IEnumerable<CommandLink> hidden)
		{
			foreach (var button in hidden)
				button.Visible = false;
			RepositionButtons();
		}

		public void ShowButtons(IEnumerable<CommandLink> shown)
		{
			foreach (var button in shown)
				button.Visible = true;
			RepositionButtons();
		}

		public void RepositionButtons()
		{
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			// The display rectangle is the client area less the padding.
			var area = DisplayRectangle;
			int top = area.Top;
			foreach (var button in buttons.Where(b => b.IsShown))
			{
				button.SetBounds(area.Left, top, area.Width, button.Height);
				top += button.Height + Gap;
			}
		}

		private void ApplyStyle(CommandLink button)
		{
			button.Height = borderedButtons ? TouchButtonHeight : ButtonHeight;
			button.FlatAppearance.BorderSize = borderedButtons ? 1 : 0;
			button.FlatAppearance.BorderColor = SystemColors.ControlDark;
			if (useFlatTheme)
			{
				button.BackColor = Color.FromArgb(225, 225, 225);
				button.ForeColor = SystemColors.ControlText;
				button.FlatAppearance.MouseOverBackColor = Color.FromArgb(229, 241, 251);
				button.FlatAppearance.MouseDownBackColor = Color.FromArgb(204, 228, 247);
			}
			else
			{
				button.BackColor = BackColor;
				button.ForeColor = SystemColors.HotTrack;
				button.FlatAppearance.MouseOverBackColor = SystemColors.ControlLight;
				button.FlatAppearance.MouseDownBackColor = SystemColors.ControlLightLight;
			}
		}
	}
}
