using System.Drawing;

namespace ImageProcessorModule
{
    /// <summary>
    /// What the processor crops around: how the object is found, what it is called and the
    /// picture the processing settings are tried on.
    /// </summary>
    public interface IImageProcessingAlgorithm
    {
        string Title { get; }
        string ObjectName { get; }
        Bitmap TestImage { get; }
        Rectangle GetObjectRectangle(Bitmap image);
    }
}
