/*
 * A service whose SelectCamera call lets a camera be chosen.
 */
using System.Reactive;

namespace Mars.inPhoto.Core
{
    public interface ICameraSelector : IService
    {
        void SelectCamera();
    }
}
