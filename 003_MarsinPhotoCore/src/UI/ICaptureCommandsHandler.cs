/*
 * Capture commands for file, TWAIN and clipboard, with enabled flags for the first two and
 * observables for capture state and completion.
 */
using System;
using System.Reactive;

namespace Mars.inPhoto.Core.UI
{
	public interface ICaptureCommandsHandler
	{
		IObservable<bool> IsCapturing { get; }
		IObservable<Unit> CaptureCompleted { get; }

		void CaptureToFile();
		bool IsCaptureToFileEnabled { get; }
		void CaptureToTwain();
		bool IsCaptureToTwainEnabled { get; }
		void CaptureToClipboard();
	}
}
