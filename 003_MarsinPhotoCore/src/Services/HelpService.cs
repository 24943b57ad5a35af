using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Mars.Common;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Opens the help file beside the program (&lt;name&gt;.chm, else &lt;name&gt;.pdf) and builds
    /// and sends error reports holding the program's logs and facts about the system.
    /// </summary>
    internal class HelpService : IHelpService, IService
    {
        private static readonly string[] HelpExtensions = { ".chm", ".pdf" };

        private readonly IMessagingService messaging;

        public HelpService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        public void ShowHelpContent()
        {
            var file = HelpExtensions
                .Select(ext => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppInfo.Name + ext))
                .FirstOrDefault(File.Exists);
            if (file == null)
            {
                Log.Warn("Help file not found");
                messaging.Warn(Resources.Main_HelpFileNotFound);
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Cannot open help file {0}: {1}", file, e);
                messaging.Error(e.Message);
            }
        }

        public void SendErrorReport()
        {
            var report = CreateErrorReport();
            try
            {
                var where = ErrorReportReceiver.Receive(report);
                Log.InfoFormat("Error report sent: {0}", where);
                messaging.Info("The error report has been sent." + Environment.NewLine + where);
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Cannot send error report: {0}", e);
                messaging.Error(e.Message);
            }
        }

        /// <summary>
        /// Every *.log file of the user data folder goes into the report, read while the program
        /// may still be writing to it.
        /// </summary>
        public ErrorReport CreateErrorReport()
        {
            var report = new ErrorReport
            {
                Product = AppInfo.ProductName,
                Version = UpdaterService.ProgramVersion().ToString(),
                SerialNumber = AppInfo.SerialNumber,
                Created = DateTime.Now
            };
            var system = report.SystemInfo;
            system["Operating system"] = Environment.OSVersion.ToString();
            system["Runtime"] = (Type.GetType("Mono.Runtime") != null ? "Mono, CLR " : "CLR ") + Environment.Version;
            system["64-bit process"] = Environment.Is64BitProcess.ToString();
            system["Processors"] = Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture);
            system["Culture"] = CultureInfo.CurrentCulture.DisplayName;
            system["Device"] = AppInfo.Device.ToString();
            system["Program folder"] = AppDomain.CurrentDomain.BaseDirectory;

            foreach (var file in Directory.GetFiles(AppInfo.UserDataDir, "*.log").OrderBy(f => f))
            {
                try
                {
                    using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var reader = new StreamReader(stream))
                    {
                        report.Logs[Path.GetFileName(file)] = reader.ReadToEnd();
                    }
                }
                catch (IOException e)
                {
                    report.Logs[Path.GetFileName(file)] = "(cannot be read: " + e.Message + ")";
                }
            }
            return report;
        }
    }
}
