// Stand-in for the EXIF library's Rational<T>: a fraction as EXIF stores it (numerator and
// denominator, each 32 bits).
using System;

namespace ExifUtils
{
    public struct Rational<T> : IRational where T : IConvertible
    {
        public Rational(T numerator, T denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public T Numerator { get; }
        public T Denominator { get; }

        long IRational.Numerator => Numerator.ToInt64(null);
        long IRational.Denominator => Denominator.ToInt64(null);

        public override string ToString() => Numerator + "/" + Denominator;
    }

    /// <summary>
    /// Lets the writer take the two parts of a fraction whatever its element type.
    /// </summary>
    internal interface IRational
    {
        long Numerator { get; }
        long Denominator { get; }
    }
}
