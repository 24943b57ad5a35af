/*
 * Contract for a shared camera settings window whose visibility is published as a stream of
 * booleans.
 */
using System;

namespace Mars.inPhoto.Core.Services
{
	[ServiceMeta(Shared = true)]
	public interface ICameraSettingsUI : IService
	{
		IObservable<bool> FormVisible { get; }

		void Show();
		void Close();
		void SetLocked(bool locked);
		void SetVisible(bool visible);
	}
}
