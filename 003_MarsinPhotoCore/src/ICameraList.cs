using System;
using System.Collections.ObjectModel;
using System.Reactive;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core
{
	public interface ICameraList
	{
		ReadOnlyCollection<ICameraInfo> Get();
		IObservable<bool> CameraFound { get; }
		IObservable<Unit> CameraReady { get; }
	}
}
