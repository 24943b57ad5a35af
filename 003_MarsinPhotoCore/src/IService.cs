/*
 * Marker for the types that ModuleBase registers from an assembly scan.
 */
namespace Mars.inPhoto.Core
{
	public interface IService
	{
	}
}
