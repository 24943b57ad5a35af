/*
 * Implemented by objects that can be edited through a single Edit call.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    public interface IEditable
    {
        void Edit();
    }
}
