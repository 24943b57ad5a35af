// Stand-in for the shared library's base exception for expected application failures.
using System;

namespace Mars.Common.Exceptions
{
	[Serializable]
	public class MarsException : Exception
	{
		public MarsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
