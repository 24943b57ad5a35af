/*
 * Gives a TParameters object and the command line string; out makes the interface covariant, and
 * new() allows the parameters object to be created.
 */
namespace Mars.inPhoto.Core.CommandLine
{
    public interface ICommandLineService<out TParameters> where TParameters : new()
    {
        TParameters Parameters { get; }

        string CommandLine { get; }
    }
}
