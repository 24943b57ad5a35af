// Stand-in for the maker's shared library: base of the controls shown as wizard pages.
using System;
using System.Windows.Forms;

namespace Mars.Common.Wizard
{
	/// <summary>
	/// A page starts not ready: the wizard enables Next or Finish only after the page reports
	/// OnReady(true).
	/// </summary>
	public class WizardPageBase : UserControl
	{
		public string Title { get; set; }

		public string Description { get; set; }

		internal bool IsReady { get; private set; }

		internal event EventHandler ReadyChanged;

		/// <summary>Set by the wizard before it asks where Next leads.</summary>
		internal Page NextPage { get; set; }

		protected void OnReady(bool ready)
		{
			IsReady = ready;
			ReadyChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called when the user presses Next on this page. Returns the step to go to; the base returns
		/// the step that follows in the chain. Null keeps the wizard on this page.
		/// </summary>
		public virtual Page OnBeforeLeave()
		{
			return NextPage;
		}
	}
}
