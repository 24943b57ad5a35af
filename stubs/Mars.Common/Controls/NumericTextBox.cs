// Stand-in for the maker's shared library: a text box that takes a decimal number only.
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>
	/// Accepts digits and the current culture's decimal separator (and spaces when AllowSpace is
	/// set) from the keyboard; DecimalValue reads the text as a number.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		[DefaultValue(false)]
		public bool AllowSpace { get; set; }

		/// <summary>
		/// The text as a number in the current culture, spaces ignored; zero when it does not parse
		/// (empty, or garbage pasted in).
		/// </summary>
		public decimal DecimalValue
		{
			get
			{
				decimal value;
				var text = Text.Replace(" ", "");
				return decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out value)
					? value
					: decimal.Zero;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled)
				return;

			var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			var key = e.KeyChar;
			bool accepted = char.IsDigit(key)
				|| char.IsControl(key)
				|| (AllowSpace && key == ' ')
				// One separator at most; a selection about to be typed over may hold the old one.
				|| (separator.IndexOf(key) >= 0 && !Text.Remove(SelectionStart, SelectionLength).Contains(separator));
			e.Handled = !accepted;
		}
	}
}
