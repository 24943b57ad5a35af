/*
 * Contract for checking a license by a byte program ID, returning a bool.
 */
using System.Security.Cryptography;
using Mars.Common.Messaging;
using Mars.inPhoto.Core.Messaging;

namespace Mars.inPhoto.Core.Protection
{
	public interface IGuardantLicense
	{
		bool GetLicense(byte ProgId);
	}
}
