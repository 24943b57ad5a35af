/*
 * Flags, so modes combine: Preview | Capturing is 1 | 2 = 3, and None (0) means that no bit is
 * set.
 */
using System;

namespace Mars.inPhoto.Core.Processing
{
	[Flags]
	public enum ProcessorMode
	{
		None                  = 0,
		Preview               = 1,
		Capturing             = 2,
		CapturingPostProcess  = 4
	}
}
