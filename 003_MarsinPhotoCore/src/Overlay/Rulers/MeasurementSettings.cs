/*
 * Describes the ruler, calibration and scale-bar preferences as one abstract set.
 * MainMeasurementSettings maps each property straight onto the application's Settings.Default, so
 * reads and writes take effect in memory at once and reach disk only when Save is called. CopyFrom
 * lets one settings object take on another's values.
 */
using System.Collections.Generic;
using System.Drawing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    internal abstract class MeasurementSettings
    {
        public abstract int RulerType { get; set; }

        public abstract Color RulerColor { get; set; }

        public abstract bool RulerGrid { get; set; }

        public abstract int CalibrationIndex { get; set; }

        public abstract Dictionary<string, object>[] Calibrations { get; set; }

        public abstract int ScaleBarType { get; set; }

        public abstract Color ScaleBarColor { get; set; }

        /// <summary>
        /// Always persists Settings.Default, whichever subclass the call comes through.
        /// </summary>
        public void Save()
        {
            Settings.Default.Save();
        }

        /// <summary>
        /// Copies every preference except Calibrations, so the target keeps its own calibration
        /// list.
        /// </summary>
        public void CopyFrom(MeasurementSettings other)
        {
            RulerType = other.RulerType;
            RulerColor = other.RulerColor;
            RulerGrid = other.RulerGrid;
            CalibrationIndex = other.CalibrationIndex;
            ScaleBarType = other.ScaleBarType;
            ScaleBarColor = other.ScaleBarColor;
        }
    }

    internal class MainMeasurementSettings : MeasurementSettings
    {
        public override int RulerType
        {
            get => Settings.Default.RulerType;
            set => Settings.Default.RulerType = value;
        }

        public override Color RulerColor
        {
            get => Settings.Default.RulerColor;
            set => Settings.Default.RulerColor = value;
        }

        public override bool RulerGrid
        {
            get => Settings.Default.RulerGrid;
            set => Settings.Default.RulerGrid = value;
        }

        public override int CalibrationIndex
        {
            get => Settings.Default.CalibrationIndex;
            set => Settings.Default.CalibrationIndex = value;
        }

        public override Dictionary<string, object>[] Calibrations
        {
            // An unset list reads as an empty array, so callers can enumerate it without a null
            // check; that empty array is not stored back.
            get => Settings.Default.Calibrations ?? new Dictionary<string, object>[0];
            set => Settings.Default.Calibrations = value;
        }

        public override int ScaleBarType
        {
            get => Settings.Default.ScaleBarType;
            set => Settings.Default.ScaleBarType = value;
        }

        public override Color ScaleBarColor
        {
            get => Settings.Default.ScaleBarColor;
            set => Settings.Default.ScaleBarColor = value;
        }
    }
}
