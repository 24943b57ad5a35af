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
        internal const string SystemInfoFileName = "SystemInfo.txt";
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
                // On Unix Mono can not shell-execute a document, so the desktop's opener opens it.
                var start = Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + file + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(file) { UseShellExecute = true };
                Process.Start(start)?.Dispose();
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
        /// The report holds the logs of the user data folder and a SystemInfo.txt written there
        /// now, with the product, version, serial number and facts about the system.
        /// </summary>
        public ErrorReport CreateErrorReport()
        {
            var facts = new[]
            {
                "Product: " + AppInfo.ProductName,
                "Version: " + UpdaterService.ProgramVersion(),
                "Serial number: " + AppInfo.SerialNumber,
                "Device: " + AppInfo.Device,
                "Operating system: " + Environment.OSVersion,
                "Runtime: " + (Type.GetType("Mono.Runtime") != null ? "Mono, CLR " : "CLR ") + Environment.Version,
                "64-bit process: " + Environment.Is64BitProcess,
                "Processors: " + Environment.ProcessorCount,
                "Culture: " + CultureInfo.CurrentCulture.DisplayName,
                "Program folder: " + AppDomain.CurrentDomain.BaseDirectory
            };
            var report = new ErrorReport();
            var systemInfo = Path.Combine(AppInfo.UserDataDir, SystemInfoFileName);
            File.WriteAllLines(systemInfo, facts);
            report.Files.Insert(0, systemInfo);
            return report;
        }
    }
}
