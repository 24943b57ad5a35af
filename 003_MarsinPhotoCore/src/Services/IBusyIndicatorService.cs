/*
 * Show returns an IDisposable for each indication, built either from a message or from a form;
 * SetParent sets the parent Control.
 */
using System;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IBusyIndicatorService : IService
    {
        void SetParent(Control parent);
        IDisposable Show(string message);
        IDisposable Show(Form form);
    }
}
