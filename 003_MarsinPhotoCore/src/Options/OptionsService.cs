using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.Common.Options;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Options
{
    /// <summary>
    /// Shows the registered option pages, or the ones kept by IncludePage, ExcludePages and
    /// OnlyPages, in one dialog in order of Index. On OK the pages are saved and the settings of
    /// every module are written; on Cancel nothing is saved. Show may be called again on the same
    /// instance: the pages are loaded from the settings each time.
    /// </summary>
    internal class OptionsService : IOptionsService
    {
        private readonly List<IOptionPage> pages;
        private readonly IMessagingService messaging;

        public OptionsService(IEnumerable<IOptionPage> pages, IMessagingService messaging)
        {
            this.pages = pages.ToList();
            this.messaging = messaging;
        }

        /// <summary>
        /// Gives the settings of all modules to save after OK; without it only the core settings
        /// are saved.
        /// </summary>
        public ApplicationInformation ApplicationInformation { get; set; }

        public void IncludePage(IOptionPage page)
        {
            if (!pages.Contains(page))
            {
                pages.Add(page);
            }
        }

        public void ExcludePages(Predicate<IOptionPage> predicate)
        {
            pages.RemoveAll(predicate);
        }

        public void OnlyPages(Predicate<IOptionPage> predicate)
        {
            pages.RemoveAll(page => !predicate(page));
        }

        public bool Show()
        {
            // The dialog belongs on the UI thread; a capture thread (ImageSaver) is sent there.
            var mainForm = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (mainForm != null && mainForm.InvokeRequired)
            {
                return (bool)mainForm.Invoke(new Func<bool>(Show));
            }

            var shown = pages.OrderBy(page => page.Index).ToList();
            foreach (var page in shown)
            {
                page.LoadFromSettings();
            }

            string[] restartTexts;
            using (var form = new OptionsForm(shown))
            {
                if (form.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                {
                    Log.Info("Options dialog cancelled");
                    return false;
                }
                restartTexts = form.ApplyAfterRestartTexts;
            }

            SaveSettings();
            Log.Info("Options saved");
            if (restartTexts.Length > 0)
            {
                messaging.Info(string.Join(Environment.NewLine, restartTexts));
            }
            return true;
        }

        private void SaveSettings()
        {
            var modules = ApplicationInformation?.ModulesSettings ?? new Mars.Common.Profiles.ModuleAppSettings[0];
            var settings = new ApplicationSettingsBase[] { Settings.Default }
                .Concat(modules.Select(module => module.ModuleSettings))
                .Where(x => x != null)
                .Distinct();
            foreach (var moduleSettings in settings)
            {
                moduleSettings.Save();
            }
        }
    }
}
