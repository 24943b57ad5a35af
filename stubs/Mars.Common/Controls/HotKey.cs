// Stand-in for the maker's shared library: a key with its modifiers, as a hot key.
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	public class HotKey
	{
		public HotKey(Keys keys)
		{
			Keys = keys;
		}

		/// <summary>The key code together with Control, Shift and Alt.</summary>
		public Keys Keys { get; }

		public override string ToString()
		{
			return new KeysConverter().ConvertToString(Keys);
		}
	}
}
