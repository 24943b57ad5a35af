/*
 * Exposes two sizes of the preview area: the size of a preview frame and the size of the live
 * view.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.UI
{
	public interface IPreviewContainer
	{
		Size PreviewFrameSize { get; }
		Size LiveViewSize { get; }
	}
}
