// Stand-in for the shared library's IOptionPage: one page of the options dialog.
using System.Windows.Forms;

namespace Mars.Common.Options
{
	public interface IOptionPage
	{
		string Caption { get; }

		Control Control { get; }

		/// <summary>
		/// Pages are shown in ascending Index order.
		/// </summary>
		int Index { get; }

		void LoadFromSettings();

		void SaveToSettings();

		/// <summary>
		/// Puts the page's controls back to the defaults (saved only by SaveToSettings).
		/// </summary>
		void Reset();

		/// <summary>
		/// Non-empty when the page's values are invalid and can not be saved.
		/// </summary>
		string ErrorText { get; }

		/// <summary>
		/// Non-empty when a saved change takes effect only after a restart.
		/// </summary>
		string ApplyAfterRestartText { get; }
	}
}
