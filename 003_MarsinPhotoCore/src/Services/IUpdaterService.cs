/*
 * Checks for updates; the flag says whether the date is taken into account.
 */
namespace Mars.inPhoto.Core.Services
{
    public interface IUpdaterService : IService
    {
        void CheckUpdate(bool checkDate);
    }
}
