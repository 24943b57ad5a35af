using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mars.inPhoto.Core.UI.HotKeys;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// One handler per key combination; registering a key again replaces its handler.
    /// </summary>
    public class HotKeyManager : IHotKeyManager
    {
        private readonly Dictionary<Keys, Action<Keys>> handlers = new Dictionary<Keys, Action<Keys>>();

        public void RegisterHotKey(Keys keys, Action<Keys> handler)
        {
            handlers[keys] = handler;
        }

        public void UnregisterHotKey(Keys keys)
        {
            handlers.Remove(keys);
        }

        /// <summary>
        /// Runs the key's handler and returns true, or returns false when the key has none.
        /// </summary>
        public bool ProcessKey(Keys keyData)
        {
            Action<Keys> handler;
            if (!handlers.TryGetValue(keyData, out handler))
                return false;
            handler(keyData);
            return true;
        }
    }
}
