/*
 * Choices for what a ruler measures: the full width, the full height, or the length of a vector.
 */
namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public enum MeasureType
    {
        FullWidth,
        FullHeight,
        VectorLength
    }
}
