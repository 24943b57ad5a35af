/*
 * Delegate type for callbacks that take a Bitmap frame as a worker's result.
 */
using System.Drawing;
using Mars.Common.FormState;
using Mars.Common.Messaging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.UI;

namespace Mars.inPhoto.Core.Processing
{
	public delegate void WorkerResultHandler(Bitmap frame);
}
