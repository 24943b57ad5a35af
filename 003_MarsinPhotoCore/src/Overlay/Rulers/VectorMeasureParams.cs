/*
 * Pairs a measured vector with the image bounds it was drawn on, and converts a known length along
 * it into units across the bounds width.
 */
using System.Drawing;
using System.Windows;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public class VectorMeasureParams
    {
        public static readonly VectorMeasureParams Empty = new VectorMeasureParams();

        public Rectangle Bounds { get; }
        public Vector Vector { get; }

        public VectorMeasureParams(Rectangle bounds, Vector vector)
        {
            Bounds = bounds;
            Vector = vector;
        }

        private VectorMeasureParams()
        {
        }

        public float ConvertToMeasureUnits(float vectorUnits)
        {
            // A 200 px vector for 10 units gives 20 px per unit, so an 800 px wide bounds yields
            // 40.
            var unitVector = Vector / vectorUnits;
            return (float)(Bounds.Width / unitVector.Length);
        }

        public Measure CreateVectorMeasureOf(float value) =>
            new Measure(MeasureType.VectorLength, ConvertToMeasureUnits(value), value);
    }
}
