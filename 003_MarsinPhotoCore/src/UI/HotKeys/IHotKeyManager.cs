/*
 * Maps key combinations to handlers that each take a Keys value; ProcessKey offers a key to the
 * map and returns a bool.
 */
using System;
using System.Windows.Forms;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.UI.HotKeys
{
    [ServiceMeta(Shared = true)]
    public interface IHotKeyManager : IService
    {
        void RegisterHotKey(Keys keys, Action<Keys> handler);
        void UnregisterHotKey(Keys keys);

        bool ProcessKey(Keys keyData);
    }
}
