// Stand-in for the maker's shared library: one command button of a CommandsPanel.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>
	/// A flat, left-aligned button whose caption is its header text.
	/// </summary>
	public class CommandLink : Button
	{
		public CommandLink()
		{
			FlatStyle = FlatStyle.Flat;
			TextAlign = ContentAlignment.MiddleLeft;
			Padding = new Padding(6, 0, 0, 0);
			UseVisualStyleBackColor = false;
		}

		public string HeaderText
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// The button's own Visible setting. Visible itself reads false while a parent is hidden,
		/// which would drop every button from the layout before the form is shown.
		/// </summary>
		internal bool IsShown { get; private set; } = true;

		protected override void SetVisibleCore(bool value)
		{
			IsShown = value;
			base.SetVisibleCore(value);
		}
	}
}
