/*
 * Loads, edits and persists the ruler, scale bar and calibration choices held in a
 * MeasurementSettings object. Ruler and scale bar styles live in per-instance arrays, and the
 * settings store an index into them, so Load and Edit rely on the array order staying fixed.
 * Calibration editing goes through forms that receive the stored list and callbacks. New
 * calibrations are added to the settings before the caller is told about them.
 */
using System;
using System.Drawing;
using System.Linq;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay.Rulers
{
    class MeasurementsEditor
    {
        private readonly MeasurementSettings settings;
        /// <summary>
        /// Lazy, so the profiles service is only created when a calibration profile is actually
        /// requested.
        /// </summary>
        private readonly Lazy<IProfilesService> profilesService;
        private readonly Ruler[] rulers = {new Ruler.None(), new Ruler.Type01(), new Ruler.Type02()};
        private readonly ScaleBar[] scaleBars = {new ScaleBar.None(), new ScaleBar.Type01(), new ScaleBar.Type02()};

        public MeasurementsEditor(MeasurementSettings settings, Lazy<IProfilesService> profilesService)
        {
            this.settings = settings;
            this.profilesService = profilesService;
        }

        public Ruler Load()
        {
            // Returns the shared array instance after applying the stored color and grid flag,
            // which override the Yellow and true defaults set in Ruler.
            var current = rulers[settings.RulerType];
            current.Color = settings.RulerColor;
            current.ShowGrid = settings.RulerGrid;
            return current;
        }

        public Maybe<Ruler> Edit(Ruler current, Action<Ruler> setRuler)
        {
            var ruler = RulerOptionsForm.ShowOptions(Resources.SetRulerTitle, rulers, current, setRuler);
            return ruler.Do(selected =>
            {
                settings.RulerType = Array.IndexOf(rulers, selected);
                settings.RulerColor = selected.Color;
                settings.RulerGrid = selected.ShowGrid;
                settings.Save();
            });
        }

        public void ShowCalibrationManager(Action<Calibration> setCurrent)
        {
            CalibrationManagerForm.ShowOptions(settings.LoadCalibrations(),
                settings.CalibrationIndex, settings.SaveCalibrations,
                (selected, index) =>
                {
                    // The stored index is updated before the caller's callback runs, so the
                    // settings already reflect the choice when the caller reacts.
                    settings.SetCalibrationIndex(index);
                    setCurrent(selected);
                });
        }

        public void NewCalibration(VectorMeasureParams measureParams, Action<Calibration> onAdded)
        {
            var calibrations = settings.LoadCalibrations();
            // Existing names are passed in so the form can reject a duplicate.
            using (var form = new NewCalibrationForm(calibrations.Select(x => x.Name)))
            {
                // Any result other than OK leaves the settings untouched, and onAdded is not
                // called.
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The same entered length feeds both the pixel measure and the graduation; for
                    // example, 37 gives minor ticks of 0.5 and labels every 5.
                    var newCalibration = new Calibration
                    {
                        Name = form.CalibrationName,
                        Unit = form.Unit,
                        Precision = form.Precision,
                        Measure = measureParams.CreateVectorMeasureOf(form.Length),
                        Graduation = ScaleGraduation.FromMeasure(form.Length)
                    };
                    settings.AddCalibration(newCalibration);
                    if (form.CreateCalibrationProfile)
                    {
                        CreateProfileForCalibration(newCalibration);
                    }
                    onAdded(newCalibration);
                }
            }
        }

        private void CreateProfileForCalibration(Calibration calibration)
        {
            var name = calibration.Name + "_Profile";
            // The profile is named after the calibration with a _Profile suffix and is created for
            // the overlay and calibration settings types.
            profilesService.Value.Create(name, new[] { SettingsType.Overlay, SettingsType.Calibration });
        }

        public ScaleBar LoadScaleBar()
        {
            var current = scaleBars[settings.ScaleBarType];
            current.Color = settings.ScaleBarColor;
            return current;
        }

        public Maybe<ScaleBar> EditScaleBar(ScaleBar current, Action<ScaleBar> setScaleBar)
        {
            // The form works on OverlayItem, so the typed array is cast and the callback is
            // adapted with CastArg; the result is mapped back to ScaleBar before its index is
            // stored.
            var scaleBar = ItemsWithAlphaOptionsForm.ShowOptions(Resources.SetScaleBarTitble, 
                scaleBars.Cast<OverlayItem>().ToArray(), current, setScaleBar.CastArg<OverlayItem, ScaleBar>());
            return scaleBar.Map(selected => (ScaleBar) selected).Do(selected =>
            {
                settings.ScaleBarType = Array.IndexOf(scaleBars, selected);
                settings.ScaleBarColor = selected.Color;
                settings.Save();
            });
        }
    }
}
