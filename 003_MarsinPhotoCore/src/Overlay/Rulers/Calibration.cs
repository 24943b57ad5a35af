using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    /// <summary>
    /// A named scale: how many units (Measure) span the measured side of the picture, the unit,
    /// the decimals shown and the ruler's tick spacing. Pixel values are always taken against the
    /// bounds the picture is shown in, so a calibration follows resizes.
    /// </summary>
    public class Calibration
    {
        public static readonly Unit Percents = new Unit("Percents", "%");

        /// <summary>
        /// Used while no calibration is chosen: the picture's width is 100 %.
        /// </summary>
        public static readonly Calibration Default = new Calibration
        {
            Name = "",
            Unit = Percents,
            Precision = 1,
            Measure = new Measure(MeasureType.FullWidth, 100),
            Graduation = ScaleGraduation.FromMeasure(100)
        };

        public string Name { get; set; }
        public Unit Unit { get; set; }
        /// <summary>Decimals shown in values.</summary>
        public int Precision { get; set; }
        public Measure Measure { get; set; }
        public ScaleGraduation Graduation { get; set; }

        /// <summary>
        /// Pixels in one unit at the given bounds.
        /// </summary>
        public float GetUnitPixels(Rectangle bounds)
        {
            return Measure.CalcUnitPixels(bounds.Size);
        }

        /// <summary>
        /// Pixels of one labelled scale step (Graduation.Scale) at the given bounds.
        /// </summary>
        public float GetScalePixels(Rectangle bounds)
        {
            return GetUnitPixels(bounds) * Graduation.Scale;
        }

        /// <summary>
        /// A point in client pixels as units from the bounds' top left corner.
        /// </summary>
        public PointF PixelsToUnits(Rectangle bounds, PointF location)
        {
            float unitPixels = GetUnitPixels(bounds);
            return new PointF((location.X - bounds.Left) / unitPixels, (location.Y - bounds.Top) / unitPixels);
        }

        public SizeF PixelsToUnits(Rectangle bounds, SizeF size)
        {
            float unitPixels = GetUnitPixels(bounds);
            return new SizeF(size.Width / unitPixels, size.Height / unitPixels);
        }

        /// <summary>
        /// A value with Precision decimals and the unit caption, squared for dimensions 2:
        /// "20 mm", "12.5 mm²".
        /// </summary>
        public string Format(float value, int dimensions = 1)
        {
            string number = value.ToString("F" + Math.Max(0, Precision), CultureInfo.CurrentCulture);
            string caption = Unit == null ? "" : " " + Unit.Caption;
            return dimensions == 2 ? number + caption + "²" : number + caption;
        }

        /// <summary>
        /// The label of the ruler tick with the given index: index divisions, in units.
        /// </summary>
        public string GetDivisionUnits(int index)
        {
            decimal value = index * (decimal) Graduation.Division;
            return value.ToString("0.######", CultureInfo.CurrentCulture);
        }

        public override string ToString()
        {
            return Name;
        }

        #region stored form

        private const string NameKey = "Name";
        private const string UnitNameKey = "UnitName";
        private const string UnitCaptionKey = "UnitCaption";
        private const string PrecisionKey = "Precision";
        private const string MeasureTypeKey = "MeasureType";
        private const string MeasureValueKey = "MeasureValue";
        private const string DisplayValueKey = "DisplayValue";
        private const string DivisionKey = "Division";
        private const string IntermediateKey = "Intermediate";
        private const string ScaleKey = "Scale";

        /// <summary>
        /// The form the settings keep a calibration in: plain values under fixed keys.
        /// </summary>
        internal Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { NameKey, Name ?? "" },
                { UnitNameKey, Unit?.Name ?? "" },
                { UnitCaptionKey, Unit?.Caption ?? "" },
                { PrecisionKey, Precision },
                { MeasureTypeKey, (int) Measure.Type },
                { MeasureValueKey, Measure.Value },
                { DisplayValueKey, Measure.DisplayValue },
                { DivisionKey, Graduation.Division },
                { IntermediateKey, Graduation.Intermediate },
                { ScaleKey, Graduation.Scale }
            };
        }

        internal static Calibration FromDictionary(Dictionary<string, object> values)
        {
            var type = (MeasureType) Convert.ToInt32(values[MeasureTypeKey], CultureInfo.InvariantCulture);
            float value = ToFloat(values[MeasureValueKey]);
            var measure = type == MeasureType.VectorLength
                ? new Measure(type, value, ToFloat(values[DisplayValueKey]))
                : new Measure(type, value);
            return new Calibration
            {
                Name = Convert.ToString(values[NameKey], CultureInfo.InvariantCulture),
                Unit = FindUnit(Convert.ToString(values[UnitNameKey], CultureInfo.InvariantCulture),
                    Convert.ToString(values[UnitCaptionKey], CultureInfo.InvariantCulture)),
                Precision = Convert.ToInt32(values[PrecisionKey], CultureInfo.InvariantCulture),
                Measure = measure,
                Graduation = new ScaleGraduation(ToFloat(values[DivisionKey]), ToFloat(values[IntermediateKey]),
                    ToFloat(values[ScaleKey]))
            };
        }

        private static float ToFloat(object value)
        {
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The caption tells the units apart (inches are "in" and "\""), so it is matched first.
        /// </summary>
        private static Unit FindUnit(string name, string caption)
        {
            return Unit.DefaultUnits.FirstOrDefault(u => u.Caption == caption && u.Name == name)
                ?? (Percents.Caption == caption ? Percents : new Unit(name, caption));
        }

        #endregion
    }
}
