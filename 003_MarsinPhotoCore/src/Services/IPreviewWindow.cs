/*
 * Shared preview window: show or hide it, watch its visibility as an observable, and hand it
 * frames to display.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IPreviewWindow : IService
    {
        void SetVisible(bool visible);

        IObservable<bool> IsVisible { get; }

        void ShowImage(Bitmap frame);
    }
}
