/*
 * Exposes one call, UpdateInterface, for refreshing the user interface.
 */
namespace Mars.inPhoto.Core.UI
{
	public interface IUIUpdater
	{
		void UpdateInterface();
	}
}
