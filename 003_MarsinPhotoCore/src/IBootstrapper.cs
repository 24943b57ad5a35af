/*
 * A type given as the type argument of IApplication.Run, with a single Run method.
 */
namespace Mars.inPhoto.Core
{
    public interface IBootstrapper
    {
        void Run();
    }
}
