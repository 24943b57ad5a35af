/*
 * Scales the preview to TargetSize and scales the face rectangles with it, so they keep marking
 * the same places.
 */
using System.Drawing;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class PreviewResizingProcessor : ProcessorBase
    {
        public Size TargetSize { get; set; }

        #region Overrides of ProcessorBase

        public override void Process(ProcessorContext context)
        {
            if (TargetSize == context.Preview.Size)
                return;
            // An empty target becomes 1 by 1 and stays stored in TargetSize.
            if (TargetSize.IsEmpty)
                TargetSize = new Size(1,1);
            var curSize = context.Preview.Size;
            var scale = curSize.CalcScale(TargetSize);
            var faceInfo = context.FaceDetectionResult;
            // Crop and face are scaled by the same factor as the picture, so later drawing lines
            // up with it.
            faceInfo.Crop = faceInfo.Crop.Scale(scale);
            faceInfo.Face = faceInfo.Face.Scale(scale);

            var destSize = curSize.StretchTo(TargetSize);
            var resized = new Bitmap(context.Preview, destSize.Size);
            // libgdiplus gives a new bitmap no resolution; the drawing processors copy it.
            resized.SetResolution(context.Preview.HorizontalResolution, context.Preview.VerticalResolution);
            context.Preview = resized;
        }

        #endregion
    }
}
