// Stand-in for the error-report server, an outside server these machines cannot reach: a report
// handed to it is written as a text file into the ErrorReports folder of the user data folder, and
// the file's path is returned, so the user can be told where it went.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Mars.Common;
using Mars.Common.Exceptions;

namespace Mars.inPhoto.Core.Services
{
    internal static class ErrorReportReceiver
    {
        public static string Receive(ErrorReport report)
        {
            var folder = Path.Combine(AppInfo.UserDataDir, "ErrorReports");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture,
                "ErrorReport-{0:yyyyMMdd-HHmmss}.txt", report.Created));
            for (var n = 2; File.Exists(path); n++)
            {
                path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture,
                    "ErrorReport-{0:yyyyMMdd-HHmmss}-{1}.txt", report.Created, n));
            }

            var text = new StringBuilder();
            text.AppendLine("Product: " + report.Product);
            text.AppendLine("Version: " + report.Version);
            text.AppendLine("Serial number: " + report.SerialNumber);
            text.AppendLine("Created: " + report.Created.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            text.AppendLine();
            text.AppendLine("[System]");
            foreach (var fact in report.SystemInfo)
            {
                text.AppendLine(fact.Key + ": " + fact.Value);
            }
            foreach (var log in report.Logs)
            {
                text.AppendLine();
                text.AppendLine("[Log " + log.Key + "]");
                text.AppendLine(log.Value);
            }
            File.WriteAllText(path, text.ToString(), Encoding.UTF8);
            return path;
        }
    }
}
