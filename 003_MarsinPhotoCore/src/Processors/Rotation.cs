/*
 * Quarter-turn rotations numbered 0 to 3; Max is another name for Rotate270, the highest value, so
 * it can serve as an upper bound.
 */
namespace Mars.inPhoto.Core.Processors
{
	public enum Rotation
	{
		None,
		Rotate90,
		Rotate180,
		Rotate270,
		Max = Rotate270
	}
}
