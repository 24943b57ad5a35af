/*
 * Converts an image file and returns a file name as a string.
 */
namespace Mars.inPhoto.Core.Processing
{
    public interface IImageFormatConverter
    {
        string Convert(string fileName);
    }
}
