/*
 * Adds camera settings toggling and an AE/AF update to the capture commands.
 */
namespace Mars.inPhoto.Core.UI
{
	public interface IUICommandsHandler : ICaptureCommandsHandler
	{
		void ToggleCameraSettings();
		void UpdateAeAf();
		bool IsUpdateAeAfEnabled { get; }
	}
}
