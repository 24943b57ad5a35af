// Stand-in for the maker's shared library: a step of a wizard, as a key to its page control.
namespace Mars.Common.Wizard
{
	/// <summary>
	/// Steps made one after another form a chain: a step made with <c>follows</c> true becomes the
	/// Next of the step made just before it; one made with false starts a new chain. First and Last
	/// mark where the wizard being built starts and where it can finish.
	/// </summary>
	public class Page
	{
		private static Page lastMade;

		public static Page First { get; set; }

		public static Page Last { get; set; }

		public Page(bool follows = true)
		{
			if (follows && lastMade != null)
				lastMade.Next = this;
			lastMade = this;
		}

		/// <summary>The step Next leads to unless the page chooses another one.</summary>
		public Page Next { get; set; }
	}
}
