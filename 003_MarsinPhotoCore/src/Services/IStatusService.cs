/*
 * Update takes a Func, so the status text is produced when the delegate runs, not when it is
 * passed in.
 */
using System;

namespace Mars.inPhoto.Core.Services
{
	[ServiceMeta(Shared = true)]
	public interface IStatusService : IService
	{
		void Update(Func<string> status);
	}
}
