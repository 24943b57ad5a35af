/*
 * Registers this module's user settings with the shared profile system and re-raises profile
 * notifications as static events. The constructor splits the Properties.Settings members into four
 * groups: crop and framing values, image adjustments with chromakey and magic wand values, window
 * locations, and input resizing. It passes each group's names to AddConfigSettings under its own
 * SettingsType. The four callback properties wrap the matching static event, so one subscription
 * receives notifications from every instance, with that instance as sender.
 */
using Mars.Common.Profiles;
using Mars.Common.Tools;
using System;
using System.Configuration;


namespace ImageProcessorModule
{
	public class IMPModuleAppSettings : ModuleAppSettings
	{
		/// <summary>
		/// Each event starts with an empty delegate, so the callbacks below can raise it with no
		/// null check even when nobody has subscribed.
		/// </summary>
		public static event EventHandler<EventArgs<string>> ProfileChanged = delegate { };

		public static event EventHandler<EventArgs<string>> ProfileUpdated = delegate { };

		public static event EventHandler ProfileSaving = delegate { };

		public static event EventHandler LatestProfileModified = delegate { };

		public const string IMPModuleId = "ImageProcessorModule";

        public IMPModuleAppSettings()
        {
            // Members are named by lambda rather than by string, so the names passed on follow the
            // generated Settings class; a setting left out of every group is not registered here.
            var scope = PropertiesFor<Properties.Settings>()
                .Property(_ => _.ApplyCropSettings)
                .Property(_ => _.WidthRatio)
                .Property(_ => _.HeightRatio)
                .Property(_ => _.ZoomV2)
                .Property(_ => _.VerticalOffsetV2)
                .Property(_ => _.HorizontalOffsetV2)
                .Property(_ => _.FrameEffect)
                .Property(_ => _.RoundedCornerRad)
                .Property(_ => _.RoundedCornerBackground)
                .Property(_ => _.ShowFaceRectangle)
                .Property(_ => _.ShowFaceCenter)
                .Property(_ => _.ConvertToGrayscale);
            AddConfigSettings(scope.GetNames(), SettingsType.ProcessingUser);

            scope = PropertiesFor<Properties.Settings>()
                .Property(_ => _.Brightness)
                .Property(_ => _.Contrast)
                .Property(_ => _.Gamma)
                .Property(_ => _.Sharpness)
                .Property(_ => _.ApplyChromakey)
                .Property(_ => _.ChromakeyColor)
                .Property(_ => _.ChromakeyLowerBound)
                .Property(_ => _.ChromakeyUpperBound)
                .Property(_ => _.ChromakeyGain)
                .Property(_ => _.ChromakeyBackground)
                .Property(_ => _.ChromakeyBackgroundCustomColor)
                .Property(_ => _.ChromakeyBackgroundCustomImage)
                .Property(_ => _.UseMagicWand)
                .Property(_ => _.MagicWandColor1)
                .Property(_ => _.MagicWandColor2)
                .Property(_ => _.MagicWandThreshold)
                .Property(_ => _.MagicWandBrushSize);
            AddConfigSettings(scope.GetNames(), SettingsType.ProcessingControl);

            scope = PropertiesFor<Properties.Settings>()
                .Property(_ => _.ProcessingWindowLocation)
                .Property(_ => _.MagicWandWindowLocation);
            AddConfigSettings(scope.GetNames(), SettingsType.MainForm);

            scope = PropertiesFor<Properties.Settings>()
                .Property(_ => _.ResizingEnabled)
                .Property(_ => _.ResultSize)
                .Property(_ => _.EnlargeEnabled);
            AddConfigSettings(scope.GetNames(), SettingsType.Input);
        }

		public override string ModuleId => IMPModuleId;

		/// <summary>
		/// This is the same Properties.Settings.Default instance that the form settings, the
		/// service and the resizer's callers read and write, so changes made elsewhere appear here.
		/// </summary>
		public override ApplicationSettingsBase ModuleSettings => Properties.Settings.Default;

		/// <summary>
		/// The profile name travels to subscribers in the Data field of EventArgs&lt;string&gt;.
		/// </summary>
		public override Action<string> ProfileChangedCallback => name => ProfileChanged(this, new EventArgs<string>() { Data = name });

		public override Action<string> ProfileUpdatedCallback => name => ProfileUpdated(this, new EventArgs<string>() { Data = name });

		public override Action ProfileSavingCallback => () => ProfileSaving(this, System.EventArgs.Empty);

		public override Action LatestProfileModifiedCallback => () => LatestProfileModified(this, System.EventArgs.Empty);
	}
}
