/*
 * Raises TheMouseMoved for each mouse-move message that passes through the message filter, and
 * never consumes the message, because PreFilterMessage returns false.
 */
using System;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Measurements
{
    public class GlobalMouseHandler : IMessageFilter {

        private const int WM_MOUSEMOVE = 0x0200;

        public event EventHandler TheMouseMoved;

        #region IMessageFilter Members 

        public bool PreFilterMessage(ref Message m) {

            if (m.Msg == WM_MOUSEMOVE) {
                TheMouseMoved?.Invoke(this, EventArgs.Empty);
            }
            return false;
        }
        #endregion
    }
}
