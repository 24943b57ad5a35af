/*
 * Checks whether a HotKey is acceptable and returns a bool.
 */
using Mars.Common.Controls;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.UI.HotKeys
{
    public interface IHotKeyValidator : IService
    {
        bool Validate(HotKey hotKey);
    }
}
