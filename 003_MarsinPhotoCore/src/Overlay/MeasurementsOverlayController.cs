using System;
using System.Collections.Generic;
using System.Drawing;
using Mars.inPhoto.Core.Overlay.Annotations;
using Mars.inPhoto.Core.Overlay.Notifications;
using Mars.inPhoto.Core.Overlay.Rulers;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.UI;
using Resources = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Core.Overlay
{
	/// <summary>
	/// Ruler, scale bar and annotations over the live view, all from the current calibration, with
	/// the menu items that edit them: New Calibration (drag a line on the view, then name it),
	/// Calibration Manager, Set Ruler and Set Scale Bar.
	/// </summary>
	class MeasurementsOverlayController : IOverlayController {
		readonly MeasurementSettings settings;
		readonly MeasurementsEditor editor;
		readonly List<MenuItemAdapter> menuItems;

		Ruler ruler;
		ScaleBar scaleBar;
		Calibration currentCalibration;
		PreviewNotification notification = Notification.None;
		Rectangle lastBounds;

		public MeasurementsOverlayController(AnnotationsController annotationsController, MeasurementSettings settings,
			Lazy<IProfilesService> profilesService) {
			AnnotationsController = annotationsController;
			this.settings = settings;
			editor = new MeasurementsEditor(settings, profilesService);

			LoadSettings();

			menuItems = new List<MenuItemAdapter> {
				new MenuItemAdapter(Resources.Measurements_NewCalibration, null, (s, e) => StartNewCalibration()),
				new MenuItemAdapter(Resources.Measurements_CalibrationManager, null, (s, e) => ShowCalibrationManager()),
				new MenuItemSeparator(),
				new MenuItemAdapter(Resources.Measurements_SetRuler, null, (s, e) => EditRuler()),
				new MenuItemAdapter(Resources.Measurements_SetScaleBar, null, (s, e) => EditScaleBar())
			};

			// Any finished drag ends the hint, also when another tool took the place of the
			// calibration line.
			AnnotationsController.AnnotationCompleted += () => notification = Notification.None;
		}

		public AnnotationsController AnnotationsController { get; }

		/// <summary>
		/// The calibration values are measured in; the default (percent of the width) while none
		/// is chosen.
		/// </summary>
		public Calibration Calibration => currentCalibration ?? Calibration.Default;

		public virtual IEnumerable<MenuItemAdapter> MenuItems => menuItems;

		public void DrawOverlay(Graphics graphics, Rectangle bounds) {
			lastBounds = bounds;
			var state = graphics.Save();
			ruler.Draw(graphics, bounds);
			scaleBar.Draw(graphics, bounds);
			graphics.Restore(state);

			state = graphics.Save();
			RenderingParams.Apply(graphics);
			AnnotationsController.DrawOverlay(graphics, bounds);
			graphics.Restore(state);

			notification.Draw(graphics, bounds);
		}

		/// <summary>
		/// Reads the ruler, scale bar and calibration again, e.g. after a profile was applied.
		/// </summary>
		public void ApplySettings() {
			LoadSettings();
			OverlayController.RefreshViews();
		}

		void LoadSettings() {
			currentCalibration = settings.LoadCurrentCalibration();
			ruler = editor.Load();
			scaleBar = editor.LoadScaleBar();
			ApplyCalibration();
		}

		void ApplyCalibration() {
			// Rulers and scale bars show nothing without a chosen calibration.
			ruler.Calibration = currentCalibration;
			scaleBar.Calibration = currentCalibration;
		}

		void SetCalibration(Calibration calibration) {
			currentCalibration = calibration;
			ApplyCalibration();
			OverlayController.RefreshViews();
		}

		void StartNewCalibration() {
			notification = Notification.Info(Resources.NewCalibrationForm_HelpText);
			AnnotationsController.SelectAnnotationTool(() => new CalibrationLineAnnotation(CalibrationLineDrawn));
			OverlayController.RefreshViews();
		}

		/// <summary>
		/// The line is taken in pixels of the bounds it was drawn in; the dialog then gives its
		/// length in units.
		/// </summary>
		void CalibrationLineDrawn(CalibrationLineAnnotation line) {
			notification = Notification.None;
			AnnotationsController.SelectAnnotationTool(null);

			var converter = AnnotationsController.Converter;
			PointF start = converter.PercentsToPixels(line.Start);
			PointF end = converter.PercentsToPixels(line.End);
			var vector = new System.Windows.Vector(end.X - start.X, end.Y - start.Y);
			if (vector.Length < 1 || lastBounds.Width <= 0)
				return;

			editor.NewCalibration(new VectorMeasureParams(lastBounds, vector), SetCalibration);
		}

		void ShowCalibrationManager() {
			editor.ShowCalibrationManager(SetCalibration);
			// Renames, deletions and precision changes are read back from the settings.
			SetCalibration(settings.LoadCurrentCalibration());
		}

		void EditRuler() {
			editor.Edit(ruler, SetRuler).Do(SetRuler);
		}

		void SetRuler(Ruler selected) {
			ruler = selected;
			ApplyCalibration();
			OverlayController.RefreshViews();
		}

		void EditScaleBar() {
			editor.EditScaleBar(scaleBar, SetScaleBar).Do(SetScaleBar);
		}

		void SetScaleBar(ScaleBar selected) {
			scaleBar = selected;
			ApplyCalibration();
			OverlayController.RefreshViews();
		}
	}
}
