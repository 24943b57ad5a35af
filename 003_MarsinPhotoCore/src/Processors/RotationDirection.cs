/*
 * Direction of one rotation step: none, left or right.
 */
namespace Mars.inPhoto.Core.Processors
{
    internal enum RotationDirection
    {
        None,
        Left,
        Right
    }
}
