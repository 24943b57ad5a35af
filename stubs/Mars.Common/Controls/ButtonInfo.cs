// Stand-in for the maker's shared library: what CommandsPanel needs to make one command button.
using System;

namespace Mars.Common.Controls
{
	public class ButtonInfo
	{
		/// <param name="configure">Called once with the created button, e.g. to keep a reference to it.</param>
		public ButtonInfo(string caption, EventHandler handler, Action<CommandLink> configure)
		{
			Caption = caption;
			Handler = handler;
			Configure = configure;
		}

		public string Caption { get; }

		public EventHandler Handler { get; }

		public Action<CommandLink> Configure { get; }
	}
}
