// Stand-in for the maker's shared library: runs a set of pages in a master form, Back/Next/Finish.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mars.Common.Wizard
{
	/// <summary>
	/// A derived wizard fills wizardPages in CreateWizardPages and sets Page.First and Page.Last;
	/// Execute then shows the first page modally. Back returns along the way the user came.
	/// </summary>
	public abstract class WizardBase
	{
		protected readonly Dictionary<Page, WizardPageBase> wizardPages = new Dictionary<Page, WizardPageBase>();

		private readonly IMasterForm masterForm;
		private readonly Stack<Page> history = new Stack<Page>();
		private Page first;
		private Page last;
		private Page current;

		protected WizardBase(IMasterForm masterForm)
		{
			this.masterForm = masterForm;
		}

		protected abstract void CreateWizardPages();

		/// <summary>Shows the wizard and returns when it is finished or cancelled.</summary>
		public DialogResult Execute()
		{
			wizardPages.Clear();
			history.Clear();
			CreateWizardPages();
			// Page.First and Page.Last are shared by all wizards, so they are read right away.
			first = Page.First;
			last = Page.Last;

			foreach (var page in wizardPages.Values)
				page.ReadyChanged += OnReadyChanged;
			masterForm.BackClick += OnBack;
			masterForm.NextClick += OnNext;
			masterForm.FinishClick += OnFinish;
			try
			{
				ShowPage(first);
				return masterForm.ShowDialog();
			}
			finally
			{
				masterForm.BackClick -= OnBack;
				masterForm.NextClick -= OnNext;
				masterForm.FinishClick -= OnFinish;
				foreach (var page in wizardPages.Values)
					page.ReadyChanged -= OnReadyChanged;
			}
		}

		/// <summary>Closes the wizard with OK. A derived wizard may check its data first and not call it.</summary>
		protected virtual void Finish()
		{
			masterForm.Close(DialogResult.OK);
		}

		private void ShowPage(Page page)
		{
			current = page;
			masterForm.ShowPage(wizardPages[page]);
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			var ready = wizardPages[current].IsReady;
			var isLast = current == last || current.Next == null;
			masterForm.EnableButtons(history.Count > 0, ready && !isLast, ready && isLast);
		}

		private void OnReadyChanged(object sender, EventArgs e)
		{
			if (current != null && sender == wizardPages[current])
				UpdateButtons();
		}

		private void OnBack(object sender, EventArgs e)
		{
			if (history.Count > 0)
				ShowPage(history.Pop());
		}

		private void OnNext(object sender, EventArgs e)
		{
			var page = wizardPages[current];
			page.NextPage = current.Next;
			var next = page.OnBeforeLeave();
			if (next == null || !wizardPages.ContainsKey(next))
				return;
			history.Push(current);
			ShowPage(next);
		}

		private void OnFinish(object sender, EventArgs e)
		{
			Finish();
		}
	}
}
