/*
 * Builds the full path for a new picture and, when the settings ask for it, lets the user choose
 * it in a save dialog. GetFileName calls the overridable GetFileNameCore. That method generates a
 * name for the destination format fixed at construction, puts it in the target folder and adjusts
 * it for existing files. The dialog then runs on the UI scheduler while the calling thread waits
 * for its answer. Before the dialog opens, the folder is created and probed for write access, and
 * an accepted choice is stored as the last folder.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Services;

namespace Mars.inPhoto.Core.Processing
{
    public class FileNameProvider : IFileNameProvider
    {
        private readonly IScheduler uiScheduler;
        private readonly IMessagingService messaging;
        readonly ImageFormatConverter.ImageFormatInfo destinationFormatInfo;

        public FileNameProvider(
            IScheduler uiScheduler,
            DestinationFormatProvider destinationFormatProvider,
            IMessagingService messaging)
        {
            this.uiScheduler = uiScheduler;
            this.messaging = messaging;
            // The format is read once here, so a later change of the setting does not reach this
            // instance.
            destinationFormatInfo = destinationFormatProvider.Get();
        }

        public bool GetFileName(out string fullFileName)
        {
            if (!GetFileNameCore(out fullFileName))
                return false;
            // The directory is created only after the name is settled, including a name chosen in
            // the dialog.
            fullFileName.CreateFileDirectoryIfNotExists();
            return true;
        }

        static string GetTargetFolder()
        {
            // The last folder is reused only when the user is asked and pictures are not split
            // into day, month or year folders; otherwise the configured image folder is used.
            var folder = Settings.Default.AskBeforeSave 
                         && !Settings.Default.SeparateDay 
                         && !Settings.Default.SeparateMonth 
                         && !Settings.Default.SeparateYear
                         ? Settings.Default.LastSavedToFolder
                         : Settings.Default.ImageFolder;
            if (string.IsNullOrEmpty(folder))
            {
                folder = Defaults.ImageFolder;
            }
            return folder;
        }

        protected virtual bool GetFileNameCore(out string fullFileName)
        {
            var name = FileNameGenerator.Generate(destinationFormatInfo.ImageFormat);
            var dir = GetTargetFolder();
            fullFileName = Path.Combine(dir, name);

            fullFileName = FileNameGenerator.GetNewFileName(fullFileName, Settings.Default.OverwriteExistingImage);

            // Without AskBeforeSave the generated path is returned at once and counts as success.
            return !Settings.Default.AskBeforeSave || AskForFilePath(ref fullFileName);
        }

        public bool AskForFilePath(ref string fullFileName)
        {
            var dir = Path.GetDirectoryName(fullFileName);
            dir = CheckDirectory(dir);
            // A ref parameter cannot be captured by a lambda, so the dialog works on this copy and
            // writes it back only on success.
            var localFileName = fullFileName;
            var success = Observable.Start(() =>
            {
                if (Settings.Default.AskBeforeSave)
                {
                    Log.InfoFormat("Asking for file name with initial directory '{0}'", dir);
                }
                var filter = string.Format("*{0}", destinationFormatInfo.Extension);
                var name = Path.GetFileName(localFileName);
                using (var sf = new SaveFileDialog())
                {
                    sf.InitialDirectory = dir;
                    sf.FileName = name;
                    sf.OverwritePrompt = true;
                    sf.CheckPathExists = true;
                    // For the extension ".jpg" the filter is "*.jpg"; removing two characters
                    // gives "jpg" as the default extension, and the filter string uses the pattern
                    // as both label and pattern.
                    sf.DefaultExt = filter.Remove(0, 2);
                    sf.Filter = filter + "|" + filter;
                    var result = sf.ShowDialog() == DialogResult.OK;
                    if (result) localFileName = sf.FileName;
                    return result;
                }
            }, uiScheduler).First();
            if (success)
            {
                fullFileName = localFileName;
                Settings.Default.LastSavedToFolder = Path.GetDirectoryName(fullFileName);
                Settings.Default.Save();
            }
            return success;
        }


        string CheckDirectory(string dir)
        {
            // A random name keeps the probe from hitting an existing file, and the finally block
            // removes it whatever happens.
            var probe = Path.Combine(dir, Path.GetRandomFileName());
            try
            {
                if (Settings.Default.AskBeforeSave &&
                    !Directory.Exists(dir))
                {
                    Log.DebugFormat("Creating directory '{0}'", dir);
                }

                dir.CreateDirectoryIfNotExists();

                if (Settings.Default.AskBeforeSave)
                {
                    Log.DebugFormat("Checking write access to directory '{0}'", dir);
                }

                using (var fs = File.Create(probe))
                {
                    fs.WriteByte(0);
                }
            }
            catch (UnauthorizedAccessException)
            {
                var msg = string.Format(Resources.FileNameProvider_DontHaveDirectoryAccess, dir);
                messaging.Exclamation(msg);
                // An empty directory lets the dialog open at its own default place; other
                // exceptions are not caught and reach the caller.
                dir = "";
            }
            finally
            {
                if (File.Exists(probe))
                    File.Delete(probe);
            }
            return dir;
        }
    }
}
