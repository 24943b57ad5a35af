/*
 * Lifecycle state of an annotation: being created, frozen, or selected.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    public enum State
    {
        Creating,
        Frozen,
        Selected
    }
}
