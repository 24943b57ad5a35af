using System.Collections.Generic;
using System.Linq;

namespace BackgroundCorrection
{
	/// <summary>
	/// A named white balance preset, chosen in the background correction options.
	/// </summary>
	public class CorrectionPreset
	{
		public static readonly IList<CorrectionPreset> Presets = new[]
		{
			new CorrectionPreset("Low"),
			new CorrectionPreset("Medium"),
			new CorrectionPreset("High")
		};

		private CorrectionPreset(string name)
		{
			Name = name;
		}

		public string Name { get; }

		/// <summary>
		/// An unknown name gives the first preset.
		/// </summary>
		public static CorrectionPreset FindByName(string name)
		{
			return Presets.FirstOrDefault(p => p.Name == name) ?? Presets[0];
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
