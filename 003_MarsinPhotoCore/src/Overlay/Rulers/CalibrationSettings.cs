using System.Linq;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    /// <summary>
    /// The calibration list and the chosen index, as kept in MeasurementSettings.
    /// </summary>
    internal static class CalibrationSettings
    {
        /// <summary>
        /// New instances on each call; entries that cannot be read are left out.
        /// </summary>
        public static Calibration[] LoadCalibrations(this MeasurementSettings settings)
        {
            return settings.Calibrations
                .Where(values => values != null)
                .Select(TryRead)
                .Where(calibration => calibration != null)
                .ToArray();
        }

        public static void SaveCalibrations(this MeasurementSettings settings, Calibration[] calibrations)
        {
            settings.Calibrations = calibrations.Select(c => c.ToDictionary()).ToArray();
            settings.Save();
        }

        public static void SetCalibrationIndex(this MeasurementSettings settings, int index)
        {
            settings.CalibrationIndex = index;
            settings.Save();
        }

        /// <summary>
        /// Appends the calibration and makes it the chosen one.
        /// </summary>
        public static void AddCalibration(this MeasurementSettings settings, Calibration calibration)
        {
            var calibrations = settings.LoadCalibrations().Concat(new[] { calibration }).ToArray();
            settings.Calibrations = calibrations.Select(c => c.ToDictionary()).ToArray();
            settings.CalibrationIndex = calibrations.Length - 1;
            settings.Save();
        }

        /// <summary>
        /// The chosen calibration, or null when none is chosen or the index is out of the list.
        /// </summary>
        public static Calibration LoadCurrentCalibration(this MeasurementSettings settings)
        {
            var calibrations = settings.LoadCalibrations();
            int index = settings.CalibrationIndex;
            return index >= 0 && index < calibrations.Length ? calibrations[index] : null;
        }

        private static Calibration TryRead(System.Collections.Generic.Dictionary<string, object> values)
        {
            try
            {
                return Calibration.FromDictionary(values);
            }
            catch (System.Exception ex)
            {
                Mars.Common.Logging.Log.Warn("Calibration skipped: " + ex.Message);
                return null;
            }
        }
    }
}
