using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autofac;
using Mars.Common.Controls;
using Mars.Common.Profiles;
using Mars.Common.Wizard;
using Mars.inPhoto.Core;
using Mars.inPhoto.Core.CommandLine;
using Mars.inPhoto.Core.Messaging;
using Mars.inPhoto.Core.Profiles;
using Mars.inPhoto.Core.Properties;
using Xunit;

namespace MarsinPhoto.Tests
{
	/// <summary>
	/// Profiles as the running program makes and uses them: the New Profile wizard, the profile
	/// manager, the update dialog and the profile caption of the main window, over the settings
	/// of every module. Each test takes its own profile names, and the profiles, the current
	/// profile and the settings a test changes are put back afterwards.
	/// </summary>
	public class ProfileTests : IDisposable
	{
		private readonly RunningProgram program = new RunningProgram(RunningProgram.CameraFolder());
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, object> changed = new Dictionary<string, object>();

		private IProfilesService Profiles => program.Container.Resolve<IProfilesService>();

		public void Dispose()
		{
			try
			{
				var profiles = Profiles;
				foreach (var name in names.Where(profiles.Profiles.Contains))
					profiles.Delete(name);
				program.OnUi(() => profiles.ResetCurrentProfile());
				foreach (var setting in changed)
					Settings(setting.Key)[Name(setting.Key)] = setting.Value;
				foreach (var module in changed.Keys.Select(Settings).Distinct())
					module.Save();
			}
			finally
			{
				program.Dispose();
			}
		}

		private string NewName()
		{
			var name = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
			names.Add(name);
			return name;
		}

		#region Settings by "Module.Name", found through the modules the program joins

		private ApplicationSettingsBase Settings(string setting)
		{
			var module = setting.Substring(0, setting.IndexOf('.'));
			return program.Container.Resolve<ApplicationInformation>().ModulesSettings.Single(m => m.ModuleId == module).ModuleSettings;
		}

		private static string Name(string setting)
		{
			return setting.Substring(setting.IndexOf('.') + 1);
		}

		private object Get(string setting)
		{
			return Settings(setting)[Name(setting)];
		}

		private void Set(string setting, object value)
		{
			if (!changed.ContainsKey(setting))
				changed[setting] = Get(setting);
			Settings(setting)[Name(setting)] = value;
		}

		/// <summary>Gives the setting a value it does not have, and returns it.</summary>
		private object Change(string setting)
		{
			var value = Get(setting);
			object other;
			if (value is int) other = (int)value + 1;
			else if (value is decimal) other = (decimal)value + 1;
			else if (value is bool) other = !(bool)value;
			else if (value is Size) other = (Size)value + new Size(1, 1);
			else if (value is Point) other = (Point)value + new Size(1, 1);
			else if (value is Enum) other = Enum.GetValues(value.GetType()).Cast<object>().First(v => !v.Equals(value));
			else other = value + "x";
			Set(setting, other);
			return other;
		}

		#endregion

		#region The program's profile windows

		private static void Press(Form form, string text)
		{
			AllControls(form).OfType<Button>().Single(b => b.Text == text).PerformClick();
		}

		private static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (var grandChild in AllControls(child))
					yield return grandChild;
			}
		}

		/// <summary>New Profile: ticks the group boxes, Next, types the name, Finish.</summary>
		private void CreateInWizard(string name, params string[] boxes)
		{
			program.Answer<MasterForm>(Resources.Main_MenuNewProfile, wizard =>
			{
				foreach (var box in boxes)
					RunningProgram.Find<CheckBox>(wizard, box).Checked = true;
				Press(wizard, "Next >");
				RunningProgram.Find<TextBox>(wizard, "txtProfileName").Text = name;
				Press(wizard, "Finish");
			});
		}

		/// <summary>Profile Manager: the profile chosen, then Set.</summary>
		private void SetInManager(string name)
		{
			program.Answer<ProfilesManagerForm>(Resources.ProfileManager, manager =>
			{
				RunningProgram.Find<ListBox>(manager, "lstProfiles").SelectedItem = name;
				RunningProgram.Find<Button>(manager, "btnSet").PerformClick();
				RunningProgram.Find<Button>(manager, "btnClose").PerformClick();
			});
		}

		/// <summary>The text of the main window's profile button.</summary>
		private string Caption()
		{
			return program.OnUi(() => AllControls(program.Form).OfType<CommandLink>().Single(c => c.Text.StartsWith(Resources.Main_Profile)).Text);
		}

		private static string CaptionOf(string name)
		{
			return string.Format("{0}: {1}", Resources.Main_Profile, name);
		}

		#endregion

		/// <summary>
		/// A profile made in the wizard with two groups holds their settings, of two modules;
		/// set in the manager it brings them back and its name is shown, with "*" once one of
		/// them is changed.
		/// </summary>
		[Fact]
		public void AProfileFromTheWizardBringsBackItsSettingsWhenSet()
		{
			var name = NewName();
			var crop = Get("ImageProcessorModule.WidthRatio");
			var limit = Get("Core.ImageSizeLimit");
			CreateInWizard(name, "cbCropFrame", "cbImageResizing");
			Assert.Contains(name, Profiles.Profiles);

			Change("ImageProcessorModule.WidthRatio");
			Change("Core.ImageSizeLimit");
			SetInManager(name);

			Assert.Equal(crop, Get("ImageProcessorModule.WidthRatio"));
			Assert.Equal(limit, Get("Core.ImageSizeLimit"));
			Assert.Equal(name, Mars.inPhoto.Core.Properties.Settings.Default.Profile);
			Assert.Contains(Resources.ProfileWasAppliedSuccessfully, program.Messages.Shown);
			Assert.Equal(CaptionOf(name), Caption());

			Change("ImageProcessorModule.WidthRatio");
			Assert.True(RunningProgram.WaitFor(() => Caption() == CaptionOf(name) + "*"), Caption());
		}

		/// <summary>
		/// Update Profile stores the values of now in the profile and takes the "*" away; the
		/// profile then brings back those values.
		/// </summary>
		[Fact]
		public void UpdatingTheCurrentProfileKeepsTheNewValues()
		{
			var name = NewName();
			Profiles.Create(name, new[] { SettingsType.CropFrame });
			program.OnUi(() => Profiles.Apply(name));
			var updated = Change("ImageProcessorModule.ZoomV2");
			Assert.True(RunningProgram.WaitFor(() => Caption() == CaptionOf(name) + "*"), Caption());

			program.Answer<UpdateProfileForm>(Resources.Main_MenuUpdateProfile, form =>
			{
				RunningProgram.Find<ListBox>(form, "lstProfiles").SelectedItem = name;
				RunningProgram.Find<Button>(form, "btnOK").PerformClick();
			});

			Assert.Equal(CaptionOf(name), Caption());
			Change("ImageProcessorModule.ZoomV2");
			SetInManager(name);
			Assert.Equal(updated, Get("ImageProcessorModule.ZoomV2"));
		}

		/// <summary>
		/// The manager renames a profile to the name typed, and deletes one only when the
		/// question is answered yes.
		/// </summary>
		[Fact]
		public void TheManagerRenamesAndDeletesAProfile()
		{
			var name = NewName();
			var newName = NewName();
			Profiles.Create(name, new[] { SettingsType.CropFrame });
			string[] listed = null, afterNo = null, afterYes = null;

			program.Answer<ProfilesManagerForm>(Resources.ProfileManager, manager =>
			{
				var list = RunningProgram.Find<ListBox>(manager, "lstProfiles");
				program.Messages.Input = newName;
				list.SelectedItem = name;
				RunningProgram.Find<Button>(manager, "btnRename").PerformClick();
				listed = list.Items.Cast<string>().ToArray();

				program.Messages.Answer = false;
				list.SelectedItem = newName;
				RunningProgram.Find<Button>(manager, "btnDelete").PerformClick();
				afterNo = Profiles.Profiles;

				program.Messages.Answer = true;
				list.SelectedItem = newName;
				RunningProgram.Find<Button>(manager, "btnDelete").PerformClick();
				afterYes = list.Items.Cast<string>().ToArray();
			});

			Assert.Contains(newName, listed);
			Assert.DoesNotContain(name, listed);
			Assert.Contains(newName, afterNo);
			Assert.DoesNotContain(newName, afterYes);
			Assert.DoesNotContain(newName, Profiles.Profiles);
			Assert.Contains(string.Format(Resources.ProfileHasBeenDeletedSuccessfully, newName), program.Messages.Shown);
		}

		/// <summary>
		/// A profile name that has no profile (here from a command line, "/Profile=...") is
		/// reported; the profile in use stays the current one.
		/// </summary>
		[Fact]
		public void AnUnknownProfileIsReportedAndTheCurrentOneStays()
		{
			var name = NewName();
			var missing = NewName();
			Profiles.Create(name, new[] { SettingsType.CropFrame });
			program.OnUi(() => Profiles.Apply(name));

			program.Container.Resolve<ICommandLineMessageDispatcher>()
				.Dispatch(new CommandLineMessage { CmdLine = new CommandLineParameters { Profile = missing } });

			Assert.True(RunningProgram.WaitFor(() => program.Messages.Shown.ToArray().Any(m => m.Contains(missing))));
			Assert.Equal(name, Mars.inPhoto.Core.Properties.Settings.Default.Profile);
			Assert.Equal(CaptionOf(name), Caption());
		}

		/// <summary>
		/// Each group box of the wizard keeps the settings of its group and leaves the others:
		/// after a change to both, setting the profile brings back the first only.
		/// </summary>
		[Theory]
		[InlineData("cbCamera", "Core.CameraName Core.Rotation Wdm.FrameSize Wdm.CameraCheckInterval", "ImageProcessorModule.WidthRatio Core.ImageFolder Core.ShowCameraSettingsButton")]
		[InlineData("cbCropFrame", "ImageProcessorModule.WidthRatio ImageProcessorModule.ZoomV2", "ImageProcessorModule.ConvertToGrayscale ImageProcessorModule.ResultSize Core.CameraName")]
		[InlineData("cbImageResizing", "ImageProcessorModule.ResultSize Core.ImageSizeLimit Core.ImageResolution", "ImageProcessorModule.WidthRatio Core.ImageFolder")]
		[InlineData("cbImageCorrection", "ImageProcessorModule.Brightness ImageProcessorModule.ConvertToGrayscale", "ImageProcessorModule.ZoomV2 Core.ImageFolder")]
		[InlineData("cbMeasurements", "Core.RulerType Core.MwRulerType Core.CalibrationIndex", "Core.CameraName Core.ImagePrefix")]
		[InlineData("cbApplication", "Core.ImageFolder Core.ImagePrefix ImageProcessorModule.ProcessingWindowLocation", "Core.CameraName Core.ImageSizeLimit Core.RulerType ImageProcessorModule.WidthRatio")]
		[InlineData("cbAll", "Core.CameraName Wdm.FrameSize ImageProcessorModule.WidthRatio Core.ImageSizeLimit ImageProcessorModule.Brightness Core.RulerType Core.ImageFolder", "")]
		public void AWizardGroupKeepsTheSettingsItCovers(string box, string covered, string notCovered)
		{
			var held = covered.Split(' ');
			var left = notCovered.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var name = NewName();
			var before = held.ToDictionary(s => s, Get);
			CreateInWizard(name, box);

			var after = left.ToDictionary(s => s, Change);
			foreach (var setting in held)
				Change(setting);
			SetInManager(name);

			Assert.Equal(before, held.ToDictionary(s => s, Get));
			Assert.Equal(after, left.ToDictionary(s => s, Get));
		}

		/// <summary>
		/// A group unticked after going back from the name page is not in the profile.
		/// </summary>
		[Fact]
		public void AGroupUntickedAfterGoingBackIsLeftOut()
		{
			var name = NewName();
			program.Answer<MasterForm>(Resources.Main_MenuNewProfile, wizard =>
			{
				RunningProgram.Find<CheckBox>(wizard, "cbCamera").Checked = true;
				RunningProgram.Find<CheckBox>(wizard, "cbCropFrame").Checked = true;
				Press(wizard, "Next >");
				Press(wizard, "< Back");
				RunningProgram.Find<CheckBox>(wizard, "cbCamera").Checked = false;
				Press(wizard, "Next >");
				RunningProgram.Find<TextBox>(wizard, "txtProfileName").Text = name;
				Press(wizard, "Finish");
			});

			var crop = Get("ImageProcessorModule.WidthRatio");
			var camera = Change("Core.CameraName");
			Change("ImageProcessorModule.WidthRatio");
			SetInManager(name);

			Assert.Equal(camera, Get("Core.CameraName"));
			Assert.Equal(crop, Get("ImageProcessorModule.WidthRatio"));
		}

		/// <summary>
		/// The All box follows the group boxes: ticked when every one is, cleared when one is
		/// unticked, and ticking it ticks them all.
		/// </summary>
		[Fact]
		public void TheAllBoxFollowsTheGroupBoxes()
		{
			var boxes = new[] { "cbCamera", "cbCropFrame", "cbImageResizing", "cbImageCorrection", "cbMeasurements", "cbApplication" };
			bool allAfterEach = false, allAfterOneOff = true, everyAfterAll = false;
			program.Answer<MasterForm>(Resources.Main_MenuNewProfile, wizard =>
			{
				var all = RunningProgram.Find<CheckBox>(wizard, "cbAll");
				foreach (var box in boxes)
					RunningProgram.Find<CheckBox>(wizard, box).Checked = true;
				allAfterEach = all.Checked;
				RunningProgram.Find<CheckBox>(wizard, "cbCamera").Checked = false;
				allAfterOneOff = all.Checked;
				all.Checked = true;
				everyAfterAll = boxes.All(b => RunningProgram.Find<CheckBox>(wizard, b).Checked);
			});

			Assert.True(allAfterEach, "all six ticked");
			Assert.False(allAfterOneOff, "one unticked");
			Assert.True(everyAfterAll, "All ticked");
		}

		/// <summary>
		/// A group that no known module covers (here with the crop module left out) is not shown,
		/// and ticking All leaves it out of the profile.
		/// </summary>
		[Fact]
		public void TheAllBoxLeavesOutTheGroupsNotShown()
		{
			var name = NewName();
			var modules = program.Container.Resolve<ApplicationInformation>().ModulesSettings;
			CoreSettingsProvider.Init(modules.Where(m => m.ModuleId != "ImageProcessorModule").ToArray());
			try
			{
				Assert.DoesNotContain(SettingsType.CropFrame, UserProfileSettings.AllowedTypes);
				CreateInWizard(name, "cbAll");
			}
			finally
			{
				CoreSettingsProvider.Init(modules);
			}

			Assert.DoesNotContain(SettingsType.CropFrame.ToString(), Profiles.ProfileInfo(name).Content);
		}

		/// <summary>
		/// Finishing with the name of a profile that exists asks first: yes replaces it, no keeps
		/// the old one and the wizard open.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AnExistingNameIsReplacedOnlyWhenConfirmed(bool confirm)
		{
			var name = NewName();
			var old = Get("ImageProcessorModule.ZoomV2");
			Profiles.Create(name, new[] { SettingsType.CropFrame });
			var now = Change("ImageProcessorModule.ZoomV2");
			program.Messages.Answer = confirm;
			var stayedOpen = false;

			program.Answer<MasterForm>(Resources.Main_MenuNewProfile, wizard =>
			{
				RunningProgram.Find<CheckBox>(wizard, "cbCropFrame").Checked = true;
				Press(wizard, "Next >");
				RunningProgram.Find<TextBox>(wizard, "txtProfileName").Text = name;
				Press(wizard, "Finish");
				stayedOpen = wizard.DialogResult == DialogResult.None;
			});

			Assert.Contains(string.Format(Resources.ProfilesService_ProfileAlreadyExists, name), program.Messages.Shown);
			Assert.Equal(!confirm, stayedOpen);
			Change("ImageProcessorModule.ZoomV2");
			SetInManager(name);
			Assert.Equal(confirm ? now : old, Get("ImageProcessorModule.ZoomV2"));
		}
	}
}
