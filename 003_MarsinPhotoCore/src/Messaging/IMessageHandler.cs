/*
 * Commands the running app accepts: switch to TWAIN mode, activate, capture from a named source,
 * shut down, and set compact mode.
 */
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Services;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Messaging
{
	public interface IMessageHandler
	{
		void SetTwainMode();
		void Activate();
		void Capture(string source);
		void Shutdown();
		void SetCompactMode(bool isCompactMode);
	}
}
