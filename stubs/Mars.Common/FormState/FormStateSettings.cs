// Stand-in for the shared library's FormStateSettings: restores and stores a window's location,
// size and state through storage supplied by a subclass.
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.FormState
{
	public abstract class FormStateSettings
	{
		protected readonly ISaveableForm form;

		protected FormStateSettings(ISaveableForm form)
		{
			this.form = form;
		}

		protected abstract Point SavedLocation { get; set; }

		/// <summary>
		/// Null when nothing is stored, or the subclass does not store a size.
		/// </summary>
		protected abstract Size? SavedSize { get; set; }

		protected abstract FormWindowState? SavedWindowsState { get; set; }

		/// <summary>
		/// Persists the stored values.
		/// </summary>
		protected abstract void SaveSettings();

		/// <summary>
		/// Size first, then location, then window state, so a maximised window keeps its normal
		/// bounds for when it is restored.
		/// </summary>
		public void Load()
		{
			ApplySize(SavedSize);
			ApplyLocation(SavedLocation);
			ApplyWindowState(SavedWindowsState);
		}

		/// <summary>
		/// Stores the window properties and persists them.
		/// </summary>
		public void Save()
		{
			StoreWindowProperties();
			SaveSettings();
		}

		/// <summary>
		/// Copies the window properties into storage without persisting. Location and size are
		/// taken only from a normal window, so maximising or minimising keeps the normal bounds.
		/// A minimised window is stored as normal.
		/// </summary>
		public void StoreWindowProperties()
		{
			var state = form.WindowState;
			if (state == FormWindowState.Normal)
			{
				SavedLocation = form.Location;
				SavedSize = form.Size;
			}
			SavedWindowsState = state == FormWindowState.Minimized ? FormWindowState.Normal : state;
		}

		/// <summary>
		/// An empty location means none was stored and leaves the window where it is.
		/// </summary>
		protected virtual void ApplyLocation(Point location)
		{
			if (location.IsEmpty)
				return;
			var window = form as Form;
			if (window != null)
				window.StartPosition = FormStartPosition.Manual;
			form.Location = location;
		}

		protected virtual void ApplySize(Size? size)
		{
			if (size.HasValue && !size.Value.IsEmpty)
				form.Size = size.Value;
		}

		protected virtual void ApplyWindowState(FormWindowState? state)
		{
			if (state.HasValue && state.Value != FormWindowState.Minimized)
				form.WindowState = state.Value;
		}
	}
}
