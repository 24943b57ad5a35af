/*
 * Shared service for locked mode and lock-on-exit: each state has a current value plus an
 * IObservable that pushes its changes, and HandleApplicationExit lets the service act when the
 * application exits.
 */
using System;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IAuthorizationService : IService
    {
        bool RequestAdminRights();
        bool LockedMode { get; set; }
        IObservable<bool> LockedModeChanged { get; }
        void ChangePassword();
        void ToggleLockedMode();

        bool LockOnExit { get; }
        IObservable<bool> LockOnExitChanged { get; }
        void ToggleLockOnExit();

        void HandleApplicationExit();
    }
}
