/*
 * Holds the three step sizes of a ruler: the minor Division, the medium Intermediate and the
 * labeled Scale. The public constructor snaps Intermediate and Scale to whole multiples of
 * Division. FromMeasure derives all three from a measured length by rounding it to a 2, 5 or 10
 * step at its order of magnitude.
 */
using System;
using System.Linq;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    public class ScaleGraduation
    {
        public float Division { get; }
        public float Intermediate { get; }
        public float Scale { get; }

        private ScaleGraduation(ScaleGraduation other)
        {
            Division = other.Division;
            Intermediate = other.Intermediate;
            Scale = other.Scale;
        }

        public ScaleGraduation(float division, float intermediate, float scale)
        {
            Division = division;
            Intermediate = RoundToDivisions(intermediate);
            Scale = RoundToDivisions(scale);
        }

        private float RoundToDivisions(float value)
        {
            // With a zero Division there is nothing to snap to, so the value is kept as given.
            if (Division.Equals(0)) return value;
            // Decimal arithmetic avoids binary rounding noise; for example, 2.4 with Division 0.5
            // rounds 4.8 to 5 and returns 2.5.
            decimal dValue = new decimal(value);
            var dDivision = new decimal(Division);
            return (float)(Math.Round(dValue / dDivision, 0) * dDivision);
        }

        public ScaleGraduation Clone() => new ScaleGraduation(this);

        /// <summary>
        /// Picks a scale step from a measured length. For example 37 normalises to 3 with pow 1,
        /// the step is 0.5*10=5, division is 0.5 and intermediate is 2.5.
        /// </summary>
        public static ScaleGraduation FromMeasure(float measure)
        {
            int pow;
            var roundedUp = SmartScaleFor(Normalize((decimal)measure, out pow)) * (decimal)Math.Pow(10, pow);
            // Below 1 the rounding keeps two more decimals than the magnitude needs: 0.8 gives pow
            // -1, step 0.1, division 0.01 rounded to 3 places, and intermediate 0.05.
            int roundCount = -Math.Min(pow, 0);
            decimal division = Math.Round(roundedUp / new decimal(10), roundCount + 2);
            decimal intermediate = roundedUp / new decimal(2);
            return new ScaleGraduation((float)division, (float)intermediate, (float)roundedUp);
        }

        private static int Normalize(decimal value, out int pow)
        {
            pow = 0;
            while (value >= new decimal(10))
            {
                value /= new decimal(10);
                pow++;
            }
            while (value < decimal.One)
            {
                value *= new decimal(10);
                pow--;
            }
            return (int)value;
        }

        private static decimal SmartScaleFor(int measure)
        {
            int[][] scales =
            {
                new[] {10, 20, 2},
                new[] {20, 50, 5},
                new[] {50, 100, 10}
            };
            if (measure < 1)
                throw new ArgumentOutOfRangeException(nameof(measure), "Measure should be greater or equal 1");
            if (measure >= 10)
                throw new ArgumentOutOfRangeException(nameof(measure), "Measure should be less then 10");
            // Digit 1 maps to 0.2, digits 2 to 4 map to 0.5, and digits 5 to 9 map to 1.0.
            return scales.First(x => x[0] <= measure * 10 && measure * 10 < x[1])[2] / new decimal(10);
        }
    }
}
