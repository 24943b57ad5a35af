/*
 * Holds one measured value with its kind and the value to display. Only VectorLength takes a
 * separate display value, which it requires and every other kind rejects.
 */
using System;
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public class Measure
    {
        public MeasureType Type { get; }

        public float Value { get; }

        public float DisplayValue { get; }

        public Measure(MeasureType type, float value, float? displayValue = null)
        {
            if (displayValue.HasValue && type != MeasureType.VectorLength)
            {
                throw new ArgumentException("Explicit displayValue allowed only for 'VectorLength' measure type.");
            }

            if (!displayValue.HasValue && type == MeasureType.VectorLength)
            {
                throw new ArgumentException("'VectorLength' measure type requires explicit displayValue.");
            }

            Type = type;
            Value = value;

            DisplayValue = value;

            if (displayValue.HasValue && type == MeasureType.VectorLength)
            {
                DisplayValue = displayValue.Value;
            }
        }

        public int GetMeasuredSide(Size size)
        {
            return (Type == MeasureType.FullHeight) ? size.Height : size.Width;
        }

        public float CalcUnitPixels(Size size)
        {
            // Gives pixels per unit: a width of 1200 measured as 30 yields 40; the int side is
            // divided as float, so a Value of 0 gives infinity rather than an exception.
            return ( GetMeasuredSide(size) / Value );
        }

        public override string ToString()
        {
            return $"({Value}, {Enum.GetName(typeof (MeasureType), Type)})";
        }

        public static implicit operator float(Measure measure)
        {
            return measure.Value;
        }

        public static implicit operator decimal(Measure measure)
        {
            // new decimal(float) keeps at most seven significant digits of Value.
            return new decimal(measure.Value);
        }
    }
}
