// Stand-in for the maker's shared library: the window a wizard shows its pages in.
using System;
using System.Windows.Forms;

namespace Mars.Common.Wizard
{
	public interface IMasterForm
	{
		event EventHandler BackClick;
		event EventHandler NextClick;
		event EventHandler FinishClick;

		/// <summary>Puts the page in the window, replacing the one shown, with its title and description.</summary>
		void ShowPage(WizardPageBase page);

		void EnableButtons(bool back, bool next, bool finish);

		DialogResult ShowDialog();

		/// <summary>Closes the window with the given result.</summary>
		void Close(DialogResult result);
	}
}
