/*
 * Name and ID of a camera, the input that ConnectCamera takes.
 */
namespace Mars.inPhoto.Core
{
    public interface ICameraInfo
    {
        string Name { get; }
        string ID { get; }
    }
}
