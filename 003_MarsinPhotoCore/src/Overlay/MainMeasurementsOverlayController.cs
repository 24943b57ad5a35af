/*
 * Adds a line-measuring tool to the main preview's measurements overlay, but only in the capture
 * app. The constructor builds a Live View submenu whose None and Line entries act as exclusive
 * checks. Each entry hands the annotations controller a factory for the chosen tool. The menu is
 * published through MainMenuItems, while the inherited MenuItems yields nothing, so a composite
 * overlay lists nothing for this controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mars.Common;
using Mars.inPhoto.Core.Overlay.Annotations;
using Mars.inPhoto.Core.Overlay.Rulers;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.UI;
using Resources = Mars.inPhoto.Core.Properties.Resources;

namespace Mars.inPhoto.Core.Overlay {
	class MainMeasurementsOverlayController : MeasurementsOverlayController {
		readonly MenuItemAdapter miLiveViewTool;
		readonly MenuItemAdapter miNoneAnnotationTool;
		readonly MenuItemAdapter miLineAnnotationTool;

		public MainMeasurementsOverlayController(Func<Rectangle> getBounds, Lazy<IProfilesService> profilesService)
			: base(new PreviewAnnotationsController(), new MainMeasurementSettings(), profilesService) {

			// Outside the capture app the menu fields stay null and no event is wired;
			// MainMenuItems checks the same flag before touching them.
			if (!AppInfo.IsCapture) return;

			miNoneAnnotationTool = new MenuItemAdapter(Resources.Main_NoneTool, null, (e, a) => SelectNone());
			miLineAnnotationTool = new MenuItemAdapter(Resources.Main_LineTool, null, (e, a) => SelectLine());

			miLiveViewTool = new MenuItemAdapter(Resources.Main_LiveViewTool);
			miLiveViewTool.Items.Add(miNoneAnnotationTool);
			miLiveViewTool.Items.Add(miLineAnnotationTool);

			SelectNone();

			// The lambda reads Calibration on every conversion, so later calibration changes are
			// picked up.
			AnnotationsController.Converter = new Converter(() => Calibration, getBounds);
			AnnotationsController.AnnotationCompleted += AnnotationCompleted;
		}

		void AnnotationCompleted() {
			// After each finished line the Line tool is selected again, handing the controller a
			// fresh factory so another line can be drawn.
			if (miLineAnnotationTool.Checked) {
				SelectLine();
			}
		}

		void SelectNone() {
			miNoneAnnotationTool.Checked = true;
			miLineAnnotationTool.Checked = false;
			SelectTool(null);
		}

		void SelectLine() {
			miNoneAnnotationTool.Checked = false;
			miLineAnnotationTool.Checked = true;
			SelectTool(() => new LineAnnotation());
		}

		public override IEnumerable<MenuItemAdapter> MenuItems {
			get { yield break; }
		}

		public IEnumerable<MenuItemAdapter> MainMenuItems {
			get {
				if (AppInfo.IsCapture) {
					foreach (var baseMenuItem in base.MenuItems) {
						yield return baseMenuItem;
					}

					yield return new MenuItemSeparator();
					yield return miLiveViewTool;
				}
			}
		}

		void SelectTool(Func<Annotation> tool) {
			AnnotationsController.SelectAnnotationTool(tool);
		}
	}
}
