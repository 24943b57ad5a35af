/*
 * Connects to an image source and reconnects to it when asked.
 */
namespace Mars.inPhoto.Core
{
    public interface IImageSourceConnector
    {
        void Connect();
        void Reconnect();
    }
}
