// Stand-in for the shared library's IDpiSettings: the output resolution setting shared with
// processing plugins.
namespace Mars.Common.Processing
{
	public interface IDpiSettings
	{
		/// <summary>
		/// Resolution written into saved images, or null when none is set.
		/// </summary>
		int? Dpi { get; }
	}
}
