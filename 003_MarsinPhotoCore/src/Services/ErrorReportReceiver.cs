// Stand-in for the error-report server, an outside server these machines cannot reach: a report
// handed to it is written as one text file, holding each of the report's files in turn, into the
// ErrorReports folder of the user data folder, and the file's path is returned, so the user can be
// told where it went.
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
            var name = string.Format(CultureInfo.InvariantCulture, "ErrorReport-{0:yyyyMMdd-HHmmss}", report.Created);
            var path = Path.Combine(folder, name + ".txt");
            for (var n = 2; File.Exists(path); n++)
            {
                path = Path.Combine(folder, name + "-" + n + ".txt");
            }

            var text = new StringBuilder();
            text.AppendLine("Error report of " + report.Created.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            foreach (var file in report.Files)
            {
                text.AppendLine();
                text.AppendLine("[" + Path.GetFileName(file) + "]");
                text.AppendLine(ReadShared(file));
            }
            File.WriteAllText(path, text.ToString(), Encoding.UTF8);
            return path;
        }

        /// <summary>
        /// Logs are read while the program may still be writing to them.
        /// </summary>
        private static string ReadShared(string file)
        {
            try
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return "(cannot be read: " + e.Message + ")";
            }
        }
    }
}
