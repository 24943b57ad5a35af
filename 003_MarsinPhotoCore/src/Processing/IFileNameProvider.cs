/*
 * Both methods return a bool with the name; GetFileName only outputs one, while AskForFilePath
 * takes one in by ref and may replace it.
 */
namespace Mars.inPhoto.Core.Processing
{
    public interface IFileNameProvider
    {
        bool GetFileName(out string fullFileName);
        bool AskForFilePath(ref string fullFileName);
    }
}
