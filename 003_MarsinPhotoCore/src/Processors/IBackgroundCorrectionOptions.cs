/*
 * Shows the background correction options and takes an Action that the dialog can call to apply
 * the settings.
 */
using System;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processors
{
    public interface IBackgroundCorrectionOptions : IService
    {
        void Show(Action applySettings);
    }
}
