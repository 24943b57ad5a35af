/*
 * Service with a single action, Show, that displays the About information.
 */
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Services
{
    public interface IAboutService : IService
    {
        void Show();
    }
}
