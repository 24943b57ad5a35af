/*
 * Shared timer with Start, an Enabled switch and an integer Seconds setting.
 */
namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface ITimerService : IService
    {
        void Start();
        bool Enabled { get; set; }
        int Seconds { get; set; }
    }
}
