// Stand-in for the shared library's ShortcutManager: maps key combinations to actions for a
// form's ProcessCmdKey.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mars.Common.Tools
{
	public class ShortcutManager
	{
		private readonly Dictionary<Keys, Action> shortcuts = new Dictionary<Keys, Action>();

		/// <summary>
		/// A second action for the same keys replaces the first.
		/// </summary>
		public void AddShortcut(Keys keys, Action action)
		{
			shortcuts[keys] = action;
		}

		/// <summary>
		/// Runs the action bound to keyData; false when none is, so the form handles the keys.
		/// </summary>
		public bool Handle(Keys keyData)
		{
			Action action;
			if (!shortcuts.TryGetValue(keyData, out action))
				return false;
			action();
			return true;
		}
	}
}
